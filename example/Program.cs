// The host: boots the app from its boot scene, then plays one scripted run in the game scene,
// standing in for the player's taps and for the physics engine's contacts. Everything the game
// logs is printed as it happens.
using System;
using System.IO;
using DalmeTor.OneTapUI;
using Firebase.RemoteConfig;
using PriraRen.Skeleton;
using UnityEngine;

public static class Program
{
    static void Say(string line)
    {
        Console.WriteLine();
        Console.WriteLine("== " + line);
    }

    public static int Main(string[] args)
    {
        if (args.Length > 0) Host.PersistentDataPath = args[0];

        // The remote config server: a cross promotion running from this session on.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        FirebaseRemoteConfig.ServerValues["testParam"] = "from the server";
        FirebaseRemoteConfig.ServerValues["cross_promo_enabled"] = "true";
        FirebaseRemoteConfig.ServerValues["cross_promo_start_date"] = now - 3600;
        FirebaseRemoteConfig.ServerValues["cross_promo_expiry_date"] = now + 3600;
        FirebaseRemoteConfig.ServerValues["cross_promo_image_url"] = new Uri(Path.Combine(AppContext.BaseDirectory, "promo.png")).AbsoluteUri;
        FirebaseRemoteConfig.ServerValues["cross_promo_affirmative_action"] = "https://example.com/other-game";
        FirebaseRemoteConfig.ServerValues["cross_promo_background_color"] = "#1E90FF";

        Say("Boot scene");
        Scenes.Boot();
        if (!Host.RunUntil(() => Scenes.Current != null))
        {
            Console.WriteLine("The game scene never loaded");
            return 1;
        }
        GameScene s = Scenes.Current;
        Host.Frame();
        Say("Game scene loaded after " + Time.frameCount + " frames; launch " + SessionManager.Instance.SessionCount
            + "; state " + BootManager.state + "; app config " + AppConfigManager.AppConfigJSON);

        Say("Store pop-ups");
        s.AutoContinuePopUp.SetPrice(PurchaseManager.Instance.GetLocalizedPrice(UnityPurchaser.QUICK_CONTINUES_ID));
        s.CoinTriplerPopUp.SetPrice(PurchaseManager.Instance.GetLocalizedPrice(UnityPurchaser.COIN_TRIPLE_ID));
        Console.WriteLine("Auto continue " + s.AutoContinuePrice.text + ", coin tripler " + s.CoinTriplerPrice.text);
        PurchaseManager.Instance.OnIAPClosed += bought => Console.WriteLine("Remove ads closed, bought: " + bought);
        PurchaseManager.Instance.RequestPurchase(UnityPurchaser.REMOVE_ADS_ID);
        Console.WriteLine("Cross promotion shown: " + s.Placeholder.HasVisibleUI);
        if (s.Placeholder.HasVisibleUI) s.Placeholder.transform.GetChild(0).GetComponent<CrossPromotionUI>().OnClosePressed();

        Say("Play");
        s.OneTap.PlayPressed();
        Host.Press();
        Host.Frames(8);
        Host.Release();
        Host.Frames(4);
        Console.WriteLine("Velocity " + s.BeanBody.velocity + ", triggers " + string.Join(",", s.BeanAnimator.triggers));
        Scenes.Land(s, -4);
        Console.WriteLine("Distance " + s.Bean.Distance + ", bird passed " + s.Bird.HasPassed);

        Say("Bonus");
        Bonus bonus = Scenes.SpawnBonus(s, -6);
        bonus.gameObject.SendMessage("OnTriggerEnter2D", s.BeanCollider);
        Host.Frame();
        Console.WriteLine("Coins " + s.Game.Coins);

        Say("Spike");
        s.Bean.transform.position = new Vector3(-1.5f, -8);
        s.Bean.gameObject.SendMessage("OnTriggerEnter2D", s.Spike.GetComponent<Collider2D>());
        s.Bean.transform.position = new Vector3(-1.5f, -9);
        Host.RunUntil(() => !s.Bean.IsFalling);
        Host.Frames(40);
        Console.WriteLine("Back at " + s.Bean.transform.position + ", restart target " + s.Game.RestartTarget
            + ", panel: " + s.ContinuePanel.m_missionDescription.text + " " + s.ContinuePanel.m_missionProgress.text);

        Say("Continue");
        s.Game.Continue();
        Host.Press();
        Host.Frame();
        Host.Release();
        Scenes.Land(s, -12);
        Console.WriteLine("Distance " + s.Bean.Distance);

        Say("Caught by the camera; the continue countdown runs out");
        s.KillBox.gameObject.SendMessage("OnTriggerEnter2D", s.BeanCollider);
        Host.RunUntil(() => !s.ContinuePanel.gameObject.activeSelf);
        Host.Frame();

        Say("Costumes and missions");
        Console.WriteLine("Unlocked: " + string.Join(", ", s.Game.GetUnlockedCostumes().ConvertAll(c => c.name)));
        s.Bean.SetCostume("Helmet");
        s.CostumeUnlocked.PopulateInfo(s.Costumes[1]);
        Console.WriteLine("Mission " + s.Achievements.ActiveMission.name + " " + s.Achievements.ActiveMissionProgress.progressValue
            + "/" + s.Achievements.ActiveMission.value);
        if (s.Achievements.ActiveMissionProgress.isComplete)
        {
            s.Achievements.ClaimMissionReward(2);
            Console.WriteLine("Claimed x2: coins " + s.Game.Coins + ", next mission " + s.Achievements.ActiveMission.name);
        }
        s.Mix.MuteMusic();
        Console.WriteLine("Mixer snapshot " + s.Mixer.currentSnapshot.name);
        return 0;
    }
}
