// Stands in for Pool Boss (DarkTonic.PoolBoss): pools of prefab clones that are spawned and despawned instead of created and destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.PoolBoss
{
    public class PoolItemInstanceList
    {
        internal Transform SourceTrans;
        public int ItemHardLimit;
        public readonly List<Transform> SpawnedClones = new List<Transform>();
        internal readonly List<Transform> DespawnedClones = new List<Transform>();

        internal void Prune()
        {
            SpawnedClones.RemoveAll(t => t == null);
            DespawnedClones.RemoveAll(t => t == null);
        }
    }

    public static class PoolBoss
    {
        static readonly Dictionary<string, PoolItemInstanceList> pools = new Dictionary<string, PoolItemInstanceList>();

        static PoolBoss()
        {
            Engine.Resetting += () => pools.Clear();
        }

        public static void CreatePool(Transform prefab, int hardLimit)
        {
            pools[prefab.name] = new PoolItemInstanceList { SourceTrans = prefab, ItemHardLimit = hardLimit };
        }

        public static Transform SpawnInPool(Transform transToSpawn, Vector3 position, Quaternion rotation)
        {
            var pool = PoolItemInfoByName(transToSpawn.name);
            if (pool == null)
            {
                return null;
            }
            Transform clone;
            if (pool.DespawnedClones.Count > 0)
            {
                clone = pool.DespawnedClones[0];
                pool.DespawnedClones.RemoveAt(0);
                clone.position = position;
                clone.rotation = rotation;
            }
            else if (pool.SpawnedClones.Count < pool.ItemHardLimit)
            {
                clone = Object.Instantiate(pool.SourceTrans, position, rotation);
                clone.name = pool.SourceTrans.name;
            }
            else
            {
                Debug.Log("Pool Boss: '" + transToSpawn.name + "' has reached its hard limit of " + pool.ItemHardLimit);
                return null;
            }
            pool.SpawnedClones.Add(clone);
            clone.gameObject.SetActive(true);
            return clone;
        }

        public static void Despawn(Transform transToDespawn)
        {
            foreach (var pool in pools.Values)
            {
                if (pool.SpawnedClones.Remove(transToDespawn))
                {
                    pool.DespawnedClones.Add(transToDespawn);
                    transToDespawn.gameObject.SetActive(false);
                    return;
                }
                if (pool.DespawnedClones.Contains(transToDespawn))
                {
                    return;
                }
            }
            Debug.LogError("Pool Boss: '" + transToDespawn.name + "' is not a pool clone and cannot be despawned");
        }

        public static PoolItemInstanceList PoolItemInfoByName(string itemName)
        {
            if (!pools.TryGetValue(itemName, out var pool))
            {
                Debug.LogError("Pool Boss: no pool named '" + itemName + "'");
                return null;
            }
            pool.Prune();
            return pool;
        }

        public static int PrefabSpawnedCount(Transform transPrefab)
        {
            var pool = PoolItemInfoByName(transPrefab.name);
            return pool == null ? 0 : pool.SpawnedClones.Count;
        }
    }
}
