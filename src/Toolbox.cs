using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where every script reaches the shared components. Found components are remembered; a destroyed
/// one is looked up anew.
/// </summary>
public static class Toolbox
{
    private static Dictionary<Type, Component> components = new Dictionary<Type, Component>();

    public static void RegisterComponent<T>(T component) where T : Component
    {
        components[typeof(T)] = component;
    }

    /// <summary>
    /// Finds the component whether its object is active or not, since canvases hide by
    /// deactivating their own object. Null when there is none.
    /// </summary>
    public static T FindComponent<T>() where T : Component
    {
        Component component;
        if (components.TryGetValue(typeof(T), out component) && component != null)
            return (T)component;

        foreach (T found in Resources.FindObjectsOfTypeAll<T>())
        {
            // Prefab assets belong to no scene.
            if (found.gameObject.scene.IsValid())
            {
                components[typeof(T)] = found;
                return found;
            }
        }
        return null;
    }

    public static T FindRequiredComponent<T>() where T : Component
    {
        T component = FindComponent<T>();
        if (component == null)
            Debug.LogErrorFormat("[Toolbox] FindRequiredComponent<{0}>() - Cannot find the required component!", typeof(T));
        return component;
    }
}
