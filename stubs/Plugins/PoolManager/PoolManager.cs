// Stand-in for the PathologicalGames PoolManager package: PoolManager, the registry of the
// scene's spawn pools by name. A SpawnPool registers itself when it wakes and leaves when it is
// destroyed.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict : IEnumerable<KeyValuePair<string, SpawnPool>>
    {
        readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

        /// <summary>A pool on a new GameObject named poolName + "Pool".</summary>
        public SpawnPool Create(string poolName)
        {
            var owner = new GameObject(poolName + "Pool");
            return owner.AddComponent<SpawnPool>();
        }

        /// <summary>A pool of that name on an existing GameObject (null when the name is taken).</summary>
        public SpawnPool Create(string poolName, GameObject owner)
        {
            if (!AssertValidPoolName(ref poolName)) return null;
            // The pool takes its name from its GameObject's when it wakes.
            string ownerName = owner.name;
            try
            {
                owner.name = poolName;
                return owner.AddComponent<SpawnPool>();
            }
            finally
            {
                owner.name = ownerName;
            }
        }

        bool AssertValidPoolName(ref string poolName)
        {
            string plain = poolName.Replace("Pool", "");
            if (plain != poolName)
            {
                Debug.LogWarning(string.Format("'{0}' has the word 'Pool' in it. This word is reserved for GameObject defaul naming. The pool name has been changed to '{1}'", poolName, plain));
                poolName = plain;
            }
            if (ContainsKey(poolName))
            {
                Debug.Log(string.Format("A pool with the name '{0}' already exists", poolName));
                return false;
            }
            return true;
        }

        /// <summary>Destroys the pool's GameObject (at the end of the frame) and forgets the pool at once.</summary>
        public bool Destroy(string poolName)
        {
            SpawnPool pool;
            if (!m_pools.TryGetValue(poolName, out pool))
            {
                Debug.LogError(string.Format("PoolManager: Unable to destroy '{0}'. Not in PoolManager", poolName));
                return false;
            }
            UnityEngine.Object.Destroy(pool.gameObject);
            m_pools.Remove(poolName);
            return true;
        }

        internal void Add(SpawnPool pool)
        {
            if (ContainsKey(pool.poolName))
            {
                Debug.LogError(string.Format("A pool with the name '{0}' already exists. This should only happen if a SpawnPool with this name is added to a scene twice.", pool.poolName));
                return;
            }
            m_pools.Add(pool.poolName, pool);
        }

        internal bool Remove(SpawnPool pool)
        {
            SpawnPool registered;
            if (!m_pools.TryGetValue(pool.poolName, out registered) || !ReferenceEquals(registered, pool)) return false;
            return m_pools.Remove(pool.poolName);
        }

        public int Count { get { return m_pools.Count; } }

        public bool ContainsKey(string poolName) { return m_pools.ContainsKey(poolName); }

        public bool TryGetValue(string poolName, out SpawnPool spawnPool) { return m_pools.TryGetValue(poolName, out spawnPool); }

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!m_pools.TryGetValue(key, out pool))
                    throw new KeyNotFoundException("A Pool with the name '" + key + "' not found.");
                return pool;
            }
        }

        public IEnumerator<KeyValuePair<string, SpawnPool>> GetEnumerator() { return m_pools.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_pools.GetEnumerator(); }
    }
}
