// Stand-in for Google Play Games saved games: keeps each named save in a file under the data folder; answers on the next frame.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames
{
    public static class SavedGames
    {
        static string PathOf(string filename) => Path.Combine(Application.persistentDataPath, "SavedGames", filename);

        public static void Save(string filename, byte[] data, Action<bool> done)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(filename)));
            File.WriteAllBytes(PathOf(filename), data);
            Debug.Log("SavedGames: saved " + filename + " (" + data.Length + " bytes)");
            Engine.Post(() => done(true));
        }

        public static void Load(string filename, Action<bool, byte[]> done)
        {
            bool found = File.Exists(PathOf(filename));
            Debug.Log("SavedGames: " + (found ? "read " : "no save named ") + filename);
            byte[] data = found ? File.ReadAllBytes(PathOf(filename)) : null;
            Engine.Post(() => done(found, data));
        }
    }
}
