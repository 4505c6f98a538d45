// Stand-in for BepInEx's config file: `key = value` lines under `[section]` headers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BepInEx.Configuration;

public class ConfigFile
{
    private readonly string path;

    public ConfigFile(string path)
    {
        this.path = path;
    }

    // A key that the file lacks gets its default written, for a user to edit.
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
        var lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
        int at = lines.FindIndex(line => line.Trim() == $"[{section}]");
        if (at < 0)
        {
            at = lines.Count;
            lines.Add($"[{section}]");
        }
        for (int i = at + 1; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
        {
            var parts = lines[i].Split(new[] { '=' }, 2);
            if (parts.Length == 2 && parts[0].Trim() == key)
            {
                return new ConfigEntry<T>((T)Convert.ChangeType(parts[1].Trim(), typeof(T), CultureInfo.InvariantCulture));
            }
        }
        string text = Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
        lines.InsertRange(at + 1, new[] { $"## {description}", $"{key} = {(defaultValue is bool ? text.ToLowerInvariant() : text)}" });
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllLines(path, lines);
        return new ConfigEntry<T>(defaultValue);
    }
}

public class ConfigEntry<T>
{
    public ConfigEntry(T value)
    {
        Value = value;
    }

    /// <summary>
    /// This stub's Value has no setter, unlike BepInEx's ConfigEntry, whose Value can be set at run
    /// time.
    /// </summary>
    public T Value { get; }
}
