// Stand-in for the BepInEx mod loader.
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx;

public class BepInPlugin(string GUID, string Name, string Version) : Attribute
{
    public readonly string GUID = GUID, Name = Name, Version = Version;
}

public abstract class BaseUnityPlugin : MonoBehaviour
{
    protected BaseUnityPlugin()
    {
        BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
        Config = new ConfigFile($"BepInEx/config/{info.GUID}.cfg");
        Logger = new ManualLogSource(info.Name);
    }

    public ConfigFile Config { get; }

    protected ManualLogSource Logger { get; }
}

public class ManualLogSource(string name)
{
    /// <summary>
    /// Writes straight to the console; BepInEx passes entries to its log listeners.
    /// </summary>
    public void LogInfo(object data) => Console.WriteLine($"[Info: {name}] {data}");
}
