// Stand-in for the Firebase Remote Config and Analytics services (Firebase.RemoteConfig,
// Firebase.Analytics): no server is reached. The "server" side of Remote Config is the values
// the host puts in ServerValues; Analytics keeps and logs what it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly string m_value;

        internal ConfigValue(string value) { m_value = value ?? ""; }

        public string StringValue { get { return m_value; } }

        public bool BooleanValue
        {
            get
            {
                string v = m_value.ToLowerInvariant();
                if (v == "true" || v == "1" || v == "yes" || v == "on") return true;
                if (v == "false" || v == "0" || v == "no" || v == "off" || v == "") return false;
                throw new FormatException("'" + m_value + "' is not a boolean");
            }
        }

        public long LongValue { get { return m_value == "" ? 0 : long.Parse(m_value, CultureInfo.InvariantCulture); } }

        public double DoubleValue { get { return m_value == "" ? 0 : double.Parse(m_value, CultureInfo.InvariantCulture); } }
    }

    public static class FirebaseRemoteConfig
    {
        /// <summary>What the server holds; set by the host.</summary>
        public static readonly Dictionary<string, object> ServerValues = new Dictionary<string, object>();

        static Dictionary<string, string> s_defaults = new Dictionary<string, string>();
        static Dictionary<string, string> s_fetched;
        static Dictionary<string, string> s_active = new Dictionary<string, string>();

        static string Text(object value) { return Convert.ToString(value, CultureInfo.InvariantCulture); }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            s_defaults = defaults.ToDictionary(p => p.Key, p => Text(p.Value));
        }

        public static Task FetchAsync() { return FetchAsync(TimeSpan.FromHours(12)); }

        /// <summary>
        /// cacheExpiration is ignored in this stub: every call copies ServerValues at once and
        /// returns a task that has already completed. The real service completes only after a
        /// network round trip and may serve cached values within that window.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            s_fetched = ServerValues.ToDictionary(p => p.Key, p => Text(p.Value));
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (s_fetched == null) return false;
            s_active = s_fetched;
            s_fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            string value;
            if (!s_active.TryGetValue(key, out value)) s_defaults.TryGetValue(key, out value);
            return new ConfigValue(value);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public Parameter(string name, double value) { Name = name; Value = value; }

        public string Name { get; }
        public object Value { get; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Each event as it arrived: its name and parameters.</summary>
        public static readonly List<KeyValuePair<string, Parameter[]>> Events = new List<KeyValuePair<string, Parameter[]>>();
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        /// <summary>
        /// Keeping each event in Events and writing it to the Unity log is this stub's own
        /// behaviour. The real LogEvent sends the event to the service and offers no way to read
        /// back what was logged.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Events.Add(new KeyValuePair<string, Parameter[]>(name, parameters));
            UnityEngine.Debug.Log("[Analytics] " + name + " " + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value)));
        }

        public static void SetUserProperty(string name, string property)
        {
            UserProperties[name] = property;
            UnityEngine.Debug.Log("[Analytics] user property " + name + "=" + property);
        }
    }
}
