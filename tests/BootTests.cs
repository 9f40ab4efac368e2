/*
 * Tests the game's start-up, first as a whole launch and then one boot step at a time. GameTest
 * resets the host world before each test, gives it a new persistent-data folder and clears the
 * remote-config server values, analytics events and store state. Whole-launch tests go through
 * Launch, which runs the boot scene until the game scene is current. Step tests add one step
 * component to a new GameObject, call Init and then advance frames through Host to see when
 * IsBootFinished turns true. Results are read back from the host log via Logged, from PlayerPrefs
 * and from the static state the steps write to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Firebase.RemoteConfig;
using PriraRen.Skeleton;
using PriraRen.Skeleton.Analytics.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void Boot_RunsEveryStepThenTheIntroThenLoadsTheGameScene()
    {
        Launch();

        // Each step must have logged "[BootManager] <step> finished". Logged searches every log
        // line, so the order of the steps is not checked. The step name is the assertion message,
        // so a failure names the missing step.
        foreach (string step in new[] { "SessionManager", "ConsoleReporterBootManager", "BugsnagManager", "SocialManager",
                                        "RemoteConfigManager", "AppConfigManager", "PurchaseManager" })
        {
            Assert.True(Logged("[BootManager] " + step + " finished"), step);
        }
        Assert.Equal(BootManager.State.GAME, BootManager.state);
        Assert.Equal(Scenes.GAME, SceneManager.GetActiveScene().name);
        // The intro's log line shows the intro played between the last boot step and the game
        // scene.
        Assert.True(Logged("Killed Reference to Intro Anim"));
    }

    [Fact]
    public void Sessions_CountOneOnAFirstLaunchAndTwoOnTheNext()
    {
        Launch();
        Assert.Equal(1, SessionManager.Instance.SessionCount);

        // The second launch reuses the same persistent-data folder. A count of 2 therefore
        // requires the saved "SessionCount" in PlayerPrefs to survive Host.Reset.
        Host.Reset();
        Launch();
        Assert.Equal(2, SessionManager.Instance.SessionCount);
        Assert.Equal(2, PlayerPrefs.GetInt("SessionCount"));
    }

    [Fact]
    public void ConsoleReporter_InitialisesSRDebugAndFinishesAtOnce()
    {
        // The step is created on its own rather than through a launch, so only its Init is
        // exercised.
        ConsoleReporterBootManager step = new GameObject("Console").AddComponent<ConsoleReporterBootManager>();
        step.Init();

        Assert.True(step.IsBootFinished);
        Assert.True(SRDebug.IsInitialized);
    }

    [Fact]
    public void Bugsnag_KeySetAtOnceReleaseStageAndVersionTwoFramesLater()
    {
        GameObject g = new GameObject("Bugsnag");
        Bugsnag bugsnag = g.AddComponent<Bugsnag>();
        BugsnagManager step = g.AddComponent<BugsnagManager>();
        // ReleaseStage is static. It is cleared first so the later check proves this Init set it,
        // not an earlier test.
        Bugsnag.ReleaseStage = null;

        step.Init();
        // The API key is already set when Init returns, before any frame runs.
        Assert.Equal("YOUR_BUGSNAG_API_KEY", bugsnag.BugsnagApiKey);
        Host.Frame();
        // After one frame the step is still unfinished. The release stage and version are only
        // applied on the second frame.
        Assert.False(step.IsBootFinished);
        Host.Frame();

        Assert.True(step.IsBootFinished);
        Assert.Equal("development", Bugsnag.ReleaseStage);
        Assert.Equal(Application.version, Bugsnag.AppVersion);
    }

    [Fact]
    public void Social_SignsInThenReportsAchievementsAndTruncatedScores()
    {
        SocialManager social = new GameObject("Social").AddComponent<SocialManager>();
        social.Init();
        int calls = 0;
        // The callback is registered after Init has already signed in, yet it runs once. A late
        // subscriber is therefore expected to be invoked straight away.
        SocialManager.AddOnAuthenticateCallback(() => calls++);

        Assert.True(social.IsBootFinished);
        Assert.Equal(1, calls);

        SocialManager.SendAchievementEvent("ach.first");
        SocialManager.SendLeaderboardEvent("board.distance", 12.9f);
        Social.LoadAchievements(all => Assert.Contains(all, a => a.id == "ach.first" && a.percentCompleted == 100));
        // 12.9 is reported and 12 is stored, so the score is truncated, not rounded to 13.
        Social.LoadScores("board.distance", scores => Assert.Equal(12, Assert.Single(scores).value));
    }

    [Fact]
    public void RemoteConfig_DefaultsThenActivatedServerValuesAndUnknownNamesLeaveTheValue()
    {
        RemoteConfigManager config = new GameObject("Remote Config").AddComponent<RemoteConfigManager>();
        // Defaults are lives 3, speed 1.5 and night false. The server below overrides only speed
        // and night, so lives must come from its default.
        config.Set("m_remoteConfigParameters", new List<RemoteConfigParameter>
        {
            new RemoteConfigParameter { m_parameterName = "lives", m_value = "3" },
            new RemoteConfigParameter { m_parameterName = "speed", m_value = "1.5" },
            new RemoteConfigParameter { m_parameterName = "night", m_value = "false" },
        });
        FirebaseRemoteConfig.ServerValues["speed"] = "2.25";
        FirebaseRemoteConfig.ServerValues["night"] = "true";

        config.Init();
        // Init completes over several frames. RunUntil returns false if the step never finishes,
        // which fails the test.
        Assert.True(Host.RunUntil(() => config.IsBootFinished));

        long lives = 0;
        double speed = 0;
        bool night = false;
        string unknown = "kept";
        config.GetConfigValue("lives", ref lives);
        config.GetConfigValue("speed", ref speed);
        config.GetConfigValue("night", ref night);
        // "missing" has no default, so the ref value is left as "kept" and an error is logged
        // instead.
        config.GetConfigValue("missing", ref unknown);
        Assert.Equal(3, lives);
        Assert.Equal(2.25, speed);
        Assert.True(night);
        Assert.Equal("kept", unknown);
        Assert.True(Logged("[Error] Parameter: missing does not have a default value set"));
    }

    [Fact]
    public void AppConfig_RemoteWhenReachableAndCachedEncryptedElseCacheElseBundled()
    {
        // The settings object is shared through a static property. The finally block restores its
        // URL so later tests see the bundled one.
        GlobalAppSettings settings = AppConfigManager.GlobalAppSettingsInstance;
        string bundledUrl = settings.m_remoteConfigFolderURL;
        string server = Path.Combine(Host.PersistentDataPath, "server");
        Directory.CreateDirectory(Path.Combine(server, "test"));
        // The server is a local folder that holds test/app-config.json. Its "source" value tells a
        // remote load apart from the bundled file.
        File.WriteAllText(Path.Combine(server, "test", "app-config.json"), "{\"source\":\"remote\"}");
        AppConfigManager step = new GameObject("App Config").AddComponent<AppConfigManager>();
        try
        {
            settings.m_remoteConfigFolderURL = new Uri(server + "/").AbsoluteUri;
            step.Init();
            Assert.True(Logged("from remote server"));
            Assert.Equal("remote", AppConfigManager.AppConfigJSON["source"].Value);
            string cached = File.ReadAllText(Path.Combine(Host.PersistentDataPath, "globalAppData"));
            // The cache file "globalAppData" must not contain the plain text "remote", so the
            // config is not stored as readable JSON.
            Assert.DoesNotContain("remote", cached);

            // The URL now points to a folder that does not exist. The remote load fails and the
            // cached copy supplies "remote".
            settings.m_remoteConfigFolderURL = new Uri(Path.Combine(server, "gone") + "/").AbsoluteUri;
            step.Init();
            Assert.True(Logged("from Cached file"));
            Assert.Equal("remote", AppConfigManager.AppConfigJSON["source"].Value);

            File.Delete(Path.Combine(Host.PersistentDataPath, "globalAppData"));
            // With the cache deleted, the bundled offline file is the last source; it is the one
            // whose environment is "test".
            step.Init();
            Assert.True(Logged("from local offline file"));
            Assert.Equal("test", AppConfigManager.AppConfigJSON["environment"].Value);
        }
        finally
        {
            settings.m_remoteConfigFolderURL = bundledUrl;
        }
    }

    [Fact]
    public void Intro_CallsBackOnceWhenTheAnimationStopsAndAtOnceWithoutOne()
    {
        // In the intro state Start plays first, and the boot's call comes while that play runs.
        BootManager.state = BootManager.State.INTRO;
        GameObject g = new GameObject("Intro");
        // The clip lasts 0.1 s. Two frames are not enough to finish it; twenty more frames are.
        g.AddComponent<Animation>().length = 0.1f;
        g.AddComponent<IntroAnimation>();
        Host.Frame();
        int calls = 0;

        IntroAnimation.Instance.PlayAnimation(() => calls++);
        Host.Frames(2);
        Assert.Equal(0, calls);
        Host.Frames(20);
        Assert.Equal(1, calls);

        Host.Reset();
        // After Host.Reset this object has no Animation component. calls continues from 1, so
        // reaching 2 shows the callback ran inside PlayAnimation.
        new GameObject("Bare Intro").AddComponent<IntroAnimation>();
        Host.Frame();
        IntroAnimation.Instance.PlayAnimation(() => calls++);
        Assert.Equal(2, calls);
    }
}
