// Stand-in for CodeWriter.Unity's IScene (plain replacement: a scene the Router can pause).
namespace CodeWriter.Unity
{
    public interface IScene
    {
        // true when another scene is pushed over it with pausing, false when it is on top again.
        void SetPaused(bool paused);
    }
}
