/*
 * The main menu scene. It builds a background view and a menu view bound to account, daily bonus
 * and ads data, and plays the menu theme while it is alive. Most model fields are atoms derived
 * from services, so the menu follows changes in them, and button callbacks open other scenes
 * through the router. Pause hides both views and resume shows them again. Dropping stops the theme
 * and releases both views, the background immediately. Back asks for confirmation before quitting.
 */
using System;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.dailyBonus;
using Assets.game.logic.knivesRepo;
using Assets.game.model.knife;
using Assets.game.views.background;
using Assets.game.views.mainMenu;
using CodeWriter.Analytics;
using CodeWriter.Async;
using CodeWriter.Audio;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.main
{
    class MainMenuScene : AppSceneBase<IMainMenuRouter>
    {
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly DailyBonus m_dailyBonus = Locator.Resolve<DailyBonus>();
        private readonly AudioPlayer m_themeAudio = Audio.GetPlayer(Defines.Audio.MENU_THEME);

        private readonly MainMenuView m_menuView;
        private readonly BackgroundView m_backgroundView;

        public MainMenuScene(IMainMenuRouter router)
            : base(router)
        {
            var backgroundModel = CreateBackgroundModel();
            // The level 1 background serves as the menu backdrop, with ground and shadow hidden by
            // CreateBackgroundModel.
            m_backgroundView = UIViews.Resolve<BackgroundView, IBackgroundModel>(Defines.UI.GetLevel(1), backgroundModel, UIRoots.menu);
            m_backgroundView.Show();

            var menuModel = CreateMainMenuModel();
            m_menuView = UIViews.Resolve<MainMenuView, IMainMenuModel>(Defines.UI.MainMenu, menuModel, UIRoots.menu);
            m_menuView.Show();

            m_themeAudio.Play();
        }
        /// <summary>
        /// Header flags for this scene: the back button is hidden, and tickets and gold are shown.
        /// </summary>
        protected override bool? backButtonVisible { get { return false; } }
        protected override bool? ticketsVisible { get { return true; } }
        protected override bool? goldVisible { get { return true; } }

        protected override void OnDrop()
        {
            base.OnDrop();
            m_themeAudio.Stop();
            m_menuView.HideAndDrop();
            m_backgroundView.HideAndDropImmediate();
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_menuView.Hide();
            m_backgroundView.Hide();
        }

        protected override void OnResume()
        {
            base.OnResume();
            m_menuView.Show();
            m_backgroundView.Show();
        }

        protected override void OnBack()
        {
            var title = Localization.Localize("EXITGAME_POPUP_TITLE");
            var desc = Localization.Localize("EXITGAME_POPUP_DESC");
            var ok = Localization.Localize("EXITGAME_POPUP_OK");
            var no = Localization.Localize("EXITGAME_POPUP_NO");

            router.Alert(title, desc, cancellable: true, negative: no, positive: ok)
                .Then(button =>
                {
                    // The positive button carries the "ok" label, so Positive means the player
                    // confirmed quitting.
                    if (button == AlertButton.Positive)
                    {
                        Application.Quit();
                    }
                });
        }

        private IBackgroundModel CreateBackgroundModel()
        {
            return new BackgroundModel()
            {
                isGroundVisible = Atom.Value(false),
                isShadowVisible = Atom.Value(false),
            };
        }

        private IMainMenuModel CreateMainMenuModel()
        {
            return new MainMenuModel()
            {
                bestScore = m_account.bestScore,
                knifeSprite = Atom.Func(() => LoadKnifeSprite(m_account.activeKnife.value)),
                hasBonus = m_dailyBonus.hasBonus,
                bonusTimeLeft = Atom.Func(() =>
                {
                    var timeLeft = m_dailyBonus.timeLeft.value;
                    // The cast truncates total hours, while Minutes and Seconds are components of
                    // the time span. Example: 1 day 2:05:09 gives hours 26 and minutes 5, which
                    // selects TIME_H_M. A value of 0:00:45 selects TIME_S with 45.
                    var hours = (int)timeLeft.TotalHours;
                    var minutes = timeLeft.Minutes;
                    var seconds = timeLeft.Seconds;

                    if (hours >= 1)
                        return Localization.Localize("TIME_H_M", "hour", hours, "min", minutes);
                    else if (minutes >= 1)
                        return Localization.Localize("TIME_M_S", "min", minutes, "sec", seconds);
                    else
                        return Localization.Localize("TIME_S", "sec", seconds);
                }),
                canSpin = Atom.Func(() => m_account.CanSpin() || m_ads.isRouleteAdAwailable.value),
                newCollection = Atom.Func(() =>
                {
                    // New items are owned items minus revealed ones. Example: 12 knives with 10
                    // revealed plus 3 sets with all 3 revealed gives "2"; a count of 0 gives an
                    // empty string.
                    var newKnivesCount = m_account.knives.value.Length - m_account.revealedKnives.value.Length;
                    var newSetsCount = m_account.knifeSets.value.Length - m_account.revealedKnifeSets.value.Length;
                    var newCount = newKnivesCount + newSetsCount;
                    return newCount == 0 ? String.Empty : newCount.ToString();
                }),
                onBonusClick = () =>
                {
                    // Take runs as a continuation of Future.Value(). The next step credits the
                    // reward's gold to the account and then opens the store grab screen with the
                    // same amount.
                    Future.Value().Then(() => m_dailyBonus.Take())
                        .Then(reward =>
                        {
                            m_account.GiveGoldReward(reward.gold);
                            var title = Localization.Localize("YOUR_AWARD");
                            return router.OpenStoreGrab(title, reward.gold, "gold");
                        });
                },
                onLeaderboardClick = () =>
                {
                    var title = Localization.Localize("COMINGSOON_POPUP_TITLE");
                    var desc = Localization.Localize("COMINGSOON_POPUP_DESC_LEADERBOARD");
                    var ok = Localization.Localize("COMINGSOON_POPUP_OK");
                    // The leaderboard button only shows a coming-soon alert.
                    router.Alert(title, desc, true, ok);
                },
                onKnifeClick = () => router.ShowKnifeDetails(new scenes.knifeDetails.KnifeDetailsProps(m_account.activeKnife.value)),

                onPlayClick = () => router.OpenPlayground(),
                onRouletteClick = () => router.OpenRoulette(),
                onCollectionClick = () => router.OpenCollection(),
                onSettingsClick = () => router.OpenSettings(),
            };
        }

        private Sprite LoadKnifeSprite(string knife)
        {
            // Runs whenever the active knife atom changes: it looks up the knife by key and loads
            // the sprite from its prefab.
            var def = m_knivesRepo.GetKnife(knife);
            return m_resources.LoadSpriteFromPrefab(def.prefab);
        }
    }
}
