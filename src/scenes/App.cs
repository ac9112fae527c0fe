using System;
using System.Linq;
using CodeWriter;
using CodeWriter.Analytics;
using CodeWriter.Analytics.Unity;
using CodeWriter.Ads;
using CodeWriter.Ads.Appodeal;
using CodeWriter.Async;
using CodeWriter.Audio;
using CodeWriter.Config;
using CodeWriter.Config.Resources;
using CodeWriter.Config.Web;
using CodeWriter.HockeyApp;
using CodeWriter.Localization;
using CodeWriter.Logging;
using CodeWriter.Logging.Unity;
using CodeWriter.Purchasing;
using CodeWriter.Purchasing.Unity;
using CodeWriter.resources;
using CodeWriter.Security.Crypt;
using CodeWriter.Social;
using CodeWriter.Social.GooglePlay;
using CodeWriter.Storage;
using CodeWriter.Storage.Json;
using CodeWriter.Switchers;
using CodeWriter.Switchers.Probability;
using CodeWriter.Switchers.Random;
using CodeWriter.Switchers.Single;
using CodeWriter.Unity;
using OEPFramework;
using SimpleAndroidNotifications;
using UnityEngine;
using Assets.game.logic.account;
using Assets.game.logic.account.local;
using Assets.game.logic.ads;
using Assets.game.logic.dailyBonus;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.quality;
using Assets.game.logic.roulette;
using Assets.game.logic.server;
using Assets.game.logic.storeRepo;
using Assets.game.logic.tutorial;
using Assets.game.model.ads;
using Assets.game.model.dailyBonus;
using Assets.game.model.gameQuality;
using Assets.game.model.knife;
using Assets.game.model.knifeSet;
using Assets.game.model.roulette;
using Assets.game.model.store;
using Assets.game.views.currencies;
using Assets.game.views.preloader;

namespace Assets.game.scenes
{
    class App : LoopBehaviour
    {
        public CurrenciesModel currenciesModel { get; private set; }
        public CurrenciesView currenciesView { get; private set; }

        private Atom<int> m_progressAtom = Atom.Value(0);

        private AppRouter m_router;

        private AppSettings m_app;
        private ISocialManager m_social;
        private IServer m_server;
        private IConfig m_config;
        private IStorage m_storage;
        private Tutorial m_tutorial;
        private StoreRepo m_storeRepo;
        private IStore m_store;
        private IAccount m_account;
        private SwitcherOverride<string> m_knifeSwitcher;
        private SwitcherOverride<RouletteCategory> m_categorySwitcher;
        private DailyBonus m_dailyBonus;

        private PreloaderView m_preloaderView;

        // ---

        public App()
        {
            LogManager.factory = new UnityLoggerFactory {
                logType = UnityLoggerFactory.LogType.Info
            };

            Locator.Register(new ResourcesService());
            UIRoots.Init(FindObjectOfType<Canvas>());
            Localization.Init(Resources.Load<LocalizationSettings>(Defines.System.Localization));

            m_router = new AppRouter(this);

            Future.UnobservedError += OnFutureUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;

            RegisterDailyBonusNotification(false);

            // --- preloader ---

            var preloaderModel = new PreloaderViewModel {
                progress = m_progressAtom
            };
            m_preloaderView = UIViews.Resolve<PreloaderView, IPreloaderViewModel>(Defines.UI.Preloader, preloaderModel, UIRoots.overlay);
            m_preloaderView.Show();

            // Back is taken from the start, so an alert opened while loading closes with it too.
            LoopOn(Loops.UPDATE, OnUpdate);

            // ---

            Future.Value()
                .Then(InitAudio)
                .Then(() => SetProgress(10))
                .Then(RegisterCore)
                .Then(() => SetProgress(30))
                .Then(SetupCore)
                .Then(() => SetProgress(50))
                .Then(RegisterLogic)
                .Then(() => SetProgress(70))
                .Then(SetupLogic)
                .Then(() => SetProgress(90))
                .Then(ConstructApp);
        }

        private static AppSettings GetAppSettings()
        {
            return Resources.Load<AppSettings>(Defines.System.App);
        }

        private static IStore GetStore()
        {
            return new UnityStore();
        }

        private static IAnalytics GetAnalytics()
        {
            return new UnityAnalytics();
        }

        private static IStorage GetLocalStorage()
        {
            return new PlayerPrefsStorage();
        }

        private static IStorage GetStorage(AppSettings app)
        {
            var p = Application.persistentDataPath;
            if (!p.EndsWith("/")) {
                p += "/";
            }

            var filePath = p + app.progressPath;
            return new JsonFileStorage(filePath, new XorCrypt(app.progressCryptKey));
        }

        public static ISocialManager GetSocial()
        {
            var socialSettings = Resources.Load<GooglePlaySocialSettings>(Defines.System.GooglePlay);
            return new GooglePlaySocialManager(socialSettings);
        }

        private static IConfig GetConfig(AppSettings app)
        {
            var appName = app.applicationName;
            var appBuild = app.applicationBuild;

            var dataCryptKey = app.dataCryptKey;

            var serverConfigUrl = app.serverConfigUrl;
            var serverVersionUrl = app.serverVersionUrl;


            // ---

            // Only a cloud build has the manifest; elsewhere the app settings' name and build stay.
            var manifestTextAsset = (TextAsset) Resources.Load(Defines.System.UnityCloudBuildManifest);
            if (manifestTextAsset != null) {
                var manifest = JsonUtility.FromJson<CloudBuildManifest>(manifestTextAsset.text);
                appName = manifest.cloudBuildTargetName;
                appBuild = manifest.buildNumber;
            }

            var config = new WebConfig(
                appName,
                appBuild,
                serverVersionUrl,
                serverConfigUrl,
                new XorCrypt(dataCryptKey),
                new ResourcesConfig()
            );

            return config;
        }

        private static IAdsService GetAdsService(AppSettings app)
        {
            bool testDevice;

            #if UNITY_EDITOR
            testDevice = true;
            #else
            testDevice = false;
            #endif

            return new AppodealAdsService(app.appodealKey, testDevice);
        }

        private static IServer GetServer(AppSettings app)
        {
            return new OfflineServer(app.serverApiUrl, app.serverCryptKey, 5);
        }

        private static StoreRepo GetStoreRepo(IConfig config)
        {
            var storeRaw = config.GetRawNode(Defines.Config.Store);
            var storeDef = new StoreDef(storeRaw);
            return new StoreRepo(storeDef);
        }

        private static KnivesRepo GetKnivesRepo(IConfig config)
        {
            var knivesRaw = config.GetRawNode(Defines.Config.Knives);
            var knivesDef = new KnivesRepoDef(knivesRaw);
            return new KnivesRepo(knivesDef);
        }

        private static KnifeSetsRepo GetKnifeSetsRepo(IConfig config)
        {
            var knifeSetsRaw = config.GetRawNode(Defines.Config.KnifeSets);
            var knifeSetsDef = new KnifeSetsDef(knifeSetsRaw);
            return new KnifeSetsRepo(knifeSetsDef);
        }

        private static IAccount GetAccount(IConfig config)
        {
            var settings = config.GetScriptableObject<LocalAccountSettings>(Defines.Config.Account);
            return new LocalAccount(settings);
        }

        private static Ads GetAds(IConfig config)
        {
            var raw = config.GetRawNode(Defines.Config.Ads);
            var def = new AdsDef(raw);
            return new Ads(def);
        }

        private static Tutorial GetTutorial()
        {
            return new Tutorial();
        }

        private static DailyBonus GetDailyBonus(IConfig config)
        {
            var raw = config.GetRawNode(Defines.Config.DailyBonus);
            var def = new DailyBonusDef(raw);
            return new DailyBonus(def);
        }

        private static SwitcherOverride<RouletteCategory> GetRouletteCategorySwitcher()
        {
            return new ProbabilitySwitcher<RouletteCategory>().From();
        }

        private static SwitcherOverride<RouletteItem> GetRouletteItemSwitcher()
        {
            return new ProbabilitySwitcher<RouletteItem>().From();
        }

        private static SwitcherOverride<string> GetRouletteKnifeSwitcher()
        {
            return new RandomSwitcher<string>().From();
        }

        private static Roulette GetRoulette(IConfig config)
        {
            var raw = config.GetRawNode(Defines.Config.Roulette);
            var def = new RouletteDef(raw);
            return new Roulette(def);
        }

        private static GameQuality GetGameQuality(IConfig config)
        {
            var raw = config.GetRawNode(Defines.Config.GameQuality);
            var def = new GameQualityDef(raw);
            return new GameQuality(def);
        }

        // ---

        private void RegisterCore()
        {
            Locator.Register(m_app = GetAppSettings());
            Locator.Register(m_storage = GetStorage(m_app));
            Locator.Register(GetLocalStorage(), Defines.ServiceNames.LocalStorage);
            Locator.Register(m_social = GetSocial());
            Locator.Register(m_server = GetServer(m_app));
            Locator.Register(m_config = GetConfig(m_app));
            Locator.Register(GetAdsService(m_app));
            Locator.Register(GetAnalytics());
            Locator.Register(m_tutorial = GetTutorial());
        }

        private Future SetupCore()
        {
            return Future.Value()
                .Then(SetupHockeyApp)
                .Then(CheckForUpdates)
                .Then(() => {
                    return Future.Value()
                    .Then(() => m_social.Authenticate())
                    .Then(() => m_social.GetToken())
                    .Then(token => m_server.AuthGooglePlay(token))
                    .Then(CheckRestoreProgress)
                    .Catch<SocialException>(ex => {
                    })
                    // Awaited, so the account loads after the restore; any other failure is shown
                    // and the start goes on once the alert is closed.
                    .Catch<Exception>(ex => m_router.Alert(Localization.Localize("ERROR_TITLE"),
                        Localization.Localize("ERROR_DESC", "message", ex.Message), true));
                })
                .Then(DownloadConfig);
        }

        private void RegisterLogic()
        {
            Locator.Register(GetKnivesRepo(m_config));
            Locator.Register(GetKnifeSetsRepo(m_config));

            Locator.Register<ISwitcher<RouletteCategory>>(m_categorySwitcher = GetRouletteCategorySwitcher(), Defines.ServiceNames.Switcher.ROULETTE_CATEGORY);
            Locator.Register<ISwitcher<RouletteItem>>(GetRouletteItemSwitcher(), Defines.ServiceNames.Switcher.ROULETTE_ITEM);
            Locator.Register<ISwitcher<string>>(m_knifeSwitcher = GetRouletteKnifeSwitcher(), Defines.ServiceNames.Switcher.ROULETTE_KNIVES);

            Locator.Register(GetRoulette(m_config));
            Locator.Register(m_account = GetAccount(m_config));
            Locator.Register(GetAds(m_config));
            Locator.Register(m_storeRepo = GetStoreRepo(m_config));
            Locator.Register(m_dailyBonus = GetDailyBonus(m_config));

            Locator.Register(m_store = GetStore());

            Locator.Register(GetGameQuality(m_config));
        }

        private Future SetupLogic()
        {
            return Future.Value()
                .Then(InitStore)
                .Then(SetRouletteOverridesForSecondKnife);
        }

        private Future ShowNoAccountSync()
        {
            if (m_tutorial.Get(Defines.Tutorial.NoAccountSync).completed) {
                return Future.Value();
            }

            var title = Localization.Localize("NORESTOREPROGRESS_TITLE");
            var message = Localization.Localize("NORESTOREPROGRESS_DESC");
            var okButton = Localization.Localize("NORESTOREPROGRESS_OK");

            return m_router.Alert(title, message, false, okButton).Then(() => {
                m_tutorial.Get(Defines.Tutorial.NoAccountSync).Complete();
            });
        }

        private Future CheckRestoreProgress()
        {
            return m_server.CheckUserDataChangedOnServer()
                .Then(changed => {
                    if (!changed) {
                        return m_server.UploadUserData();
                    }

                    var title = Localization.Localize("RESTOREPROGRESS_TITLE");
                    var message = Localization.Localize("RESTOREPROGRESS_DESC");
                    var okButton = Localization.Localize("RESTOREPROGRESS_OK");
                    var noButton = Localization.Localize("RESTOREPROGRESS_NO");
                    return m_router.Alert(title, message, false, okButton, noButton).Then(button => {
                        return button == AlertButton.Positive ? m_server.DownloadUserData() : m_server.UploadUserData();
                    });
                });
        }

        private Future DownloadConfig()
        {
            var webConfig = m_config as WebConfig;
            if (webConfig != null) {
                return webConfig.Load(Defines.Config.All.ToArray());
            }

            return Future.Value();
        }

        private Future InitAudio()
        {
            return Future.Run(() => {
                var events = Defines.Audio.PATHES.Select(Resources.Load<AudioEvent>).ToArray();
                Audio.Init(events);
            });
        }

        private Future SetupHockeyApp()
        {
            HockeyAppService hockeyApp = null;
            return Future.Run(() => {
                var settings = Resources.Load<HockeyAppSettings>(Defines.System.HockeyApp);
                hockeyApp = new HockeyAppService();
                return hockeyApp.Initialize(settings);
            }).Then(() => {
            });
        }

        private Future CheckForUpdates()
        {
            var config = m_config as WebConfig;
            if (config == null) {
                return Future.Value();
            }

            return config.CheckVersion().Then(updateAvailable => {
                if (updateAvailable) {
                    var title = Localization.Localize("GAMEUPDATE_POPUP_TITLE");
                    var message = Localization.Localize("GAMEUPDATE_POPUP_DESC");
                    var okButton = Localization.Localize("GAMEUPDATE_POPUP_OK");
                    var cancelButton = Localization.Localize("GAMEUPDATE_POPUP_NO");
                    return m_router.Alert(title, message, false, okButton, cancelButton).Then(button => {
                        if (button == AlertButton.Positive) {
                            Application.OpenURL (m_app.updateLink);
                        }
                    }).Then(() => {
                        Application.Quit();
                        return Future.Infitite();
                    });
                }
                return Future.Value();
            });
        }

        private Future InitStore()
        {
            m_store.productRestored += OnProductRestored;
            var unityStore = m_store as UnityStore;
            if (unityStore != null) {
                var settings = Resources.Load<UnityStoreProductsSettings>(Defines.System.UnityStore);
                return unityStore.Initialize(settings);
            }
            return Future.Value();
        }

        private void SetRouletteOverridesForSecondKnife()
        {
            Func<bool> canOverride = () => !m_account.HasKnife("knife04");
            if (canOverride()) {
                m_knifeSwitcher.Override(new SingleSwitcher<string>("knife04"), canOverride);
                var category = new RouletteCategory(new RouletteCategoryDef {
                    name = "initial_knife",
                    type = "knife",
                    items = new RouletteItemDef[] {
                        new RouletteItemDef {
                            name = "ititial_knife",
                            type = "knife",
                            amountType = "single",
                            amount = 1,
                            knifeRarity = "rare",
                            probability = 1
                        }
                    }
                });
                m_categorySwitcher.Override(new SingleSwitcher<RouletteCategory>(category), canOverride);
            }
        }

        private Future ConstructApp()
        {
            return Future.Value().Then(() => {
                currenciesModel = new CurrenciesModel(AddCurrency) {
                    onBackClick = OnRouteBack
                };
                currenciesView = UIViews.Resolve<CurrenciesView, ICurrenciesModel>(Defines.UI.Currencies, currenciesModel, UIRoots.currencies);
            }).Then(() => {
                currenciesView.Show();

                m_preloaderView.HideAndDrop();
                m_router.OpenMainMenu();

                Engine.applicationQuit.Connect(OnApplicationQuit, -1);
                Engine.applicationPause.Connect(OnApplicationPause, -1);
            });
        }

        // --- callbacks ---

        private void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = (Exception) e.ExceptionObject;

            var title = Localization.Localize("ERROR_TITLE");
            var message = Localization.Localize("ERROR_DESC", "message", ex.Message);

            m_router.Alert(title, message, true);
        }

        private void OnFutureUnhandledException(Exception ex)
        {
            var title = Localization.Localize("ERROR_TITLE");
            var message = Localization.Localize("ERROR_DESC", "message", ex.Message);

            m_router.Alert(title, message, true);
        }

        private void OnApplicationQuit(params object[] args)
        {
            m_storage.Save();
            RegisterDailyBonusNotification(true);
        }

        private void OnApplicationPause(params object[] args)
        {
            var pause = (bool) args[0];
            m_storage.Save();
            RegisterDailyBonusNotification(pause);
        }

        private void RegisterDailyBonusNotification(bool on)
        {
            NotificationManager.Cancel(Defines.Notification.DailyBonusId);
            if (on) {
                var timeLeft = m_dailyBonus.timeLeft.value;
                if (timeLeft > TimeSpan.Zero) {
                    var message = Localization.Localize("NOTIFICATION_BONUS");
                    NotificationManager.Send(new NotificationParams {
                        Id = Defines.Notification.DailyBonusId,
                        Delay = timeLeft,
                        Title = Application.productName,
                        Message = message,
                        Ticker = message,
                        Sound = true,
                        Vibrate = false,
                        Light = false,
                        SmallIcon = NotificationIcon.Bell,
                        SmallIconColor = new Color(51 / 255f, 68 / 255f, 68 / 255f),
                        LargeIcon = "app_icon"
                    });
                }
            }
        }

        private void OnProductRestored(string productId)
        {
            var type = m_storeRepo.GetProductType(productId);
            switch (type) {
                case "knife":
                    m_account.GrantKnife(productId);
                    break;
                default:
                    throw new Exception("Cannot restore " + productId);
            }
        }

        private void SetProgress(int progress)
        {
            m_progressAtom.value = progress;
        }

        private void AddCurrency(string name)
        {
            if (m_router.currentSceneIsStore) {
                return;
            }
            m_router.OpenStore();
        }

        private void OnRouteBack()
        {
            m_router.activeScene.Back();
        }

        private void OnUpdate() {
            if (Input.GetKeyUp(KeyCode.Escape) && m_router.activeScene != null) {
                OnRouteBack();
            }
        }
    }
}
