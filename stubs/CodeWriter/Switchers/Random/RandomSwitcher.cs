// Stand-in for CodeWriter's RandomSwitcher<T> (plain replacement): a uniform random pick.
using System;

namespace CodeWriter.Switchers.Random
{
    public sealed class RandomSwitcher<T> : ISwitcher<T>
    {
        public T Switch(T[] items)
        {
            if (items == null || items.Length == 0)
            {
                throw new ArgumentException("No items to switch between.");
            }
            return items[global::UnityEngine.Random.Range(0, items.Length)];
        }
    }
}
