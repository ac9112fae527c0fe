/*
 * Drives the knife game two ways: the first two tests feed scripted touch and click commands to a
 * PlayerRun and check the text screens it prints, and the rest build a Knife or a Game from inline
 * JSON and step its Update at 60 frames a second. A PlayerRun keeps one data folder, so a later
 * Play call on the same run starts the player again over the progress the earlier call saved.
 * Time.timeScale is global to the process, so the test that changes it sets it back.
 */
using System;
using System.Collections.Generic;
using Assets.game.logic.playground;
using Assets.game.model.knife;
using Assets.game.scenes.game;
using Assets.game.scenes.game.inputModules;
using CodeWriter.Unity;
using OEPFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class RoundTests
    {
        // Flight numbers that make a throw of force f turn exactly 360 * f * f degrees.
        private const string Flight = "\"throw_speed\": 1, \"throw_spin\": 360, \"gravity\": 2, " +
            "\"success_angle\": 30, \"perfect_angle\": 8, \"fall_time\": 0.3";

        /// <summary>
        /// Builds the four commands of one tap throw. Holding for `hold` seconds sets the force,
        /// and the 1.2 s wait lets the knife land or fall, so the screen after that wait shows the
        /// outcome. Screen numbers therefore step by four: the first throw after the two opening
        /// commands ends at screen 6.
        /// </summary>
        private static string[] Throw(string hold)
        {
            return new[] { "press 540 900", "wait " + hold, "release 540 900", "wait 1.2" };
        }

        // Screens[i] is the screen printed after the i-th command (from 1).
        private static string[] Screens(string output)
        {
            // The leading newline lets the very first echoed command split off too. Element 0 then
            // holds whatever was printed before any command, so the indices match the command
            // numbers.
            return ("\n" + output).Split("\n> ");
        }

        [Fact]
        public void TutorialShowsItsHintsRetriesAFailAndEndsOnTheFirstSuccess()
        {
            // Commands 3 to 8 are a 0.3 s hold that falls short, followed by the waits for the
            // retry. Commands 9 to 13 are a 0.75 s hold that lands one perfect flip. The screen
            // numbers below follow that order.
            var run = new PlayerRun();
            var s = Screens(run.Play("wait 3", "click Play", "press 540 900", "wait 0.3", "release 540 900",
                "wait 1.2", "wait 1", "wait 1", "press 540 900", "wait 0.75", "release 540 900", "wait 1", "wait 2.5"));
            // Screen 2 follows the Play click and screen 3 the press, so each hint is checked at
            // the moment it applies.
            Assert.Contains("text: Press and hold to charge", s[2]);
            Assert.Contains("text: Release to flip the knife", s[3]);
            // The short throw fell: the hint asks for more, and no results come.
            Assert.Contains("text: Hold a little longer", s[6]);
            Assert.Contains("button: SpeedsButton (disabled)", s[6]);
            // One second after the fall the round restarted (the knife rests again), still no results.
            Assert.Contains("button: SpeedsButton\n", s[7]);
            Assert.DoesNotContain("button: Replay", s[6] + s[7]);
            Assert.Contains("text: Press and hold to charge", s[8]);
            // Screen 12 is one second after the good throw. The 2 is the perfect one-flip score,
            // and 252 is the starting 250 plus 1 flip gold and 1 perfect-streak gold; the tutorial
            // round ends on this first success.
            Assert.Contains("text: Every landed flip earns gold!", s[12]);
            Assert.Contains("  text: 2\n", s[12]);
            Assert.Contains("text: 252", s[12]);
            // The closing hint is gone after the last 2.5 s wait.
            Assert.DoesNotContain("Every landed flip", s[13]);

            // A second Play on the same run starts from the saved data: the completed tutorial
            // shows no hints and the gold is kept.
            var later = PlayerRun.LastScreen(run.Play("wait 3", "click Play", "wait 1"));
            Assert.Contains("button: SpeedsButton", later);
            Assert.Contains("text: 252", later);
            Assert.DoesNotContain("Press and hold", later);
        }

        [Fact]
        public void RoundScoresFlipsPaysGoldChangesSpeedAndEndsInResults()
        {
            var run = new PlayerRun();
            // Three 0.75 s throws land perfect single flips (screens 6, 10 and 14). A 0.05 s tap
            // throws nothing (screen 18). A Fast throw held 0.56 s lands (screen 24), and a 0.2 s
            // hold falls and ends the round (screen 28).
            var commands = new List<string> { "wait 3", "click Play" };
            commands.AddRange(Throw("0.75"));
            commands.AddRange(Throw("0.75"));
            commands.AddRange(Throw("0.75"));
            commands.AddRange(new[] { "press 540 900", "wait 0.05", "release 540 900", "show" });
            commands.AddRange(new[] { "click SpeedsButton", "click Fast" });
            commands.AddRange(Throw("0.56"));
            commands.AddRange(new[] { "press 540 900", "wait 0.2", "release 540 900", "wait 2.5", "click Replay" });
            commands.AddRange(new[] { "click SpeedsButton", "click VeryFast", "wait 5" });
            var s = Screens(run.Play(commands.ToArray()));
            // A perfect one-flip landing scores 2; gold is flip + perfect streak (+ milestone 5 -> 10).
            Assert.Contains("text: 252", s[6]);
            Assert.Contains("text: Perfect! Combo x2", s[10]);
            // The +3 is 1 flip gold plus a perfect streak of 2, which takes 252 to 255.
            Assert.Contains("text: +3", s[10]);
            Assert.Contains("  text: 6\n", s[14]);
            // The +14 is 1 flip, a streak of 3 and the milestone 10 reached at score 6, which
            // takes 255 to 269.
            Assert.Contains("text: +14", s[14]);
            Assert.Contains("text: 269", s[14]);
            // A hold shorter than the tap time throws nothing.
            Assert.Contains("button: SpeedsButton\n", s[18]);
            Assert.Contains("  text: 6\n", s[18]);
            // Switching to Fast keeps the streak going: 269 plus 1 flip gold and a streak of 4
            // makes 274, and the score reaches 8.
            Assert.Contains("text: Perfect! Combo x4", s[24]);
            Assert.Contains("text: 274", s[24]);
            // Screen 28 comes after the 0.2 s throw fell and 2.5 s passed. The round's 8 appears
            // exactly twice on it.
            var results = s[28];
            Assert.Contains("button: Replay", results);
            Assert.Contains("button: Roulette", results);
            Assert.Contains("button: Collection", results);
            Assert.Contains("button: Menu", results);
            Assert.Equal(2, results.Split("  text: 8\n").Length - 1);
            // Replay (command 29) starts a new round at score 0 and closes the results.
            Assert.Contains("  text: 0\n", s[29]);
            Assert.DoesNotContain("button: Replay", s[29]);
            // A speed the knife lacks: the header's toast shows, then goes away by itself.
            Assert.Contains("text: This knife has no such speed", s[31]);
            Assert.DoesNotContain("no such speed", s[32]);

            // Starting again shows the round's 8 and the 274 gold kept from the earlier session.
            var menu = PlayerRun.LastScreen(run.Play("wait 3", "show"));
            Assert.Contains("  text: 8\n", menu);
            Assert.Contains("text: 274", menu);
        }

        /// <summary>
        /// Builds a lone knife whose only mode is Medium and whose flight numbers are Flight plus
        /// `extra`, for example a skill angle. It is given a fresh game object's cached components
        /// before it can fly.
        /// </summary>
        private static Knife NewKnife(string extra)
        {
            var knife = new Knife();
            knife.def = new KnifeDef("k", KnifeMode.Medium, RawNode.Parse("{\"modes\": {\"medium\": {}}, " + Flight + extra + "}"));
            knife.SetCC(new CachedComponents(new GameObject("knife")));
            return knife;
        }

        // Throws for a turn of `angle` degrees and runs the flight (and any fall) out.
        private static void Fly(Knife knife, float angle, Action<float> update)
        {
            // A force of √(angle/360) makes the 360·f² turn equal `angle`: 726° gives f ≈ 1.42.
            // The loop stops once the knife sticks or lies free. It is capped at 600 steps (10 s)
            // so a knife that never settles cannot hang the test.
            knife.Throw((float)Math.Sqrt(angle / 360f), 0f);
            for (var i = 0; i < 600 && (knife.state == Knife.State.Flying || knife.state == Knife.State.Falling); i++)
                update(1f / 60f);
        }

        [Fact]
        public void KnifeCountsAFlipPerTurnAndJudgesItsLanding()
        {
            var knife = NewKnife("");
            var flips = 0;
            var landed = "";
            knife.onFlip += () => flips++;
            knife.throwSuccess += (turns, perfect, skill) => landed = turns + " " + perfect + " " + skill;
            // Against a success angle of 30 and a perfect angle of 8, 360 and 726 (6 past two
            // turns) are perfect. 700 (20 short of 720) and 1108 (28 past three turns) land but
            // are not perfect.
            var cases = new[] {
                Tuple.Create(360f, "1 True None"), Tuple.Create(726f, "2 True None"),
                Tuple.Create(700f, "2 False None"), Tuple.Create(1108f, "3 False None") };
            foreach (var c in cases)
            {
                flips = 0;
                // The same knife is thrown again from Freeze with no Reset, so a stuck knife
                // accepts the next throw.
                Fly(knife, c.Item1, knife.Update);
                Assert.Equal(c.Item2, landed);
                // Sticking just short of a full turn completes it, so the counter agrees.
                Assert.Equal(int.Parse(c.Item2.Substring(0, 1)), flips);
                Assert.Equal(Knife.State.Freeze, knife.state);
            }
        }

        [Fact]
        public void KnifeFallsBeyondTheSuccessAngleAndReportsItsMiss()
        {
            var knife = NewKnife("");
            var states = new List<Knife.State>();
            var misses = new List<float>();
            knife.stateChanged += states.Add;
            knife.throwFail += misses.Add;
            knife.throwSuccess += (turns, perfect, skill) => Assert.Fail("no success expected");
            // 40 off one turn: under so_close_angle (60); short of a first turn the miss is 360 - angle.
            Fly(knife, 320f, knife.Update);
            // The states are checked before the second Throw, which a Free knife ignores; only
            // Reset makes it throwable again.
            Assert.Equal(new[] { Knife.State.Flying, Knife.State.Falling, Knife.State.Free }, states);
            knife.Throw(1f, 0f);
            Assert.Equal(Knife.State.Free, knife.state);
            knife.Reset();
            Fly(knife, 170f, knife.Update);
            Assert.Equal(40f, misses[0], 2);
            Assert.Equal(190f, misses[1], 2);
        }

        [Fact]
        public void SkillAnglesWidenTheLandingAndAreReported()
        {
            var skill = SkillType.None;
            var perfect = false;
            // 320° is 40 off a turn: past the plain success angle of 30 but inside the skill's 45.
            // The landing counts and is credited to the skill, without a perfect.
            var wide = NewKnife(", \"skill_success_angle\": 45");
            wide.throwSuccess += (t, p, s) => { perfect = p; skill = s; };
            Fly(wide, 320f, wide.Update);
            Assert.Equal(SkillType.SuccessDeflection, skill);
            Assert.False(perfect);

            var sharp = NewKnife(", \"skill_perfect_angle\": 16");
            sharp.throwSuccess += (t, p, s) => { perfect = p; skill = s; };
            // 372° is 12 off, past the perfect angle of 8 but inside the skill's 16, so the
            // perfect is the skill's. 364° is 4 off and perfect on its own, so no skill is
            // reported.
            Fly(sharp, 372f, sharp.Update);
            Assert.Equal(SkillType.PerfectDeflection, skill);
            Assert.True(perfect);
            Fly(sharp, 364f, sharp.Update);
            Assert.Equal(SkillType.None, skill);
        }

        private static Assets.game.logic.playground.Game NewGame()
        {
            // Knife k has the Medium, Fast and VeryFast modes, and its VeryFast carries its own
            // time scale. Knife s has only Medium and a skill whose flip gold has min and max both
            // 4, so each such payout is 4. The settings add flip milestones 2, 3 and 5 paying 5,
            // 10 and 20, plus time scales per mode.
            var knives = RawNode.Parse("{\"k\": {\"modes\": {\"medium\": {}, \"fast\": {}, \"very_fast\": {\"time_scale\": 1.6}}}, " +
                "\"s\": {\"modes\": {\"medium\": {}}, \"skill_perfect_flip_gold_probability\": 2, " +
                "\"skill_perfect_flip_gold_min\": 4, \"skill_perfect_flip_gold_max\": 4}}");
            var settings = RawNode.Parse("{\"flips_bonus_flips\": [2, 3, 5], \"flips_bonus_gold\": [5, 10, 20], " +
                "\"modes\": {\"default\": {" + Flight + "}, \"fast\": {\"time_scale\": 1.25}, \"very_fast\": {\"time_scale\": 1.5}}}");
            var game = new Assets.game.logic.playground.Game(knives, settings);
            // The game's knife needs cached components from a game object before it can fly.
            game.knife.SetCC(new CachedComponents(new GameObject("knife")));
            game.SetKnifeMode("k", KnifeMode.Medium);
            return game;
        }

        [Fact]
        public void GoldPaysFlipsPerfectStreakEachMilestoneOncePerRoundAndSkill()
        {
            var game = NewGame();
            var paid = new List<string>();
            game.goldAdded += g => paid.Add(g.flipsGold + " " + g.perfectFlipGold + " " + g.stepGold + " " + g.skillGold);
            game.Restart();
            // Perfect 1, perfect 1, plain 2, perfect 1, then a fall: 2, 4, 6, 8 flips.
            foreach (var angle in new[] { 360f, 360f, 740f, 360f, 250f })
                Fly(game.knife, angle, game.Update);
            // Each landing adds its turns, plus 1 if perfect: the total goes 2, 4, 6, 8. The
            // perfect streak goes 1, 2, resets to 0 on the plain double and restarts at 1. The
            // milestones pay 5, 10 and 20 as each is first reached, and the fall at 250° pays
            // nothing and ends the round in Results.
            Assert.Equal(new[] { "1 1 5 0", "1 2 10 0", "2 0 20 0", "1 1 0 0" }, paid);
            Assert.Equal(8, game.flips);
            Assert.Equal(Assets.game.logic.playground.Game.State.Results, game.state);

            paid.Clear();
            game.Restart();
            Assert.Equal(0, game.flips);
            // A perfect double passes milestones 2 and 3 at once: only the last pays, again this round.
            Fly(game.knife, 720f, game.Update);
            // Switching to knife s mid-round keeps the count and the streak. Its perfect single
            // adds 2 to the 3 flips to make 5, which reaches milestone 5 (20) at streak 2, and its
            // skill adds 4.
            game.SetKnifeMode("s", KnifeMode.Medium);
            Fly(game.knife, 360f, game.Update);
            Assert.Equal(new[] { "2 1 10 0", "1 2 20 4" }, paid);
            Assert.Equal(5, game.flips);
        }

        [Fact]
        public void TimeScaleFollowsTheModeAndStaysZeroWhilePaused()
        {
            var game = NewGame();
            // Medium has no time_scale, so the scale is 1. Fast takes the game's 1.25 because k's
            // fast node is empty.
            Assert.Equal(1f, Time.timeScale);
            game.SetKnifeMode("k", KnifeMode.Fast);
            Assert.Equal(1.25f, Time.timeScale);
            // The knife's own mode node wins over the game's.
            game.SetKnifeMode("k", KnifeMode.VeryFast);
            Assert.Equal(1.6f, Time.timeScale);
            // While paused the scale stays 0, even through a mode change. Unpausing applies the
            // current mode's 1.25.
            game.paused = true;
            game.SetKnifeMode("k", KnifeMode.Fast);
            Assert.Equal(0f, Time.timeScale);
            game.paused = false;
            Assert.Equal(1.25f, Time.timeScale);
            // Slow is not among k's modes, so it is refused.
            Assert.Throws<InvalidOperationException>(() => game.SetKnifeMode("k", KnifeMode.Slow));
            // Time.timeScale is global to the process, so it is put back for the other tests.
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Polls the module once per engine frame and records the force of every frame in which it
        /// reports a throw.
        /// </summary>
        private sealed class InputDriver : MonoBehaviour
        {
            public IInputModule module;
            public readonly List<float> throws = new List<float>();

            private void Update()
            {
                module.Update();
                if (module.state == InputModuleState.Throw)
                    throws.Add(module.force.value);
            }
        }

        [Fact]
        public void SwipeThrowsFromTheUpwardDragSpeed()
        {
            if (EventSystem.current == null)
                new GameObject("EventSystem").AddComponent<EventSystem>();
            var go = new GameObject("input");
            var driver = go.AddComponent<InputDriver>();
            driver.module = new MobileInputModule(1920, 0.35f, 0.2f, 1f);
            driver.module.Activate();
            // 636 px up in 0.3 s, 300 px down, 1600 px up in 0.1 s (clamped to the max force).
            foreach (var swipe in new[] { new[] { 264f, 900f, 0.3f }, new[] { 900f, 600f, 0.3f }, new[] { 100f, 1700f, 0.1f } })
            {
                // Each swipe presses at its start height and holds for the given time. It then
                // releases at its end height and runs 0.1 s more so the release is handled.
                EngineHost.SetPointer(540, swipe[0], true);
                EngineHost.Run(swipe[2]);
                EngineHost.SetPointer(540, swipe[1], false);
                EngineHost.Run(0.1f);
            }
            // Destroying the driver and running one more frame stops it polling before the
            // recorded throws are counted.
            UnityEngine.Object.Destroy(go);
            EngineHost.Frame(EngineHost.FrameTime);
            // The downward swipe throws nothing, so two throws remain. The first force is 636/300
            // × 0.35 ≈ 0.742, and the fast third swipe is capped at 1.
            Assert.Equal(2, driver.throws.Count);
            Assert.Equal(636f / 300f * 0.35f, driver.throws[0], 3);
            Assert.Equal(1f, driver.throws[1]);
        }
    }
}
