/*
 * Shows a reward overlay with title, localized amount, item icon and an optional knife sprite,
 * playing the grab theme while it is open. On grab, a currency animation starts from the touch
 * position for gold or ticket items, the theme stops and the caller's callback runs; dropping the
 * scene hides the view and stops the theme.
 */
using System;
using UnityEngine;

using OEPFramework;

using CodeWriter.Audio;
using CodeWriter.Unity;
using CodeWriter.Unity.All;
using CodeWriter.resources;
using CodeWriter.Localization;

using Assets.game.views;
using Assets.game.logic.knivesRepo;
using Assets.game.views.storeGrab;

namespace Assets.game.scenes.storeGrab {

	internal class StoreGrabScene : AppSceneBase<IRouter> {

		private readonly ResourcesService m_resources  = Locator.Resolve<ResourcesService>();
		private readonly KnivesRepo       m_knivesRepo = Locator.Resolve<KnivesRepo>();
		private readonly AudioPlayer      m_theme      = Audio.GetPlayer(Defines.Audio.STORE_GRAB);

		private readonly StoreGrabView m_view;
		private readonly string        m_item;
		private readonly int           m_amount;
		private readonly System.Action m_onGrab;

		public StoreGrabScene(IRouter router, string title, int amount, string item, string knife, System.Action onGrab) : base(router) {
			m_item   = item;
			m_amount = amount;
			m_onGrab = onGrab;
			
			var model = new StoreGrabModel() {
				title     = Atom.Value(title),
				amount    = Atom.Func(() => Localization.Localize("AWARD_AMOUNT", "num", amount)),
				icon      = Atom.Value(item),
				knifeIcon = Atom.Func(() => knife != null ? m_resources.LoadSpriteFromPrefab(m_knivesRepo.GetKnife(knife).prefab) : null),
				onGrab    = Grab
			};

			m_view = UIViews.Resolve<StoreGrabView, IStoreGrabModel>(Defines.UI.StoreGrab, model, UIRoots.overlay);
			m_view.Show();
			m_theme.Play();
		}

		protected override void OnDrop() {
			base.OnDrop();

			m_view.HideAndDrop();
			m_theme.Stop();
		}

		private void Grab(Vector2 position) {
			// Chosen by prefix: the store passes "ticket", so its amount is simulated as tickets;
			// an item starting with neither prefix simulates nothing but still stops the theme and
			// calls back.
			if (m_item.StartsWith("gold")) {
				SimulateCurrency("gold", m_amount, position);
			}
			else
			if (m_item.StartsWith("ticket")) {
				SimulateCurrency("ticket", m_amount, position);
			}

			m_theme.Stop();
			m_onGrab.Invoke();
		}

	}

}
