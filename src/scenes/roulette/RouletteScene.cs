/*
 * Runs the roulette screen: it is the view model the roulette view binds to, starts spins paid
 * with gold, tickets or a watched ad, and shows the prize afterwards. While a spin runs, the
 * displayed gold and ticket balances are pinned to values captured before the spin, so the spend
 * and the prize stay hidden until the roller stops. Roll drives one spin as a future chain: the
 * account spin, handing the prize to the roller, waiting for the roller's end callback to complete
 * m_rollEndAwaiter, then opening the prize screen. Fee texts and roll availability are derived
 * atoms over the account, the ads service and the rolling flag.
 */
using System;
using CodeWriter.Unity;
using CodeWriter.Async;
using Assets.game.logic.account;
using Assets.game.views.roulette;
using CodeWriter.Analytics;
using CodeWriter.resources;
using CodeWriter.Localization;
using Assets.game.logic.ads;
using CodeWriter.Audio;
using Assets.game.logic.tutorial;

namespace Assets.game.scenes.roulette
{
	internal class RouletteScene : AppSceneBase<IRouletteRouter>, IRouletteModel
	{
		protected readonly IAnalytics       m_analytics = Locator.Resolve<IAnalytics>();
		private readonly IAccount           m_account = Locator.Resolve<IAccount>();
		private readonly Ads				m_ads = Locator.Resolve<Ads>();
		private readonly Tutorial           m_tutorial = Locator.Resolve<Tutorial>();
		private readonly AudioPlayer		m_theme = Audio.GetPlayer(Defines.Audio.ROULETTE_THEME);
		private readonly RouletteView       m_view;

		private RouletteRollerModel         m_roller;
		private Atom<bool>                  m_isRolling;
		/// <summary>
		/// Snapshots of the account balances taken at the start of Roll and shown by m_gold and
		/// m_ticket while m_isRolling is true.
		/// </summary>
		private int                         m_beforeRollGold;
		private int                         m_beforeRollTicket;
		private IAtom<int>                  m_gold;
		private IAtom<int>                  m_ticket;
		/// <summary>
		/// Recreated for each spin and completed by the roller's onRollEnd callback; the spin's
		/// future chain waits on it before showing the prize.
		/// </summary>
		private Completer					m_rollEndAwaiter;


		public RouletteScene(IRouletteRouter router) : base(router)
		{
			m_roller = new RouletteRollerModel();
			m_roller.onRollEnd = () => {
				m_rollEndAwaiter.Complete();
			};
			
			m_isRolling = Atom.Value(false);
			m_gold = Atom.Func(()=> m_isRolling.value ? m_beforeRollGold : m_account.gold.value);
			m_ticket = Atom.Func(()=> m_isRolling.value ? m_beforeRollTicket : m_account.tickets.value);
			
			canGoldRoll = Atom.Func(()=> m_gold.value >= m_account.spinGoldFee.value);
			canTicketRoll = Atom.Func(()=> m_ticket.value >= m_account.spinTicketsFee.value);
			canAdsRoll = Atom.Func(()=> m_ads.isRouleteAdAwailable.value);
			
			goldFee = Atom.Func(()=> {
				if (canGoldRoll.value) {
					return "ROULETTE_FEE_GOLD".Localize("num", m_account.spinGoldFee.value);
				}
				if (canAdsRoll.value) {
					// Example: a fee of 100 with 30 gold and an ad available gives num 30 and
					// ads_num 70, the part the ad stands in for.
					int missingGold = m_account.spinGoldFee.value - m_gold.value;
					return "ROULETTE_FEE_GOLD_ADS".Localize("num", m_gold.value, "ads_num", missingGold);
				}
				return "ROULETTE_FEE_GOLD_LOCKED".Localize("num", m_account.spinGoldFee.value);
			});
			ticketFee = Atom.Func(()=> {
				string key = (canTicketRoll.value) ? "ROULETTE_FEE_TICKET" : "ROULETTE_FEE_TICKET_LOCKED";
				return key.Localize("num", m_account.spinTicketsFee.value);
			});
			goldRollInteractable = Atom.Func(()=> !m_isRolling.value);
			ticketRollInteractable = Atom.Func(()=> !m_isRolling.value);
			
			m_view = UIViews.Resolve<RouletteView, IRouletteModel>(Defines.UI.Roulette, this, UIRoots.menu);
			m_view.Show();
		}

		public IAtom<bool>				canGoldRoll { get; private set; }

		public IAtom<bool>				canTicketRoll { get; private set; }

		public IAtom<bool>				canAdsRoll { get; private set; }

		public IAtom<bool>				goldRollInteractable { get; private set; }
		
		public IAtom<bool>				ticketRollInteractable { get; private set; }

		public IAtom<string>			goldFee { get; private set; }

		public IAtom<string>			ticketFee { get; private set; }

		public IRouletteRollerModel	roller { get { return m_roller; } }

		protected override bool?		backButtonVisible { get { return true; } }

		protected override bool?		ticketsVisible { get { return true; } }

		protected override bool?		goldVisible { get { return true; } }

		protected override void OnDrop()
		{
			base.OnDrop();
			UpdateAmounts();
			m_theme.Stop();
			m_view.HideAndDrop();
		}

		protected override void OnPause()
		{
			base.OnPause();
			m_view.Hide();
		}

		protected override void OnResume()
		{
			base.OnResume();
			m_view.Show();
		}

		public void OnGoldPlay()
		{
			if (canGoldRoll.value) {
				Roll(SpinType.Gold);
			} else if (canAdsRoll.value) {
				// The ad explanation popup appears only until the player accepts it once;
				// accepting marks the tutorial step complete, and declining yields false so no ad
				// plays.
				Future.Run<bool>(()=> {
					if (m_tutorial.Get(Defines.Tutorial.RouletteAds).completed) {
						return Future.Value(true);
					}
					string title = "ROULETTE_NO_GOLD_ADS_POPUP_TITLE".Localize();
					string message = "ROULETTE_NO_GOLD_ADS_POPUP_DESC".Localize();
					string okBtn = "ROULETTE_NO_GOLD_ADS_POPUP_OK".Localize();
					string noBtn = "ROULETTE_NO_GOLD_ADS_POPUP_NO".Localize();
					return router.Alert(title, message, true, okBtn, noBtn).Then<bool>(button => {
						bool accepted = button == AlertButton.Positive;
						if (accepted) {
							m_tutorial.Get(Defines.Tutorial.RouletteAds).Complete();
						}
						return Future.Value(accepted);
					});
				})
				.Then(show => {
					if (!show) {
						return Future.Value();
					}
					// Shows the ad, pauses half a second, then spins as a gold spin; an
					// OperationCanceledException in this chain is caught with an empty handler, so
					// the chain ends quietly.
					return Future.Value()
						.Then(()=> m_ads.ShowRouletteAd())
						.Then(()=> Future.Delayed(0.5f))
						.Then(()=> {
							Roll(SpinType.Gold);
						})
						.Then(()=> {
							m_analytics.TrackEvent(Defines.Analytics.WatchRouletteAds);
						})
						.Catch((OperationCanceledException ex)=> {});
				});
			} else {
				// Without enough gold and without an ad, the popup's positive button opens the
				// playground screen instead.
				string title = "ROULETTE_NO_GOLD_POPUP_TITLE".Localize();
				string message = "ROULETTE_NO_GOLD_POPUP_DESC".Localize();
				string okBtn = "ROULETTE_NO_GOLD_POPUP_OK".Localize();
				string noBtn = "ROULETTE_NO_GOLD_POPUP_NO".Localize();
				router.Alert(title, message, true, okBtn, noBtn).Then(button => {
					if (button == AlertButton.Positive) {
						router.OpenPlayground();
					}
				});
			}
		}

		public void OnTicketPlay()
		{
			if (canTicketRoll.value) {
				Roll(SpinType.Tickets);
			} else {
				// Without enough tickets, the popup's positive button opens the store.
				string title = "ROULETTE_NO_TICKET_POPUP_TITLE".Localize();
				string message = "ROULETTE_NO_TICKET_POPUP_DESC".Localize();
				string okBtn = "ROULETTE_NO_TICKET_POPUP_OK".Localize();
				string noBtn = "ROULETTE_NO_TICKET_POPUP_NO".Localize();
				router.Alert(title, message, true, okBtn, noBtn).Then(button => {
					if (button == AlertButton.Positive) {
						router.OpenStore();
					}
				});
			}
		}

		private void Roll(SpinType spinType)
		{
			// The snapshot is taken before the flag flips, so m_gold and m_ticket keep showing the
			// same numbers when they switch over to the snapshot.
			m_beforeRollGold = m_account.gold.value;
			m_beforeRollTicket = m_account.tickets.value;
			m_isRolling.value = true;
			m_roller.Roll();
			m_rollEndAwaiter = new Completer();
			m_theme.Play();

			Future.Value()
				.Then(()=> m_account.SpinRoulette(spinType, FreezeAmounts))
				.Then(reward=> m_roller.SetReward(reward))
				.Then(reward=> m_rollEndAwaiter.future.Then(()=> Future.Value(reward)))
				.Then(()=> {
					m_isRolling.value = false;
					m_theme.Stop();
				})
				.Then(reward=> {
					string title = "YOUR_AWARD".Localize();
					int amount = reward.amount;
					string type = reward.type;
					string knife = reward.knife;
					return router.OpenStoreGrab(title, amount, type, knife);
				})
				.WhenComplete(()=> {
					// Runs on success and failure alike, so the roll buttons come back and balances
					// are refreshed even if the spin or prize screen fails.
					m_isRolling.value = false;
					UpdateAmounts();
				});
		}
	}	// class RouletteScene
}
