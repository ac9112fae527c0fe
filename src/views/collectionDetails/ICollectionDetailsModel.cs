/*
 * Details screen model for one knife: name, rarity, sprite, price, first and last position flags,
 * revealed and selected state, per-speed flags and skill icon, plus handlers for paging, closing,
 * buying, selecting and the skill button.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.collectionDetails {
    public interface ICollectionDetailsModel {

        IAtom<string> knife { get; }
        IAtom<string> knifeRarity { get; }
        IAtom<Sprite> knifeSprite { get; }
        IAtom<string> price { get; }
        IAtom<bool> isLast { get; }
        IAtom<bool> isFirst { get; }
        IAtom<bool> revealed { get; }
        IAtom<bool> selected { get; }
        IAtom<bool[]> speeds { get; }
        IAtom<Sprite> skillIcon { get; }

        void OnNextClick();
        void OnPrevClick();
        void OnCloseClick();
        void OnBuyClick();
        void OnSelectClick();
        void OnSkillClick();
    }
}
