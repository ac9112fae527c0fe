/*
 * Drives the in-game HUD: the score, the speed selector and the skill button. It also relays
 * gameplay events to the flip counter and to UnityEvents set in the inspector. Activate binds each
 * SpeedView to the model's speed entry at the same index. Deactivate unbinds them and forgets the
 * open state, and Render refreshes the score, the speeds button and the skill icon. The speeds
 * panel keeps a three-state flag so its first open or close request is always applied.
 */
using CodeWriter;
using CodeWriter.Localization;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class GameView : UIAnimatedView<IGameModel>
    {
        public TMP_Text m_scoreTitle;
        public TMP_Text m_scoreText;
        public TMP_Text m_speedsTitle;
        public Button m_speedsButton;
        public Button m_settingsButton;
        public SpeedView[] m_speedViews;
        public RectTransform m_speedsIcon;
        public TMP_Text m_perfectText;
        public TMP_Text m_awardText;
        public FlipCounterAnimator m_flipCountAnimator;

        public GameObject m_skillRoot;
        public Image m_skillImage;
        public Transform m_skillPoint;
        public Button m_skillButton;

        public float m_speedsAnimDuration = 0.2f;
        public float m_speedsOpenedAngle = -180.0f;
        public float m_speedsAnimScale = 0.8f;

        public UnityEvent m_onPerfectFlip = new UnityEvent();
        public UnityEvent m_onAward = new UnityEvent();
        public UnityEvent m_onSkill = new UnityEvent();
        public UnityEvent m_onSoClose = new UnityEvent();
        public UnityIntEvent m_onScoreStep = new UnityIntEvent();

        /// <summary>
        /// Null means the state is not yet set, so the first SetSpeedsOpened call runs even for
        /// false.
        /// </summary>
        private bool? m_speedsOpened = null;
        private TweenBase m_speedsIconTween = Tween.idle();
        private TweenBase m_currentTween;

        public bool isSpeedsOpened
        {
            // An unset state reads as closed.
            get { return m_speedsOpened.GetValueOrDefault(); }
        }
        /// <summary>
        /// World position of the skill point with z dropped.
        /// </summary>
        public Vector2 skillWorldPosition { get { return m_skillPoint.position; } }

        protected override void Awake()
        {
            base.Awake();

            m_speedsButton.onClick.AddListener(OpenSpeedsClick);
            // The lambdas read model at click time rather than when they are added.
            m_settingsButton.onClick.AddListener(() => model.OnSettingsClick());
            m_skillButton.onClick.AddListener(() => model.OnSkillClick());
        }

        protected override void Activate()
        {
            base.Activate();

            // model.speeds must have at least as many entries as m_speedViews.
            for (var i = 0; i < m_speedViews.Length; i++)
            {
                m_speedViews[i].SetModel(model.speeds[i]);
            }
        }

        protected override void Deactivate()
        {
            base.Deactivate();

            for (var i = 0; i < m_speedViews.Length; i++)
            {
                m_speedViews[i].ResetModel();
            }

            m_speedsOpened = null;
        }

        protected override void Render()
        {
            m_scoreText.text = model.score.value;
            m_speedsButton.interactable = model.canChangeSpeed.value;
            RenderSkillIcon();
        }

        private void RenderSkillIcon()
        {
            var icon = model.skillIcon.value;
            var shouldEnable = icon != null;
            // SetActive is called only when the state actually changes.
            if (shouldEnable != m_skillRoot.activeSelf)
                m_skillRoot.SetActive(shouldEnable);

            // A hidden root keeps its last sprite.
            if (shouldEnable)
                m_skillImage.sprite = icon;
        }

        public void OnScoreStep(int index)
        {
            m_onScoreStep.Invoke(index);
        }

        public void OnSoClose()
        {
            m_onSoClose.Invoke();
        }

        public void OnFlip(int count)
        {
            m_flipCountAnimator.OnFlip(count);
        }

        public void OnFailFlip()
        {
            m_flipCountAnimator.OnFailFlip();
        }

        public void OnSuccessFlip()
        {
            m_flipCountAnimator.OnSuccessFlip();
        }

        public void OnPerfectFlip(int count, int combo)
        {
            // Count 2 with combo 3 gives the key PERFECT2_COMBO, while combo 1 leaves it as
            // PERFECT2.
            var key = "PERFECT" + count;

            if (combo > 1)
            {
                key += "_COMBO";
            }

            m_perfectText.text = Localization.Localize(key, "combo", combo);

            // A perfect flip fades out the counter label.
            m_flipCountAnimator.OnPerfectFlip();
            m_onPerfectFlip.Invoke();
        }

        public void OnAward(string awardText)
        {
            m_awardText.text = awardText;
            m_onAward.Invoke();
        }

        public void OnSkillUsed()
        {
            m_onSkill.Invoke();
        }

        public void SetSpeedsOpened(bool opened)
        {
            // Repeating the current state returns early, so the icon tween is not restarted.
            if (m_speedsOpened.HasValue && m_speedsOpened.Value == opened) return;

            m_speedsOpened = opened;

            foreach (var speedView in m_speedViews) speedView.SetOpened(opened);

            var openedRotation = Quaternion.Euler(0.0f, 0.0f,  m_speedsOpenedAngle);
            var normalRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            // The old rotation is cancelled so only one tween turns the icon; with the defaults it
            // turns to -180 degrees about z in local space over 0.2 s.
            m_speedsIconTween.Cancel();
            m_speedsIconTween = Tween.rotateTo(
                m_speedsIcon, opened ? openedRotation : normalRotation, 
                m_speedsAnimDuration, Space.Self);
            m_speedsIcon.gameObject.StartTween(m_speedsIconTween);
        }

        private void OpenSpeedsClick()
        {
            // Toggles only while speed changes are allowed, matching the button's interactable
            // state set in Render.
            if (model.canChangeSpeed.value)
                SetSpeedsOpened(!isSpeedsOpened);
        }
    }
}
