// Stand-in for Google Play Games' saved games: keeps the last saved data in a file beside PlayerPrefs.
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public static class CloudSave
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "CloudSave.json"); } }

        public static void Save(string data)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, data);
        }

        // null when nothing was saved yet.
        public static string Load()
        {
            return File.Exists(FilePath) ? File.ReadAllText(FilePath) : null;
        }
    }
}
