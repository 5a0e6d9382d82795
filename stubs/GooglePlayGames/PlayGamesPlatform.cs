// Stand-in for Google Play Games: the setting GOOGLEPLAY_USER names the player who signs in; scores and achievements are kept for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private string _player;
        private readonly Dictionary<string, int> _steps = new Dictionary<string, int>();
        private readonly HashSet<string> _unlocked = new HashSet<string>();
        private readonly List<(string Board, long Score)> _scores = new List<(string, long)>();

        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        internal static void Reset()
        {
            Instance = new PlayGamesPlatform();
        }

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public void Authenticate(Action<bool> callback)
        {
            string player = Environment.GetEnvironmentVariable("GOOGLEPLAY_USER");
            // An empty setting counts as no player, and the callback runs inside the call rather
            // than after Google Play's sign-in completes.
            _player = string.IsNullOrEmpty(player) ? null : player;
            callback(_player != null);
        }

        public void SignOut()
        {
            _player = null;
        }

        public string GetUserDisplayName()
        {
            return _player ?? string.Empty;
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (_player != null)
            {
                _steps[achievementID] = (_steps.TryGetValue(achievementID, out int kept) ? kept : 0) + steps;
            }
            callback(_player != null);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (_player != null && progress >= 100)
            {
                _unlocked.Add(achievementID);
            }
            callback(_player != null);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (_player != null)
            {
                _scores.Add((board, score));
            }
            callback(_player != null);
        }

        public void ShowLeaderboardUI(string board)
        {
            // Prints instead of opening Google Play's leaderboard screen; every report is kept, so
            // one player's scores can repeat.
            Debug.Log("Google Play leaderboard " + board + ": " + string.Join(", ", _scores.Where(s => s.Board == board).Select(s => s.Score).OrderByDescending(s => s)));
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Google Play achievements: " + string.Join(", ", _steps.Select(s => s.Key + " " + s.Value + " steps").Concat(_unlocked.Select(u => u + " unlocked"))));
        }
    }
}
