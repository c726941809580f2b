// Stand-in for the Unity engine.
using System.Reflection;

namespace UnityEngine;

public class Object
{
    private bool destroyed;

    /// <summary>
    /// Takes effect at once; Unity destroys the object after the current update loop.
    /// </summary>
    public static void Destroy(Object obj) => obj.destroyed = true;

    public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new() { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Missing methods are skipped silently; Unity by default logs an error.
    /// </summary>
    public void SendMessage(string methodName) => gameObject.components.ForEach(component =>
        component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null));
}

public class MonoBehaviour : Component { }

public class Renderer : Component { public bool enabled = true; }

public class MeshRenderer : Renderer { }

public enum KeyCode { F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt }

// Set by the host each frame.
public static class Time { public static float unscaledTime; }

public static class Input
{
    public static readonly List<KeyCode> pressed = new();

    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

    public static bool GetKey(KeyCode key) => pressed.Contains(key);
}
