// Stand-in for the Google Play Games plug-in, a sign-in and achievements service that is not
// rebuilt here. It signs in unless SignInFails is set, records what it is sent while signed in,
// answers false while signed out, and its screens print what it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>Set by the host's --offline option, or by a test.</summary>
        public static bool SignInFails;

        public readonly HashSet<string> Unlocked = new HashSet<string>();
        public readonly Dictionary<string, int> Increments = new Dictionary<string, int>();
        public readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !SignInFails;
            Engine.Event(authenticated ? "Play Games: signed in" : "Play Games: sign-in failed");
            callback(authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated && progress >= 100) Unlocked.Add(achievementID);
            callback(authenticated);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (authenticated) Increments[achievementID] = Increments.GetValueOrDefault(achievementID) + steps;
            callback(authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated) BestScores[board] = Math.Max(score, BestScores.GetValueOrDefault(board, long.MinValue));
            callback(authenticated);
        }

        public void ShowAchievementsUI() => Engine.Event("Play Games achievements: " +
            string.Join(", ", Unlocked.Concat(Increments.Select(i => i.Key + " +" + i.Value))));

        public void ShowLeaderboardUI() => Engine.Event("Play Games leaderboards: " +
            string.Join(", ", BestScores.Select(s => s.Key + " " + s.Value)));
    }
}
