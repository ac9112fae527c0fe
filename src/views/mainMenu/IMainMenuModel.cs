/*
 * Main menu model: spin eligibility, best score, bonus availability and countdown text, knife
 * sprite and new-collection text, plus one handler per menu button.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.mainMenu {
    public interface IMainMenuModel {

        IAtom<bool> canSpin { get; }
        IAtom<int> bestScore { get; }
        IAtom<bool> hasBonus { get; }
        IAtom<string> bonusTimeLeft { get; }
        IAtom<Sprite> knifeSprite { get; }
        IAtom<string> newCollection { get; }

        void OnBonusClick();
        void OnSettingsClick();
        void OnPlayClick();
        void OnRouletteClick();
        void OnLeaderBoardClick();
        void OnCollectionClick();
        void OnKnifeClick();
    }
}
