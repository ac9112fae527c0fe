// Stand-in for CodeWriter's ISwitcher<T> (plain replacement): picks one of the given items.
namespace CodeWriter.Switchers
{
    public interface ISwitcher<T>
    {
        T Switch(T[] items);
    }
}
