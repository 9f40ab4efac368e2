/*
 * Boot step that loads Firebase Remote Config. Init starts a coroutine that registers the
 * parameters set in the inspector as defaults and fetches remote values. It waits until the fetch
 * callback clears the pulling flag, then activates the fetched values, marks boot finished and
 * raises ConfigLoaded. The GetConfigValue overloads read typed values into a ref argument, but
 * only for names that have a default entry, unless verification is skipped. Instance is assigned
 * in Awake, so it is null before this object wakes.
 */
using PriraRen.Skeleton;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.RemoteConfig;

namespace PriraRen.Skeleton.Analytics.Managers
{
    /// <summary>
    /// One default entry. The name is the Remote Config key and the value is its default, stored as
    /// a string.
    /// </summary>
    [Serializable]
    public class RemoteConfigParameter
    {
        public string m_parameterName;
        public string m_value;
    }

    public class RemoteConfigManager : AbstractBootInstance
    {
        /// <summary>
        /// Raised once, when initialisation ends. The argument is always true, even if the fetch
        /// was cancelled or faulted.
        /// </summary>
        public event Action<bool> ConfigLoaded;

        private bool m_isInitComplete = false;

		[SerializeField]
		private List<RemoteConfigParameter> m_remoteConfigParameters = null;

        private static RemoteConfigManager s_wrapperInstance;

        public override bool IsBootFinished { get { return m_isInitComplete; } }

        bool m_pullingConfig = false;

        bool m_configIsLoaded = false;

        public static RemoteConfigManager Instance
        {
            get
            {
                return s_wrapperInstance;
            }
        }

        private void Awake()
        {
            s_wrapperInstance = this;
        }

        public override void Init()
        {
            StartCoroutine(InitialiseRemoteConfig());
        }

        private IEnumerator InitialiseRemoteConfig()
        {

            Debug.Log("[Remote config manager] InitialiseRemoteConfig");

			// Pull default values for config...
			Dictionary<string, object> defaults = new Dictionary<string, object>();
			foreach(RemoteConfigParameter rcp in m_remoteConfigParameters)
			{
				// Dictionary.Add throws on a repeated key, so each parameter name in the list must
				// be unique.
				defaults.Add(rcp.m_parameterName, rcp.m_value);
			}

			FirebaseRemoteConfig.SetDefaults (defaults);

            yield return GrabRemoteConfig();

            Debug.Log("testParam = " + FirebaseRemoteConfig.GetValue("testParam").StringValue);

            m_isInitComplete = true;

            if (ConfigLoaded != null)
            {
                ConfigLoaded(true);
            }
        }

        /// <summary>
        /// Tries to grab remote config
        /// </summary>
        private IEnumerator GrabRemoteConfig(bool a_forceUpdate = false)
        {
            Debug.Log("GrabRemoteConfig " + a_forceUpdate);

            m_pullingConfig = true;

            //If we want a fresh version then set cache time to 0
            if (a_forceUpdate)
            {
                System.Threading.Tasks.Task task = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
                task.ContinueWith(FetchComplete);
            }
            else
            {
                System.Threading.Tasks.Task task = FirebaseRemoteConfig.FetchAsync();
                task.ContinueWith(FetchComplete);
            }

            // FetchComplete clears the flag however the task ends, so this loop also ends after a
            // cancel or a fault. Activation then runs either way.
            while (m_pullingConfig)
            {
                yield return null;
            }

            FirebaseRemoteConfig.ActivateFetched();
        }

        void FetchComplete(System.Threading.Tasks.Task fetchTask)
        {
            if (fetchTask.IsCanceled)
            {
                Debug.Log("Fetch canceled.");
            }
            else if (fetchTask.IsFaulted)
            {
                Debug.Log("Fetch encountered an error.");
            }
            else if (fetchTask.IsCompleted)
            {
                Debug.Log("Fetch completed successfully!");
            }

            m_pullingConfig = false;
        }

		public void GetConfigValue(string a_parameterName, ref bool value, bool skipVerification = false)
		{
            // Unknown names log an error and return early, so value keeps whatever the caller
            // passed in.
            if (!skipVerification && !VerifyParameter(a_parameterName))
            {
                return;
            }

			value = FirebaseRemoteConfig.GetValue(a_parameterName).BooleanValue;
		}

		public void GetConfigValue(string a_parameterName, ref long value, bool skipVerification = false)
		{
			if (!skipVerification && !VerifyParameter(a_parameterName))
			{
				return;
			}

            value = FirebaseRemoteConfig.GetValue(a_parameterName).LongValue;
		}

		public void GetConfigValue(string a_parameterName, ref double value, bool skipVerification = false)
		{
			if (!skipVerification && !VerifyParameter(a_parameterName))
			{
				return;
			}

            value = FirebaseRemoteConfig.GetValue(a_parameterName).DoubleValue;
		}

		public void GetConfigValue(string a_parameterName, ref string value, bool skipVerification = false)
		{
			if (!skipVerification && !VerifyParameter(a_parameterName))
			{
				return;
			}

            value = FirebaseRemoteConfig.GetValue(a_parameterName).StringValue;
		}

        private bool VerifyParameter(string a_parameterName)
        {
            bool found = false;
            // Exact, case-sensitive match against the same list used to build the defaults.
            foreach (RemoteConfigParameter rcp in m_remoteConfigParameters)
            {
                if (rcp.m_parameterName == a_parameterName)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                Debug.LogError("Parameter: " + a_parameterName + " does not have a default value set");
            }

            return found;
        }
    }
}
