/*
 * Holds the end-of-game screen data as atoms and a set of assignable actions. Each public On*
 * method, called by GameResultView's button handlers, passes control on to its matching action
 * through TryInvoke. Whoever builds the model supplies the behaviour by setting the on*
 * properties.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.gameResult
{
    public class GameResultModel : IGameResultModel
    {
        public IAtom<string> adsAward { get; set; }
        public IAtom<string> bestScore { get; set; }
        public IAtom<bool> canSpinRoulette { get; set; }
        public IAtom<bool> isAdsAwailable { get; set; }
        public IAtom<string> score { get; set; }
        public IAtom<Sprite> skillAdsIcon { get; set; }

        public System.Action onAdsClick { get; set; }
        public System.Action onCollectionClick { get; set; }
        public System.Action onMenuClick { get; set; }
        public System.Action onPlayClick { get; set; }
        public System.Action onRouletteClick { get; set; }

        public void OnAdsClick()
        {
            onAdsClick.TryInvoke();
        }

        public void OnCollectionClick()
        {
            onCollectionClick.TryInvoke();
        }

        public void OnMenuClick()
        {
            onMenuClick.TryInvoke();
        }

        public void OnPlayClick()
        {
            onPlayClick.TryInvoke();
        }

        public void OnRouletteClick()
        {
            onRouletteClick.TryInvoke();
        }
    }
}
