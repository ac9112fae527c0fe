/*
 * Renders a knife from its model and drives its motion trail. Render reads the state, scale and
 * compression atoms: it sets a uniform scale, stretches the image relative to the size captured in
 * Awake, and records whether the knife is Falling or Flying. Update then turns the trail on only
 * while that flag is set and the z rotation lies inside the angle window. An inspector-assigned
 * m_trail takes precedence. A custom trail can be attached at runtime only when m_trail is absent;
 * it is reparented under this view and handed back to its previous parent when replaced.
 */
using Assets.utils;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.game
{
    public sealed class KnifeView : UIView<IKnifeModel>
    {
        public float   m_compressionPercentX = 0.3f;
        public float   m_compressionPercentY = -0.3f;
        public RectTransform m_imageRect;

        public PigeonCoopToolkit.Effects.Trails.TrailGroup m_trail;
        public float m_trailMinAngle;
        public float m_trailMaxAngle = 270f;

        public float customTrailMinAngle { get; set; }
        public float customTrailMaxAngle { get; set; }

        public PigeonCoopToolkit.Effects.Trails.TrailGroup customTrail
        {
            get { return m_customTrail; }
            set
            {
                // With an inspector trail present, the assignment is ignored entirely, so
                // customTrail keeps its current value.
                if (m_trail)
                    return;

                // The outgoing custom trail goes back to the parent it had before it was attached
                // here.
                if (m_customTrail != null)
                {
                    m_customTrail.transform.SetParent(m_customTrailParent, false);
                    m_customTrailParent = null;
                }

                m_customTrail = value;

                if (m_customTrail != null)
                {
                    m_customTrailParent = m_customTrail.transform.parent;
                    m_customTrail.transform.SetParent(transform, false);
                    // Same 100-unit push back along z that Awake gives m_trail.
                    m_customTrail.transform.localPosition = Vector3.back * 100f;
                }
            }
        }

        PigeonCoopToolkit.Effects.Trails.TrailGroup trail
        {
            // The engine's null check, so an unassigned or destroyed m_trail gives way to the
            // custom trail.
            get { return m_trail ? m_trail : m_customTrail; }
        }

        float trailMinAngle
        {
            // The custom angle window applies only when the custom trail is the one in use.
            get { return m_trail ? m_trailMinAngle : customTrailMinAngle; }
        }

        float trailMaxAngle
        {
            get { return m_trail ? m_trailMaxAngle : customTrailMaxAngle; }
        }

        protected override void Awake ()
        {
            base.Awake();

            if (m_trail)
                m_trail.transform.localPosition = Vector3.back * 100f;

            // Captured once, so later compression values always scale from the authored size
            // rather than compounding.
            m_initialImageRectSize = m_imageRect.sizeDelta;
        }

        void Update()
        {
            if (trail == null)
                return;

            if (m_emitTrail)
            {
                // The window is exclusive at both ends. With the defaults 0 and 270, an angle of
                // 90 emits, while 0 and 300 do not.
                float angle = transform.eulerAngles.z % 360f;
                trail.Emit = angle > trailMinAngle && angle < trailMaxAngle;
            }
            else
            {
                trail.Emit = false;
            }
        }

        protected override void Render ()
        {
            KnifeState knifeState = model.state.value;
            m_emitTrail = knifeState == KnifeState.Falling || knifeState == KnifeState.Flying;

            float scale = model.scale.value;
            gameObject.transform.localScale = Vector3.one * scale;

            float compression = model.compression.value;
            // Example: an initial size of 100x40 with percents 0.3 and -0.3 and compression 1
            // gives 130x28, so the image widens and flattens. Compression 0 restores 100x40.
            m_imageRect.sizeDelta = new Vector2(
                m_initialImageRectSize.x + m_initialImageRectSize.x * m_compressionPercentX * compression,
                m_initialImageRectSize.y + m_initialImageRectSize.y * m_compressionPercentY * compression);
        }

        PigeonCoopToolkit.Effects.Trails.TrailGroup m_customTrail;
        Transform m_customTrailParent;
        bool m_emitTrail;

        private Vector2 m_initialImageRectSize;
    }

    public class KnifeModel : IKnifeModel
    {
        public IAtom<float> compression { get; set; }
        public IAtom<float> scale { get; set; }
        public IAtom<KnifeState> state { get; set; }
    }
}
