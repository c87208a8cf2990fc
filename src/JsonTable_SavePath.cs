/*
 * Keeps one instance of T per type. It is read from T's JSON file in the persistent data folder,
 * or made new, and written back by Save.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

// A table kept as JSON in the persistent data folder.
public static class JsonTable_SavePath<T> where T : new()
{
    static T s_instance;
    static string s_path;

    public static T Instance
    {
        get
        {
            string path = Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json");
            // Loads only when the path changes, so edits to the cached object last until Save
            // writes them.
            if (path != s_path)
            {
                s_path = path;
                s_instance = File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
            }
            return s_instance;
        }
    }

    public static void Save()
    {
        // Uses the path set by Instance, so Instance must be read before Save.
        Directory.CreateDirectory(Path.GetDirectoryName(s_path));
        File.WriteAllText(s_path, JsonConvert.SerializeObject(s_instance));
    }
}
