// Plays the host, a frame a line (see README).
using LocalMods;
using UnityEngine;

Host host = new();
// ReadLine returns null at end of input, which ends the loop.
while (Console.ReadLine() is string line)
{
    host.Frame(line);
    Console.WriteLine($"{host.Surfaces.Count(surface => surface.enabled)} of {host.Surfaces.Count} water surfaces shown");
}
// After input ends, the plugin gets OnDisable and then OnDestroy, the order Unity uses when an
// object is destroyed.
host.plugin.SendMessage("OnDisable");
host.plugin.SendMessage("OnDestroy");

public class Host
{
    public readonly HideWater plugin = new GameObject().AddComponent<HideWater>();

    public Host() => plugin.SendMessage("Awake");

    public readonly List<MeshRenderer> Surfaces = new();

    public void Frame(string line)
    {
        // Words play before Update, so keys and world changes on one line reach the plugin in that
        // frame.
        Array.ForEach(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), Play);
        Time.unscaledTime++;
        plugin.SendMessage("Update");
        plugin.SendMessage("LateUpdate");
        // A key lasts only for the frame whose line names it, so a shortcut's modifier goes on the
        // same line, as in "LeftControl F10".
        Input.pressed.Clear();
    }

    public void Play(string word)
    {
        GameObject made = new();
        if (word == "world")
        {
            (ZNetScene.instance, Player.m_localPlayer) = (made.AddComponent<ZNetScene>(), made.AddComponent<Player>());
            WaterVolume.Instances.Clear();
            Water.Instances.Clear();
            Surfaces.Clear();
            // The world's renderer shares the Water's GameObject, but no field links the two,
            // unlike a volume's m_waterSurface.
            Surfaces.Add(made.AddComponent<MeshRenderer>());
            Water.Instances.Add(made.AddComponent<Water>());
        }
        else if (word == "water")
        {
            WaterVolume.Instances.Add(made.AddComponent<WaterVolume>());
            Surfaces.Add(WaterVolume.Instances.Last().m_waterSurface = made.AddComponent<MeshRenderer>());
        }
        else if (word == "leave")
        {
            (ZNetScene.instance, Player.m_localPlayer) = (null, null);
        }
        else
        {
            // Any other word is read as a key name; Enum.Parse throws on an unknown or wrongly
            // cased name.
            Input.pressed.Add(Enum.Parse<KeyCode>(word));
        }
    }
}
