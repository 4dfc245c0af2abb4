/*
 * Builds the Google Play store page URL by appending the Android bundle identifier from G.Setting
 * as the id parameter.
 */
using UnityEngine;

namespace Pi
{
    public class GooglePlayTool : IAppStoreTool
    {
        public GooglePlayTool()
        {
        }

        public string GetAppUrl()
        {
            return "https://play.google.com/store/apps/details?id=" + G.Setting.AndroidBundleIdentifier;
        }
    }
}
