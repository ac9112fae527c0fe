// Stand-in for CodeWriter's From() switcher extension (plain replacement): wraps a switcher in a
// SwitcherOverride.
namespace CodeWriter.Switchers
{
    public static class SwitcherExtensions
    {
        public static SwitcherOverride<T> From<T>(this ISwitcher<T> switcher)
        {
            return new SwitcherOverride<T>(switcher);
        }
    }
}
