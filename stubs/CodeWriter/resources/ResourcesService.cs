// Stand-in for the framework's CodeWriter.resources.ResourcesService (plain replacement): loads
// from UnityEngine.Resources; the sprite of a prefab is the one its Image (or else its
// SpriteRenderer) shows, looked up once per path.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CodeWriter.resources
{
    public sealed class ResourcesService
    {
        private readonly Dictionary<string, Sprite> m_prefabSprites = new Dictionary<string, Sprite>();

        public T Load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }

        // The sprite of the first Image in the prefab (root first, inactive children included),
        // else of its first SpriteRenderer; null when the prefab or both are missing.
        public Sprite LoadSpriteFromPrefab(string prefabPath)
        {
            Sprite sprite;
            if (m_prefabSprites.TryGetValue(prefabPath, out sprite))
            {
                return sprite;
            }

            var prefab = Resources.Load<GameObject>(prefabPath);
            if (prefab != null)
            {
                foreach (var image in prefab.GetComponentsInChildren<Image>(true))
                {
                    if (image.sprite != null)
                    {
                        sprite = image.sprite;
                        break;
                    }
                }
                if (sprite == null)
                {
                    foreach (var renderer in prefab.GetComponentsInChildren<SpriteRenderer>(true))
                    {
                        if (renderer.sprite != null)
                        {
                            sprite = renderer.sprite;
                            break;
                        }
                    }
                }
            }

            m_prefabSprites[prefabPath] = sprite;
            return sprite;
        }
    }
}
