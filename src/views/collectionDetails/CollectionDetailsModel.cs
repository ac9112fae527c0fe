/*
 * Holds the observable state for one knife's details screen and passes its button clicks to
 * callbacks set by the code that builds it. Each On...Click method forwards to the matching Action
 * through TryInvoke, so the view never needs to know what a click does.
 */
using System;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.collectionDetails
{
    public class CollectionDetailsModel : ICollectionDetailsModel
    {
        public IAtom<bool> isFirst { get; set; }
        public IAtom<bool> isLast { get; set; }
        public IAtom<string> knife { get; set; }
        public IAtom<string> knifeRarity { get; set; }
        public IAtom<Sprite> knifeSprite { get; set; }
        public IAtom<string> price { get; set; }
        /// <summary>
        /// revealed and selected together pick which of the buy, use and active groups the view
        /// shows.
        /// </summary>
        public IAtom<bool> revealed { get; set; }
        public IAtom<bool> selected { get; set; }
        /// <summary>
        /// Holds one flag per speed indicator, which the view reads by index.
        /// </summary>
        public IAtom<bool[]> speeds { get; set; }
        public IAtom<Sprite> skillIcon { get; set; }

        public Action onBuy { get; set; }
        public Action onClose { get; set; }
        public Action onNext { get; set; }
        public Action onPrev { get; set; }
        public Action onSelect { get; set; }
        public Action onSkill { get; set; }

        public void OnBuyClick()
        {
            onBuy.TryInvoke();
        }

        public void OnCloseClick()
        {
            onClose.TryInvoke();
        }

        public void OnNextClick()
        {
            onNext.TryInvoke();
        }

        public void OnPrevClick()
        {
            onPrev.TryInvoke();
        }

        public void OnSelectClick()
        {
            onSelect.TryInvoke();
        }

        public void OnSkillClick()
        {
            onSkill.TryInvoke();
        }
    }
}
