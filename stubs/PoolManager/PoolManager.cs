// Stand-in for PathologicalGames PoolManager: only the members the game calls. Pools spawn real GameObjects and reuse despawned ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    // A pool that the scene does not hold is made on first use, with prefabs loaded from Resources by name.
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                if (pools.TryGetValue(key, out SpawnPool pool) && pool != null) return pool;
                pool = new GameObject(key + "Pool").AddComponent<SpawnPool>();
                pool.poolName = key;
                return pools[key] = pool;
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
        readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();
        int count;

        public Transform Spawn(string prefabName) => Spawn(prefabName, Vector3.zero, Quaternion.identity, null);

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform inst = null;
            if (despawned.TryGetValue(prefabName, out List<Transform> free))
            {
                free.RemoveAll(t => t == null);
                if (free.Count > 0) { inst = free[free.Count - 1]; free.RemoveAt(free.Count - 1); }
            }
            if (inst == null)
            {
                var prefab = Resources.Load(prefabName) as GameObject;
                GameObject go = prefab != null ? (GameObject)Instantiate(prefab, pos, rot) : new GameObject(prefabName);
                go.name = prefabName + (++count).ToString("000");
                inst = go.transform;
            }
            inst.SetParent(parent != null ? parent : transform);
            inst.position = pos;
            inst.rotation = rot;
            spawned[inst] = prefabName;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null || !spawned.TryGetValue(instance, out string prefabName)) return;
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
            if (!despawned.TryGetValue(prefabName, out List<Transform> free)) despawned[prefabName] = free = new List<Transform>();
            free.Add(instance);
        }
    }
}
