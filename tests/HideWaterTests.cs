/*
 * Runs the plugin through Host, one input line a frame, and reads the surfaces as digits in
 * creation order. xUnit builds a fresh Host for each test, but the static lists and scene fields
 * carry over, so each test plays "world", which resets them, before it checks anything. Tests
 * without a settings file expect F9 to toggle.
 */
using UnityEngine;
using Xunit;

// One class, so its tests run one at a time.
public class HideWaterTests
{
    private Host host = new();

    // A frame a line; then a digit a surface, 1 where it is shown.
    private string Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Frame(line);
        }
        return string.Concat(host.Surfaces.Select(surface => surface.enabled ? 1 : 0));
    }

    [Fact]
    public void SettingsSetTheKeyAndHideOnWorldEntry()
    {
        Directory.CreateDirectory("BepInEx/config");
        File.WriteAllText("BepInEx/config/com.local.valheim.hidewater.cfg", "[General]\nToggleKey = F10 + LeftControl\nStartHidden = true");
        host = new();
        // The file can go at once, because the plugin's ConfigFile read it when new Host added the
        // plugin.
        Directory.Delete("BepInEx", true);
        Assert.Equal("0", Run("world", "F10"));
        Assert.Equal("1", Run("LeftControl F10"));
    }

    [Fact]
    public void KeyHidesEverySurfaceAndShowsThemAsTheyWere()
    {
        Run("world");
        host.Surfaces[0].enabled = false;
        // The world's surface and two volumes are all hidden; F9 again brings back only those
        // shown before, so the world's stays off.
        Assert.Equal("000", Run("water water F9"));
        Assert.Equal("011", Run("F9"));
    }

    [Fact]
    public void WaterStaysHidden()
    {
        Run("world F9");
        host.Surfaces[0].enabled = true;
        // The re-shown world surface is expected hidden again in this frame, and the new volume
        // only in a later one.
        Assert.Equal("01", Run("water"));
        Assert.Equal("00", Run("")); // the next scan
    }

    [Fact]
    public void LeavingOrDisablingRestoresEachSurface()
    {
        Run("world water");
        host.Surfaces[0].enabled = false;
        Assert.Equal("01", Run("F9", "leave"));
        Run("world F9");
        host.plugin.SendMessage("OnDisable");
        Assert.True(host.Surfaces[0].enabled);
    }

    [Fact]
    public void KeyDoesNothingBeforeThePlayerOrOutsideAWorld()
    {
        Run("world");
        Player.m_localPlayer = null;
        Assert.Equal("1", Run("F9"));
        (ZNetScene.instance, Player.m_localPlayer) = (null, new());
        Assert.Equal("1", Run("F9"));
    }

    [Fact]
    public void DeadOrMissingSurfacesArePassedOver()
    {
        StringWriter log = new();
        Console.SetOut(log);
        host.Play("world");
        // A Water with no renderer and a volume with no GameObject or surface; the log should
        // count only the world's renderer.
        Water.Instances.Add(new GameObject().AddComponent<Water>());
        WaterVolume.Instances.Add(new());
        Run("F9");
        Assert.Contains("Found 1 water renderers", log.ToString());
        UnityEngine.Object.Destroy(host.Surfaces[0]);
        // F9 would show the surface again, but the destroyed one is expected to be left alone.
        Assert.Equal("0", Run("F9"));
    }
}
