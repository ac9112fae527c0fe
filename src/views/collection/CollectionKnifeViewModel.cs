/*
 * Knife card model: the observable fields the card renders, plus three click callbacks the view
 * triggers through OnBuyClick, OnOpenClick and OnSelectClick.
 */
using System;
using CodeWriter.Async;
using CodeWriter.ViewFramework;
using UnityEngine;
using Utilities;

namespace Assets.game.views.collection
{
    public class CollectionKnifeViewModel: ICollectionKnifeViewModel
    {
        public string key { get; set; }
        public IAtom<bool> active { get; set; }
        public IAtom<bool> canBuy { get; set; }
        public IAtom<bool> isNew { get; set; }
        public IAtom<string> price { get; set; }
        public IAtom<string> rarity { get; set; }
        public IAtom<bool> revealed { get; set; }
        /// <summary>
        /// Holds one entry per speed icon on the card, in display order.
        /// </summary>
        public IAtom<int[]> speeds { get; set; }
        public IAtom<Sprite> sprite { get; set; }
        public IAtom<Sprite> skillIcon { get; set; }
        public Action onBuyClick { get; set; }
        public Action onOpenClick { get; set; }
        public Action onSelectClick { get; set; }

        /// <summary>
        /// Each click method invokes its callback only when one is assigned; with no callback set,
        /// the click does nothing.
        /// </summary>
        public void OnBuyClick()
        {
            if ( onBuyClick != null )
                onBuyClick();
        }

        public void OnOpenClick()
        {
            if ( onOpenClick != null )
                onOpenClick();
        }

        public void OnSelectClick()
        {
            if ( onSelectClick != null )
                onSelectClick();
        }
    }
}
