// Helpers for the scene builders: scene objects, components, labels, arrays and prefabs.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    /// <summary>
    /// SetParent with false keeps the local position, rotation and scale as created instead of
    /// preserving world values, and a null parent leaves the object at the scene root; passing
    /// false for active builds it hidden.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call creates a fresh object, so every returned T sits alone on its own object.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    public static Text Label(string name, string text, Transform parent, bool active = true)
    {
        Text label = Add<Text>(name, parent, active);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Names are the base plus the index, e.g. Many&lt;Button&gt;("roomButton", 6, p) gives
    /// roomButton0 to roomButton5; a count of zero returns an empty array and a negative count
    /// throws when the array is allocated.
    /// </summary>
    public static T[] Many<T>(string name, int count, Transform parent, bool active = true) where T : Component
    {
        var items = new T[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = Add<T>(name + i, parent, active);
        }
        return items;
    }

    /// <summary>
    /// Unlike Many, these objects default to hidden.
    /// </summary>
    public static GameObject[] Objs(string name, int count, Transform parent, bool active = false)
    {
        var items = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = Obj(name + i, parent, active);
        }
        return items;
    }

    /// <summary>
    /// Makes count new objects of T that are only named base plus index, e.g. sign0 to sign11 for
    /// Assets&lt;Texture2D&gt;("sign", 12).
    /// </summary>
    public static T[] Assets<T>(string name, int count) where T : UnityEngine.Object, new()
    {
        var items = new T[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = new T { name = name + i };
        }
        return items;
    }

    public static GameObject Prefab(string name)
    {
        return EngineHost.Prefab(name);
    }

    /// <summary>
    /// The panel object starts hidden; a null callback registers no listener, as FreeTicketsButton
    /// does with both.
    /// </summary>
    public static GAui Panel(string name, Transform parent, UnityAction moveInEnded, UnityAction moveOutEnded)
    {
        GAui anim = Add<GAui>(name, parent, false);
        if (moveInEnded != null) anim.m_OnMoveInEnded.AddListener(moveInEnded);
        if (moveOutEnded != null) anim.m_OnMoveOutEnded.AddListener(moveOutEnded);
        return anim;
    }

    /// <summary>
    /// Lets a parameterless handler listen to a typed change event; the new value is dropped, so
    /// the handler must read the current state itself.
    /// </summary>
    public static void OnChange<T>(UnityEvent<T> changed, Action handler)
    {
        changed.AddListener(value => handler());
    }
}
