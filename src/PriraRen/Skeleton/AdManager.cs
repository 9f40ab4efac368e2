using System;
using Fyber;
using FyberPlugin;
using UnityEngine;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// Requests interstitials and banners from the ad network and reports when one is available.
	/// While Locked, for instance while a cross promotion is on screen, no ad is shown.
	/// </summary>
	public class AdManager : MonoBehaviour
	{
		private static AdManager s_instance = null;

		public event Action OnInterstitialAvailable = null;
		public event Action OnBannerAvailable = null;

		private Ad m_banner = null;

		public bool Locked { get; set; }

		public static AdManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new GameObject("AdManager").AddComponent<AdManager>();
				}
				return s_instance;
			}
		}

		public void SetCustomUserSegmentationValue(string a_key, string a_value)
		{
			AdNetwork.SetUserData(a_key, a_value);
		}

		public void RequestInterstitialAd(string a_placement)
		{
			AdNetwork.RequestInterstitial(a_placement, ad =>
			{
				if (OnInterstitialAvailable != null)
				{
					OnInterstitialAvailable();
				}
			});
		}

		public void RequestBannerAd(string a_placement, NetworkBannerSize a_size)
		{
			AdNetwork.RequestBanner(a_placement, a_size, ad =>
			{
				m_banner = ad;
				if (OnBannerAvailable != null)
				{
					OnBannerAvailable();
				}
			});
		}

		public void StartBannerAdBottom()
		{
			if (Locked)
			{
				GCDebug.Log("[AdManager] Ads are locked, banner not shown");
				return;
			}

			if (m_banner != null)
			{
				m_banner.Show();
			}
		}
	}
}
