/*
 * Roulette settings read from config: entry fees in gold and in tickets, and categories with a
 * probability, each holding items with their own probability. Config arrays are read by index, so
 * categories and items keep their config order. The parameterless constructors give RouletteDef
 * and RouletteCategoryDef empty arrays instead of null.
 */
using System;
using OEPFramework;
using UnityEngine;

namespace Assets.game.model.roulette
{
    [Serializable]
    public class RouletteCategoryDef
    {
        public string name;
        public string type;
        public float probability;
        public RouletteItemDef[] items;

        public RouletteCategoryDef()
        {
            items = new RouletteItemDef[0];
        }

        public RouletteCategoryDef(RawNode config)
        {
            name = config.GetString("name", string.Empty);
            type = config.GetString("type", string.Empty);
            probability = config.GetFloat("probability", 0);

            var items = config.GetNode("items", '/');
            // The length comes from the items node, so an empty list gives a zero-length array.
            this.items = new RouletteItemDef[items.array.Count];
            for (var i = 0; i < this.items.Length; i++)
            {
                this.items[i] = new RouletteItemDef(items.GetNode(i));
            }
        }
    }

    [Serializable]
    public class RouletteDef
    {
        public int[] goldFee;
        public int[] ticketsFee;
        public RouletteCategoryDef[] categories;

        public RouletteDef()
        {
            goldFee = new int[0];
            ticketsFee = new int[0];
            categories = new RouletteCategoryDef[0];
        }

        public RouletteDef(RawNode config)
        {
            goldFee = config.GetIntArray("gold_fee");
            // Read from the "ticket_fee" key.
            ticketsFee = config.GetIntArray("ticket_fee");

            var categories = config.GetNode("categories", '/');
            this.categories = new RouletteCategoryDef[categories.array.Count];
            for (var i = 0; i < this.categories.Length; i++)
            {
                this.categories[i] = new RouletteCategoryDef(categories.GetNode(i));
            }
        }
    }

    [Serializable]
    public class RouletteItemDef
    {
        public string name;
        public string type;
        public string amountType;
        public float amount;
        public float amountMin;
        public float amountMax;
        public string knifeRarity;
        public float probability;
        public float probabilityDecrease;

        /// <summary>
        /// Leaves strings null and numbers 0, while the config constructor uses empty strings for
        /// missing text.
        /// </summary>
        public RouletteItemDef()
        {
        }

        public RouletteItemDef(RawNode config)
        {
            name = config.GetString("name", string.Empty);
            type = config.GetString("type", string.Empty);
            amountType = config.GetString("amount_type", string.Empty);
            // Every numeric field, probability included, defaults to 0 when its key is absent.
            amount = config.GetFloat("amount", 0);
            amountMin = config.GetFloat("amount_min", 0);
            amountMax = config.GetFloat("amount_max", 0);
            knifeRarity = config.GetString("knife_rarity", string.Empty);
            probability = config.GetFloat("probability", 0);
            probabilityDecrease = config.GetFloat("probability_decrease", 0);
        }
    }
}
