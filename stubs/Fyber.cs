// Stand-in for the Fyber ad network plug-in (Fyber, FyberPlugin): no ad is fetched or shown.
// Every request answers that an ad is available; showing one is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public class NetworkBannerSize
    {
        public NetworkBannerSize(string name) { Name = name; }
        public string Name { get; }
    }

    public static class AdMobNetworkBannerSizes
    {
        public static readonly NetworkBannerSize BANNER = new NetworkBannerSize("BANNER");
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite() { Debug.Log("Fyber test suite shown"); }
    }
}

namespace Fyber
{
    public class Ad
    {
        public Ad(string placement) { Placement = placement; }
        public string Placement { get; }

        public void Show() { Debug.Log("Ad shown: " + Placement); }
    }

    public static class AdNetwork
    {
        public static readonly Dictionary<string, string> UserData = new Dictionary<string, string>();

        public static void SetUserData(string key, string value) { UserData[key] = value; }

        public static void RequestInterstitial(string placement, Action<Ad> onAvailable)
        {
            Debug.Log("Interstitial requested: " + placement);
            // Answers at once, always with an ad; real requests answer later and can go unfilled.
            onAvailable(new Ad(placement));
        }

        public static void RequestBanner(string placement, FyberPlugin.NetworkBannerSize size, Action<Ad> onAvailable)
        {
            Debug.Log("Banner requested: " + placement + " " + size.Name);
            onAvailable(new Ad(placement));
        }
    }
}
