/*
 * Grab screen model: title, currency icon name and amount, an optional knife sprite, and a grab
 * handler that receives a position.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.storeGrab {
    public interface IStoreGrabModel {

        IAtom<string> title { get; }
        IAtom<string> icon { get; }
        IAtom<string> amount { get; }
        IAtom<Sprite> knifeIcon { get; }

        void OnGrabClick(Vector2 position);
    }
}
