/*
 * Puts alternate normal and pressed sprites on a button with Swap(true), saving the button's own
 * sprites first, and restores them with Swap(false). A call with the state already in effect does
 * nothing, so the saved defaults are not overwritten.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.roulette
{
    public sealed class RouletteAdButtonSpriteSwap : MonoBehaviour
    {
        public Button m_button;

        public Sprite m_normal;
        public Sprite m_pressed;

        public void Swap(bool state)
        {
            // m_state starts false, so an initial Swap(false) returns here without touching the
            // button.
            if (state == m_state)
            {
                return;
            }

            m_state = state;

            if (state)
            {
                // Defaults are saved just before being replaced; they are what the false branch
                // restores.
                m_defaultNormal = m_button.image.sprite;
                m_defaultPressed = m_button.spriteState.pressedSprite;

                m_button.image.sprite = m_normal;
                // SpriteState is a struct, so it is copied, modified and assigned back.
                var spriteState = m_button.spriteState;
                spriteState.pressedSprite = m_pressed;
                m_button.spriteState = spriteState;
            }
            else
            {
                m_button.image.sprite = m_defaultNormal;
                var spriteState = m_button.spriteState;
                spriteState.pressedSprite = m_defaultPressed;
                m_button.spriteState = spriteState;
            }
        }

        private bool m_state;
        private Sprite m_defaultNormal;
        private Sprite m_defaultPressed;
    }
}
