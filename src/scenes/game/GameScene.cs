/*
 * Runs one session of the knife-throwing game: it builds a Game from config, binds input, views
 * and audio to it, and tears all of it down when the scene is dropped. Each frame Update reads the
 * input module and hands a throw's force to Game.Throw, while FixedUpdate advances the game at the
 * fixed physics step. Events from Game and its Knife come back to the handlers here, which drive
 * the views and sounds, keep the per-throw flip count and the combo and step counters, and credit
 * gold to the account. View models are built from atoms that read game and knife state, so each
 * view follows those values. Handlers are registered in the constructor and removed in OnDrop,
 * which also disposes the pending results timer.
 */
using System;
using System.Linq;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.playground;
using Assets.game.model.knife;
using Assets.game.views.background;
using Assets.game.views.game;
using Assets.game.views.gameResult;
using CodeWriter.Analytics;
using CodeWriter.Async;
using CodeWriter.Audio;
using CodeWriter.Config;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Storage;
using CodeWriter.Unity;
using OEPFramework;
using UnityEngine;
using Local = CodeWriter.Localization.Localization;

namespace Assets.game.scenes.game
{
    class GameScene : AppSceneBase<IGameRouter>
    {

        protected readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        protected readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        protected readonly IAccount m_account = Locator.Resolve<IAccount>();
        protected readonly IConfig m_config = Locator.Resolve<IConfig>();
        protected readonly Ads m_ads = Locator.Resolve<Ads>();
        protected readonly IStorage m_storage = Locator.Resolve<IStorage>();
        protected readonly IAnalytics Analytics = Locator.Resolve<IAnalytics>();

        protected readonly IInputModule m_input;
        protected readonly Game m_game;
        // The pending step after the results; disposed with the scene.
        protected Timer m_resultsTimer;

        private readonly BackgroundView m_backgroundView;
        private readonly GameResultView m_resultView;
        private readonly KnifeView m_knifeView;
        private readonly GameView m_gameView;

        private readonly RawNode m_settings;
        private readonly KnifeStateAtom m_knifeStateAtom;
        private readonly KnifeModeAtom m_knifeModeAtom;
        private readonly FlipsAtom m_flipsAtom;

        /// <summary>
        /// Gold for watching the defeat ad, as the ads service reports it; the two atoms below
        /// build the skill bonus and the total on top of it.
        /// </summary>
        private readonly IAtom<int> m_adsRewardBase;
        /// <summary>
        /// Skill bonus is floor(base × the knife's skillAdsMultiplier), or null when the knife has
        /// no multiplier; with base 100 and multiplier 0.5 it is 50.
        /// </summary>
        private readonly IAtom<int?> m_adsRewardSkill;
        /// <summary>
        /// Total ad reward is base plus the skill bonus, a null bonus counting as 0: 100 + 50 =
        /// 150, or just 100 without a multiplier.
        /// </summary>
        private readonly IAtom<int> m_adsReward;

        /// <summary>
        /// Running sum of every GoldStat.total received during this scene.
        /// </summary>
        private int m_wonGold = 0;
        private DateTime m_startTime = DateTime.Now;
        private AudioPlayer m_knifeFlyAudio;
        private int m_currentThrowFlips = 0;
        private int m_comboPerfectFlip = 0;
        private int m_scoreStep = 0;
        /// <summary>
        /// Knife id read from the account at construction; OnResume compares against it to detect a
        /// knife change made while paused.
        /// </summary>
        private String m_activeKnife;

        public GameScene(IGameRouter router) : base(router)
        {
            m_settings = m_config.GetRawNode(Defines.Config.Settings);

            m_game = new Game(
                m_config.GetRawNode(Defines.Config.Knives),
                m_settings);

            m_input = CreateInputModule();

            m_knifeStateAtom = new KnifeStateAtom(m_game.knife);
            m_knifeModeAtom = new KnifeModeAtom(m_game);
            m_flipsAtom = new FlipsAtom(m_game);

            m_adsRewardBase = Atom.Func(() => m_ads.gameDefeatAdAward);
            m_adsRewardSkill = Atom.Func<int?>(() => m_game.knife.def.skillAdsMultiplier != null ? Mathf.FloorToInt(m_adsRewardBase.value * (float)m_game.knife.def.skillAdsMultiplier) : (int?)null);
            m_adsReward = Atom.Func(() => m_adsRewardBase.value + (m_adsRewardSkill.value ?? 0));

            // The mode is set before callbacks are registered, so any mode change it raises
            // reaches no handler here.
            m_activeKnife = m_account.activeKnife.value;
            KnifeDef knifeDef = m_knivesRepo.GetKnife(m_activeKnife);
            KnifeMode defaultKnifeMode = knifeDef.GetDefaultKnifeMode();
            m_game.SetKnifeMode(m_activeKnife, defaultKnifeMode);

            RegisterGameCallbacks();

            IBackgroundModel backgroundModel = CreateBackgroundModel();
            m_backgroundView = UIViews.Resolve<BackgroundView, IBackgroundModel>(Defines.UI.GetLevel(1), backgroundModel, root:UIRoots.menu);
            m_backgroundView.Show();
            IGameModel gameModel = CreateGameModel();
            m_gameView = UIViews.Resolve<GameView, IGameModel>(Defines.UI.Game, gameModel, root:UIRoots.menu);
            IGameResultModel resultModel = CreateGameResultModel();
            m_resultView = UIViews.Resolve<GameResultView, IGameResultModel>(Defines.UI.GameResult, resultModel, root:UIRoots.menu);
            IKnifeModel knifeModel = CreateKnifeModel();
            // The knife view is built from this knife's prefab under the background's knife
            // parent, so the scene is tied to one knife for its whole life.
            m_knifeView = UIViews.Resolve<KnifeView, IKnifeModel>(knifeDef.prefab, knifeModel, m_backgroundView.knifeParent.GetComponent<RectTransform>());
            m_knifeView.Show();
            m_backgroundView.knifeRect = m_knifeView.rectTransform;

            // The knife gets components of the spawned view object, so this must follow the view's
            // creation.
            m_game.knife.SetCC(new CachedComponents(m_knifeView.gameObject));
            m_knifeView.customTrail = m_backgroundView.trail;
            m_knifeView.customTrailMinAngle = m_backgroundView.trailMinAngle;
            m_knifeView.customTrailMaxAngle = m_backgroundView.trailMaxAngle;
            LoopOn(Loops.UPDATE, Update);
            LoopOn(Loops.FIXED_UPDATE, FixedUpdate);

            // Restart comes after the views and loops exist because the state handlers it may
            // trigger show and hide those views.
            m_game.Restart();
            m_gameView.Show();

            // Speed buttons are offered only when the knife has more than one mode.
            bool speedButtonsVisible = m_game.knifeDef.modes.Length > 1;
            m_gameView.SetSpeedsOpened(speedButtonsVisible);

            m_input.SetKnifeMode(m_game.knifeMode);
            m_input.Activate();

            Audio.GetPlayer(Defines.Audio.GAME_THEME).Play();
        }

        private bool isGamePlaying
        {
            get { return m_game.state == Game.State.Playing; }
        }

        protected override bool? backButtonVisible { get { return false; } }
        protected override bool? ticketsVisible { get { return false; } }
        protected override bool? goldVisible { get { return true; } }

        /// <summary>
        /// Teardown order matters: the pending results timer is disposed first so its delayed
        /// callback cannot touch views dropped below, and game callbacks are removed before the
        /// views go.
        /// </summary>
        protected override void OnDrop()
        {
            base.OnDrop();
            if (m_resultsTimer != null)
            {
                m_resultsTimer.Dispose();
            }
            m_storage.Save();
            // Time scale is set back to 1 so whatever runs after this scene does so at normal
            // speed.
            Time.timeScale = 1;

            Audio.GetPlayer(Defines.Audio.GAME_THEME).Stop();

            UnregisterGameCallbacks();
            m_knifeView.customTrail = null;

            m_knifeView.HideAndDrop();
            m_gameView.HideAndDrop();
            m_backgroundView.HideAndDropImmediate();
            m_resultView.HideAndDrop();
        }

        /// <summary>
        /// Only the view that matches the game state is hidden: the result view in Results, the
        /// game view in any other state.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            switch (m_game.state)
            {
                case Game.State.Results:
                    m_resultView.Hide();
                    break;
                default:
                    m_gameView.Hide();
                    break;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            switch (m_game.state)
            {
                case Game.State.Results:
                    m_resultView.Show();
                    break;
                default:
                    m_gameView.Show();
                    break;
            }

            // If the active knife changed while paused, the playground is reopened rather than
            // swapping in place, since the knife prefab and mode were fixed at construction.
            if (m_account.activeKnife.value != m_activeKnife)
            {
                router.OpenPlayground();
            }
        }

        protected override void OnBack()
        {
        }

        private void RegisterGameCallbacks()
        {
            m_game.stateChanged += OnGameStateChanged;
            m_game.goldAdded += OnGoldAdded;
            m_game.knife.stateChanged += OnKnifeStateChanged;
            m_game.knife.throwSuccess += OnKnifeThrowSuccess;
            m_game.knife.throwFail += OnKnifeThrowFail;
            m_game.knife.onFlip += OnFlip;
        }

        private void UnregisterGameCallbacks()
        {
            m_game.stateChanged -= OnGameStateChanged;
            m_game.goldAdded -= OnGoldAdded;
            m_game.knife.stateChanged -= OnKnifeStateChanged;
            m_game.knife.throwSuccess -= OnKnifeThrowSuccess;
            m_game.knife.throwFail -= OnKnifeThrowFail;
            m_game.knife.onFlip -= OnFlip;
        }

        /// <summary>
        /// A knife_flip_mode of "tap" selects the standalone module with its scriptable settings;
        /// any other value, including a missing key read as "", selects the mobile module. Missing
        /// numeric keys read as 0.
        /// </summary>
        private IInputModule CreateInputModule()
        {
            float minForce = m_settings.GetFloat("knife_min_force", 0);
            float maxForce = m_settings.GetFloat("knife_max_force", 0);
            if (m_settings.GetString("knife_flip_mode", "") == "tap")
            {
                var inputSettings = m_config.GetScriptableObject<scenes.game.inputModules.StandaloneInputModuleSettings>(Defines.Config.StandaloneInputSettings);
                return new scenes.game.inputModules.StandaloneInputModule(minForce, maxForce, inputSettings);
            }
            else
            {
                float referenceHeight = m_settings.GetFloat("reference_height", 0);
                float heightMultiplier = m_settings.GetFloat("height_multiplier", 0);
                return new scenes.game.inputModules.MobileInputModule(referenceHeight, heightMultiplier, minForce, maxForce);
            }
        }

        private IBackgroundModel CreateBackgroundModel()
        {
            return new BackgroundModel
            {
                isShadowVisible = Atom.Value(true),
                isGroundVisible = Atom.Func(() =>
                {
                    Knife.State knifeState = m_knifeStateAtom.value;
                    return knifeState == Knife.State.Freeze || knifeState == Knife.State.Flying;
                })
            };
        }

        private IKnifeModel CreateKnifeModel()
        {
            return new KnifeModel
            {
                compression = Atom.Func(() => m_input.force01.value),
                scale = Atom.Func(() => m_game.knifeDef.scale),
                state = Atom.Func(() =>
                {
                    // Maps the logic enum to the view enum one to one; an unknown value is logged
                    // and shown as Freeze.
                    switch (m_knifeStateAtom.value)
                    {
                        case Knife.State.Freeze: return KnifeState.Freeze;
                        case Knife.State.Flying: return KnifeState.Flying;
                        case Knife.State.Falling: return KnifeState.Falling;
                        case Knife.State.Free: return KnifeState.Free;
                        default:
                            Debug.LogError("Unknown Knife.State " + m_knifeStateAtom.value);
                            return KnifeState.Freeze;
                    }
                }),
            };
        }

        private IGameModel CreateGameModel()
        {
            return new GameModel
            {
                speeds = KnifeUtils.AllKnifeModes.Select(mode => CreateSpeedModel(mode)).ToArray(),
                score = Atom.Func(() => m_flipsAtom.value.ToString()),
                canChangeSpeed = Atom.Func(() => m_knifeStateAtom.value == Knife.State.Freeze),
                skillIcon = Atom.Func(() => m_game.knife.def.skillIcon != null ? m_resources.Load<Sprite>(m_game.knife.def.skillIcon) : null),
                onSettingsClick = () =>
                {
                    router.OpenSettings();
                },
                onSkillClick = () =>
                {
                    string title = Local.Localize("SKILL_POPUP_TITLE");
                    string okText = Local.Localize("SKILL_POPUP_OK");
                    string desc = Local.Localize(m_game.knifeDef.skillTooltip);
                    router.Alert(title, desc, true, okText);
                },
            };
        }

        private ISpeedModel CreateSpeedModel(KnifeMode knifeMode)
        {
            return new SpeedModel
            {
                enabled = Atom.Func(() => m_game.knifeDef.modes.Contains(knifeMode)),
                active = Atom.Func(() => m_knifeModeAtom.value == knifeMode),
                onSpeedClick = () => { ChangeSpeed(knifeMode); }
            };
        }

        private IGameResultModel CreateGameResultModel()
        {
            return new GameResultModel
            {
                canSpinRoulette = Atom.Func(() => m_account.CanSpin() || m_ads.isRouleteAdAwailable.value),
                isAdsAwailable = Atom.Func(() => m_ads.isGameDefeatAdAwailable.value),
                skillAdsIcon = Atom.Func(() => m_game.knife.def.skillAdsIcon != null ? m_resources.Load<Sprite>(m_game.knife.def.skillAdsIcon) : null),
                bestScore = Atom.Func(() => Convert.ToString(Mathf.Max(m_flipsAtom.value, m_account.bestScore.value))),
                adsAward = Atom.Func(() => Local.Localize("ADS_AWARD_AMOUNT", "num", m_adsReward.value)),
                score = Atom.Func(() => m_flipsAtom.value.ToString()),
                onCollectionClick = () =>
                {
                    router.OpenCollection();
                },
                onRouletteClick = () =>
                {
                    router.OpenRoulette();
                },
                onMenuClick = () =>
                {
                    router.OpenMainMenu();
                },
                onPlayClick = () =>
                {
                    m_game.Restart();
                },
                onAdsClick = () =>
                {
                    ShowAds();
                }
            };
        }

        /// <summary>
        /// The three reward values are read before the chain starts, so the amounts granted and
        /// tracked match the reward the ad was shown for even if the atoms change meanwhile.
        /// </summary>
        private void ShowAds()
        {
            int reward = m_adsReward.value;
            int baseReward = m_adsRewardBase.value;
            int? skillAdsReward = m_adsRewardSkill.value;
            // Steps run in order: show the ad, call SimulateCurrency for the base gold at the
            // result view's ads point, wait 0.2 s, do the same for the skill bonus if there is
            // one, then track the total.
            Future.Value()
                .Then(() => m_ads.ShowGameDefeatAd(reward))
                .Then(() => SimulateCurrency("gold", baseReward, m_resultView.adsPoint))
                .Then(() => Future.Delayed(0.2f))
                .Then(() =>
                {
                    if (skillAdsReward != null)
                    {
                        m_resultView.OnSkillUsed();
                        SimulateCurrency("gold", (int) skillAdsReward, m_resultView.skillAdsPoint);
                    }
                })
                .Then(() =>
                {
                    Analytics.TrackEvent(Defines.Analytics.WatchGameAds, "gold", reward);
                })
                .Catch((OperationCanceledException ex) =>
                {
                    return;
                })
                .Catch((NoAdsAvailableException ex) =>
                {
                    Analytics.TrackEvent(Defines.Analytics.NoAdsAvailable);
                    string title = Local.Localize("NO_ADS_AVAILABLE_TITLE");
                    string message = Local.Localize("NO_ADS_AVAILABLE_DESC");
                    string okText = Local.Localize("NO_ADS_AVAILABLE_OK");
                    return (Future)router.Alert(title, message, true, okText);
                });
        }

        /// <summary>
        /// A mode the knife does not support shows a toast and changes nothing; picking the current
        /// mode is a no-op. Otherwise both the game and the input module switch, keeping them in
        /// step.
        /// </summary>
        private void ChangeSpeed(KnifeMode knifeMode)
        {
            if (!m_game.knife.def.modes.Contains(knifeMode))
            {
                Toast(Local.Localize("TOAST_SPEED_UNAVAILABLE"));
                return;
            }
            if (m_game.knifeMode == knifeMode) return;
            m_game.SetKnifeMode(m_account.activeKnife.value, knifeMode);
            m_input.SetKnifeMode(knifeMode);
        }

        /// <summary>
        /// The game is advanced at the fixed step, separate from the per-frame input polling in
        /// Update.
        /// </summary>
        private void FixedUpdate()
        {
            m_game.Update(Time.fixedDeltaTime);
        }

        /// <summary>
        /// Input is polled every frame; when its state is Throw, the flip counter is cleared first
        /// and then the game throws with the input's current force.
        /// </summary>
        private void Update()
        {
            m_input.Update();
            switch (m_input.state)
            {
                case InputModuleState.Throw:
                    BeforeThrow();
                    m_game.Throw(m_input.force.value);
                    break;
            }
        }

        /// <summary>
        /// Only Preparing, Playing and Results have handlers; other states are ignored.
        /// </summary>
        private void OnGameStateChanged(Game.State state)
        {
            switch (state)
            {
                case Game.State.Preparing: OnGamePreparing(); break;
                case Game.State.Playing: OnGamePlaying(); break;
                case Game.State.Results: OnGameResults(); break;
            }
        }

        /// <summary>
        /// Falling has no handler here; only Flying, Free and Freeze trigger a reaction.
        /// </summary>
        private void OnKnifeStateChanged(Knife.State state)
        {
            switch (state)
            {
                case Knife.State.Flying: OnKnifeFlying(); break;
                case Knife.State.Free: OnKnifeFree(); break;
                case Knife.State.Freeze: OnKnifeFreeze(); break;
            }
        }

        /// <summary>
        /// This clears the flip count for the throw that is about to start.
        /// </summary>
        protected virtual void BeforeThrow()
        {
            m_currentThrowFlips = 0;
        }

        protected virtual void OnGamePlaying()
        {
        }

        /// <summary>
        /// Restarts the session clock, swaps the result view for the game view and tells the ads
        /// service a game has begun.
        /// </summary>
        protected virtual void OnGamePreparing()
        {
            m_startTime = DateTime.Now;
            m_resultView.Hide();
            m_gameView.Show();

            m_ads.OnGameStart();
        }

        /// <summary>
        /// The results appear after a 1 s delay. If an interstitial is available, it is shown first
        /// and the result view opens once that future completes; otherwise the result view opens at
        /// once.
        /// </summary>
        protected virtual void OnGameResults()
        {
            m_resultsTimer = Timer.Delayed(1f, () =>
            {
                m_gameView.Hide();
                m_ads.OnGameDefeat();
                if (m_ads.isGameInterstitialAdAwailable.value)
                {
                    Future.Value()
                        .Then(() => m_ads.ShowGameInterstitialAd())
                        .WhenComplete(() => m_resultView.Show());
                }
                else
                {
                    m_resultView.Show();
                }
            });
        }

        /// <summary>
        /// Input stays off for the whole flight and is turned back on in OnKnifeFreeze; the speed
        /// buttons close too.
        /// </summary>
        protected virtual void OnKnifeFlying()
        {
            m_input.Deactivate();
            m_gameView.SetSpeedsOpened(false);

            if (isGamePlaying)
            {
                m_backgroundView.OnKnifeFlying();
            }

            // The fly sound is picked by the mode's position in AllKnifeModes, so KNIFE_FLY must
            // list one sound per mode in the same order.
            int knifeModeIndex = Array.IndexOf(KnifeUtils.AllKnifeModes, m_game.knifeMode);
            m_knifeFlyAudio = Audio.GetPlayer(Defines.Audio.KNIFE_FLY[knifeModeIndex]);
            m_knifeFlyAudio.Play();
            Audio.GetPlayer(Defines.Audio.KNIFE_THROW).Play();
        }

        /// <summary>
        /// A loose landing stops the fly sound started in OnKnifeFlying and plays the ground-fail
        /// sound; the background reacts only while playing.
        /// </summary>
        protected virtual void OnKnifeFree()
        {
            if (isGamePlaying)
            {
                m_backgroundView.OnKnifeFree(m_game.knife.lastCollisionPoint);
            }
            m_knifeFlyAudio.Stop();
            Audio.GetPlayer(Defines.Audio.KNIFE_GROUND_FAIL).Play();
        }

        /// <summary>
        /// A stuck landing re-enables input for the next throw, stops the fly sound and plays the
        /// success sound.
        /// </summary>
        protected virtual void OnKnifeFreeze()
        {
            m_input.Activate();

            if (isGamePlaying)
            {
                m_backgroundView.OnKnifeFreeze(m_game.knife.lastCollisionPoint);
            }

            m_knifeFlyAudio.Stop();

            Audio.GetPlayer(Defines.Audio.KNIFE_GROUND_SUCCESS).Play();
        }

        /// <summary>
        /// Counts the flips of the current throw only, since BeforeThrow resets the count; the
        /// total is what the perfect-flip popup shows.
        /// </summary>
        protected virtual void OnFlip()
        {
            m_currentThrowFlips++;
            m_gameView.OnFlip(m_currentThrowFlips);
        }

        /// <summary>
        /// deltaAngle is compared against the so_close_angle setting; if that key is missing the
        /// threshold is 0.
        /// </summary>
        protected virtual void OnKnifeThrowFail(float deltaAngle)
        {
            if (deltaAngle < m_settings.GetFloat("so_close_angle", 0))
            {
                m_gameView.OnSoClose();
            }

            // A failed throw resets the score-step sequence and the perfect combo, so the next
            // step popup starts from 0 again.
            m_scoreStep = 0;
            m_comboPerfectFlip = 0;
            m_gameView.OnFailFlip();
            m_backgroundView.OnGrounded(false, false);
        }

        protected virtual void OnKnifeThrowSuccess(int flips, bool isPerfect, SkillType skill)
        {
            // Both deflection skills show the same skill-used feedback; any other skill shows none
            // here.
            switch (skill)
            {
                case SkillType.SuccessDeflection:
                case SkillType.PerfectDeflection:
                    m_gameView.OnSkillUsed();
                    break;
            }

            if (isPerfect)
            {
                // The perfect combo keeps growing over consecutive perfect landings, and a normal
                // success resets it to 0.
                m_comboPerfectFlip++;
                m_gameView.OnPerfectFlip(m_currentThrowFlips, m_comboPerfectFlip);
                Audio.GetPlayer(Defines.Audio.PERFECT_FLIP).Play();
            }
            else
            {
                m_comboPerfectFlip = 0;
                m_gameView.OnSuccessFlip();
            }

            // The background is told the throw landed, and whether it was perfect.
            m_backgroundView.OnGrounded(true, isPerfect);
        }

        /// <summary>
        /// The popup shows gold without the skill share: a total of 30 with 10 skill gold shows 20,
        /// while the full 30 goes to the account with the game's flip count.
        /// </summary>
        private void OnGoldAdded(GoldStat stat)
        {
            m_wonGold += stat.total;

            int awardAmount = stat.total - stat.skillGold;
            m_gameView.OnAward(Local.Localize("GAME_AWARD", "num", awardAmount));
            m_account.GiveFlipReward(stat.total, m_game.flips);

            // Skill gold is shown as its own currency effect starting at the game view's skill
            // position.
            if (stat.skillGold > 0)
            {
                m_gameView.OnSkillUsed();
                SimulateCurrency("gold", stat.skillGold, m_gameView.skillWorldPosition);
            }
            // The step counter advances on every gain with step gold, but its popup shows only
            // when no perfect-flip gold came with it; so a perfect step moves from 2 to 3 without
            // showing step 2.
            if (stat.stepGold > 0)
            {
                if (stat.perfectFlipGold == 0)
                {
                    m_gameView.OnScoreStep(m_scoreStep);
                }
                m_scoreStep++;
            }
        }
    }

    /// <summary>
    /// Exposes the game's knife mode to the atom system through a getter plus add and remove
    /// handlers for knifeModeChanged.
    /// </summary>
    class KnifeModeAtom : EventAtomBase<KnifeMode>
    {
        public KnifeModeAtom(Game game) : base(
            () => game.knifeMode,
            (callback) => game.knifeModeChanged += callback,
            (callback) => game.knifeModeChanged -= callback)
        {

        }
    }

    /// <summary>
    /// Same pattern for the knife's state, tied to the knife's stateChanged event.
    /// </summary>
    class KnifeStateAtom : EventAtomBase<Knife.State>
    {
        public KnifeStateAtom(Knife knife) : base(
            () => knife.state,
            (callback) => knife.stateChanged += callback,
            (callback) => knife.stateChanged -= callback)
        {
        }
    }

    /// <summary>
    /// Same pattern for the game's state, tied to the game's stateChanged event.
    /// </summary>
    class GameStateAtom : EventAtomBase<Game.State>
    {
        public GameStateAtom(Game game) : base(
            () => game.state,
            (callback) => game.stateChanged += callback,
            (callback) => game.stateChanged -= callback)
        {
        }
    }

    /// <summary>
    /// Same pattern for the flip count, tied to flipsChanged; the score and best-score texts are
    /// built from it.
    /// </summary>
    class FlipsAtom : EventAtomBase<int>
    {
        public FlipsAtom(Game game) : base(
            () => game.flips,
            (callback) => game.flipsChanged += callback,
            (callback) => game.flipsChanged -= callback)
        {

        }
    }
}
