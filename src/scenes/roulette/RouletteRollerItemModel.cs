/*
 * Holds one roulette cell's reward in a settable atom and derives from it the type, the localized
 * amount, the rarity key and the sprite the roller view shows. The reward can be replaced when the
 * model is reused from the pool, and every derived atom recomputes from the new value.
 */
using System;
using UnityEngine;
using CodeWriter.Async;
using CodeWriter.Unity;
using CodeWriter.resources;
using CodeWriter.Localization;
using Assets.game.views.roulette;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.account;
using Assets.game.model.knife;

namespace Assets.game.scenes.roulette
{
	internal class RouletteRollerItemModel : IRouletteRollerItemModel
	{
		private readonly KnivesRepo              m_knivesRepo = Locator.Resolve<KnivesRepo>();
		private readonly ResourcesService        m_resources = Locator.Resolve<ResourcesService>();

		public RouletteRollerItemModel()
		{
			reward = Atom.Value<SpinReward>(null);

			type = Atom.Func(()=> reward.value.type);

			amount = Atom.Func(()=> "ROULETTE_AMOUNT".Localize("num", reward.value.amount));

			// Only knife rewards look up the knife definition; every other type reports the rarity
			// key "default".
			knifeRarity = Atom.Func(delegate {
				if (reward.value.type != "knife") {
					return "default";
				}
				KnifeDef def = m_knivesRepo.GetKnife(reward.value.knife);
				return KnifeUtils.GetRarityKey(def.rarity);
			});

			// Non-knife rewards have no sprite, so the view gets null here.
			knifeSprite = Atom.Func(delegate {
				if (reward.value.type != "knife") {
					return null;
				}
				KnifeDef def = m_knivesRepo.GetKnife(reward.value.knife);
				return m_resources.LoadSpriteFromPrefab(def.prefab);
			});
		}

		public Atom<SpinReward>		reward { get; private set; }

		public IAtom<string>		knifeRarity { get; private set; }

		public IAtom<Sprite>		knifeSprite { get; private set; }

		public IAtom<string>		amount { get; private set; }

		public IAtom<string>		type { get; private set; }

	}	// class RouletteRollerItemModel
}
