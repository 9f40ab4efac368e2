using UnityEngine;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// Per-app settings, loaded from "Global Settings" at the root of a Resources folder.
	/// </summary>
	[CreateAssetMenu(menuName = "Global App Settings", fileName = "Global Settings")]
	public class GlobalAppSettings : ScriptableObject
	{
		// Folder holding the remote app-config; ends with "/".
		public string m_remoteConfigFolderURL;

		// Resources folder holding the bundled app-config; empty or ending with "/".
		public string m_localConfigResourcesFolder;
	}
}
