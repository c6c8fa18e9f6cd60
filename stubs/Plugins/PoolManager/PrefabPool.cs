// Stand-in for the PathologicalGames PoolManager package: PrefabPool, the instances of one prefab
// in a SpawnPool (the spawned ones and the despawned ones kept for reuse), with its preload and
// instance limit.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        internal GameObject prefabGO;
        internal SpawnPool spawnPool;

        /// <summary>Instances made (inactive) when the pool is added to its SpawnPool.</summary>
        public int preloadAmount = 1;
        /// <summary>Whether limitAmount caps the instances.</summary>
        public bool limitInstances = false;
        public int limitAmount = 100;
        /// <summary>At the limit, the oldest spawned instance is despawned and reused.</summary>
        public bool limitFIFO = false;

        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        bool m_preloaded;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
            prefabGO = prefab.gameObject;
        }

        public int totalCount { get { return spawned.Count + despawned.Count; } }

        internal void PreloadInstances()
        {
            if (m_preloaded) return;
            m_preloaded = true;
            int amount = preloadAmount;
            if (limitInstances && amount > limitAmount) amount = limitAmount;
            while (totalCount < amount)
            {
                Transform inst = SpawnNew(Vector3.zero, Quaternion.identity);
                DespawnInstance(inst, false);
            }
        }

        /// <summary>A despawned instance made active, else a new one; at the limit the oldest
        /// spawned one (limitFIFO) or null.</summary>
        internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
        {
            if (limitInstances && limitFIFO && spawned.Count >= limitAmount)
            {
                Transform first = spawned[0];
                spawnPool.Despawn(first);
            }
            Transform inst;
            if (despawned.Count == 0)
            {
                if (limitInstances && totalCount >= limitAmount) return null;
                inst = SpawnNew(pos, rot);
            }
            else
            {
                inst = despawned[0];
                despawned.RemoveAt(0);
                spawned.Add(inst);
                if (inst == null) return null;
                inst.position = pos;
                inst.rotation = rot;
            }
            inst.gameObject.SetActive(true);
            return inst;
        }

        Transform SpawnNew(Vector3 pos, Quaternion rot)
        {
            Transform group = spawnPool.group;
            if (pos == Vector3.zero) pos = group.position;
            if (rot == Quaternion.identity) rot = group.rotation;
            // Made beside the prefab when instances keep their parent, under the pool's object otherwise.
            Transform parent = spawnPool.dontReparent ? prefab.parent : group;
            GameObject go = parent != null
                ? (GameObject)Object.Instantiate(prefabGO, pos, rot, parent)
                : (GameObject)Object.Instantiate(prefabGO, pos, rot);
            Transform inst = go.transform;
            inst.name = prefab.name + (totalCount + 1).ToString("#000");
            spawned.Add(inst);
            return inst;
        }

        internal bool DespawnInstance(Transform inst) { return DespawnInstance(inst, true); }

        bool DespawnInstance(Transform inst, bool sendMessage)
        {
            spawned.Remove(inst);
            despawned.Add(inst);
            if (sendMessage)
                inst.gameObject.BroadcastMessage("OnDespawned", spawnPool, SendMessageOptions.DontRequireReceiver);
            inst.gameObject.SetActive(false);
            if (!spawnPool.dontReparent && inst.parent != spawnPool.group) inst.parent = spawnPool.group;
            return true;
        }

        /// <summary>Destroys every instance (the SpawnPool is going away).</summary>
        internal void SelfDestruct()
        {
            foreach (var inst in spawned)
                if (inst != null) Object.Destroy(inst.gameObject);
            foreach (var inst in despawned)
                if (inst != null) Object.Destroy(inst.gameObject);
            spawned.Clear();
            despawned.Clear();
            prefab = null;
            prefabGO = null;
            spawnPool = null;
        }
    }
}
