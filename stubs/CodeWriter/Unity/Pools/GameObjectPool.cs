// Stand-in for CodeWriter.Unity.Pools' GameObjectPool (plain replacement: reuses recycled
// instances of a prefab instead of cloning it again).
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Unity.Pools
{
    public static class GameObjectPool
    {
        private static readonly Dictionary<GameObject, Stack<GameObject>> s_free = new Dictionary<GameObject, Stack<GameObject>>();
        private static readonly Dictionary<GameObject, GameObject> s_prefabOf = new Dictionary<GameObject, GameObject>();
        private static readonly HashSet<GameObject> s_recycled = new HashSet<GameObject>();

        // A recycled instance of the prefab (reparented, and activated again) or, when none is
        // left, a new clone (Object.Instantiate: same active state as the prefab).
        public static GameObject Instantiate(GameObject prefab, Transform parent, bool worldPositionStays)
        {
            Stack<GameObject> free;
            if (s_free.TryGetValue(prefab, out free))
            {
                while (free.Count > 0)
                {
                    var pooled = free.Pop();
                    s_recycled.Remove(pooled);
                    if (pooled == null)
                    {
                        // Destroyed while it waited in the pool.
                        s_prefabOf.Remove(pooled);
                        continue;
                    }
                    pooled.transform.SetParent(parent, worldPositionStays);
                    pooled.SetActive(true);
                    return pooled;
                }
            }

            var instance = Object.Instantiate(prefab, parent, worldPositionStays);
            s_prefabOf[instance] = prefab;
            return instance;
        }

        public static void Recycle(GameObject gameObject)
        {
            Recycle(gameObject, false);
        }

        // Deactivates the instance and keeps it for the next Instantiate of its prefab; with
        // detach it is also taken out of its parent (to the scene root). An object the pool did
        // not create is destroyed. Recycling twice does nothing.
        public static void Recycle(GameObject gameObject, bool detach)
        {
            if (gameObject == null || s_recycled.Contains(gameObject))
            {
                return;
            }

            GameObject prefab;
            if (!s_prefabOf.TryGetValue(gameObject, out prefab))
            {
                Object.Destroy(gameObject);
                return;
            }

            gameObject.SetActive(false);
            if (detach)
            {
                gameObject.transform.SetParent(null, false);
            }

            Stack<GameObject> free;
            if (!s_free.TryGetValue(prefab, out free))
            {
                free = new Stack<GameObject>();
                s_free.Add(prefab, free);
            }
            free.Push(gameObject);
            s_recycled.Add(gameObject);
        }
    }
}
