/*
 * Asset holding app configuration, loaded from Resources when G.App is set.
 */
using UnityEngine;

namespace Pi {
	public class PiSetting : ScriptableObject {
    public string AndroidBundleIdentifier;
		public bool EnableAnalytics;
	}
}
