/*
 * End-of-game screen. Awake wires five buttons to the model's click methods; back leads to the
 * menu and replay leads to play. Render copies the score texts, shows the ads button by
 * availability, toggles the roulette spin animation and shows or hides the skill icon block. The
 * view also exposes world positions of the ads button and skill point, and OnSkillUsed fires an
 * inspector event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.gameResult
{
    public sealed class GameResultView : UIAnimatedView<IGameResultModel>
    {
        public UnityEngine.GameObject m_spinAnimRoot;

        [Header("Texts")]
        public TMP_Text m_score;
        public TMP_Text m_bestScore;
        public TMP_Text m_adsAward;

        [Header("Buttons")]
        public Button m_backButton;
        public Button m_collectionButton;
        public Button m_adsButton;
        public Button m_replayButton;
        public Button m_rouletteButton;

        [Header("Skill Ads")]
        public GameObject m_skillRoot;
        public Image      m_skillImage;
        public Transform  m_skillPoint;
        public UnityEvent m_onSkill = new UnityEvent();

        /// <summary>
        /// Transform.position is a Vector3; the conversion to Vector2 drops z.
        /// </summary>
        public Vector2 adsPoint { get { return m_adsButton.transform.position; } }
        public Vector2 skillAdsPoint { get { return m_skillPoint.position; } }

        protected override void Awake()
        {
            base.Awake();

            m_backButton.onClick.AddListener(OnBackClick);
            m_adsButton.onClick.AddListener(OnAdsClick);
            m_replayButton.onClick.AddListener(OnReplayClick);
            m_collectionButton.onClick.AddListener(OnCollectionClick);
            m_rouletteButton.onClick.AddListener(OnRouletteClick);
        }

        protected override void Render()
        {
            m_score.text = model.score.value;
            m_bestScore.text = model.bestScore.value;
            m_adsAward.text = model.adsAward.value;

            m_adsButton.gameObject.SetActive(model.isAdsAwailable.value);

            bool canSpinRoulette = model.canSpinRoulette.value;
            // SetActive is called only when the state actually differs.
            if (m_spinAnimRoot.activeSelf != canSpinRoulette)
                m_spinAnimRoot.SetActive(canSpinRoulette);

            RenderSkillIcon();
        }

        public void OnSkillUsed()
        {
            m_onSkill.Invoke();
        }

        private void RenderSkillIcon()
        {
            var icon = model.skillAdsIcon.value;
            // A null sprite hides the whole skill block. When hidden, the image keeps whatever
            // sprite it last had.
            bool hasIcon = icon != null;

            if (hasIcon != m_skillRoot.activeSelf)
                m_skillRoot.SetActive(hasIcon);

            if (hasIcon)
                m_skillImage.sprite = icon;
        }

        private void OnBackClick()
        {
            // The back button maps to the model's menu action.
            model.OnMenuClick();
        }

        private void OnAdsClick()
        {
            model.OnAdsClick();
        }

        private void OnReplayClick()
        {
            // Replay maps to the model's play action.
            model.OnPlayClick();
        }

        private void OnCollectionClick()
        {
            model.OnCollectionClick();
        }

        private void OnRouletteClick()
        {
            model.OnRouletteClick();
        }
    }
}
