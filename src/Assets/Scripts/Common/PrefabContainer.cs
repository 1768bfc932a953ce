/*
 * Spawns a clone of a listed prefab chosen by its exact name, or returns null when no entry has
 * that name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scriptable list of prefabs that are spawned by name.
/// </summary>
public class PrefabContainer : ScriptableObject
{
    public List<GameObject> prefabs = new List<GameObject>();

    public GameObject SpawnPrefab(string prefabName, bool isActive = true)
    {
        // Null entries are skipped, and when two prefabs share a name the first one in the list is
        // used.
        GameObject prefab = prefabs.Find(o => o != null && o.name == prefabName);
        if (prefab == null)
        {
            return null;
        }
        GameObject spawned = (GameObject)Instantiate(prefab);
        spawned.name = prefabName;
        spawned.SetActive(isActive);
        return spawned;
    }
}
