// Stand-in for Qarth's resource side: ResMgr, ResLoader (assets by name through Resources),
// ResHolder, GameObjectPoolMgr, SpritesHandler and AppConfig.
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    public class ResMgr : TMonoSingleton<ResMgr>
    {
        public void InitResMgr()
        {
            Log.i("Init[ResMgr]");
        }
    }

    /// <summary>
    /// Loads assets by name and remembers what it loaded until released.
    /// </summary>
    public class ResLoader
    {
        readonly List<string> m_Loaded = new List<string>();

        public string name { get; private set; }

        public static ResLoader Allocate(string name = null)
        {
            return new ResLoader { name = name };
        }

        public Object LoadSync(string assetName)
        {
            Object asset = Resources.Load(assetName);
            if (asset == null)
            {
                Log.e("ResLoader: asset not found: " + assetName);
                return null;
            }
            m_Loaded.Add(assetName);
            return asset;
        }

        /// <summary>
        /// Loads what was added so far; nothing is queued here, so there is nothing to load.
        /// </summary>
        public void LoadSync()
        {
        }

        public void ReleaseAllRes()
        {
            m_Loaded.Clear();
        }
    }

    public class ResHolder : TSingleton<ResHolder>
    {
        public ResLoader loader { get; } = ResLoader.Allocate("ResHolder");
    }

    public class SpritesHandler
    {
    }

    /// <summary>
    /// Pools of clones kept under an inactive holder, so a clone wakes only when Allocate hands
    /// it out as an active root object; Recycle takes it back.
    /// </summary>
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        class Pool
        {
            public GameObject prefab;
            public int maxCount;
            public readonly Stack<GameObject> free = new Stack<GameObject>();
        }

        readonly Dictionary<string, Pool> m_Pools = new Dictionary<string, Pool>();
        readonly Dictionary<GameObject, string> m_Owner = new Dictionary<GameObject, string>();
        Transform m_Holder;

        Transform Holder
        {
            get
            {
                if (m_Holder == null)
                {
                    m_Holder = new GameObject("PoolHolder").transform;
                    m_Holder.gameObject.SetActive(false);
                    m_Holder.SetParent(transform, false);
                }
                return m_Holder;
            }
        }

        public void AddPool(string poolName, GameObject prefab, int maxCount, int initCount)
        {
            if (m_Pools.ContainsKey(poolName) || prefab == null)
            {
                return;
            }
            var pool = new Pool { prefab = prefab, maxCount = maxCount };
            m_Pools.Add(poolName, pool);
            for (int i = 0; i < initCount; i++)
            {
                Recycle(Create(poolName, pool));
            }
        }

        GameObject Create(string poolName, Pool pool)
        {
            GameObject go = Object.Instantiate(pool.prefab, Holder);
            m_Owner[go] = poolName;
            return go;
        }

        public GameObject Allocate(string poolName)
        {
            if (!m_Pools.TryGetValue(poolName, out Pool pool))
            {
                Log.e("No pool " + poolName);
                return null;
            }
            GameObject go = null;
            while (go == null && pool.free.Count > 0)
            {
                go = pool.free.Pop();
            }
            if (go == null)
            {
                go = Create(poolName, pool);
            }
            go.transform.SetParent(null, false);
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// An object from no pool is destroyed; one beyond its pool's size too.
        /// </summary>
        public void Recycle(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            if (!m_Owner.TryGetValue(go, out string poolName) || m_Pools[poolName].free.Count >= m_Pools[poolName].maxCount)
            {
                m_Owner.Remove(go);
                Object.Destroy(go);
                return;
            }
            Pool pool = m_Pools[poolName];
            if (pool.free.Contains(go))
            {
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(Holder, false);
            pool.free.Push(go);
        }
    }

    /// <summary>
    /// The application's configuration, at its defaults.
    /// </summary>
    public class AppConfig : TSingleton<AppConfig>
    {
        public bool isGuideActive = true;

        public void InitAppConfig()
        {
            Log.i("Init[AppConfig]");
        }
    }
}
