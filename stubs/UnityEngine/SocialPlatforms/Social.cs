// Stand-in for UnityEngine's Social API and UnityEngine.SocialPlatforms.IAchievement/ILocalUser: a local player who signs in at once, and the achievements reported, kept in a file under the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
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

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("Social: local player signed in");
                callback(true);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        static string FilePath => Path.Combine(Application.persistentDataPath, "achievements.txt");

        static Achievement[] Reported() => !File.Exists(FilePath) ? new Achievement[0] : File.ReadAllLines(FilePath)
            .Select(line => line.Split(' '))
            .Select(p => new Achievement { id = p[0], percentCompleted = double.Parse(p[1], CultureInfo.InvariantCulture) })
            .ToArray();

        public static void LoadAchievements(Action<IAchievement[]> callback) =>
            callback(Reported().ToArray<IAchievement>());

        /// <summary>
        /// Keeps the higher of the stored and the new progress, rewrites the file at once and
        /// always calls back with true, with no platform service involved.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var reported = Reported().ToDictionary(a => a.id);
            if (!reported.TryGetValue(achievementID, out Achievement a))
            {
                reported[achievementID] = a = new Achievement { id = achievementID };
            }
            a.percentCompleted = Math.Max(a.percentCompleted, progress);
            File.WriteAllLines(FilePath, reported.Values.Select(r => r.id + " " + r.percentCompleted.ToString(CultureInfo.InvariantCulture)));
            Debug.Log($"Social: achievement {achievementID} reported {progress:0.#}%");
            callback(true);
        }

        /// <summary>
        /// Prints the reported achievements to the console instead of opening a platform
        /// achievements screen.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements:");
            foreach (Achievement a in Reported())
            {
                Console.WriteLine($"  {a.id} {a.percentCompleted:0.#}%{(a.completed ? " (completed)" : "")}");
            }
        }
    }
}
