using System;
using UnityEngine;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// Asks the device whether it has a network and calls the matching callback at once.
	/// </summary>
	public static class InternetCheck
	{
		public static void CheckForInternet(Action a_onConnected, Action a_onNotConnected)
		{
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				a_onConnected();
			}
			else
			{
				a_onNotConnected();
			}
		}
	}
}
