/*
 * Shows tutorial text from the model and steers an Animator by triggers. Each Enter method sets
 * one trigger; which state follows is decided by the animator controller.
 */
using TMPro;
using UnityEngine;

namespace Assets.game.views.gameTutorial
{
    public sealed class GameTutorialView : UIAnimatedView<IGameTutorialModel>
    {
        public TMP_Text m_text;
        public Animator m_animator;

        protected override void Render()
        {
            m_text.text = model.text.value;
        }

        public void EnterPressAndHoldState()
        {
            m_animator.SetTrigger("PressAndHold");
        }

        public void EnterReleaseToFlipState()
        {
            m_animator.SetTrigger("ReleaseToFlip");
        }

        public void EnterGoldForFlipState()
        {
            m_animator.SetTrigger("GoldForFlip");
        }

        public void EnterMoreCompressedState()
        {
            // The trigger string must match the Animator parameter name exactly as spelled here.
            m_animator.SetTrigger("MoreComperessed");
        }
    }
}
