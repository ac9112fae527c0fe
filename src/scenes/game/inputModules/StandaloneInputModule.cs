/*
 * Turns holding a single touch into a force that oscillates while the touch is held. When a touch
 * begins, the module reports Accelerating and picks the charge setting for the current knife mode.
 * While the touch is held, force01 ping-pongs over that setting's period and is shaped by its
 * curve, and force maps force01 linearly between minForce and maxForce. Lifting the finger reports
 * Throw, or None if the press was shorter than tapTime. After a Throw, force01 keeps its value
 * until a later frame with no valid touch clears it.
 */
using System;
using Assets.game.model.knife;
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.game.scenes.game.inputModules
{
    public class StandaloneInputModule : IInputModule
    {
        private readonly float m_minForce;
        private readonly float m_maxForce;
        private readonly StandaloneInputModuleSettings m_settings;

        private bool m_active;
        private float m_startTime;
        private KnifeMode m_currentKnifeMode;
        private StandaloneInputModuleSettings.Setting m_currentSettings;
        private InputModuleState m_state;
        private Atom<float> m_force01;

        public StandaloneInputModule(float minForce, float maxForce, StandaloneInputModuleSettings settings)
        {
            m_minForce = minForce;
            m_maxForce = maxForce;
            m_settings = settings;

            m_state = InputModuleState.None;
            m_force01 = Atom.Value(0f);
            // Example: minForce 2, maxForce 10 and force01 0.25 give a force of 4.
            this.force = Atom.Func(() => Mathf.Lerp(m_minForce, m_maxForce, force01.value));
        }

        public IAtom<float> force { get; private set; }
        public event Action<InputModuleState> stateChanged;
        public InputModuleState state { get { return m_state; } }

        public IAtom<float> force01 { get { return m_force01; } }

        public void Update()
        {
            // Deactivating during a press ends it as None with force01 cleared, and no Throw is
            // reported.
            if (!m_active)
            {
                if (m_state != InputModuleState.None)
                {
                    m_force01.value = 0;
                    SetState(InputModuleState.None);
                }

                return;
            }

            switch (GetFingerState())
            {
            case FingerState.None:
                if (m_state != InputModuleState.None)
                {
                    m_force01.value = 0;
                    SetState(InputModuleState.None);
                }

                break;

            case FingerState.Down:
                // Only a touch that begins from None starts charging, so the start time and
                // settings are captured once per press. GetSettings throws if the mode has no
                // entry.
                if (m_state == InputModuleState.None)
                {
                    SetState(InputModuleState.Accelerating);
                    m_startTime = Time.unscaledTime;
                    m_currentSettings = m_settings.GetSettings(m_currentKnifeMode);
                }

                break;

            case FingerState.Up:
                if (m_state == InputModuleState.Accelerating)
                {
                    // Example: with tapTime 0.08, a press held for 0.05 s returns to None and
                    // nothing is thrown.
                    var tap = (Time.unscaledTime - m_startTime) < m_settings.tapTime;
                    SetState(tap ? InputModuleState.None : InputModuleState.Throw);
                }

                break;

            case FingerState.Pressed:
                if (m_state == InputModuleState.Accelerating)
                {
                    var time = Time.unscaledTime - m_startTime;
                    // Example: with period 1 and a 1.3 s hold, PingPong gives 0.7. The curve is
                    // evaluated at 0.7, and the result is clamped to 0..1.
                    time = Mathf.PingPong(time, m_currentSettings.period);
                    time = m_currentSettings.curve.Evaluate(time / m_currentSettings.period);
                    time = Mathf.Clamp01(time);
                    m_force01.value = time;
                }

                break;
            }
        }

        public void Activate()
        {
            m_active = true;
        }

        public void Deactivate()
        {
            m_active = false;
        }

        public void SetKnifeMode(KnifeMode knifeMode)
        {
            // This is read when the next press starts; a press already in progress keeps its
            // settings.
            m_currentKnifeMode = knifeMode;
        }

        enum FingerState
        {
            None, Down, Pressed, Up
        }

        private FingerState GetFingerState()
        {
            // No touch, or two or more touches, counts as None, which ends charging without a
            // throw.
            if (Input.touchCount != 1)
            {
                return FingerState.None;
            }

            if (EventSystem.current.IsPointerOverGameObject(0))
            {
                return FingerState.None;
            }

            var touch = Input.GetTouch(0);

            switch (touch.phase)
            {
            case TouchPhase.Began:
                return FingerState.Down;

            case TouchPhase.Ended:
                return FingerState.Up;

            case TouchPhase.Canceled:
                return FingerState.None;

            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                return FingerState.Pressed;

            default:
                // Any touch phase not listed above is treated as a programming error.
                throw new InvalidProgramException();
            }
        }

        /// <summary>
        /// Returns whether the state changed; the event is raised only in that case.
        /// </summary>
        private bool SetState(InputModuleState state)
        {
            if (m_state == state) return false;

            m_state = state;
            if (stateChanged != null) stateChanged(state);
            return true;
        }
    }
}
