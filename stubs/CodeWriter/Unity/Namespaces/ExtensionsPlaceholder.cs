// Stand-in for the CodeWriter.Extensions namespace (plain replacement). CollectionDetailsView.cs
// imports it but uses nothing from it; this internal placeholder only makes the namespace exist
// (nothing the game calls belongs here).
namespace CodeWriter.Extensions
{
    internal static class Placeholder
    {
    }
}
