// Stand-in for CodeWriter.Async's IAtom<T> (plain replacement: a readable reactive value).
namespace CodeWriter.Async
{
    public interface IAtom<T>
    {
        T value { get; }
    }
}
