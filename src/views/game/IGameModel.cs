/*
 * Gameplay view models: knife state with compression and scale; speed buttons, each with enabled
 * and active flags and a click handler; and score text, a speed-change flag and a skill icon, with
 * settings and skill handlers.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.game {
    public enum KnifeState { Freeze, Flying, Falling, Free }

    public interface IKnifeModel {

        IAtom<float> compression { get; }
        IAtom<float> scale { get; }
        IAtom<KnifeState> state { get; }
    }

    public interface ISpeedModel {

        IAtom<bool> enabled { get; }
        IAtom<bool> active { get; }
        void OnSpeedClick();
    }

    public interface IGameModel {

        ISpeedModel[] speeds { get; }
        IAtom<string> score { get; }
        IAtom<bool> canChangeSpeed { get; }
        IAtom<Sprite> skillIcon { get; }

        void OnSettingsClick();
        void OnSkillClick();
    }
}
