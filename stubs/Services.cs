// Stand-ins for outside services the boot steps call: Google Play Games sign-in
// (GooglePlayGames), the Bugsnag crash reporter component and the SRDebugger console (SRDebug).
// None of them reaches a service; each keeps what it was given.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>Makes this the social platform; here Social's local platform stays in use.</summary>
        public static void Activate()
        {
            Debug.Log("PlayGamesPlatform activated");
        }
    }
}

// The scripts import these namespaces but use nothing in them; a namespace exists only with a type.
namespace GooglePlayGames.BasicApi
{
    static class Imported { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    static class Imported { }
}

public class Bugsnag : MonoBehaviour
{
    public string BugsnagApiKey;

    public static string ReleaseStage;
    public static string AppVersion;
}

public static class SRDebug
{
    public static bool IsInitialized { get; private set; }

    public static void Init()
    {
        IsInitialized = true;
        Debug.Log("SRDebug initialised");
    }
}
