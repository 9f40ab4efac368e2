/*
 * Tests the services around the game: analytics, ads, cross-promotion, the audio mix, button
 * styles and messages. Analytics and remote-config values pass through the Firebase statics, which
 * GameTest clears before each test. Ad behaviour is read from host log lines and AdNetwork user
 * data. RunPromotion sets up a promotion before launch, and the launch then decides whether to
 * show it.
 */
using System;
using System.IO;
using System.Linq;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using Fyber;
using PriraRen.Skeleton;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void Analytics_NamedAndPredefinedEventsAndUserPropertiesReachTheBackend()
    {
        GameScene s = Launch();

        s.Analytics.StartTutorial();
        s.Analytics.EarnVirtualCurrency(BeanAnalyticsManager.VirtualCurrencyOrigin.Promo, BeanAnalyticsManager.VirtualCurrency.Coins, 20);
        s.Analytics.GameOver(42, true, 30, "Desert", "Segment 3", "Spike");
        s.Analytics.SetAdsRemoved(true);

        Assert.Equal(new[] { "tutorial_begin", "earn_virtual_currency", "level_complete" }, FirebaseAnalytics.Events.Skip(FirebaseAnalytics.Events.Count - 3).Select(e => e.Key));
        // The currency event lowercases the enum names and sends the amount as a long.
        Assert.Equal(new object[] { "promo", "coins", 20L }, FirebaseAnalytics.Events[FirebaseAnalytics.Events.Count - 2].Value.Select(p => p.Value));
        Parameter[] gameOver = FirebaseAnalytics.Events.Last().Value;
        // The bool becomes the string "true" and the numbers become longs. The three strings
        // arrive in reverse order of the arguments.
        Assert.Equal(new object[] { 42L, "true", 30L, "Spike", "Segment 3", "Desert" }, gameOver.Select(p => p.Value));
        // User properties store the bool as "True", with a capital T.
        Assert.Equal("True", FirebaseAnalytics.UserProperties["no_ads"]);
    }

    [Fact]
    public void Ads_InterstitialEachGameBannerFromTheSecondAndNoneOnceRemoved()
    {
        GameScene s = Launch();
        // Counts every log line that starts with "<kind> requested", across all plays so far.
        int Requests(string kind) { return Host.Log.Count(l => l.StartsWith(kind + " requested")); }

        s.OneTap.PlayPressed();
        Assert.Equal(1, Requests("Interstitial"));
        Assert.Equal(0, Requests("Banner"));
        s.App.GameOver();
        // After the first game, one game has passed without an interstitial.
        Assert.Equal("1", AdNetwork.UserData["GamesWithoutInterstitial"]);

        s.OneTap.PlayPressed();
        Assert.Equal(2, Requests("Interstitial"));
        // The second play requests another interstitial and, for the first time, a bottom banner.
        Assert.Equal(1, Requests("Banner"));
        Assert.True(Logged("Ad shown: Bottom_Banner"));

        s.OneTap.gameDataManager.HasRemovedAdsViaIAP = true;
        s.OneTap.PlayPressed();
        // Once ads are removed, pressing play adds no interstitial request.
        Assert.Equal(2, Requests("Interstitial"));
    }

    static void RunPromotion(long startOffset, long fromSession)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string image = Path.Combine(Host.PersistentDataPath, "promo.png");
        Directory.CreateDirectory(Host.PersistentDataPath);
        File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
        FirebaseRemoteConfig.ServerValues["cross_promo_enabled"] = "true";
        // The promotion window runs from now + startOffset for one hour. A negative offset means
        // it has already started.
        FirebaseRemoteConfig.ServerValues["cross_promo_start_date"] = now + startOffset;
        FirebaseRemoteConfig.ServerValues["cross_promo_expiry_date"] = now + startOffset + 3600;
        FirebaseRemoteConfig.ServerValues["cross_promo_display_from_session"] = fromSession;
        // The image is a local file under the test's data folder, passed as a file URI.
        FirebaseRemoteConfig.ServerValues["cross_promo_image_url"] = new Uri(image).AbsoluteUri;
        FirebaseRemoteConfig.ServerValues["cross_promo_affirmative_action"] = "https://example.com/next-game";
        FirebaseRemoteConfig.ServerValues["cross_promo_background_color"] = "#FF0000";
    }

    [Fact]
    public void CrossPromotion_ShownAtLaunchWhenDueLocksAdsAndItsButtonsHideIt()
    {
        // The window started a minute ago and the promotion shows from session 1, which is the
        // first launch.
        RunPromotion(-60, 1);
        GameScene s = Launch();

        Assert.True(s.Placeholder.HasVisibleUI);
        // Ads stay locked while the promotion is on screen. Pressing its affirmative button opens
        // the link, hides it and unlocks ads.
        Assert.True(AdManager.Instance.Locked);
        CrossPromotionUI ui = s.Placeholder.transform.GetChild(0).GetComponent<CrossPromotionUI>();
        Assert.NotNull(ui.transform.GetChild(0).GetComponent<UnityEngine.UI.RawImage>().texture);
        // The red channel of 1 comes from the "#FF0000" background colour.
        Assert.Equal(1f, ui.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color.r);

        ui.OnAffirmativePressed();
        Assert.True(Logged("OpenURL: https://example.com/next-game"));
        Assert.False(s.Placeholder.HasVisibleUI);
        Assert.False(AdManager.Instance.Locked);
    }

    [Fact]
    public void CrossPromotion_NotShownBeforeItsSessionOrOutsideItsDates()
    {
        // The first launch is session 1, below the required session 2.
        RunPromotion(-60, 2);
        Assert.False(Launch().Placeholder.HasVisibleUI);

        Host.Reset();
        // Session counts survive Host.Reset, so the session rule is met here. Only the start date,
        // ten minutes away, keeps the promotion hidden.
        RunPromotion(600, 1);
        Assert.False(Launch().Placeholder.HasVisibleUI);
    }

    [Fact]
    public void Mix_EachMuteMovesToItsSnapshotAndEachBankGetsItsGroup()
    {
        GameScene s = Launch();
        s.Mix.MuteSfx();
        Assert.Equal("Mute SFX", s.Mixer.currentSnapshot.name);
        s.Mix.MuteMusic();
        Assert.Equal("Mute Music", s.Mixer.currentSnapshot.name);
        s.Mix.MuteAll();
        Assert.Equal("Mute All", s.Mixer.currentSnapshot.name);
        s.Mix.DefaultLevels();
        Assert.Equal("Default", s.Mixer.currentSnapshot.name);

        string Group(EAudioType audio, ESoundType sound, ETrackType track)
        {
            // Set chains, so one expression fills all three fields of the bank.
            SoundBank bank = ScriptableObject.CreateInstance<SoundBank>().Set("m_audioType", audio).Set("m_soundType", sound).Set("m_trackType", track);
            AudioMixerGroup group = s.Mix.GetMixerGroup(bank);
            return group == null ? null : group.name;
        }
        Assert.Equal("Hero", Group(EAudioType.Sounds, ESoundType.Hero, ETrackType.None));
        Assert.Equal("Secondary", Group(EAudioType.Sounds, ESoundType.Secondary, ETrackType.None));
        Assert.Equal("Interface", Group(EAudioType.Sounds, ESoundType.Interface, ETrackType.None));
        Assert.Equal("Music", Group(EAudioType.Tracks, ESoundType.None, ETrackType.Music));
        Assert.Equal("Ambience", Group(EAudioType.Tracks, ESoundType.None, ETrackType.Ambience));
        // Sounds pick their group by sound type, and tracks by track type. A missing type, or an
        // audio type of None, gives no group.
        Assert.Null(Group(EAudioType.Sounds, ESoundType.None, ETrackType.None));
        Assert.Null(Group(EAudioType.None, ESoundType.Hero, ETrackType.Music));

        s.OneTap.PlayPressed();
        // Tap presses, runs one frame and releases, which is enough to make the bean jump.
        Tap();
        Assert.True(s.JumpSource.isPlaying);
        Assert.Equal("Hero", s.JumpSource.outputAudioMixerGroup.name);
    }

    [Fact]
    public void DynamicButton_EachStyleSwapsBaseAndHighlightSprites()
    {
        GameScene s = Launch();

        s.Button.ShowFacebookStyle();
        // Each style replaces both sprites together.
        Assert.Equal(new[] { "facebook base", "facebook highlight" }, new[] { s.Button.baseImage.sprite.name, s.Button.highlightImage.sprite.name });
        s.Button.ShowTwitterStyle();
        Assert.Equal(new[] { "twitter base", "twitter highlight" }, new[] { s.Button.baseImage.sprite.name, s.Button.highlightImage.sprite.name });
        s.Button.ShowDefaultStyle();
        Assert.Equal(new[] { "normal base", "normal highlight" }, new[] { s.Button.baseImage.sprite.name, s.Button.highlightImage.sprite.name });
    }

    /// <summary>
    /// Only public static fields count as messages. The instance field is there to show it is
    /// skipped.
    /// </summary>
    class GameMessages : AbstractMessageConfig<GameMessages>
    {
        public static string GAME_OVER = "GameOver";
        public static string COINS = "Coins";
        public string notAMessage = "instance";
    }

    [Fact]
    public void Messages_OnePerPublicStaticFieldAndSendReachesSubscribersUntilRemoved()
    {
        // Each message's type is its field's value, not its field name.
        IMessage coins = GameMessages.GetMessages().Single(m => m.type == "Coins");
        Assert.Equal(new[] { "Coins", "GameOver" }, GameMessages.GetMessages().Select(m => m.type).OrderBy(t => t));
        object received = null;
        MessageHandler handler = data => received = data;

        coins.AddSubscriber(handler);
        coins.Send(5);
        Assert.Equal(5, received);
        coins.RemoveSubscriber(handler);
        // After RemoveSubscriber, Send no longer reaches the handler, so received keeps 5.
        coins.Send(6);
        Assert.Equal(5, received);
    }
}
