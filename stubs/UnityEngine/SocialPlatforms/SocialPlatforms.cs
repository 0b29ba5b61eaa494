// Stand-in for UnityEngine.SocialPlatforms and UnityEngine.Social (Unity engine): the platform
// leaderboards and achievements, with a local user who is never signed in. Sign-in is refused and
// every report or load answers false.
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The player on this device.</summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>One score of a leaderboard.</summary>
    public interface IScore
    {
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        void ReportProgress(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>A local user whose sign-in the platform refuses.</summary>
    public class LocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        public string id
        {
            get { return string.Empty; }
        }

        public string userName
        {
            get { return string.Empty; }
        }

        public bool underage
        {
            get { return false; }
        }

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    /// <summary>A leaderboard that cannot be loaded without a signed-in user.</summary>
    public class Leaderboard : ILeaderboard
    {
        private IScore[] _scores = new IScore[0];

        public string id { get; set; }

        public IScore[] scores
        {
            get { return _scores; }
        }

        public void LoadScores(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    /// <summary>An achievement whose progress cannot be reported without a signed-in user.</summary>
    public class Achievement : IAchievement
    {
        public string id { get; set; }

        public double percentCompleted { get; set; }

        public void ReportProgress(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}

namespace UnityEngine
{
    /// <summary>Entry point of the platform's social services.</summary>
    public static class Social
    {
        private static readonly ILocalUser _localUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return _localUser; }
        }

        public static ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard();
        }

        public static IAchievement CreateAchievement()
        {
            return new Achievement();
        }

        /// <summary>Shows nothing: the platform screens need a signed-in user.</summary>
        public static void ShowLeaderboardUI()
        {
        }

        /// <summary>Shows nothing: the platform screens need a signed-in user.</summary>
        public static void ShowAchievementsUI()
        {
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
