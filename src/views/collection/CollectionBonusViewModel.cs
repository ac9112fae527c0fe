/*
 * Bonus item model: the key and reveal flag are supplied by its creator, and the two click methods
 * pass button presses on to the assigned callbacks through TryInvoke.
 */
using CodeWriter.Async;
using CodeWriter.ViewFramework;
using System;
using Utilities;

namespace Assets.game.views.collection
{
    public class CollectionBonusViewModel: ICollectionBonusViewModel
    {
        public string key { get; set; }
        public IAtom<bool> revealed { get; set; }
        public Action onGrabClick { get; set; }
        public Action onInfoClick { get; set; }

        public void OnGrabClick()
        {
            onGrabClick.TryInvoke();
        }

        public void OnInfoClick()
        {
            onInfoClick.TryInvoke();
        }
    }
}
