// Stand-in for the PathologicalGames PoolManager package: SpawnPool, a pool of reusable instances
// of prefabs. Spawn hands out an inactive (despawned) instance of the prefab, made active, or a new
// one instantiated from it; Despawn deactivates an instance and keeps it for the next Spawn.
// Instances are parented under the pool's object, unless dontReparent is set: then they keep the
// parent they have (a new one is made beside its prefab) or the one Spawn is given.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public sealed class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>Instances keep their parent instead of going under the pool's object.</summary>
        public bool dontReparent = false;
        public bool dontDestroyOnLoad = false;

        /// <summary>The object the pool's instances are put under.</summary>
        public Transform group { get; private set; }

        /// <summary>The prefab pools by prefab name.</summary>
        public Dictionary<string, PrefabPool> prefabPools
        {
            get
            {
                var dict = new Dictionary<string, PrefabPool>();
                foreach (var pp in m_prefabPools) dict[pp.prefabGO.name] = pp;
                return dict;
            }
        }

        readonly List<PrefabPool> m_prefabPools = new List<PrefabPool>();
        readonly List<Transform> m_spawned = new List<Transform>();

        void Awake()
        {
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
            group = transform;
            if (poolName == "")
            {
                // "EnemiesPool" names the pool "Enemies".
                poolName = group.name.Replace("Pool", "");
                poolName = poolName.Replace("(Clone)", "");
            }
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
            StopAllCoroutines();
            m_spawned.Clear();
            foreach (var pp in m_prefabPools) pp.SelfDestruct();
            m_prefabPools.Clear();
        }

        /// <summary>The spawned instances.</summary>
        public int Count { get { return m_spawned.Count; } }

        /// <summary>Adds a pool for a prefab and preloads its instances; a second pool for one prefab is an error.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null)
                throw new System.Exception(string.Format("Prefab '{0}' is already in  SpawnPool '{1}'. Prefabs can be in more than 1 SpawnPool but cannot be in the same SpawnPool twice.", prefabPool.prefab, poolName));
            prefabPool.spawnPool = this;
            m_prefabPools.Add(prefabPool);
            prefabPool.PreloadInstances();
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            if (prefab == null) return null;
            foreach (var pp in m_prefabPools)
                if (pp.prefabGO == prefab.gameObject) return pp;
            return null;
        }

        public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, null); }

        public Transform Spawn(Transform prefab, Transform parent) { return Spawn(prefab, Vector3.zero, Quaternion.identity, parent); }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab, pos, rot, null); }

        /// <summary>An instance of the prefab, active, at the pose given (the pool's own when none),
        /// under parent when given; null when the prefab's pool is at its limit. Its scripts get
        /// OnSpawned(pool).</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (prefab == null) throw new System.ArgumentNullException("prefab");
            var prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            Transform inst = prefabPool.SpawnInstance(pos, rot);
            if (inst == null) return null;
            if (parent != null) inst.parent = parent;
            else if (!dontReparent && inst.parent != group) inst.parent = group;
            m_spawned.Add(inst);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        /// <summary>Deactivates a spawned instance and keeps it for reuse (its scripts get OnDespawned(pool) first).</summary>
        public void Despawn(Transform instance)
        {
            bool found = false;
            foreach (var pp in m_prefabPools)
            {
                if (pp.spawned.Contains(instance))
                {
                    found = pp.DespawnInstance(instance);
                    break;
                }
                if (pp.despawned.Contains(instance))
                {
                    Debug.LogError(string.Format("SpawnPool {0}: {1} has already been despawned. You cannot despawn something more than once!", poolName, instance.name));
                    return;
                }
            }
            if (!found)
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} not found in SpawnPool", poolName, instance.name));
                return;
            }
            m_spawned.Remove(instance);
        }

        public void DespawnAll()
        {
            foreach (var inst in new List<Transform>(m_spawned)) Despawn(inst);
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && m_spawned.Contains(instance);
        }
    }
}
