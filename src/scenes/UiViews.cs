/*
 * Pools UI view GameObjects by prefab path. Loaded prefabs are cached, and each stack holds idle
 * instances for one path. m_pathes maps every live view to its path so Drop can return it to the
 * right stack. Resolve pops an idle instance or instantiates a new one, then moves it to the end
 * of its root and assigns the model. Drop removes the mapping, pushes the object back and resets
 * the model. The extension methods hide a view and then drop it, either after the hide future
 * completes or straight away.
 */
using System;
using System.Collections.Generic;
using Assets.game.views;
using CodeWriter.Async;
using CodeWriter.Unity.Pools;
using UnityEngine;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

namespace Assets.game.scenes {
  public static class UIViewsExtensions {
    public static Future HideAndDrop(this IView view) {
      // A null view yields an already completed future, so callers can chain on it
      // unconditionally.
      if (view == null) return Future.Value();
      return view.Hide().Then(() => UIViews.Drop(view));
    }

    public static void HideAndDropImmediate(this IView view) {
      if (view == null) return;

      view.Hide();
      UIViews.Drop(view);
    }
  }

  public static class UIViews {
    static Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();

    static Dictionary<IView, string> m_pathes = new Dictionary<IView, string>();

    static
    Dictionary<string, Stack<GameObject>> m_gameObjects = new Dictionary<string, Stack<GameObject>>();

    public static void
    Preload(string prefabPath) {
      if (prefabPath == null) throw new ArgumentNullException(nameof(prefabPath));

      var gameObject = InstantiateGO(prefabPath, null);

      // Pushes the new instance straight into the pool so the first Resolve for this path reuses
      // it instead of instantiating.
      ReturnGO(prefabPath, gameObject);
    }

    public static TView
    Resolve<TView, TModel>(string prefabPath, TModel model, Transform root) where TView : IView<TModel> {
      if (prefabPath == null) throw new ArgumentNullException(nameof(prefabPath));
      if (model == null) throw new ArgumentNullException(nameof(model));
      if (root == null) throw new ArgumentNullException(nameof(root));

      TView view;
      Stack<GameObject> stack;

      if (m_gameObjects.TryGetValue(prefabPath, out stack) && stack.Count > 0) {
        view = stack.Pop().GetComponent<TView>();
        // Passing false keeps the pooled object's local layout instead of preserving its world
        // position under the new parent.
        view.rectTransform.SetParent(root, false);
      }
      else {
        GameObject gameObject = InstantiateGO(prefabPath, root);

        view = gameObject.GetComponent<TView>();

        // Only fresh instances are checked; pooled ones came from the same path and already
        // passed.
        if (view == null) throw new Exception(typeof(TView).Name + " not attached to " + prefabPath);
      }

      // Dictionary.Add throws on a duplicate key, so a view must be dropped before the same
      // instance can be resolved again.
      m_pathes.Add(view, prefabPath);
      // Last sibling renders on top of its siblings within the root.
      view.rectTransform.SetAsLastSibling();
      view.SetModel(model);
      return view;
    }

    public static void
    Drop<TView>(TView view) where TView : IView {
      if (view == null) throw new ArgumentNullException(nameof(view));

      string prefabPath;

      // Views that are unknown or already dropped are ignored, so a second Drop of the same view
      // does nothing.
      if (!m_pathes.TryGetValue(view, out prefabPath)) return;

      m_pathes.Remove(view);
      ReturnGO(prefabPath, view.rectTransform.gameObject);
      view.ResetModel();
    }

    static GameObject
    InstantiateGO(string prefabPath, Transform parent) {
      GameObject prefab;

      if (!m_prefabs.TryGetValue(prefabPath, out prefab)) {
        prefab = Resources.Load<GameObject>(prefabPath);

        // Resources.Load returns null for a missing path; the prefab is cached only after it
        // loads.
        if (prefab == null) throw new Exception("prefab " + prefabPath + " not exists");
        m_prefabs.Add(prefabPath, prefab);
      }

      var go = GameObjectPool.Instantiate(prefab, parent, worldPositionStays: false);

      // Every instance is created inactive, whether it is preloaded or created for immediate use.
      go.SetActive(false);
      return go;
    }

    static void
    ReturnGO(string prefabPath, GameObject gameObject) {
      Stack<GameObject> stack;

      if (!m_gameObjects.TryGetValue(prefabPath, out stack)) {
        m_gameObjects.Add(prefabPath, stack = new Stack<GameObject>());
      }

      stack.Push(gameObject);
    }
  }
}
