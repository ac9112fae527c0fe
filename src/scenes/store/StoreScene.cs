/*
 * Builds the store screen: each store repository entry becomes an item model whose amount label
 * and price are read through atoms and whose buy action runs a purchase chain. The scene is the
 * view's own model, so the view reads items from it; pausing hides the view, resuming shows it,
 * and dropping hides and drops it before refreshing amounts. A purchase freezes displayed amounts,
 * buys the product, grants tickets, logs an analytics event and opens the grab screen, then
 * refreshes amounts once the chain completes.
 */
using System.Linq;

using OEPFramework;

using CodeWriter.Async;
using CodeWriter.Unity;
using CodeWriter.Localization;
using CodeWriter.Purchasing;
using CodeWriter.Analytics;

using Assets.game.model.store;
using Assets.game.views;
using Assets.game.views.store;
using Assets.game.logic.storeRepo;
using Assets.game.logic.account;

namespace Assets.game.scenes.store {

	internal sealed class StoreScene : AppSceneBase<IStoreRouter>, IStoreModel {

		private readonly RawNode m_settings;
		private readonly StoreView m_view;
		private readonly IStoreItemModel[] m_items;

		private readonly IAccount m_account = Locator.Resolve<IAccount>();
		private readonly IStore m_store = Locator.Resolve<IStore>();
		private readonly StoreRepo m_storeRepo = Locator.Resolve<StoreRepo>();
		private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();

		public StoreScene(IStoreRouter router) : base(router) {
			// Item models are built once here, so the array does not follow later changes to the
			// repository.
			m_items = m_storeRepo.items
				.Select(item => CreateStoreItemModel(item))
				.ToArray()
			;

			m_view = UIViews.Resolve<StoreView, IStoreModel>(Defines.UI.Store, this, UIRoots.menu);
			m_view.Show();
		}

		public IStoreItemModel[] items => m_items;

		protected override bool? backButtonVisible => true;
		protected override bool? ticketsVisible    => true;
		protected override bool? goldVisible       => true;

		protected override void OnDrop() {
			base.OnDrop();

			m_view.HideAndDrop();
			UpdateAmounts();
		}

		protected override void OnPause() {
			base.OnPause();

			m_view.Hide();
		}

		protected override void OnResume() {
			base.OnResume();

			m_view.Show();
		}

		private IStoreItemModel CreateStoreItemModel(StoreItemDef def) {
			return new StoreItemModel() {
				amount = Atom.Func(() => Localization.Localize("AWARD_AMOUNT", "num", def.amount)),
				price  = Atom.Func(() => m_store.GetProductPrice(def.key)),
				onBuy  = () => OnBuyItem(def)
			};
		}

		private void OnBuyItem(StoreItemDef def) {
			Future
				.Value()
				.Then(() => FreezeAmounts())
				.Then(() => m_store.BuyProduct(def.key))
				.Then(() => m_account.GrantTickets(def.amount))
				.Then(() => {
					m_analytics.TrackEvent(Defines.Analytics.BuyTicket, "key", def.key);
				})
				.Then(() => {
					var title = Localization.Localize("GREAT_PURCHASE");
					var item  = "ticket";

					return router.OpenStoreGrab(title, def.amount, item);
				})
				.Catch<System.OperationCanceledException>(ex => {}, null)
				.WhenComplete(() => UpdateAmounts())
			;	
		}

	}

}
