// Stand-in for CodeWriter's ProbabilitySwitcher<T> (plain replacement): a random pick weighted by
// each item's probability (items at 0 or below are never picked unless all are).
using System;

namespace CodeWriter.Switchers.Probability
{
    public sealed class ProbabilitySwitcher<T> : ISwitcher<T> where T : IHasProbability
    {
        public T Switch(T[] items)
        {
            if (items == null || items.Length == 0)
            {
                throw new ArgumentException("No items to switch between.");
            }

            var total = 0f;
            foreach (var item in items)
            {
                total += Math.Max(0f, item.probability);
            }
            if (total <= 0f)
            {
                return items[global::UnityEngine.Random.Range(0, items.Length)];
            }

            var roll = global::UnityEngine.Random.value * total;
            var last = 0;
            var sum = 0f;
            for (var i = 0; i < items.Length; i++)
            {
                var weight = Math.Max(0f, items[i].probability);
                if (weight <= 0f)
                {
                    continue;
                }
                sum += weight;
                last = i;
                if (roll < sum)
                {
                    return items[i];
                }
            }
            return items[last];
        }
    }
}
