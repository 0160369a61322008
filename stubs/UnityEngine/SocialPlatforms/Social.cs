// Stand-in for UnityEngine's Social API and UnityEngine.SocialPlatforms.IAchievement: achievements kept in memory for the local player.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;
        }

        static readonly Dictionary<string, Achievement> reported = new Dictionary<string, Achievement>();

        public static void LoadAchievements(Action<IAchievement[]> callback) =>
            callback(reported.Values.ToArray<IAchievement>());

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!reported.TryGetValue(achievementID, out Achievement a))
            {
                reported[achievementID] = a = new Achievement { id = achievementID };
            }
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements:");
            foreach (Achievement a in reported.Values)
            {
                Console.WriteLine($"  {a.id} {a.percentCompleted:0.#}%{(a.completed ? " (completed)" : "")}");
            }
        }
    }
}
