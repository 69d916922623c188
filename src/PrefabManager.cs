/*
 * Caches prefabs by Resources path, so each path goes through Resources.Load at most once. A path
 * with no resource loads as null, and that null is cached and returned on later calls too.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class PrefabManager : MonoBehaviour
{
    private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public GameObject LoadPrefab(string prefabResourcePath)
    {
        GameObject prefab;
        if (prefabs.TryGetValue(prefabResourcePath, out prefab))
        {
            return prefab;
        }
        else
        {
            prefab = Resources.Load<GameObject>(prefabResourcePath);
            prefabs.Add(prefabResourcePath, prefab);
            return prefab;
        }
    }
}
