// Stand-in for BepInEx's settings: `Key = Value` under `[Section]`; `#` lines are comments.
using System.Text.RegularExpressions;
using UnityEngine;

namespace BepInEx.Configuration;

public class ConfigFile(string path)
{
    private readonly string text = File.Exists(path) ? File.ReadAllText(path) : "";

    /// <summary>
    /// Bind only reads the file, unlike BepInEx, which also writes missing entries with their
    /// defaults back to it.
    /// </summary>
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
        Match match = Regex.Match(text, $@"^\[{section}\][^\[]*?^\s*{key}\s*=\s*(.+?)\s*$", RegexOptions.Multiline);
        string value = match.Groups[1].Value;
        return new() { Value = !match.Success ? defaultValue : (T)(typeof(T) == typeof(KeyboardShortcut) ? KeyboardShortcut.Deserialize(value) : Convert.ChangeType(value, typeof(T))) };
    }
}

public class ConfigEntry<T>
{
    public T Value { get; internal set; }
}

public struct KeyboardShortcut
{
    private readonly KeyCode[] keys; // the main key, then its modifiers

    public KeyboardShortcut(params KeyCode[] keys) => this.keys = keys;

    public static KeyboardShortcut Deserialize(string text) => new(text.Split('+').Select(name => (KeyCode)Enum.Parse(typeof(KeyCode), name)).ToArray());

    public bool IsDown() => Input.GetKeyDown(keys[0]) && keys.Skip(1).All(Input.GetKey);
}
