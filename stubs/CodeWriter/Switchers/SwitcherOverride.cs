// Stand-in for CodeWriter's SwitcherOverride<T> (plain replacement): switches through the wrapped
// switcher, except while the condition of an override holds (checked on every Switch; the latest
// override first).
using System;
using System.Collections.Generic;

namespace CodeWriter.Switchers
{
    public sealed class SwitcherOverride<T> : ISwitcher<T>
    {
        private readonly ISwitcher<T> m_switcher;
        private readonly List<KeyValuePair<ISwitcher<T>, Func<bool>>> m_overrides =
            new List<KeyValuePair<ISwitcher<T>, Func<bool>>>();

        public SwitcherOverride(ISwitcher<T> switcher)
        {
            m_switcher = switcher;
        }

        public void Override(ISwitcher<T> switcher, Func<bool> condition)
        {
            m_overrides.Add(new KeyValuePair<ISwitcher<T>, Func<bool>>(switcher, condition));
        }

        public T Switch(T[] items)
        {
            for (var i = m_overrides.Count - 1; i >= 0; i--)
            {
                if (m_overrides[i].Value())
                {
                    return m_overrides[i].Key.Switch(items);
                }
            }
            return m_switcher.Switch(items);
        }
    }
}
