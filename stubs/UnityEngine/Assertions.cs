// Stand-in for the engine's UnityEngine.Assertions namespace (plain replacement): scripts import
// it but call nothing from it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
