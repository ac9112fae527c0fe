// Stand-in for CodeWriter.Async's IAtom<T> (plain replacement: a readable reactive value).
namespace CodeWriter.Async
{
    public interface IAtom<T>
    {
        T value { get; }

        // Same as reading value: inside a Func atom or a reaction it records the dependency.
        T Get();
    }
}
