/*
 * Settable grab screen model; OnGrabClick passes the position to the optional onGrab action and
 * does nothing when that action is null.
 */
using System;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.storeGrab {
    public class StoreGrabModel: IStoreGrabModel {

        #region IStoreGrabModel

        public IAtom<string> amount { get; set; }
        public IAtom<string> icon { get; set; }
        public IAtom<Sprite> knifeIcon { get; set; }
        public IAtom<string> title { get; set; }
        /// <summary>
        /// Receives the grab button position supplied by the view.
        /// </summary>
        public Action<Vector2> onGrab { get; set; }

        public void OnGrabClick(Vector2 position) {
            onGrab.TryInvoke(position);
        }

        #endregion
    }
}
