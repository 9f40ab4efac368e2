// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) with the local
// platform that Unity uses off-device: sign-in succeeds, reports are kept and answered true.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        void ReportProgress(Action<bool> callback);
    }

    public interface IScore
    {
        string leaderboardID { get; }
        long value { get; }
    }

    class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    class LocalAchievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }

        public void ReportProgress(Action<bool> callback)
        {
            Social.s_achievements.RemoveAll(a => a.id == id);
            Social.s_achievements.Add(this);
            callback(true);
        }
    }

    class LocalScore : IScore
    {
        public string leaderboardID { get; set; }
        public long value { get; set; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        internal static readonly List<IAchievement> s_achievements = new List<IAchievement>();
        static readonly List<IScore> s_scores = new List<IScore>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static IAchievement CreateAchievement() { return new LocalAchievement(); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            s_scores.Add(new LocalScore { leaderboardID = board, value = score });
            callback(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback) { callback(s_achievements.ToArray()); }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(s_scores.FindAll(s => s.leaderboardID == leaderboardID).ToArray());
        }
    }
}
