/*
 * Turns one mouse or touch swipe into a throw force. When the press starts, the module records the
 * start point and time. On release, the vertical distance, scaled to a reference screen height, is
 * divided by the swipe duration in milliseconds and multiplied by heightMultiplier. A value of at
 * least minForce is capped at maxForce and reported as Throw for that frame only. Every other
 * frame resets force to 0 and the state to None, so this module never reports Accelerating.
 */
using System;
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.game.scenes.game.inputModules
{
    public class MobileInputModule : IInputModule
    {
        private readonly float m_referenceHeight;
        private readonly float m_heightMultiplier;
        private readonly float m_minForce;
        private readonly float m_maxForce;

        private bool m_active;
        private Vector2 m_touchStartPoint;
        private float m_touchStartTime;
        private float m_touchDragTime;
        private InputModuleState m_state;

        private Atom<float> m_force;

        public MobileInputModule(float referenceHeight, float heightMultiplier, float minForce, float maxForce)
        {
            m_referenceHeight = referenceHeight;
            m_heightMultiplier = heightMultiplier;

            m_minForce = minForce;
            m_maxForce = maxForce;

            m_state = InputModuleState.None;
            m_force = Atom.Value(0f);
            // Maps force to 0..1 between minForce and maxForce. InverseLerp clamps, so a force of
            // 0 gives 0.
            this.force01 = Atom.Func(() => Mathf.InverseLerp(m_minForce, m_maxForce, m_force.value));
        }

        public IAtom<float> force01 { get; private set; }

        public IAtom<float> force
        {
            get { return m_force; }
        }

        public InputModuleState state { get { return m_state; } }

        public event Action<InputModuleState> stateChanged;

        public void Update()
        {
            // While inactive, every frame forces None and zero force.
            if (!m_active)
            {
                SetState(InputModuleState.None);
                m_force.value = 0;
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // Presses that start over UI are ignored, so the earlier start point and time stay
                // in place.
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    m_touchStartPoint = Input.mousePosition;
                    m_touchStartTime = Time.unscaledTime;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    var finger = (Vector2)Input.mousePosition;
                    var point = finger - m_touchStartPoint;
                    m_touchDragTime = Time.unscaledTime - m_touchStartTime;
                    // Example: referenceHeight 1920 and Screen.height 960 give 0.5. A 300 px
                    // upward swipe over 0.15 s then gives 300 / 0.5 / 150 = 4, times
                    // heightMultiplier. A downward swipe gives a negative value.
                    var multiplier = (Screen.height / m_referenceHeight);
                    m_force.value = (point.y / multiplier / (m_touchDragTime * 1000)) * m_heightMultiplier;

                    // On a throw the method returns before the reset below, so the capped force
                    // stays readable for this frame.
                    if (m_force.value >= m_minForce)
                    {
                        m_force.value = Mathf.Min(m_force.value, m_maxForce);
                        SetState(InputModuleState.Throw);
                        return;
                    }
                }
            }

            // Reached on every frame that is not a throw, including the frame on which a press
            // starts.
            m_force.value = 0;
            SetState(InputModuleState.None);
        }

        public void Activate()
        {
            m_active = true;
        }

        public void Deactivate()
        {
            m_active = false;
        }

        public void SetKnifeMode(model.knife.KnifeMode knifeMode)
        {
            
        }

        /// <summary>
        /// stateChanged fires only on an actual change, so repeated None frames raise nothing.
        /// </summary>
        private void SetState(InputModuleState state)
        {
            if (m_state == state) return;

            m_state = state;
            if (stateChanged != null) stateChanged(state);
        }
    }
}
