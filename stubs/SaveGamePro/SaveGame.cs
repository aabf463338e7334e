// Stand-in for BayatGames.SaveGamePro.SaveGame (Save Game Pro): each identifier is one JSON file under
// Application.persistentDataPath, written and read by Serialization/SaveGameJson.cs.
using System.IO;
using BayatGames.SaveGamePro.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BayatGames.SaveGamePro
{
    public static class SaveGame
    {
        public static void Save<T>(string identifier, T value)
        {
            string path = PathOf(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, SaveGameJson.Write(value, false).ToString(Formatting.Indented));
        }

        public static T Load<T>(string identifier)
        {
            return Load(identifier, default(T));
        }

        /// <summary>The saved value, converted to T (a name saved as a string loads as an enum); defaultValue if nothing is saved.</summary>
        public static T Load<T>(string identifier, T defaultValue)
        {
            if (!Exists(identifier)) return defaultValue;
            return (T)SaveGameJson.Read(Parse(identifier), typeof(T));
        }

        /// <summary>Fills an existing object with the saved value: fields are set, lists and dictionaries refilled.</summary>
        public static void LoadInto<T>(string identifier, T value)
        {
            if (!Exists(identifier)) return;
            SaveGameJson.ReadInto(Parse(identifier), value);
        }

        public static bool Exists(string identifier)
        {
            return File.Exists(PathOf(identifier));
        }

        public static void Delete(string identifier)
        {
            if (Exists(identifier)) File.Delete(PathOf(identifier));
        }

        static string PathOf(string identifier)
        {
            return Path.Combine(Application.persistentDataPath, identifier + ".json");
        }

        static JToken Parse(string identifier)
        {
            return JToken.Parse(File.ReadAllText(PathOf(identifier)));
        }
    }
}
