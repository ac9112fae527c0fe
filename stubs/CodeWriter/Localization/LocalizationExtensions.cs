// Stand-in for CodeWriter's string Localize extension (plain replacement): "KEY".Localize(name,
// value, ...) is Localization.Localize("KEY", name, value, ...).
namespace CodeWriter.Localization
{
    public static class LocalizationExtensions
    {
        public static string Localize(this string key, params object[] args)
        {
            return Localization.Localize(key, args);
        }
    }
}
