/*
 * Runs the game scene as an interactive tutorial by moving an on-screen hint view through a small
 * table of named states. Input state changes and knife throw results from the base scene call
 * Enter. Enter switches state either at once or after the current state's lifetime runs out, and
 * it keeps a single pending timer for this. Until a throw succeeds, each round's results restart
 * the game after a delay instead of going through the normal results flow. A successful throw
 * completes the tutorial, grants the first daily bonus and sends analytics, and from then on Enter
 * ignores further requests.
 */
using System;
using System.Collections.Generic;
using Assets.game.logic.tutorial;
using Assets.game.views.gameTutorial;
using CodeWriter.Analytics;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.game
{
    class TutorialGameScene : GameScene
    {
        /// <summary>
        /// Keys into m_states. They are only compared and used as dictionary keys, so their text
        /// only has to be unique.
        /// </summary>
        private const string PRESS_AND_HOLD = "PressAndHold";
        private const string RELEASE_TO_FLIP = "ReleaseToFlip";
        private const string MORE_COMPRESSED = "MreCompressed";
        private const string GOLD_FOR_FLIP = "GoldForFlip";
        private const string FINAL = "Final";
        /// <summary>
        /// Seconds from a failed round's results to the automatic restart, used while
        /// m_waitSuccessFlip is still true.
        /// </summary>
        private const float GAME_RESTART_TIME = 1.0f;

        private readonly Tutorial m_tutorial = Locator.Resolve<Tutorial>();
        private readonly logic.dailyBonus.DailyBonus m_dailyBonus = Locator.Resolve<logic.dailyBonus.DailyBonus>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();

        private readonly GameTutorialModel m_tutorialModel;
        private readonly GameTutorialView m_tutorialView;

        /// <summary>
        /// Name of the state whose action last ran. OnGameResults checks it against FINAL so that
        /// FinalState is not run twice.
        /// </summary>
        private string m_currentState;
        /// <summary>
        /// The one pending delayed transition. Enter disposes it before scheduling another, so only
        /// the latest request can fire.
        /// </summary>
        private Timer m_transition;
        /// <summary>
        /// Unscaled time at which the current state's lifetime ends. It starts at 0, so the first
        /// Enter always runs immediately.
        /// </summary>
        private float m_exitTime;
        private bool m_tutorialCompleted;
        /// <summary>
        /// Stays true until the first successful throw. While true, OnGamePreparing skips the base
        /// step and OnGameResults restarts the round.
        /// </summary>
        private bool m_waitSuccessFlip = true;

        private readonly Dictionary<string, State> m_states;

        /// <summary>
        /// A table entry. The action runs when the state is entered, and lifetime is the number of
        /// seconds the state stays up before a non-immediate Enter can replace it.
        /// </summary>
        class State
        {
            public float lifetime;
            public Action action;
        }

        public TutorialGameScene(IGameRouter router)
            : base(router)
        {
            m_tutorialModel = new GameTutorialModel();
            m_tutorialView = UIViews.Resolve<GameTutorialView, IGameTutorialModel>(Defines.UI.GameTutorial, m_tutorialModel, UIRoots.overlay);
            m_tutorialView.Show();

            m_input.stateChanged += OnInputStateChanged;

            // Lifetime example: if RELEASE_TO_FLIP is entered at time 10.0, m_exitTime becomes
            // 10.5, so a GOLD_FOR_FLIP request at 10.2 fires 0.3 s later.
            m_states = new Dictionary<string, State>()
            {
                { PRESS_AND_HOLD, new State() { action = PressAndHoldState, lifetime = 0 } },
                { RELEASE_TO_FLIP, new State() { action = ReleaseToFlipState, lifetime = 0.5f } },
                { MORE_COMPRESSED, new State() { action = MoreCompressedState, lifetime = 2f } },
                { GOLD_FOR_FLIP, new State() { action = GoldForFlipState, lifetime = 2f } },
                { FINAL, new State() { action = FinalState, lifetime = 0 } },
            };

            // m_exitTime is still 0 here, so the press-and-hold hint is shown before the
            // constructor returns.
            Enter(PRESS_AND_HOLD);
            m_analytics.TrackEvent("gametutor_started");
        }

        protected override void OnDrop()
        {
            base.OnDrop();
            // Cancels a queued transition so that no state action runs after the scene is dropped.
            if (m_transition != null)
            {
                m_transition.Dispose();
            }
            m_input.stateChanged -= OnInputStateChanged;
            m_tutorialView.HideAndDrop();
        }

        protected override void OnGamePreparing()
        {
            // Before the first successful throw, the base preparing step is skipped entirely.
            if (m_waitSuccessFlip) return;
            base.OnGamePreparing();
        }

        protected override void OnGameResults()
        {
            if (m_waitSuccessFlip)
            {
                // Failed tutorial rounds never reach the base results. Instead, the base results
                // timer restarts the game after GAME_RESTART_TIME seconds.
                m_resultsTimer = Timer.Delayed(GAME_RESTART_TIME, () => m_game.Restart());
            }
            else
            {
                // The FINAL transition queued by GoldForFlipState waits out its 2 s lifetime, so
                // results that arrive first hide the hint here. Setting the name stops a second
                // results call from repeating this.
                if (m_currentState != FINAL)
                {
                    m_currentState = FINAL;
                    FinalState();
                }

                base.OnGameResults();
            }
        }

        private void OnInputStateChanged(InputModuleState state)
        {
            switch (state)
            {
            case InputModuleState.None:
                // Input falling back to None while the knife is in its Freeze state returns the
                // hint to press-and-hold.
                if (m_game.knife.state == logic.playground.Knife.State.Freeze)
                {
                    Enter(PRESS_AND_HOLD);
                }

                break;

            case InputModuleState.Accelerating:
                // This is immediate so that the release hint appears as soon as charging starts,
                // even if the previous state's lifetime has not ended.
                Enter(RELEASE_TO_FLIP, immediate: true);
                break;

            case InputModuleState.Throw:
                break;
            }
        }

        protected override void OnKnifeThrowSuccess(int flips, bool isPerfect, logic.playground.SkillType skill)
        {
            base.OnKnifeThrowSuccess(flips, isPerfect, skill);
            // If RELEASE_TO_FLIP was entered less than 0.5 s ago, this transition is delayed by
            // the remaining time.
            Enter(GOLD_FOR_FLIP);
        }

        protected override void OnKnifeThrowFail(float deltaAngle)
        {
            base.OnKnifeThrowFail(deltaAngle);
            Enter(MORE_COMPRESSED);
        }

        private void PressAndHoldState()
        {
            m_tutorialModel.SetText("TUTORIAL_GAME_PRESSANDHOLD");
            m_tutorialView.EnterPressAndHoldState();
        }

        private void ReleaseToFlipState()
        {
            m_tutorialModel.SetText("TUTORIAL_GAME_RELEASETOFLIP");
            m_tutorialView.EnterReleaseToFlipState();
        }

        private void GoldForFlipState()
        {
            // Set first, so that any round results after this point go through the normal flow.
            m_waitSuccessFlip = false;

            m_tutorialModel.SetText("TUTORIAL_GAME_GOLDFORFLIP");
            m_tutorialView.EnterGoldForFlipState();

            // This runs as GOLD_FOR_FLIP's action, so m_exitTime is already now + 2 s and FINAL is
            // queued 2 s later instead of shown at once.
            Enter(FINAL);
            // Set after FINAL is queued, so that Enter still went through; every later Enter
            // returns early, including any request for this state.
            m_tutorialCompleted = true;
            m_tutorial.Get(Defines.Tutorial.Game).Complete();
            m_dailyBonus.GrantFirst();
            m_analytics.TrackEvent("gametutor_completed");
        }

        private void FinalState()
        {
            m_tutorialView.Hide();
        }

        /// <summary>
        /// After the hint is shown, PRESS_AND_HOLD is queued 2 s later (this state's lifetime),
        /// unless an input change replaces the pending transition first.
        /// </summary>
        private void MoreCompressedState()
        {
            m_tutorialModel.SetText("TUTORIAL_GAME_MORECOMPRESSED");
            m_tutorialView.EnterMoreCompressedState();

            Enter(PRESS_AND_HOLD);
        }

        /// <summary>
        /// Any pending transition is cancelled, so the newest request wins. Example: m_exitTime
        /// 12.0, now 11.4 and not immediate gives a delay of 0.6 s; with immediate the task runs
        /// now. An unknown name throws KeyNotFoundException when the task runs.
        /// </summary>
        private void Enter(string stateName, bool immediate = false)
        {
            if (m_tutorialCompleted) return;

            if (m_transition != null)
            {
                m_transition.Dispose();
            }

            Action task = () =>
            {
                m_currentState = stateName;
                var state = m_states[stateName];
                // The lifetime counts from the moment the state is actually entered, not from when
                // it was requested.
                m_exitTime = Time.unscaledTime + state.lifetime;
                state.action();
            };

            var delay = m_exitTime - Time.unscaledTime;
            if (delay <= 0 || immediate)
            {
                task();
            }
            else
            {
                m_transition = Timer.Delayed(delay, task);
            }
        }
    }

    /// <summary>
    /// Holds the hint text for the view as an atom. It starts empty, and SetText stores the
    /// localized string for a key.
    /// </summary>
    class GameTutorialModel : IGameTutorialModel
    {
        private readonly Atom<string> m_text;

        public GameTutorialModel()
        {
            m_text = Atom.Value(String.Empty);
        }

        public IAtom<string> text { get { return m_text; } }

        public void SetText(string textKey)
        {
            m_text.value = Localization.Localize(textKey);
        }
    }
}
