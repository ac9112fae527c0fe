/*
 * Supplies the roulette roller with item models: random filler cells and the one winning cell. A
 * roll starts with Roll, which clears the history, installs a placeholder winner and raises the
 * roll event; SetReward then swaps in the real prize once it is known. GetRandomItem draws filler
 * rewards from the roulette's categories, retrying so fillers differ from the winner and from
 * recent fillers. Item models are recycled through a pool that ReuseModel fills and
 * GetRouletteRollerItemModel drains. OnRollBegin and OnRollEnd forward to callbacks set by the
 * owner.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using CodeWriter.Unity;
using CodeWriter.Async;
using Assets.game.views.roulette;
using Assets.game.logic.knivesRepo;
using CodeWriter.Localization;
using Assets.game.logic.account;
using Assets.game.logic.roulette;
using Assets.game.model.knife;

namespace Assets.game.scenes.roulette
{
	internal class RouletteRollerModel : IRouletteRollerModel
	{
		public event Action roll;
		public Action onRollBegin;
		public Action onRollEnd;

		private readonly KnivesRepo             m_knivesRepo = Locator.Resolve<KnivesRepo>();
		private readonly IAccount               m_account = Locator.Resolve<IAccount>();
		private readonly Roulette               m_roulette = Locator.Resolve<Roulette>();
		private SpinRewardHumanComparer         m_rewardComparer = new SpinRewardHumanComparer();

		/// <summary>
		/// Recent filler rewards, oldest first; holds at most six entries.
		/// </summary>
		private Queue<SpinReward>				m_lastRewards = new Queue<SpinReward>();
		private SpinReward						m_winnedReward = null;
		private RouletteRollerItemModel         m_winnedItemModel = null;
		private Queue<RouletteRollerItemModel>  m_modelsPool = new Queue<RouletteRollerItemModel>();

		public void SetReward(SpinReward reward)
		{
			m_winnedReward = reward;
			m_winnedItemModel = GetRouletteRollerItemModel();
			m_winnedItemModel.reward.value = m_winnedReward;
		}

		public void Roll()
		{
			m_lastRewards.Clear();
			// The type "unknown" stands in until the account reports the real prize through
			// SetReward.
			SetReward(new SpinReward("unknown", 0, null));
			if (roll != null) {
				roll();
			}
		}

		public IRouletteRollerItemModel GetLastWinnedItem()
		{
			return m_winnedItemModel;
		}

		public IRouletteRollerItemModel GetRandomItem()
		{			
			SpinReward random;
			int count = 0;
			// The condition is checked after each draw with count going 0 through 5, so at most
			// six draws happen; the sixth is kept even if CanBeNextReward rejects it.
			do {
				RouletteCategory[] categories = m_roulette.GetCategories();
				RouletteCategory category = categories[UnityEngine.Random.Range(0, categories.Length)];
				RouletteItem[] items = m_roulette.GetItems(category);
				RouletteItem item = items[UnityEngine.Random.Range(0, items.Length)];
				random = GetRandomReward(item);
			} while (count++ < 5 && !CanBeNextReward(random));
			
			
			// Dropping the oldest only when six are held caps the queue at six after the enqueue.
			if (m_lastRewards.Count > 5) {
				m_lastRewards.Dequeue();
			}
			m_lastRewards.Enqueue(random);

			RouletteRollerItemModel model = GetRouletteRollerItemModel();
			model.reward.value = random;
			return model;
		}

		/// <summary>
		/// Rejects a reward equal to the winner, one with the same type and amount as the latest
		/// filler (the knife is ignored there), or one fully equal to any remembered filler.
		/// </summary>
		private bool CanBeNextReward(SpinReward reward)
		{
			if (m_rewardComparer.Equals(reward, m_winnedReward)) {
				return false;
			}
			if (m_lastRewards.Count == 0) {
				return true;
			}
			if (m_rewardComparer.TypeAmountEquals(reward, m_lastRewards.Last())) {
				return false;
			}
			return m_lastRewards.All(last => !m_rewardComparer.Equals(last, reward));
		}

		public void ReuseModel(IRouletteRollerItemModel model)
		{
			m_modelsPool.Enqueue((RouletteRollerItemModel)model);
		}

		private RouletteRollerItemModel GetRouletteRollerItemModel()
		{
			return (m_modelsPool.Count > 0 ? m_modelsPool.Dequeue() : new RouletteRollerItemModel());
		}

		private SpinReward GetRandomReward(RouletteItem item)
		{
			string knife = null;
			if (item.type == "knife") {
				KnifeRarity rarity = KnifeUtils.GetRarity(item.knifeRarity);
				// Only visible knives of that rarity the player does not own; if none remain (the
				// item is disabled only at the next spin), any visible knife of it fills the cell.
				string[] keys = m_knivesRepo.GetKnives()
					.Where(k=>k.visibleInCollection)
					.Where(k=> k.rarity == rarity)
					.Where(k=>!m_account.HasKnife(k.key))
					.Select(k=>k.key)
					.ToArray();
				if (keys.Length == 0) {
					keys = m_knivesRepo.GetKnives().Where(k=>k.visibleInCollection && k.rarity == rarity).Select(k=>k.key).ToArray();
				}
				
				knife = keys[UnityEngine.Random.Range(0, keys.Length)];
			}
			
			return new SpinReward(item.type, item.amount.Get(), knife);
		}

		public void OnRollBegin()
		{
			if (onRollBegin != null) {
				onRollBegin();
			}
		}

		public void OnRollEnd()
		{
			if (onRollEnd != null) {
				onRollEnd();
			}
		}

	}	// class RouletteRollerModel
}
