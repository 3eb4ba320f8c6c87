// Replacement for the Easy Save plug-in (ES3): the calls the scripts make, over real files under
// Application.persistentDataPath, one JSON object of keys per file. A call without a file uses
// player.es3.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// System.Text.Json's default options write public properties but not fields, so a saved class
/// loses its public fields here, unlike Easy Save, which saves them.
/// </summary>
public static class ES3
{
    const string defaultFile = "player.es3";

    static string FullPath(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    static JsonObject Read(string file)
    {
        if (!FileExists(file)) return new JsonObject();
        return JsonNode.Parse(File.ReadAllText(FullPath(file))).AsObject();
    }

    public static bool FileExists(string file)
    {
        return File.Exists(FullPath(file));
    }

    public static void DeleteFile(string file)
    {
        File.Delete(FullPath(file));
    }

    public static void Save<T>(string key, T value, string file)
    {
        JsonObject data = Read(file);
        data[key] = JsonSerializer.SerializeToNode(value);
        Directory.CreateDirectory(Path.GetDirectoryName(FullPath(file)));
        File.WriteAllText(FullPath(file), data.ToJsonString());
    }

    public static T Load<T>(string key, string file)
    {
        if (!FileExists(file)) throw new FileNotFoundException("File \"" + file + "\" could not be found.");
        JsonNode value;
        if (!Read(file).TryGetPropertyValue(key, out value)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + file + "\".");
        return value.Deserialize<T>();
    }

    public static bool KeyExists(string key)
    {
        return KeyExists(key, defaultFile);
    }

    public static bool KeyExists(string key, string file)
    {
        return Read(file).ContainsKey(key);
    }

    public static void DeleteKey(string key)
    {
        JsonObject data = Read(defaultFile);
        data.Remove(key);
        File.WriteAllText(FullPath(defaultFile), data.ToJsonString());
    }
}
