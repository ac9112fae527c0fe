// Stand-in for the CodeWriter.ViewFramework namespace (plain replacement). The collection views
// import it but use nothing from it; this internal placeholder only makes the namespace exist
// (nothing the game calls belongs here).
namespace CodeWriter.ViewFramework
{
    internal static class Placeholder
    {
    }
}
