/*
 * Game result screen model: score texts, ad reward text and availability, roulette eligibility and
 * a skill icon, plus handlers for choosing the next screen or watching an ad.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.gameResult {
    public interface IGameResultModel {

        IAtom<bool> canSpinRoulette { get; }
        IAtom<string> score { get; }
        IAtom<string> bestScore { get; }
        IAtom<string> adsAward { get; }
        IAtom<bool> isAdsAwailable { get; }
        IAtom<Sprite> skillAdsIcon { get; }

        void OnRouletteClick();
        void OnCollectionClick();
        void OnPlayClick();
        void OnAdsClick();
        void OnMenuClick();
    }
}
