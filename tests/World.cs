using System;
using System.IO;
using System.Linq;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a new install: nothing saved or bought, nothing on the config server.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "abseil-tests", Guid.NewGuid().ToString("N"));
        FirebaseRemoteConfig.ServerValues.Clear();
        Firebase.Analytics.FirebaseAnalytics.Events.Clear();
        UnityEngine.Purchasing.StoreController.Clear();
    }

    /// <summary>A launch: the boot scene runs until the game scene has loaded and started.</summary>
    protected static GameScene Launch()
    {
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => Scenes.Current != null));
        Host.Frame();
        return Scenes.Current;
    }

    protected static GameScene Play()
    {
        GameScene s = Launch();
        s.OneTap.PlayPressed();
        return s;
    }

    protected static void Land(GameScene s, float y) { Scenes.Land(s, y); }

    protected static void Tap()
    {
        Host.Press();
        Host.Frame();
        Host.Release();
    }

    protected static bool Logged(string text) { return Host.Log.Any(l => l.Contains(text)); }
}
