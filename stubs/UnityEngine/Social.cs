// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the platform's
// leaderboard service is not rebuilt; this one keeps the scores reported and prints what it does.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        /// <summary>Every score reported, by leaderboard id.</summary>
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static ILocalUser localUser => user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            Console.WriteLine("[Social] ReportScore " + score + " to " + board);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Console.WriteLine("[Social] ShowLeaderboardUI"); }

        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("[Social] Authenticate");
                callback(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int index) { Host.LoadLevel(index); }
    }
}
