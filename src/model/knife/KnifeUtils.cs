using System;

namespace Assets.game.model.knife
{
    public static class KnifeUtils
    {
        /// <summary>
        /// Slowest first; Defines.Audio.KNIFE_FLY and the speed buttons follow this order.
        /// </summary>
        public static readonly KnifeMode[] AllKnifeModes = { KnifeMode.Slow, KnifeMode.Medium, KnifeMode.Fast, KnifeMode.VeryFast };

        // Config keys, index for index with KnifeRarity and with AllKnifeModes.
        private static readonly string[] m_rarityKeys = { "common", "rare", "epic" };
        private static readonly string[] m_knifeModeKeys = { "slow", "medium", "fast", "very_fast" };

        /// <summary>
        /// An unknown key throws rather than falling back to Common.
        /// </summary>
        public static KnifeRarity GetRarity(string key)
        {
            var index = Array.IndexOf(m_rarityKeys, key);
            if (index < 0)
                throw new ArgumentException("Unknown knife rarity " + key);

            return (KnifeRarity)index;
        }

        public static string GetRarityKey(this KnifeRarity rarity)
        {
            return m_rarityKeys[(int)rarity];
        }

        public static string GetKnifeModeKey(KnifeMode mode)
        {
            return m_knifeModeKeys[Array.IndexOf(AllKnifeModes, mode)];
        }
    }
}
