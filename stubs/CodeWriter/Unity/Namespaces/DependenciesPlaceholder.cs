// Stand-in for the CodeWriter.Unity.Dependencies namespace (plain replacement). views/View.cs
// imports it but uses nothing from it; this internal placeholder only makes the namespace exist
// (nothing the game calls belongs here).
namespace CodeWriter.Unity.Dependencies
{
    internal static class Placeholder
    {
    }
}
