/*
 * Holds main menu data as atoms and seven assignable click actions. Each On* method, called by
 * MainMenuView's handlers, forwards to its action through TryInvoke. bestScore is an int, and the
 * view converts it to text. newCollection is a string, and an empty value hides its label.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.mainMenu
{
    public class MainMenuModel : IMainMenuModel
    {
        public IAtom<int> bestScore { get; set; }
        public IAtom<bool> hasBonus { get; set; }
        public IAtom<string> bonusTimeLeft { get; set; }
        public IAtom<bool> canSpin { get; set; }
        public IAtom<Sprite> knifeSprite { get; set; }
        public IAtom<string> newCollection { get; set; }

        public System.Action onBonusClick { get; set; }
        public System.Action onCollectionClick { get; set; }
        public System.Action onKnifeClick { get; set; }
        public System.Action onLeaderboardClick { get; set; }
        public System.Action onPlayClick { get; set; }
        public System.Action onRouletteClick { get; set; }
        public System.Action onSettingsClick { get; set; }

        public void OnBonusClick()
        {
            onBonusClick.TryInvoke();
        }

        public void OnCollectionClick()
        {
            onCollectionClick.TryInvoke();
        }

        public void OnKnifeClick()
        {
            onKnifeClick.TryInvoke();
        }

        /// <summary>
        /// The method spells LeaderBoard with a capital B, while the action it invokes is
        /// onLeaderboardClick.
        /// </summary>
        public void OnLeaderBoardClick()
        {
            onLeaderboardClick.TryInvoke();
        }

        public void OnPlayClick()
        {
            onPlayClick.TryInvoke();
        }

        public void OnRouletteClick()
        {
            onRouletteClick.TryInvoke();
        }

        public void OnSettingsClick()
        {
            onSettingsClick.TryInvoke();
        }
    }
}
