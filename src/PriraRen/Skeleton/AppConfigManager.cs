/*
 * Boot step that loads an app-config JSON with a three-level fallback. Init checks for internet
 * and runs InitAppConfig. When online, it downloads the JSON, parses it and saves an encrypted
 * cache copy. If that yields nothing, it tries the cache and then the copy bundled in Resources.
 * IsBootFinished becomes true after any of these paths ends, even if all fail. The exception is a
 * missing settings asset, which stops the routine before it finishes. AppConfigJSON returns the
 * parsed node, or loads the Resources copy on demand.
 */
using System;
using System.Collections;
using UnityEngine;
using PriraRen.SaveLoad;
using SimpleJSON;

namespace PriraRen.Skeleton
{
	public class AppConfigManager : AbstractBootInstance
	{
		private static AppConfigManager m_instance = null;

		private const string CACHED_JSON_FILENAME = "globalAppData";

		// How long (seconds) to wait until fetch is cancelled, and app will instead use setting from cached json, or local file.
		private const int m_maxTimeoutLimit = 15;

		private static JSONNode m_appConfigJSON = null;
		private static GlobalAppSettings m_globalAppSettings;

		/// <summary>
		/// Static, so the finished state is shared by every instance of this component.
		/// </summary>
		private static bool m_finished = false;
		public override bool IsBootFinished { get { return m_finished; } }

		public static AppConfigManager Instance { get { return m_instance; } }

		public static GlobalAppSettings GlobalAppSettingsInstance
		{
			get
			{
				if (m_globalAppSettings == null)
				{
					// A missing asset leaves this null, so the load is retried on the next access.
					m_globalAppSettings = Resources.Load<GlobalAppSettings>("Global Settings");
				}
				return m_globalAppSettings;
			}
		}

		public override void Init()
		{
			m_instance = this;
			//if (connected to internet ) then fetch from remote else try cache
			// else try local

			InternetCheck.CheckForInternet
				(
				//If connection found, fetch remote
				() => 
					{
						StartCoroutine(InitAppConfig(true));
					}, 
				//If a connection was not found, attempt to use cache etc
				() =>
					{
						StartCoroutine(InitAppConfig(false));
					}
				);
		}


		//----------------
		#region grabbing the app-config json, along with getting it from the correct source*

		/// <summary>
		/// Returns the correct URL for the remote app-config json
		/// </summary>
		/// <returns></returns>
		private static string GetRemoteConfigURL()
		{
			string url = GlobalAppSettingsInstance.m_remoteConfigFolderURL;
			// The subpath is concatenated as is, so the folder value needs a trailing slash.
			url += "test/app-config.json";
			return url;
		}

		/// <summary>
		/// Returns the correct path to the local fall back app-config json
		/// </summary>
		/// <returns></returns>
		private static string GetResourcesConfigPath()
		{
			string path = GlobalAppSettingsInstance.m_localConfigResourcesFolder;
			path += "test/app-config";
			return path;
		}

		/// <summary>
		/// This getter does not wait for InitAppConfig. If it is read before boot finishes, it
		/// loads the Resources copy, which a later remote or cached load then overwrites.
		/// </summary>
		public static JSONNode AppConfigJSON
		{
			get
			{
				if(m_appConfigJSON != null)
				{
					return m_appConfigJSON;
				}

				string jsonConfigString = FetchConfigFromResources(GetResourcesConfigPath());
				if(jsonConfigString != null)
				{
					Debug.Log("Successfully retrieved app config data from local offline file");
					m_appConfigJSON = JSON.Parse(jsonConfigString);
				}
				else
				{
					Debug.LogError("Failed to retrieve LOCAL app config '" + GetResourcesConfigPath() + "'");
					return null;
				}

				return m_appConfigJSON;
			}
		}

		private IEnumerator InitAppConfig(bool connectedToInternet)
		{
			if (GlobalAppSettingsInstance == null)
			{
				Debug.LogError("'" + Application.identifier + " Global Settings.asset' file not found. Create an instance (Assets/Create/Global App Settings) at the root of a Resources folder, and set values for your app.");
				yield break;
			}

			/////////////////
			// Attempt to pull json from server (Attept 1)
			bool configRetrieved = false;
			// Only set true when a fetch starts, so offline runs pass the wait loop immediately.
			bool isWaiting = false;
			if (connectedToInternet)
			{
				isWaiting = true;
				StartCoroutine(FetchConfigFromRemoteURL(GetRemoteConfigURL(), jsonString => 
				{
					// A null or empty body counts as a failure and leaves configRetrieved false,
					// so the cache is tried next.
					if (jsonString != null && jsonString != string.Empty)
					{
						Debug.Log("Successfully retrieved app config data from remote server");
					Debug.Log("json : \n" + jsonString);
						configRetrieved = true;
						m_appConfigJSON = JSON.Parse(jsonString);
						// Only a successful remote download refreshes the cache.
						CacheConfigData(jsonString);
					}
					isWaiting = false;
				}));
			}

			// wait for possible fetch attempt to complete before continuing

			while(isWaiting)
			{
				yield return false;
			}

			if(configRetrieved)
			{
				m_finished = true;
				yield break;
			}

			/////////////////
			// Attept to pull json from cache (Attept 2)

			string configJsonString = LoadCachedConfigData();
			// A copy cached by an earlier online run is preferred over the bundled file.
			if (configJsonString != null)
			{
				Debug.Log("Successfully retrieved app config data from Cached file");
				configRetrieved = true;
				m_appConfigJSON = JSON.Parse(configJsonString);

				m_finished = true;
				yield break;
			}

			/////////////////
			// Local file (Attept 3)


			configJsonString = FetchConfigFromResources(GetResourcesConfigPath());
			if(configJsonString != null)
			{
				Debug.Log("Successfully retrieved app config data from local offline file");
				m_appConfigJSON = JSON.Parse(configJsonString);
			}
			else
			{
				Debug.LogError("Failed to retrieve ANY app config");
			}


			// Set even when every source failed, so boot is not blocked. AppConfigJSON will then
			// retry the Resources file and return null if it is still missing.
			m_finished = true;
		}

		private static string FetchConfigFromResources(string path)
		{
			TextAsset textAsset = Resources.Load<TextAsset> (path);
			if(textAsset == null)
			{
				Debug.LogError("'" + path + "' file not found.");
				return null;
			}

			return textAsset.text;
		}

		private static IEnumerator FetchConfigFromRemoteURL(string url, Action<string> callback)
		{
			Debug.Log ("Fetch remote config : " + url);
			WWW configFetchRequest = new WWW(url);

			float timeoutDuration = 0;

			// Frame times are summed until 15 seconds have passed, about 900 frames at 60 fps.
			// After that the loop stops even if the request is unfinished, and the error check
			// below decides what the callback receives.
			while(!configFetchRequest.isDone && timeoutDuration < m_maxTimeoutLimit)
			{
				timeoutDuration += Time.deltaTime;
				yield return false;
			}

			if(configFetchRequest.error != null && configFetchRequest.error != string.Empty)
			{
				Debug.LogError("Config File retrieval failed: " + configFetchRequest.error);
				callback(null);
				yield break;
			}

			callback(configFetchRequest.text);
		}

		private void CacheConfigData(string jsonConfigString)
		{
			// Written encrypted, so LoadCachedConfigData must read it with the same flag.
			SaveLoadManager.SaveFile(CACHED_JSON_FILENAME, jsonConfigString, isCrypted: true);
		}

		private string LoadCachedConfigData()
		{
			return SaveLoadManager.LoadFile(CACHED_JSON_FILENAME, isCrypted: true);
		}

		#endregion
	}
}
