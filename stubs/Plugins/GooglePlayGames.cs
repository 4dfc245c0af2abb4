// Stand-in for the games-platform plug-in (not the platform SDK): Activate makes the engine
// stand-in's local sign-in platform the active Social platform.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void Activate()
        {
            if (!(Social.Active is LocalPlatform)) Social.Active = new LocalPlatform();
        }
    }
}
