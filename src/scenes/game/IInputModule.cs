/*
 * Throw input contract: observable force values, a state moving among None, Accelerating and Throw
 * with a change event, activation toggles, an explicit Update call and a knife mode setter.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.scenes.game {
    public enum InputModuleState {
        None,
        Accelerating,
        Throw
    }

    public interface IInputModule {

        IAtom<float> force { get; }
        IAtom<float> force01 { get; }
        InputModuleState state { get; }
        event Action<InputModuleState> stateChanged;

        void Activate();
        void Deactivate();
        void Update();
        void SetKnifeMode(Assets.game.model.knife.KnifeMode knifeMode);
    }
}
