/*
 * Each frame, moves the slider toward the model's progress at up to m_progressSpeed units per
 * second. Frames pass without change while no model is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.preloader
{
    public sealed class PreloaderView : UIAnimatedView<IPreloaderViewModel>
    {
        public float m_progressSpeed = 200f;

        public Slider m_progress;

        void Update()
        {
            if (model == null)
            {
                return;
            }

            // MoveTowards never overshoots. With speed 200 and a 0.016 s frame, the slider moves
            // at most 3.2 per frame.
            m_progress.value = Mathf.MoveTowards(m_progress.value, model.progress.value, m_progressSpeed * Time.deltaTime);
        }
    }
}
