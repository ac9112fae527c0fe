// Stand-in for CodeWriter.Tweening's TweenStartMode (plain replacement): how StartTween treats
// tweens already running.
namespace CodeWriter.Tweening
{
    public enum TweenStartMode
    {
        // Restarts the tween from its beginning if it is already running; other tweens of the
        // object keep running.
        Restart = 0,
        // Leaves the tween alone if it is already running; other tweens keep running.
        KeepExisting = 1,
        // Cancels the object's other running tweens (their cancel callbacks fire) first.
        Cancel = 2
    }
}
