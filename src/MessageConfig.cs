using System.Collections.Generic;
using System.Reflection;


// ----------------------- MessageConfig Boilerplate ------------------------- //
//																			   //
// The below config class is for the easy setup and subscribing to a          //
// group of messages. Creating a class that inherits from 'AbstractMessageConfig'//
// as such: 'public class MyMesConfig : AbstractMessageConfig<MyMesConfig>',   //
// will mean the below code will work on your new class. No more needed.       //
//                                                                             //
// -------------------------------------------------------------------------   //

public abstract class AbstractMessageConfig<T>
{
    /// <summary>
    /// Builds one Message per public static field of T, from that field's value as a string.
    /// Instance fields and properties are ignored, and a null field value throws.
    /// </summary>
    public static List<IMessage> GetMessages()
    {
        System.Type type = typeof(T);
        FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Static);

        List<IMessage> messages = new List<IMessage>();
        for (int i = 0; i < fields.Length; i++)
        {
            // GetFields returns fields in no guaranteed order, so the list order is not fixed.
            messages.Add(new Message(fields[i].GetValue(null).ToString()));
        }

        return messages;
    }
}

/// <summary>
/// A message identified by its type string; subscribers receive the object passed to Send.
/// </summary>
public class Message : IMessage
{
    string _type;

    public string type
    {
        get
        {
            return _type;
        }
    }

    //Instance constructor
    public Message(string type)
    {
        _type = type;
    }


    //Method for subscribing / handling a message event
    private event MessageHandler MessageEvent;
    public void AddSubscriber(MessageHandler callback)
    {
        // Adding the same callback twice makes it run twice; each removal takes away one.
        MessageEvent += callback;
    }


    //Method for unsubscribing towards a message event
    public void RemoveSubscriber(MessageHandler callback)
    {
        MessageEvent -= callback;
    }


    public void Send(object data = null)
    {
        if (MessageEvent != null)
        {
            // Subscribers run synchronously in subscription order. An exception stops the ones
            // after it.
            MessageEvent(data);
        }
    }
} 
