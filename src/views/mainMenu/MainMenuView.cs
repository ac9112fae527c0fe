/*
 * Main menu screen. Awake wires seven buttons to the model's click methods. Activate sets up a
 * reaction through bind so the bonus timer text follows bonusTimeLeft independently of Render.
 * Render copies the best score, knife sprite and new-collection label, and switches between the
 * active and disabled bonus visuals. It also toggles the roulette spin animation.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.mainMenu
{
    public sealed class MainMenuView : UIAnimatedView<IMainMenuModel>
    {
        public CanvasGroup m_newCollectionGroup;
        public GameObject  m_spinAnimRoot;

        [Header("Buttons")]
        public Button m_playButton;
        public Button m_leaderboardButton;
        public Button m_rouletteButton;
        public Button m_collectionButton;
        public Button m_bonusButton;
        public Button m_settingsButton;
        public Button m_knifeButton;

        [Header("Images")]
        public Image m_knife;

        [Header("Texts")]
        public TMP_Text m_bestScore;
        public TMP_Text m_bonusTime;
        public TMP_Text m_newCollection;

        [Header("Bonus")]
        public GameObject  m_bonusActiveRoot;
        public GameObject  m_bonusDisabledRoot;

        protected override void Awake ()
        {
            base.Awake();

            m_playButton.onClick.AddListener(PlayClick);
            m_leaderboardButton.onClick.AddListener(LeaderboardClick);
            m_rouletteButton.onClick.AddListener(RouletteClick);
            m_collectionButton.onClick.AddListener(CollectionClick);
            m_bonusButton.onClick.AddListener(BonusClick);
            m_settingsButton.onClick.AddListener(SettingsClick);
            m_knifeButton.onClick.AddListener(KnifeClick);
        }

        protected override void Activate()
        {
            // This runs separately from Render, so the countdown text is kept in step with its own
            // atom.
            bind.React(() => m_bonusTime.text = model.bonusTimeLeft.value);
        }

        protected override void Render()
        {
            // Concatenating with an empty string turns the int score into text, for example 42
            // becomes "42".
            m_bestScore.text = string.Empty + model.bestScore.value;

            m_knife.sprite = model.knifeSprite.value;            

            m_newCollection.text = model.newCollection.value;
            // Only an exact empty string hides the label group. Any other value, null included,
            // gives alpha 1.
            m_newCollectionGroup.alpha = model.newCollection.value != string.Empty ? 1 : 0;

            bool hasBonus = model.hasBonus.value;
            m_bonusActiveRoot.SetActive(hasBonus);
            m_bonusDisabledRoot.SetActive(!hasBonus);
            // The one hasBonus flag drives both visual roots and whether the button can be
            // pressed.
            m_bonusButton.interactable = hasBonus;

            bool canSpin = model.canSpin.value;
            // SetActive is called only when the state actually differs.
            if (m_spinAnimRoot.activeSelf != canSpin)
                m_spinAnimRoot.SetActive(canSpin);
        }

        private void BonusClick()
        {
            model.OnBonusClick();
        }

        private void LikeClick()
        {
        }

        private void SettingsClick()
        {
            model.OnSettingsClick();
        }

        private void PlayClick()
        {
            model.OnPlayClick();
        }

        private void RouletteClick()
        {
            model.OnRouletteClick();
        }

        private void LeaderboardClick()
        {
            model.OnLeaderBoardClick();
        }

        private void CollectionClick()
        {
            model.OnCollectionClick();
        }

        private void KnifeClick()
        {
            model.OnKnifeClick();
        }
    }
}
