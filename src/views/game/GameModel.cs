/*
 * Holds game HUD state and speed models, and forwards settings and skill clicks to optional
 * callbacks; each click method does nothing when its callback is unset.
 */
using System;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.game
{
    public class GameModel : IGameModel
    {
        public IAtom<bool> canChangeSpeed { get; set; }
        public IAtom<string> score { get; set; }
        public ISpeedModel[] speeds { get; set; }
        public IAtom<Sprite> skillIcon { get; set; }

        public Action onSettingsClick { get; set; }
        public Action onSkillClick { get; set; }

        public void OnSettingsClick()
        {
            if (onSettingsClick != null) onSettingsClick();
        }

        public void OnSkillClick()
        {
            if (onSkillClick != null) onSkillClick();
        }
    }
}
