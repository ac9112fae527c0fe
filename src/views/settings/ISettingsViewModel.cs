/*
 * Settings view model: display texts for sound, effects, language and version, a writable quality
 * atom that the view sets from its slider, and click handlers.
 */
using CodeWriter.Async;

namespace Assets.game.views.settings {
    public interface ISettingsViewModel {

        IAtom<string> sound { get; }
        IAtom<string> effects { get; }
        IAtom<string> lang { get; }
        IAtom<string> versionInfo { get; }
        Atom<int> quality { get; }

        void OnSoundClick();
        void OnEffectsClick();
        void OnLangClick();

        void OnRestoreClick();
        void OnAuthorsClick();
        void OnHomeClick();
        void OnResetClick();
    }
}
