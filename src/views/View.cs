/*
 * View contracts: views expose their transform and GameObject, show and hide through futures, and
 * can drop their model; the generic form adds a typed model, and IHasKey adds a string key.
 */
using CodeWriter.Async;
using CodeWriter.Unity;
using UnityEngine;
using CodeWriter.Unity.Dependencies;

namespace Assets.game.views {
    public interface IView {
        RectTransform rectTransform { get; }
        GameObject gameObject { get; }
        void ResetModel();
        Future Show();
        Future Hide();
    }

    public interface IView<TModel>: IView {

        TModel model { get; }
        void SetModel(TModel model);
    }

    public interface IHasKey {
        string key { get; }
    }
}
