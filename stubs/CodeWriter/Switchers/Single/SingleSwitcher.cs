// Stand-in for CodeWriter's SingleSwitcher<T> (plain replacement): always the given value,
// whatever the items.
namespace CodeWriter.Switchers.Single
{
    public sealed class SingleSwitcher<T> : ISwitcher<T>
    {
        private readonly T m_value;

        public SingleSwitcher(T value)
        {
            m_value = value;
        }

        public T Switch(T[] items)
        {
            return m_value;
        }
    }
}
