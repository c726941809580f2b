/*
 * Toggles the drawing of water surfaces by disabling their renderers, using a configurable key and
 * an option to start each world hidden. Update watches ZNetScene.instance; when it changes, saved
 * renderer states are restored and per-world state is reset. While a world exists, Scan collects
 * water renderers every two seconds of unscaled time, and LateUpdate keeps them disabled while
 * hidden. HideRenderers records each renderer's original enabled flag and Restore writes those
 * flags back, so the two work as a pair.
 */
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;

namespace LocalMods;

[BepInPlugin("com.local.valheim.hidewater", "HideWater", "1.0.0")]
public sealed class HideWater : BaseUnityPlugin
{
    private readonly HashSet<Renderer> renderers = new();
    /// <summary>
    /// Holds each renderer's enabled flag from before it was first hidden. Only HideRenderers adds
    /// entries, and Restore empties the dictionary.
    /// </summary>
    private readonly Dictionary<Renderer, bool> savedStates = new();
    /// <summary>
    /// Reused buffer for destroyed keys, because entries cannot be removed from savedStates while
    /// it is being enumerated.
    /// </summary>
    private readonly List<Renderer> stale = new();
    private ConfigEntry<KeyboardShortcut> toggleKey = null!;
    private ConfigEntry<bool> startHidden = null!;
    private ZNetScene world;
    private bool hidden;
    private bool loggedScan;
    private float nextScan;

    private void Awake()
    {
        toggleKey = Config.Bind("General", "ToggleKey", new KeyboardShortcut(KeyCode.F9), "Toggle water rendering. Supports modifier keys; F8 is reserved for Fish Tracker.");
        startHidden = Config.Bind("General", "StartHidden", false, "Hide water automatically on each world entry.");
    }

    private void Update()
    {
        ZNetScene currentWorld = ZNetScene.instance;
        // Covers a new, changed or vanished scene instance. Restoring before Clear puts back the
        // old world's renderers that still exist.
        if (world != currentWorld)
        {
            Restore();
            renderers.Clear();
            world = currentWorld;
            hidden = startHidden.Value;
            loggedScan = false;
            nextScan = 0;
            if (world && hidden)
            {
                LogState();
            }
        }

        if (!world)
        {
            return;
        }

        if (Time.unscaledTime >= nextScan)
        {
            Scan();
            nextScan = Time.unscaledTime + 2;
        }

        // Scanning keeps running without a local player, but toggling waits until one exists.
        if (!Player.m_localPlayer)
        {
            return;
        }

        if (toggleKey.Value.IsDown())
        {
            hidden = !hidden;
            if (hidden)
            {
                Scan();
            }
            else
            {
                Restore();
            }
            LogState();
        }
    }

    private void Scan()
    {
        // Unity's overloaded bool test is false for destroyed objects, so this drops renderers
        // whose water no longer exists.
        renderers.RemoveWhere(renderer => !renderer);
        stale.Clear();
        foreach (KeyValuePair<Renderer, bool> state in savedStates)
        {
            if (!state.Key)
            {
                stale.Add(state.Key);
            }
        }
        foreach (Renderer renderer in stale)
        {
            savedStates.Remove(renderer);
        }

        foreach (WaterVolume volume in WaterVolume.Instances)
        {
            if (volume && volume.m_waterSurface)
            {
                renderers.Add(volume.m_waterSurface);
            }
        }

        foreach (Water water in Water.Instances)
        {
            if (!water)
            {
                continue;
            }

            MeshRenderer waterRenderer = water.GetComponent<MeshRenderer>();
            if (waterRenderer)
            {
                renderers.Add(waterRenderer);
            }
        }

        if (!loggedScan && renderers.Count > 0)
        {
            Logger.LogInfo($"Found {renderers.Count} water renderers");
            loggedScan = true;
        }

        if (hidden)
        {
            HideRenderers();
        }
    }

    private void LateUpdate()
    {
        // Runs after every Update each frame and disables again any tracked renderer that was
        // enabled since the last pass.
        if (world && hidden)
        {
            HideRenderers();
        }
    }

    private void HideRenderers()
    {
        foreach (Renderer renderer in renderers)
        {
            if (!renderer)
            {
                continue;
            }

            if (!savedStates.ContainsKey(renderer))
            {
                // The flag is saved only once, so hiding again never overwrites the original flag
                // with false.
                savedStates.Add(renderer, renderer.enabled);
            }
            if (renderer.enabled)
            {
                renderer.enabled = false;
            }
        }
    }

    private void Restore()
    {
        foreach (KeyValuePair<Renderer, bool> state in savedStates)
        {
            if (state.Key)
            {
                state.Key.enabled = state.Value;
            }
        }
        savedStates.Clear();
    }

    private void LogState()
    {
        Logger.LogInfo(hidden ? "Water rendering disabled" : "Water rendering enabled");
    }

    /// <summary>
    /// Clearing world means that once the plugin is enabled again, the next Update treats any
    /// existing scene as new and applies StartHidden again.
    /// </summary>
    private void OnDisable()
    {
        Restore();
        renderers.Clear();
        world = null;
    }

    private void OnDestroy()
    {
        Restore();
    }
}
