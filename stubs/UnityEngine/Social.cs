// Stand-in for the Unity engine's social API (not Unity): a sign-in stand-in whose Authenticate
// succeeds; ReportScore keeps and prints the score per board; ShowLeaderboardUI prints them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    public class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;
        public void Authenticate(Action<bool> callback) { authenticated = true; Debug.Log("Social: signed in"); callback(true); }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            Debug.Log("Social: score " + score + " reported to " + board);
            callback?.Invoke(true);
        }
        public void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard");
            foreach (var kv in Scores) Debug.Log("  " + kv.Key + ": " + kv.Value);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}
