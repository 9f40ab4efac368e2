using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// Social Manager. Facilitates interaction with social contect such as 
	/// Game Center, Play Games. Unlock achievements, add leaderboard score etc.
	/// </summary>
	public class SocialManager : AbstractBootInstance
	{
		//Static/singleton instance
		private static SocialManager m_instance;

		//Whether the manager has now been initialised
		private bool m_finished = false;
		//Whether the social context has been logged in
		private bool m_authenticated = false;

		/// <summary>
		/// A multicast delegate; it is cleared after firing once.
		/// </summary>
		private Action m_onAuthenticateCallback = null;

		public int m_maxNumAuthenticationAttempts = 1;
		public bool m_waitForAuthenticateStatus = true;
		private int m_authIteration = 0;


		public override bool IsBootFinished { get { return m_finished; } }

		public override void Init()
		{
			m_instance = this;

			StartCoroutine(AttemptAuthenticate());

			// When false, boot does not wait. Otherwise m_finished is set only in the
			// authentication callback, after the first attempt, whether or not it succeeded.
			if (!m_waitForAuthenticateStatus)
			{
				m_finished = true;
			}

		}

		private IEnumerator AttemptAuthenticate()
		{
			//Activate the single point of contact for Social platform, used to enable Google Plays Games
			PlayGamesPlatform.Activate ();

			// Overrides the inspector value, so only one attempt is ever made.
			m_maxNumAuthenticationAttempts = 1;
			m_authIteration = 0;

			int currentIteration = -1;

			//Authenticate with Social context e.g. Play Games or Game Center (iOS).
			while (m_authIteration < m_maxNumAuthenticationAttempts)
			{
				// A snapshot of the attempt number; the loop below waits until the callback
				// increments m_authIteration.
				currentIteration = m_authIteration;

				Social.localUser.Authenticate((bool success) => 
					{
						Debug.Log("Social login attempt #" + m_authIteration + " status: " + success);
						m_authenticated = success;
						m_finished = true;
						m_authIteration++;

						if(m_authenticated)
						{
							OnAuthenticated();
						}
					});

				// If the platform never calls back, this waits indefinitely.
				while(currentIteration == m_authIteration)
				{
					yield return false;
				}

				//If already authenticated the break out
				if(m_authenticated)
				{
					break;
				}
			}
		}

		private void OnAuthenticated()
		{
			if (m_onAuthenticateCallback != null)
			{
				m_onAuthenticateCallback();
			}

			m_onAuthenticateCallback = null;
		}

		/// <summary>
		/// Callbacks added while no instance exists are dropped. When already authenticated, the
		/// callback runs synchronously here.
		/// </summary>
		public static void AddOnAuthenticateCallback(Action callback)
		{
			//If SocialManager not found then skip adding callback
			if(m_instance == null)
			{
				return;
			}

			//If already authenticated call, else add event to be called
			if(m_instance.m_authenticated)
			{
				callback();
			}
			else
			{
				m_instance.m_onAuthenticateCallback += callback;
			}
		}

		public static void SendAchievementEvent(string a_achievementID)
		{
			//If the SocialContext has been authenticated then we're good to report.
			if (Social.localUser.authenticated) {
				// unlock if already locked
				IAchievement achievement = Social.CreateAchievement ();
				achievement.id = a_achievementID;
				// Reporting 100 percent unlocks the achievement in a single report.
				achievement.percentCompleted = 100;//100% toward the achievement

				achievement.ReportProgress ((bool a_result) => {
					if (a_result)
						Debug.Log ("Successfully reported progress");
					else
						Debug.Log ("Failed to report progress");
				});
			}
		}

		public static void SendLeaderboardEvent(string a_leaderboardID, float a_scoreToSend)
		{
            print("SendLeaderboardEvent " + a_leaderboardID + " / " + a_scoreToSend);
			//If the SocialContext has been authenticated then we're good to report.
			if (Social.localUser.authenticated) {
                // The cast truncates toward zero, so 12.9 is sent as 12.
                Social.ReportScore((long)a_scoreToSend, a_leaderboardID, (bool a_result) =>
                {
                    if (a_result)
                        Debug.Log("Successfully reported leaderboard score");
                    else
                        Debug.Log("Failed to report leaderboard score");
                });
			}
		}
	}
}
