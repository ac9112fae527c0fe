/*
 * An asset holding the standalone input tuning: a tap threshold and a list of charge settings per
 * knife mode. GetSettings searches the list in order and returns the first entry whose knifeMode
 * matches, throwing ArgumentException when none matches.
 */
using System;
using Assets.game.model.knife;
using UnityEngine;

namespace Assets.game.scenes.game.inputModules
{
    public sealed class StandaloneInputModuleSettings : ScriptableObject
    {
        [Serializable]
        public struct Setting
        {
            public KnifeMode knifeMode;
            /// <summary>
            /// period is the number of seconds for one rise of the ping-pong, and curve maps that
            /// 0..1 phase to force01.
            /// </summary>
            public float period;
            public AnimationCurve curve;
        }

        /// <summary>
        /// Presses shorter than this many seconds count as taps.
        /// </summary>
        [SerializeField]
        private float m_tapTime = 0.08f;
        [SerializeField]
        private Setting[] m_settings = new Setting[0];

        public float tapTime { get { return m_tapTime; } }
        public Setting[] items { get { return m_settings; } }

        public Setting GetSettings(KnifeMode knifeMode)
        {
            for (var i = 0; i < m_settings.Length; i++)
            {
                if (m_settings[i].knifeMode == knifeMode) return m_settings[i];
            }

            throw new ArgumentException("Unknown knifeMode " + knifeMode);
        }
    }
}
