/*
 * Tests the knife collection, the sets page, knife details and the ticket store in two ways: by
 * driving the game player with scripted commands, and by calling collection view models directly.
 * CollectionGame is an xUnit class fixture, built once for CollectionTests. It runs one game
 * session whose string steps are player commands and whose Action steps run between them, and it
 * keeps labelled screens, the analytics events and probes. Each probe pairs a fresh LocalAccount
 * with a ProbeRouter that records navigation instead of opening screens. Tests can then click a
 * model's handlers and read what would have been shown. Other tests start their own PlayerRun and
 * cut the printed output into per-command screens with After.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.game.logic.account;
using Assets.game.logic.account.local;
using Assets.game.logic.storeRepo;
using Assets.game.scenes;
using Assets.game.scenes.collection;
using Assets.game.scenes.knifeDetails;
using Assets.game.views.collection;
using CodeWriter.Analytics;
using CodeWriter.Analytics.Unity;
using CodeWriter.Async;
using CodeWriter.Purchasing.Unity;
using CodeWriter.Security.Crypt;
using CodeWriter.Storage;
using CodeWriter.Storage.Json;
using CodeWriter.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The one in-process boot of the test assembly: a paid ticket purchase in the store, then
    // collection scenes built over fresh accounts while the game runs (their models are kept), then
    // the game's own sets page.
    public sealed class CollectionGame
    {
        /// <summary>
        /// Screen text by label, each taken from the output at the moment its labelled Action ran.
        /// </summary>
        public readonly Dictionary<string, string> screens = new Dictionary<string, string>();
        /// <summary>
        /// Copied from UnityAnalytics once the purchases are done and before the probes are built,
        /// so it holds only the store session's events.
        /// </summary>
        public readonly List<string> events = new List<string>();
        /// <summary>
        /// Each key is read by a single test, because tests change the state of their probe's
        /// account.
        /// </summary>
        public readonly Dictionary<string, Probe> probes = new Dictionary<string, Probe>();

        /// <summary>
        /// The account a collection scene was built over, the router it navigates through, and its
        /// view model, which is kept after the scene is dropped.
        /// </summary>
        public sealed class Probe
        {
            public IAccount account;
            internal ProbeRouter router;
            public ICollectionViewModel model;
        }

        public CollectionGame()
        {
            // Everything the player prints goes here; screen() stores the last screen printed so
            // far, so it must come right after the command whose result is wanted.
            var output = new StringWriter();
            Action<string> screen = name => screens[name] = PlayerRun.LastScreen(output.ToString());
            // Script hands out the strings as commands and runs each Action when the player asks
            // for the next line. The first part buys Buy1 unpaid and then grants a ticket outside
            // the store. It then buys Buy2 paid and grabs it. The probes are built only after
            // testPaid is reset, and the last part opens the game's own sets page.
            var steps = new List<object> {
                "wait 3", "click AddTickets", "wait 1", "click Buy1", "wait 1",
                new Action(() => Locator.Resolve<IAccount>().GrantTickets(1)), "show",
                new Action(() => screen("unpaid")),
                new Action(() => UnityStore.testPaid = true), "click Buy2", "wait 1",
                new Action(() => screen("paid")), "click Grab", "wait 2",
                new Action(() => screen("grabbed")),
                new Action(() => events.AddRange(((UnityAnalytics)Locator.Resolve<IAnalytics>()).trackedEvents)),
                new Action(() => UnityStore.testPaid = false),
                new Action(() => {
                    // Collection registers each probe account as the IAccount service, so the
                    // game's account is saved here and registered again; the Back, Collection and
                    // Sets clicks that follow must act on it.
                    var gameAccount = Locator.Resolve<IAccount>();
                    probes["lists"] = Collection("knife01", "knife05", "knife03");
                    probes["all"] = Collection("knife01", "knife02", "knife03", "knife04", "knife05", "knife06", "knife07", "knife08");
                    // Same knives as "lists" but a separate account, so the reveal and select
                    // clicks of one test leave the other probe untouched.
                    probes["reveal"] = Collection("knife01", "knife05", "knife03");
                    probes["sets"] = Collection("knife06", "knife02", "knife03");
                    probes["buy"] = Collection("knife01");
                    Locator.Register(gameAccount);
                }),
                "click Back", "click Collection", "click Sets",
                // The sets page's images (not printed) by sprite, in scene order.
                new Action(() => screens["set images"] = string.Join(" ", UnityEngine.Object.FindObjectOfType<CollectionSetsView>()
                    .GetComponentsInChildren<UnityEngine.UI.Image>().Where(o => o.sprite).Select(o => o.sprite.name))),
                "wait 1"
            };
            // The run gets a new empty data folder through GAME_DATA_PATH; the previous value is
            // restored in finally so that later runs in this process see what they saw before.
            var previousPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", PlayerRun.NewFolder());
            try
            {
                // Player.Program.Run reads commands from the Script until ReadLine returns null.
                Player.Program.Run(new Script(steps), output);
            }
            finally
            {
                // testPaid is static, so it is cleared even if the run throws; otherwise later
                // purchases in other tests would be paid.
                UnityStore.testPaid = false;
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", previousPath);
                // The run ends with the application quit; later in-process tests still play frames.
                EngineHost.quitRequested = false;
            }
        }

        // A fresh account (own storage) owning these knives, in the order they were found.
        public static LocalAccount NewAccount(params string[] knives)
        {
            var settings = ScriptableObject.CreateInstance<LocalAccountSettings>();
            settings.m_initialActiveKnife = knives[0];
            settings.m_initialKnives = knives;
            settings.m_initialRevealedKnives = new[] { knives[0] };
            settings.m_initialKnifeSets = new string[0];
            settings.m_initialRevealedKnifeSets = new string[0];
            // The storage service is swapped only while the constructor runs, so the account is
            // created over a JsonFileStorage in its own new folder. The game's storage is
            // registered again in finally, even if the constructor throws.
            var gameStorage = Locator.Resolve<IStorage>();
            Locator.Register<IStorage>(new JsonFileStorage(Path.Combine(PlayerRun.NewFolder(), "progress"), new XorCrypt("test")));
            try
            {
                return new LocalAccount(settings);
            }
            finally
            {
                Locator.Register(gameStorage);
            }
        }

        /// <summary>
        /// Builds a CollectionScene over a new account and reads its private m_view by reflection
        /// to keep the view model. It then drops the scene, and tests keep driving the model
        /// afterwards. It leaves the probe account registered as IAccount, and the caller restores
        /// the game's own account.
        /// </summary>
        private static Probe Collection(params string[] knives)
        {
            var probe = new Probe { account = NewAccount(knives), router = new ProbeRouter() };
            Locator.Register(probe.account);
            var scene = new CollectionScene(probe.router);
            // GetField returns null if the field is renamed, and the GetValue call then throws
            // NullReferenceException.
            var view = (CollectionView)typeof(CollectionScene).GetField("m_view", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
            probe.model = view.model;
            scene.Drop();
            return probe;
        }

        private sealed class Script : TextReader
        {
            private readonly Queue<object> m_steps;

            public Script(IEnumerable<object> steps)
            {
                m_steps = new Queue<object>(steps);
            }

            /// <summary>
            /// Actions are run while dequeuing, so an Action queued after "wait 1" runs when the
            /// player asks for the line that follows that wait. An empty queue returns null, which
            /// ends the input; Actions left at the end still run before that.
            /// </summary>
            public override string ReadLine()
            {
                while (m_steps.Count > 0)
                {
                    var step = m_steps.Dequeue();
                    if (step is string)
                        return (string)step;
                    ((Action)step)();
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Records instead of navigating: the last details opened and every store grab. RouteBack does
    /// nothing.
    /// </summary>
    internal sealed class ProbeRouter : ICollectionRouter
    {
        public KnifeDetailsProps details;
        public readonly List<string> grabs = new List<string>();

        public void ShowKnifeDetails(KnifeDetailsProps props)
        {
            details = props;
        }

        /// <summary>
        /// Each grab is recorded as "type amount knife", for example "knife 1 knife08" for a set
        /// award or "knife 0 knife02" for a bought knife. The returned Future is already complete,
        /// so the caller goes on at once.
        /// </summary>
        public Future OpenStoreGrab(string title, int amount, string type, string knife)
        {
            grabs.Add(type + " " + amount + " " + knife);
            return Future.Value();
        }

        public void RouteBack()
        {
        }

        /// <summary>
        /// Every alert is answered with Cancel at once, whatever its buttons.
        /// </summary>
        public Future<AlertButton> Alert(string title, string message, bool cancellable, string positive = null, string negative = null)
        {
            return Future.Value(AlertButton.Cancel);
        }
    }

    public class CollectionTests : IClassFixture<CollectionGame>
    {
        private readonly CollectionGame m_game;

        public CollectionTests(CollectionGame game)
        {
            m_game = game;
        }

        /// <summary>
        /// Spends the first spin from the menu and returns there; index Spin.Length - 1 is the
        /// final "wait 1", which is the menu screen.
        /// </summary>
        private static readonly string[] Spin = { "wait 3", "click Roulette", "wait 1", "click Spin", "wait 10", "click Grab", "wait 2", "click Back", "wait 1" };

        // The screen after the command at this position (0 = the first command), without logs.
        private static string After(string output, int command)
        {
            // Splitting on "\n> " gives part i as the text from command i's prompt up to the next
            // prompt, which assumes the output opens with the first prompt. Fewer commands than
            // the index throws IndexOutOfRangeException. CR is removed so that line ends compare
            // equal, and lines starting with "[" are dropped as logs.
            var lines = output.Split("\n> ")[command].Replace("\r", "").Split('\n').Where(o => !o.StartsWith("["));
            return string.Join("\n", lines).TrimEnd();
        }

        [Fact]
        public void CollectionShowsBothPagesSelectsAndGrabsASetAwardOnce()
        {
            // From Spin.Length on: Collection, Select, Sets, the first Grab (opens the award
            // popup), wait, the second Grab (takes it), wait, Back.
            var input = Spin.Concat(new[] { "click Collection", "click Select", "click Sets", "click Grab", "wait 1", "click Grab", "wait 1", "click Back" }).ToArray();
            var output = new PlayerRun().Play(input);
            Assert.Matches(@"button: Collection\s+text: 2\s+button: Bonus", After(output, Spin.Length - 1));
            var knives = After(output, Spin.Length);
            Assert.Matches(@"Knives \(disabled\)\s+text: 1\s+button: Sets\s+text: 1\s+text: Your knives\s+text: Found 2 of 8\s+button: Show\s+text: New!\s+button: Select\s+button: Show\s+text: In use\s+text: To be found\s+text: Common: 2, rare: 1, epic: 3", knives);
            var selected = After(output, Spin.Length + 1);
            Assert.Matches(@"Knives \(disabled\)\s+button: Sets\s+text: 1\s", selected);
            Assert.Matches(@"Found 2 of 8\s+button: Show\s+text: In use\s+button: Show\s+button: Select\s+text: To be found", selected);
            Assert.DoesNotContain("New!", selected);
            var sets = After(output, Spin.Length + 2);
            Assert.Matches(@"Starter set\s+text: All found\s+((button: \w+|text: In use)\s+)+button: Grab\s+button: Info\s+text: Master set\s+text: Found 0 of 2[\s\S]*Classic set\s+text: Found 0 of 3", sets);
            Assert.Equal(1, sets.Split("button: Grab").Length - 1);
            // Rarity backgrounds (locked "_g"), the skill icon, and the classic set of three laid 2 + 2: A + B, C = award.
            Assert.Matches(@"rarity/common sprites/knives/knife01 .*rarity/epic_g sprites/knives/knife06 sprites/skills/knife06 .*knife05 [\w/ ]*separator/plus sprites/ui/separator/equals$", m_game.screens["set images"]);
            var award = After(output, Spin.Length + 3);
            Assert.Contains("text: Your award\n  text: +200\n  button: Grab", award);
            // +5 is the second Grab, which takes the award. The set then shows "200" where its
            // Grab button was. 350 fits 250 starting gold, less the 100 spin fee, plus the 200
            // award.
            var taken = After(output, Spin.Length + 5);
            Assert.Matches(@"Sets \(disabled\)\s+text: Starter set\s+text: All found\s+((button: \w+|text: In use)\s+)+text: 200\s+text: Master set", taken);
            Assert.Contains("text: 350", taken);
            var menu = PlayerRun.LastScreen(output);
            Assert.Matches(@"button: Collection\s+button: Bonus", menu);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void KnifeDetailsPageThroughTheListSelectAndShowTheSkill()
        {
            // From at: Knife from the menu, Close, Collection, Show, Prev (at + 4), Skill, Cancel,
            // six Prev (at + 7 to at + 12), Select, Close, Back, and Knife again (at + 16).
            var input = Spin.Concat(new[] { "click Knife", "click Close", "click Collection", "click Show", "click Prev", "click Skill", "click Cancel",
                "click Prev", "click Prev", "click Prev", "click Prev", "click Prev", "click Prev", "click Select", "click Close", "click Back", "click Knife" }).ToArray();
            var output = new PlayerRun().Play(input);
            var at = Spin.Length;
            Assert.EndsWith("button: Close\n  button: Prev (disabled)\n  button: Next (disabled)", After(output, at));
            Assert.EndsWith("button: Close\n  button: Prev\n  button: Next (disabled)\n  text: $2.99\n  button: Buy", After(output, at + 3));
            Assert.EndsWith("button: Next\n  button: Skill\n  text: $2.99\n  button: Buy", After(output, at + 4));
            Assert.Contains("text: Knife skill\n  text: Easier perfect landings", After(output, at + 5));
            var prices = new[] { "$2.99", "$1.99", "$0.99", "$0.99" };
            for (var i = 0; i < prices.Length; i++)
                Assert.EndsWith("button: Next\n  text: " + prices[i] + "\n  button: Buy", After(output, at + 7 + i).Replace("  button: Skill\n", ""));
            Assert.EndsWith("button: Close\n  button: Prev\n  button: Next", After(output, at + 11));
            Assert.EndsWith("button: Prev (disabled)\n  button: Next\n  button: Select", After(output, at + 12));
            Assert.EndsWith("button: Prev (disabled)\n  button: Next", After(output, at + 13));
            // After Select, the menu's Knife opens the chosen knife alone, so both paging buttons
            // are disabled again.
            Assert.EndsWith("button: Close\n  button: Prev (disabled)\n  button: Next (disabled)", After(output, at + 16));
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void StoreShowsPacksBuysNothingUnpaidAndRestoresNone()
        {
            // Indexes: 1 is the store opened by AddTickets, 2 is Buy2, 3 is the wait after it,
            // then Back, Settings and Restore.
            var output = new PlayerRun().Play("wait 3", "click AddTickets", "click Buy2", "wait 1", "click Back", "click Settings", "click Restore");
            Assert.Contains("text: +5\n  text: $0.99\n  button: Buy1\n  text: +15\n  text: $1.99\n  button: Buy2\n  text: +40\n  text: $4.99\n  button: Buy3", After(output, 1));
            Assert.Contains("Store: purchase of tickets_medium not paid", output);
            // The unpaid Buy2 leaves the counters at 250 gold and 3 tickets.
            Assert.Contains("text: 250\n  text: 3\n", After(output, 3));
            Assert.DoesNotContain("button: Grab", output);
            Assert.Contains("text: Restore purchases\n  text: Purchases restored: 0", PlayerRun.LastScreen(output));
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void PaidTicketPackIsGrantedTrackedAndShownAfterAnUnpaidOneLeftTheCountersLive()
        {
            // 4 tickets, both before and after the paid purchase: 3 at the start, none from the
            // unpaid Buy1, and 1 from the GrantTickets step outside the store.
            Assert.Contains("text: 250\n  text: 4\n", m_game.screens["unpaid"]);
            Assert.Contains("text: 250\n  text: 4\n", m_game.screens["paid"]);
            Assert.Contains("text: Great purchase!\n  text: +15\n  button: Grab", m_game.screens["paid"]);
            // The 15 tickets are added only by Grab: 4 + 15 = 19.
            Assert.Contains("text: 250\n  text: 19\n", m_game.screens["grabbed"]);
            Assert.DoesNotContain("Great purchase", m_game.screens["grabbed"]);
            // Only the paid Buy2 is tracked; the unpaid Buy1 leaves no event.
            Assert.Single(m_game.events, e => e.Contains("key=tickets_medium"));
            Assert.DoesNotContain(m_game.events, e => e.Contains("key=tickets_small"));
        }

        private static string[] Keys(ICollectionPanelViewModel panel)
        {
            // The item keys of a panel, in display order.
            return panel.items.value.Select(o => o.key).ToArray();
        }

        private static ICollectionKnifeViewModel Knife(ICollectionPanelViewModel panel, string key)
        {
            // First throws InvalidOperationException when no item has the key, and the cast fails
            // for an item that is not a knife, such as a set bonus.
            return (ICollectionKnifeViewModel)panel.items.value.First(o => o.key == key);
        }

        [Fact]
        public void OwnedKnivesComeNewestFirstHiddenOnesInRepoOrderAndDetailsPageTheListOpened()
        {
            var probe = m_game.probes["lists"];
            var panels = probe.model.knives.panels.value;
            // Owned knives were found as 01, 05, 03 and are listed newest first; the hidden ones
            // follow in repo order, with their rarity counts as the title.
            Assert.Equal(new[] { "knife03", "knife05", "knife01" }, Keys(panels[0]));
            Assert.Equal("Found 3 of 8", panels[0].revealedTitle.value);
            Assert.Equal(new[] { "knife02", "knife04", "knife06", "knife07", "knife08" }, Keys(panels[1]));
            Assert.Equal("Common: 1, rare: 1, epic: 3", panels[1].revealedTitle.value);

            Knife(panels[1], "knife07").OnOpenClick();
            // Details page through owned then hidden knives. knife07 is at index 6: 3 owned knives
            // plus position 3 among 02, 04, 06, 07.
            Assert.Equal(new[] { "knife03", "knife05", "knife01", "knife02", "knife04", "knife06", "knife07", "knife08" }, probe.router.details.knives);
            Assert.Equal(6, probe.router.details.currentKnifeIndex);
            var listed = Knife(panels[0], "knife05");
            listed.OnOpenClick();
            Assert.Equal(1, probe.router.details.currentKnifeIndex);

            // Opened from a set, the details page through that set's three knives only.
            var classic = probe.model.sets.panels.value.First(o => o.key == "KNIVES SET KNIFESET_CLASSIC");
            Knife(classic, "knife05").OnOpenClick();
            Assert.Equal(new[] { "knife02", "knife03", "knife05" }, probe.router.details.knives);
            Assert.Equal(2, probe.router.details.currentKnifeIndex);
            // The same knife in the list still pages through the list.
            listed.OnOpenClick();
            Assert.Equal(8, probe.router.details.knives.Length);

            var all = m_game.probes["all"].model.knives.panels.value;
            Assert.Single(all);
            Assert.Equal("Found 8 of 8", all[0].revealedTitle.value);
        }

        [Fact]
        public void SetsCompleteWithTheirLastKnifeAndSortCompleteFirstThenByMissingThenTaken()
        {
            var probe = m_game.probes["sets"];
            var sets = probe.model.sets;
            // Set keys without their common prefix, in panel order.
            Func<string[]> order = () => sets.panels.value.Select(o => o.key.Replace("KNIVES SET KNIFESET_", "")).ToArray();
            Assert.Equal(new[] { "CLASSIC", "MASTER", "STARTER" }, order());
            Assert.Empty(probe.account.knifeSets.value);

            // Owning knife06, the grant of knife07 completes the master set, which moves first
            // while its award is not yet taken.
            probe.account.GrantKnife("knife07");
            Assert.Equal(new[] { "set_master" }, probe.account.knifeSets.value);
            Assert.Equal(new[] { "MASTER", "CLASSIC", "STARTER" }, order());
            var master = sets.panels.value[0];
            Assert.Equal("All found", master.revealedTitle.value);
            Assert.Equal("Found 2 of 3", sets.panels.value[1].revealedTitle.value);
            Assert.Equal("1", probe.model.newKnifeSets.value);
            var bonus = (ICollectionBonusViewModel)master.items.value.Last();
            Assert.True(bonus.revealed.value);
            Assert.False(((ICollectionBonusViewModel)sets.panels.value[1].items.value.Last()).revealed.value);

            // The award is knife08, recorded as "knife 1 knife08". The taken set moves last, and
            // its last item becomes that knife, revealed.
            bonus.OnGrabClick();
            Assert.Equal(new[] { "knife 1 knife08" }, probe.router.grabs);
            Assert.Equal(new[] { "CLASSIC", "STARTER", "MASTER" }, order());
            Assert.Contains("knife08", probe.account.knives.value);
            var taken = (ICollectionKnifeViewModel)master.items.value.Last();
            Assert.Equal("knife08", taken.key);
            Assert.True(taken.revealed.value);
            taken.OnOpenClick();
            Assert.Equal(new[] { "knife08" }, probe.router.details.knives);
            // The new-sets badge drops from "1" to "" once the only completed set's award is
            // taken.
            Assert.Equal("", probe.model.newKnifeSets.value);
        }

        [Fact]
        public void EachSetAwardIsGrantedOnceByItsType()
        {
            var account = CollectionGame.NewAccount("knife01");
            // Revealed twice, yet the 200 gold is given once and the set is listed once.
            account.RevealKnifeSet("set_starter");
            account.RevealKnifeSet("set_starter");
            Assert.Equal(200, account.gold.value);
            account.RevealKnifeSet("set_classic");
            Assert.Equal(3, account.tickets.value);
            account.RevealKnifeSet("set_master");
            Assert.Equal(new[] { "knife01", "knife08" }, account.knives.value);
            Assert.Equal(new[] { "set_starter", "set_classic", "set_master" }, account.revealedKnifeSets.value);
        }

        [Fact]
        public void OnlyOwnedKnivesAreRevealedAndSelected()
        {
            var account = CollectionGame.NewAccount("knife01", "knife04");
            Exception failed = null;
            // Failures come through Catch rather than as thrown exceptions. Each one is checked
            // right after the call, so the Futures settle at once here.
            account.RevealKnife("knife05").Catch<Exception>(e => failed = e);
            Assert.IsType<InvalidOperationException>(failed);
            account.ActivateKnife("knife05").Catch<Exception>(e => failed = e);
            Assert.IsType<ArgumentException>(failed);
            Assert.Equal(new[] { "knife01" }, account.revealedKnives.value);
            Assert.Equal("knife01", account.activeKnife.value);
            account.ActivateKnife("knife04");
            Assert.Equal("knife04", account.activeKnife.value);

            var probe = m_game.probes["reveal"];
            var panels = probe.model.knives.panels.value;
            // knife05 and knife03 are owned but not revealed, so the badge shows 2; it goes to ""
            // after knife05 is opened and knife03 is selected.
            Assert.Equal("2", probe.model.newKnives.value);
            // Opening a hidden knife reveals nothing, because only owned knives are revealed.
            Knife(panels[1], "knife02").OnOpenClick();
            Assert.DoesNotContain("knife02", probe.account.revealedKnives.value);
            Assert.True(Knife(panels[0], "knife05").isNew.value);
            Knife(panels[0], "knife05").OnOpenClick();
            Assert.False(Knife(panels[0], "knife05").isNew.value);
            Knife(panels[0], "knife03").OnSelectClick();
            Assert.Equal("knife03", probe.account.activeKnife.value);
            Assert.Equal("", probe.model.newKnives.value);
        }

        [Fact]
        public void AKnifeIsGrantedOnlyWhenTheStoreIsPaid()
        {
            var probe = m_game.probes["buy"];
            // The game's UnityAnalytics, still registered from the fixture run.
            var analytics = (UnityAnalytics)Locator.Resolve<IAnalytics>();
            var hidden = probe.model.knives.panels.value[1];
            // Unpaid: no knife, no grab and no event.
            Knife(hidden, "knife02").OnBuyClick();
            Assert.Equal(new[] { "knife01" }, probe.account.knives.value);
            Assert.Empty(probe.router.grabs);
            Assert.DoesNotContain(analytics.trackedEvents, e => e.Contains("key=knife02"));

            // testPaid is static, so it is cleared in finally even if the buy throws.
            UnityStore.testPaid = true;
            try
            {
                Knife(hidden, "knife02").OnBuyClick();
            }
            finally
            {
                UnityStore.testPaid = false;
            }
            Assert.Equal(new[] { "knife01", "knife02" }, probe.account.knives.value);
            // A bought knife is recorded with amount 0 and tracked once.
            Assert.Equal(new[] { "knife 0 knife02" }, probe.router.grabs);
            Assert.Single(analytics.trackedEvents, e => e.Contains("key=knife02"));
        }

        [Fact]
        public void StoreProductTypesComeFromTheKeyPrefix()
        {
            // The type is read from the key prefix; an unknown prefix such as "gold_" throws
            // ArgumentException.
            var repo = new StoreRepo(null);
            Assert.Equal("tickets", repo.GetProductType("tickets_medium"));
            Assert.Equal("knife", repo.GetProductType("knife05"));
            Assert.Throws<ArgumentException>(() => repo.GetProductType("gold_10"));
        }
    }
}
