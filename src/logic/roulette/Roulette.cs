/*
 * Implements a roulette that picks a category and then an item through resolved switcher services,
 * skipping disabled entries. Item amounts come from a fixed value, a random range, or a range
 * scaled by a multiplier that UpdateItemsAmounts sets from the gold fee. After each spin, the
 * winning item's probability drops by its configured fraction. That share goes to the category's
 * other items in proportion to their own probabilities. Item probabilities are saved to storage on
 * each change and read back when items are built.
 */
using System;
using System.Linq;
using CodeWriter.Switchers;
using CodeWriter.Unity;
using Assets.game.logic.random;
using Assets.game.model.roulette;

namespace Assets.game.logic.roulette
{
	public class Roulette
	{
		private readonly ISwitcher<RouletteCategory> m_categorySwitcher =
			Locator.Resolve<ISwitcher<RouletteCategory>>(Defines.ServiceNames.Switcher.ROULETTE_CATEGORY);
		private readonly ISwitcher<RouletteItem> m_itemSwitcher =
			Locator.Resolve<ISwitcher<RouletteItem>>(Defines.ServiceNames.Switcher.ROULETTE_ITEM);

		private readonly RouletteCategory[] m_categories;
		private readonly RouletteDef m_def;

		public RouletteDef def { get { return m_def; } }

		public Roulette(RouletteDef def)
		{
			m_def = def;
			m_categories = new RouletteCategory[m_def.categories.Length];

			for (int i = 0; i < m_categories.Length; i++)
			{
				m_categories[i] = new RouletteCategory(m_def.categories[i]);
			}
		}

		public int GetGoldFee(int goldFeeIndex)
		{
			// The fee arrays are indexed directly, so an index outside the definition's array
			// throws IndexOutOfRangeException.
			return m_def.goldFee[goldFeeIndex];
		}

		public int GetTicketFee(int ticketFeeIndex)
		{
			return m_def.ticketsFee[ticketFeeIndex];
		}

		public RouletteCategory[] GetCategories()
		{
			return m_categories.Where(o => !o.disabled).ToArray();
		}

		public RouletteItem[] GetItems(RouletteCategory category)
		{
			return category.items.Where(o => !o.disabled).ToArray();
		}

		public RouletteItem Spin()
		{
			RouletteCategory[] categories = GetCategories();
			// Disabled categories and items are filtered out before each switch, so they cannot
			// win.
			RouletteCategory winnedCategory = m_categorySwitcher.Switch(categories);
			RouletteItem[] items = GetItems(winnedCategory);
			RouletteItem winnedItem = m_itemSwitcher.Switch(items);
			// Only the winning category is rebalanced; other categories keep their probabilities.
			winnedCategory.RecalculateProbabilities(winnedItem);
			return winnedItem;
		}

		public void UpdateItemsAmounts(int goldFee)
		{
			for (int i = 0; i < m_categories.Length; i++)
			{
				for (int j = 0; j < m_categories[i].items.Length; j++)
				{
					// Only multiplied ranges named as gold multiplied take the fee; other amount
					// kinds ignore it.
					var multiplied = m_categories[i].items[j].amount as MultipliedRangeAmount;
					if (multiplied != null && multiplied.multiplierName == RouletteConsts.AMOUNT_GOLD_MULTIPLIED)
					{
						multiplied.SetMultiplier(goldFee);
					}
				}
			}
		}
	}

	public class SingleAmount : IRouletteAmount
	{
		private readonly int m_amount;

		public SingleAmount(int amount)
		{
			m_amount = amount;
		}

		public int Get()
		{
			return m_amount;
		}
	}

	public class RangeAmount : IRouletteAmount
	{
		private readonly FastRandom m_random;
		private readonly int m_amountMin;
		private readonly int m_amountMax;

		/// <summary>
		/// Without an explicit generator, each instance starts from seed 0, so every amount built
		/// this way draws the same sequence.
		/// </summary>
		public RangeAmount(int amountMin, int amountMax) : this(amountMin, amountMax, new FastRandom(0))
		{
		}

		public RangeAmount(int amountMin, int amountMax, FastRandom random)
		{
			m_amountMin = amountMin;
			m_amountMax = amountMax;
			m_random = random;
		}

		public int Get()
		{
			// GetDouble stays below 1 and the cast truncates, so the maximum is excluded: min 10
			// and max 20 yield 10 to 19.
			return (int)(m_amountMin + m_random.GetDouble() * (m_amountMax - m_amountMin));
		}
	}

	public class MultipliedRangeAmount : IRouletteAmount
	{
		private readonly FastRandom m_random;
		private readonly string m_multName;
		private readonly float m_amountMinMult;
		private readonly float m_amountMaxMult;
		/// <summary>
		/// Stays 0 until SetMultiplier is called, and until then Get returns 0.
		/// </summary>
		private float m_mult;

		public MultipliedRangeAmount(float amountMin, float amountMax, string multName) : this(amountMin, amountMax, multName, new FastRandom(0))
		{
		}

		public MultipliedRangeAmount(float amountMin, float amountMax, string multName, FastRandom random)
		{
			m_amountMinMult = amountMin;
			m_amountMaxMult = amountMax;
			m_multName = multName;
			m_random = random;
		}

		public string multiplierName { get { return m_multName; } }

		public void SetMultiplier(float mult)
		{
			m_mult = mult;
		}

		public int Get()
		{
			// Example: multiplier 100 with bounds 0.5 and 1.5 gives a value from 50 to 149.
			float min = m_mult * m_amountMinMult;
			float max = m_mult * m_amountMaxMult;

			return (int)(min + m_random.GetDouble() * (max - min));
		}
	}

	public class RouletteCategory : CodeWriter.Switchers.Probability.IHasProbability
	{
		private readonly RouletteCategoryDef m_def;
		private readonly RouletteItem[] m_items;

		internal RouletteCategory(RouletteCategoryDef def)
		{
			m_def = def;
			m_items = new RouletteItem[def.items.Length];

			for (int i = 0; i < m_items.Length; i++)
			{
				m_items[i] = new RouletteItem(def.items[i]);
			}
		}

		public float probability { get { return m_def.probability; } }
		public string name { get { return m_def.name; } }
		public string type { get { return m_def.type; } }
		internal RouletteItem[] items { get { return m_items; } }
		public bool disabled { get; private set; }

		internal void RecalculateProbabilities(RouletteItem taked)
		{
			// Example: items at 0.5, 0.3 and 0.2, with the 0.5 item taken and a decrease of 0.2.
			// The winner loses 0.1, and the others total 0.5, so each gains a fifth of its value
			// and becomes 0.36 and 0.24. The sum stays 1.
			float taken = taked.DecreaseProbability();

			// Remove drops the winning item itself, since items are compared by reference.
			var items = new System.Collections.Generic.List<RouletteItem>(m_items);
			items.Remove(taked);

			float totalProb = 0;

			foreach (var item in items)
			{
				totalProb += item.probability;
			}

			foreach (var item in items)
			{
				item.IncreaseProbability(taken / totalProb);
			}
		}

		internal void Disable()
		{
			disabled = true;
		}
	}

	public class RouletteItem : CodeWriter.Switchers.Probability.IHasProbability
	{
		private const string PREFS_PROBABILITY_KEY = "rp";

		private readonly RouletteItemDef m_def;
		private readonly IRouletteAmount m_amount;
		private float m_probability;

		private readonly CodeWriter.Storage.IStorage m_storage =
			Locator.Resolve<CodeWriter.Storage.IStorage>();

		internal RouletteItem(RouletteItemDef def)
		{
			m_def = def;
			// The storage key joins the prefix with the item name, so items sharing a name share a
			// saved probability. The definition's probability is the default when nothing is
			// saved.
			m_probability = m_storage.GetFloat(PREFS_PROBABILITY_KEY + name, def.probability);

			switch (def.amountType)
			{
				// Unknown amount types fall back to a fixed amount, and plain range bounds are
				// truncated to int.
				case "range_gold_multiplied": m_amount = new MultipliedRangeAmount(def.amountMin, def.amountMax, RouletteConsts.AMOUNT_GOLD_MULTIPLIED); break;
				case "range": m_amount = new RangeAmount((int)def.amountMin, (int)def.amountMax); break;
				default: m_amount = new SingleAmount((int)def.amount); break;
			}
		}

		public float probability { get { return m_probability; } }
		public string name { get { return m_def.name; } }
		public string type { get { return m_def.type; } }
		public IRouletteAmount amount { get { return m_amount; } }
		public string knifeRarity { get { return m_def.knifeRarity; } }
		public bool disabled { get; private set; }

		internal float DecreaseProbability()
		{
			float amount = m_probability * m_def.probabilityDecrease;
			m_probability -= amount;
			SaveProbability();
			return amount;
		}

		internal float IncreaseProbability(float modifier)
		{
			float prob = probability * modifier;
			m_probability += prob;
			SaveProbability();
			return prob;
		}

		private void SaveProbability()
		{
			// The saved value is rounded to five decimals while the in-memory value is not, so a
			// reload can differ slightly.
			m_storage.SetFloat(PREFS_PROBABILITY_KEY + name, (float)Math.Round(probability, 5));
		}

		public void Disable()
		{
			disabled = true;
		}
	}
}
