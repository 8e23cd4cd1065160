// Stands in for Easy Save 2 (ES2): typed values saved under "file?tag=name" paths, one JSON file per save file in the save folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ES2Types;
using UnityEngine;

public static class ES2
{
    const string Untagged = "";

    public static void Save<T>(T param, string path)
    {
        var (file, tag) = Parse(path);
        var values = Read(file) ?? new Dictionary<string, JsonElement>();
        values[tag ?? Untagged] = ES2Type.Write(param);
        Write(file, values);
    }

    public static T Load<T>(string path)
    {
        var (file, tag) = Parse(path);
        var values = Read(file) ?? throw new FileNotFoundException("Easy Save 2: no save file '" + file + "'", FullPath(file));
        if (!values.TryGetValue(tag ?? Untagged, out var value))
        {
            throw new KeyNotFoundException("Easy Save 2: no tag '" + tag + "' in '" + file + "'");
        }
        return ES2Type.Read<T>(value);
    }

    public static bool Exists(string path)
    {
        var (file, tag) = Parse(path);
        var values = Read(file);
        return values != null && (tag == null || values.ContainsKey(tag));
    }

    public static void Delete(string path)
    {
        // The tag is dropped here, so the whole file is deleted. Easy Save 2 deletes only the
        // tagged value when the path carries a tag.
        string full = FullPath(Parse(path).file);
        if (File.Exists(full))
        {
            File.Delete(full);
        }
    }

    static (string file, string tag) Parse(string path)
    {
        int query = path.IndexOf('?');
        if (query < 0)
        {
            return (path, null);
        }
        string tag = null;
        // Only the tag parameter is read. Other path parameters that Easy Save 2 honours, such as
        // encrypt and password, are ignored, so values are stored as plain JSON.
        foreach (var part in path.Substring(query + 1).Split('&'))
        {
            if (part.StartsWith("tag="))
            {
                tag = part.Substring(4);
            }
        }
        return (path.Substring(0, query), tag);
    }

    static string FullPath(string file) => Path.Combine(Application.persistentDataPath, file);

    static Dictionary<string, JsonElement> Read(string file)
    {
        string full = FullPath(file);
        return File.Exists(full) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(full)) : null;
    }

    static void Write(string file, Dictionary<string, JsonElement> values)
    {
        string full = FullPath(file);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, JsonSerializer.Serialize(values));
    }
}
