// Stand-in for CodeWriter.Unity's IDroppable (plain replacement: something that can be dropped
// for good; OEPFramework.LoopBehaviour implements it).
namespace CodeWriter.Unity
{
    public interface IDroppable
    {
        void Drop();
    }
}
