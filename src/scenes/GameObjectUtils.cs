using UnityEngine;

namespace Assets.game.scenes
{
    public static class GameObjectUtils
    {
        /// <summary>
        /// Makes an empty object under parent whose rect stretches over the whole parent.
        /// </summary>
        public static RectTransform CreateRectTransform(string name, RectTransform parent)
        {
            var rect = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
            rect.SetParent(parent, false);
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            return rect;
        }
    }
}
