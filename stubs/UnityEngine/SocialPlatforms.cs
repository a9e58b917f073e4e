// Stand-in for UnityEngine's Social API: a local player's sign-in, leaderboards and achievements that keep what is reported.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        internal static LocalUser Current = new LocalUser();

        static LocalUser()
        {
            EngineLoop.Resetting += () => Current = new LocalUser();
        }

        public bool authenticated { get; private set; }
        public string userName { get { return authenticated ? "Player" : string.Empty; } }
        public string id { get { return authenticated ? "local_player" : "0"; } }

        /// <summary>
        /// Sign-in here always succeeds at once and no platform is asked; in Unity the outcome
        /// comes from the active social platform.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }

        internal void SignOut()
        {
            authenticated = false;
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        // Best score per leaderboard id, progress per achievement id.
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        public static ILocalUser localUser { get { return LocalUser.Current; } }

        /// <summary>
        /// Only the highest score per board is kept here, and nothing is sent anywhere; the
        /// callback gets whether the local user is signed in.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok && (!Scores.TryGetValue(board, out long best) || score > best))
                Scores[board] = score;
            callback?.Invoke(ok);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok && (!Achievements.TryGetValue(achievementID, out double done) || progress > done))
                Achievements[achievementID] = progress;
            callback?.Invoke(ok);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + string.Join(", ", Scores));
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Achievements: " + string.Join(", ", Achievements));
        }
    }
}
