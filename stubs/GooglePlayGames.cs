// Stand-in for Google Play Games and Unity's Social API (a sign-in and leaderboard service, not
// rebuilt): sign-in succeeds unless GAME_OFFLINE=1; reported scores are kept and the leaderboard
// shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                // Success here follows Application.internetReachability. Real sign-in goes through
                // the Play Games service.
                bool success = NetworkReachability.NotReachable != Application.internetReachability;
                Debug.Log("[sign-in] " + (success ? "signed in" : "failed"));
                callback(success);
            }
        }

        internal static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.ContainsKey(board))
            {
                scores[board] = new List<long>();
            }
            scores[board].Add(score);
            Debug.Log("[leaderboard] score " + score + " reported to " + board);
            // The callback gets true at once. With the real Social API the report completes later
            // and can fail.
            callback(true);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// <summary>
        /// Only logs the stored scores, highest first. The plug-in opens its leaderboard screen
        /// instead.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            List<long> board;
            Social.scores.TryGetValue(leaderboardId, out board);
            Debug.Log("[leaderboard] " + leaderboardId + ": " + (null == board ? "no scores" : string.Join(", ", board.OrderByDescending(s => s))));
        }
    }
}
