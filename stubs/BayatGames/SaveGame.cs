// Stand-in for BayatGames Save Game Free's SaveGame: one JSON file per key under Application.persistentDataPath.
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public static class SaveGame
    {
        public static void Save<T>(string identifier, T obj)
        {
            string path = PathOf(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(obj));
        }

        public static T Load<T>(string identifier, T defaultValue)
        {
            string path = PathOf(identifier);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : defaultValue;
        }

        private static string PathOf(string identifier)
        {
            return Path.Combine(Application.persistentDataPath, identifier);
        }
    }
}
