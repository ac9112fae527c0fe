/*
 * Tests the roulette's fees, prizes, probability shifts and knife items, the daily bonus and the
 * currency header. The first tests go through the game player; the rest build the services
 * in-process. In-process helpers register a new JsonFileStorage and a Roulette, built from test
 * JSON or the shipped config, before creating a LocalAccount, since these resolve their services
 * from the Locator. Each helper call replaces the earlier registrations, so the Locator always
 * holds the last storage, roulette and account made. Spin and Take turn Futures into return
 * values, so they rely on them settling during the call.
 */
using System;
using System.IO;
using System.Linq;
using Assets.game;
using Assets.game.logic.account;
using Assets.game.logic.account.local;
using Assets.game.logic.dailyBonus;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.roulette;
using Assets.game.model.dailyBonus;
using Assets.game.model.knife;
using Assets.game.model.knifeSet;
using Assets.game.model.roulette;
using Assets.game.scenes;
using Assets.game.scenes.roulette;
using CodeWriter.Async;
using CodeWriter.Config.Resources;
using CodeWriter.resources;
using CodeWriter.Security.Crypt;
using CodeWriter.Storage;
using CodeWriter.Storage.Json;
using CodeWriter.Switchers;
using CodeWriter.Switchers.Probability;
using CodeWriter.Switchers.Random;
using OEPFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RouletteTests
    {
        // The first-play tutorial to its first success, then a miss and back to the menu: the
        // first daily bonus is granted by it.
        private static readonly string[] Tutorial = ("click Play|wait 1|press 540 900|wait 0.75|release 540 900|wait 3"
            + "|press 540 900|wait 0.2|release 540 900|wait 4|click Menu|wait 1").Split('|');

        // --- through the player ---

        [Fact]
        public void RouletteSpinsWithGoldAndTicketsAndWithAnAdWhenShortOfGold()
        {
            var run = new PlayerRun();
            // The first gold spin costs 100. The next spin, with tickets, is checked at the end.
            var output = run.Play("wait 3", "click Roulette", "wait 1", "show", "click Spin", "wait 7", "show",
                "click Grab", "wait 1", "click SpinTickets", "show");
            var parts = output.Split("\n> ");
            var before = parts.First(p => p.StartsWith("show"));
            Assert.Contains("text: Spin for 100", before);
            Assert.Contains("text: Spin for 1\n", before);
            var spinning = parts.First(p => p.StartsWith("click Spin\n"));
            // Both buttons wait for the roll.
            Assert.Contains("button: Spin (disabled)", spinning);
            var popup = parts.First(p => p.StartsWith("wait 7"));
            // The first prize is knife04: the popup shows no amount.
            Assert.Contains("text: Your award", popup);
            Assert.DoesNotContain("text: +", popup);
            var ticketSpin = PlayerRun.LastScreen(output);
            // 3 starting tickets less the fee of 1 leaves 2, and the ticket fee moves on to 2.
            Assert.Contains("text: Spin for 2", ticketSpin);
            Assert.Contains("text: 2\n", ticketSpin);
            Assert.DoesNotContain("Exception", output);

            // 60 gold, fee 100: the ad popup, then the ad pays the missing 40 and the spin takes 100.
            var ads = new PlayerRun();
            // A save file is written into the new data folder before the first start, so the run
            // begins with 60 gold and two knives.
            File.WriteAllText(Path.Combine(ads.dataPath, "UserLocalData.dat"), "{\"gold\": 60, \"k\": \"knife01|knife04\"}");
            var adOutput = ads.Play("wait 3", "click Roulette", "wait 1", "click Spin", "wait 1", "click Ok", "wait 1", "show");
            Assert.Contains("text: 60 + 40 for an ad", adOutput);
            Assert.Contains("text: Watch an ad to get the missing gold and spin.", adOutput);
            Assert.Contains("Ads: rewarded ad shown, watched", adOutput);
            var afterAd = PlayerRun.LastScreen(adOutput);
            Assert.Contains("button: Spin (disabled)", afterAd);
            // 60 gold plus the 40 from the ad, less the 100 fee, leaves 0, short of the next fee
            // of 150, so Spin is disabled.
            Assert.Contains("text: Need 150", afterAd);
        }

        [Fact]
        public void DailyBonusIsGrantedByTheTutorialGrabbedThroughTheRewardPopupThenCountsDown()
        {
            var run = new PlayerRun();
            // Before the tutorial, the bonus counts down from about 4 minutes; after it, the bonus
            // is ready.
            var output = run.Play(new[] { "wait 3", "show" }.Concat(Tutorial).Concat(new[] { "show" }).ToArray());
            var shows = output.Split("\n> ").Where(p => p.StartsWith("show")).ToArray();
            Assert.Contains("button: Bonus (disabled)", shows[0]);
            Assert.Matches("text: 4 min [0-9]+ s", shows[0]);
            Assert.Contains("button: Bonus\n", shows[1]);

            // The grant is kept: the next start finds the bonus still ready.
            output = run.Play("wait 3", "show", "click Bonus", "wait 1", "show", "click Grab", "wait 1", "show");
            shows = output.Split("\n> ").Where(p => p.StartsWith("show")).ToArray();
            Assert.Contains("button: Bonus\n", shows[0]);
            Assert.Contains("text: Your award\n  text: +100\n  button: Grab", shows[1]);
            var after = PlayerRun.LastScreen(output);
            Assert.DoesNotContain("Your award", after);
            Assert.Contains("text: 352", after);
            Assert.Contains("button: Bonus (disabled)", after);
            Assert.Matches("text: 1 min [0-9]+ s", after);

            // A third start still shows the gold and the running countdown, so the grab was saved.
            var next = PlayerRun.LastScreen(run.Play("wait 3", "show"));
            Assert.Contains("button: Bonus (disabled)", next);
            Assert.Matches("text: 1 min [0-9]+ s", next);
            Assert.Contains("text: 352", next);
        }

        [Fact]
        public void HeaderShowsBackOnScreensAndAddTicketsOpensTheStoreOnce()
        {
            var run = new PlayerRun();
            var output = run.Play("wait 3", "show", "click Roulette", "wait 1", "click AddTickets", "wait 1",
                "click AddTickets", "wait 1", "click Back", "wait 1", "show");
            var parts = output.Split("\n> ");
            Assert.DoesNotContain("button: Back", parts.First(p => p.StartsWith("show")));
            // The part for "click Roulette" is that command's screen, which now shows Back.
            Assert.Contains("button: Back", parts.First(p => p.StartsWith("click Roulette")));
            Assert.Contains("button: Buy1", parts.First(p => p.StartsWith("click AddTickets")));
            // The second add press in the store opens no second store: one Back leads to the roulette.
            var back = PlayerRun.LastScreen(output);
            // One Back from the store lands on the roulette, with the counters unchanged at 250
            // gold and 3 tickets.
            Assert.Contains("button: SpinTickets", back);
            Assert.Contains("text: 250", back);
            Assert.Contains("text: 3\n", back);
        }

        // --- the rules, in-process ---

        private const string Fees = "\"gold_fee\": [100, 150, 200], \"ticket_fee\": [1, 2],";

        private static string OneItem(string type, string item)
        {
            // One category with probability 1 holding the given items, so every spin lands in it;
            // the gold fees are 100, 150, 200 and the ticket fees 1, 2.
            return "{" + Fees + "\"categories\": [{\"name\": \"c\", \"type\": \"" + type + "\", \"probability\": 1, \"items\": [" + item + "]}]}";
        }

        private static IStorage NewStorage(string file = null)
        {
            // A new temp file unless one is passed. Passing the file of a saved storage reloads
            // its state.
            file = file ?? Path.Combine(Path.GetTempPath(), "knife-roulette-" + Guid.NewGuid().ToString("N"));
            var storage = new JsonFileStorage(file, new XorCrypt("k"));
            CodeWriter.Unity.Locator.Register<IStorage>(storage);
            return storage;
        }

        // The services LocalAccount and Roulette resolve, as App registers them; null json is the
        // shipped roulette.
        internal static Roulette NewRoulette(string json)
        {
            // The shipped config provides the knife and set repos; the switchers are registered
            // under the names Roulette resolves them by.
            var config = new ResourcesConfig();
            CodeWriter.Unity.Locator.Register(new KnivesRepo(new KnivesRepoDef(config.GetRawNode(Defines.Config.Knives))));
            CodeWriter.Unity.Locator.Register(new KnifeSetsRepo(new KnifeSetsDef(config.GetRawNode(Defines.Config.KnifeSets))));
            CodeWriter.Unity.Locator.Register<ISwitcher<RouletteCategory>>(new ProbabilitySwitcher<RouletteCategory>(), Defines.ServiceNames.Switcher.ROULETTE_CATEGORY);
            CodeWriter.Unity.Locator.Register<ISwitcher<RouletteItem>>(new ProbabilitySwitcher<RouletteItem>(), Defines.ServiceNames.Switcher.ROULETTE_ITEM);
            CodeWriter.Unity.Locator.Register<ISwitcher<string>>(new RandomSwitcher<string>(), Defines.ServiceNames.Switcher.ROULETTE_KNIVES);
            var roulette = new Roulette(new RouletteDef(json == null ? config.GetRawNode(Defines.Config.Roulette) : RawNode.Parse(json)));
            CodeWriter.Unity.Locator.Register(roulette);
            return roulette;
        }

        private static LocalAccount NewAccount(string rouletteJson, int gold, int tickets, params string[] knives)
        {
            // Storage and roulette come first, because the account resolves them when it is
            // constructed.
            NewStorage();
            NewRoulette(rouletteJson);
            var settings = ScriptableObject.CreateInstance<LocalAccountSettings>();
            settings.m_initialGold = gold;
            settings.m_iitialTickets = tickets;
            settings.m_initialActiveKnife = "knife01";
            // knife01 is always the active knife and the only revealed one; with no knives given
            // it is also the only knife owned.
            settings.m_initialKnives = knives.Length == 0 ? new[] { "knife01" } : knives;
            settings.m_initialRevealedKnives = new[] { "knife01" };
            settings.m_initialKnifeSets = new string[0];
            settings.m_initialRevealedKnifeSets = new string[0];
            var account = new LocalAccount(settings);
            CodeWriter.Unity.Locator.Register<IAccount>(account);
            return account;
        }

        private static SpinReward Spin(IAccount account, SpinType type)
        {
            // Returns null if the Future has not settled during the call, and rethrows a failure
            // as the test's own exception.
            SpinReward reward = null;
            Exception error = null;
            account.SpinRoulette(type).Then(r => { reward = r; }).Catch<Exception>(ex => { error = ex; });
            if (error != null)
                throw error;
            return reward;
        }

        /// <summary>
        /// A gold prize of exactly 7.
        /// </summary>
        private const string GoldSeven = "{\"name\": \"g\", \"type\": \"gold\", \"amount_type\": \"single\", \"amount\": 7, \"probability\": 1}";

        [Fact]
        public void FeesClimbOneStepPerSpinAndStayOnTheLast()
        {
            var account = NewAccount(OneItem("gold", GoldSeven), 1000, 10);
            // Slot 0 holds the fee before any spin; each later slot holds the fee after one more
            // spin.
            var goldFees = new[] { account.spinGoldFee.value, 0, 0, 0 };
            for (var i = 1; i < goldFees.Length; i++)
            {
                Spin(account, SpinType.Gold);
                goldFees[i] = account.spinGoldFee.value;
            }
            Assert.Equal(new[] { 100, 150, 200, 200 }, goldFees);
            // 1000 - 100 - 150 - 200 + 3 * 7
            Assert.Equal(571, account.gold.value);

            Spin(account, SpinType.Tickets);
            Spin(account, SpinType.Tickets);
            // The ticket fee has its own step index: 1 then 2, so 10 - 1 - 2 tickets remain, and
            // the gold fee stays at 200.
            Assert.Equal(2, account.spinTicketsFee.value);
            Assert.Equal(10 - 1 - 2, account.tickets.value);
            Assert.Equal(200, account.spinGoldFee.value);
        }

        [Fact]
        public void SpinShortOfTheFeeFailsBeforeTheFeeIndexMoves()
        {
            var account = NewAccount(OneItem("gold", GoldSeven), 99, 0);
            var feeTaken = false;
            Exception error = null;
            // 99 gold is short of 100, so the spin fails before the fee callback runs, and neither
            // the gold nor the fee step changes.
            account.SpinRoulette(SpinType.Gold, () => feeTaken = true).Catch<Exception>(ex => error = ex);
            Assert.IsType<InvalidOperationException>(error);
            Assert.False(feeTaken);
            Assert.Equal(99, account.gold.value);
            Assert.Equal(100, account.spinGoldFee.value);

            Assert.Throws<InvalidOperationException>(() => Spin(account, SpinType.Tickets));
            Assert.Equal(1, account.spinTicketsFee.value);
            Assert.Equal(0, account.tickets.value);
        }

        [Fact]
        public void EachPrizeTypeIsGranted()
        {
            var gold = NewAccount(OneItem("gold", GoldSeven), 100, 0);
            // The fee takes all 100 gold, then the prize adds 7.
            var reward = Spin(gold, SpinType.Gold);
            Assert.Equal("gold", reward.type);
            Assert.Equal(7, reward.amount);
            Assert.Equal(7, gold.gold.value);

            var tickets = NewAccount(OneItem("ticket", "{\"name\": \"t\", \"type\": \"ticket\", \"amount_type\": \"single\", \"amount\": 2, \"probability\": 1}"), 0, 1);
            // 1 ticket is spent on the fee, then the prize adds 2.
            reward = Spin(tickets, SpinType.Tickets);
            Assert.Equal("ticket", reward.type);
            Assert.Equal(2, reward.amount);
            Assert.Equal(2, tickets.tickets.value);

            // knife04 owned: the only rare knife left to drop is knife05.
            var knives = NewAccount(OneItem("knife", "{\"name\": \"r\", \"type\": \"knife\", \"knife_rarity\": \"rare\", \"probability\": 1}"), 100, 0, "knife01", "knife04");
            reward = Spin(knives, SpinType.Gold);
            Assert.Equal("knife", reward.type);
            Assert.Equal("knife05", reward.knife);
            Assert.Contains("knife05", knives.knives.value);
            Assert.Equal(0, knives.gold.value);
        }

        [Fact]
        public void WonKnifeCompletesItsSet()
        {
            // Owning knife01 to knife04, the only rare knife left to win is knife05, the last
            // knife of the classic set.
            var account = NewAccount(OneItem("knife", "{\"name\": \"r\", \"type\": \"knife\", \"knife_rarity\": \"rare\", \"probability\": 1}"), 100, 0,
                "knife01", "knife02", "knife03", "knife04");
            Assert.DoesNotContain("set_classic", account.knifeSets.value);
            Spin(account, SpinType.Gold);
            Assert.Contains("set_classic", account.knifeSets.value);
            Assert.DoesNotContain("set_master", account.knifeSets.value);
        }

        [Fact]
        public void WinnerLosesProbabilityToTheOthersKeepingTheTotalAcrossStarts()
        {
            var file = Path.Combine(Path.GetTempPath(), "knife-roulette-" + Guid.NewGuid().ToString("N"));
            var storage = NewStorage(file);
            const string items = "{\"name\": \"a\", \"type\": \"gold\", \"probability\": 0.5, \"probability_decrease\": 0.2},"
                + "{\"name\": \"b\", \"type\": \"gold\", \"probability\": 0.3}, {\"name\": \"c\", \"type\": \"gold\", \"probability\": 0.2}";
            var category = NewRoulette(OneItem("gold", items)).GetCategories()[0];
            var all = category.items;
            // a drops by 20% of its 0.5, to 0.4. The freed 0.1 is shared in proportion to the
            // others: b gets 0.3 + 0.1 × 0.3 / 0.5 = 0.36, c gets 0.2 + 0.1 × 0.2 / 0.5 = 0.24,
            // and the total stays 1.
            category.RecalculateProbabilities(all[0]);
            Assert.Equal(0.4f, all[0].probability, 4);
            Assert.Equal(0.36f, all[1].probability, 4);
            Assert.Equal(0.24f, all[2].probability, 4);
            Assert.Equal(1f, all.Sum(i => i.probability), 4);

            // Saved, then a new storage over the same file and a new roulette load the changed
            // probabilities back.
            storage.Save();
            NewStorage(file);
            var reloaded = NewRoulette(OneItem("gold", items)).GetCategories()[0].items;
            Assert.Equal(new[] { 0.4f, 0.36f, 0.24f }, reloaded.Select(i => (float)Math.Round(i.probability, 4)));
        }

        [Fact]
        public void KnifeItemsWithNothingToDropAreDisabledThenTheirCategory()
        {
            var account = NewAccount(null, 1000, 0, "knife01", "knife02", "knife03");
            var roulette = CodeWriter.Unity.Locator.Resolve<Roulette>();
            var knife = roulette.GetCategories().Single(c => c.type == "knife");
            // With the shipped roulette and knives 01 to 03 owned, both knife items still have
            // knives left to drop.
            Assert.Equal(new[] { "knife_rare", "knife_epic" }, roulette.GetItems(knife).Select(i => i.name));

            // knife08 is not droppable, so owning 04-07 leaves nothing: the knife category goes.
            NewAccount(null, 1000, 0, "knife01", "knife02", "knife03", "knife04", "knife05", "knife06", "knife07");
            roulette = CodeWriter.Unity.Locator.Resolve<Roulette>();
            Assert.Equal(new[] { "gold", "ticket" }, roulette.GetCategories().Select(c => c.type));

            // A knife granted outside a spin leaves its item on until the next spin: the roller
            // still fills cells from it, with a knife of that rarity.
            var rare = NewAccount(OneItem("knife", "{\"name\": \"r\", \"type\": \"knife\", \"knife_rarity\": \"rare\", \"probability\": 1}"), 0, 0, "knife01", "knife04");
            rare.GrantKnife("knife05");
            // Registered before the roller model is created, which needs it to pick cells.
            CodeWriter.Unity.Locator.Register(new ResourcesService());
            Assert.Equal("rare", new RouletteRollerModel().GetRandomItem().knifeRarity.value);
        }

        [Fact]
        public void AmountsFollowTheirType()
        {
            NewStorage();
            const string items = "{\"name\": \"s\", \"type\": \"gold\", \"amount_type\": \"single\", \"amount\": 50},"
                + "{\"name\": \"r\", \"type\": \"ticket\", \"amount_type\": \"range\", \"amount_min\": 2, \"amount_max\": 5},"
                + "{\"name\": \"m\", \"type\": \"gold\", \"amount_type\": \"range_gold_multiplied\", \"amount_min\": 1.5, \"amount_max\": 3},"
                + "{\"name\": \"u\", \"type\": \"gold\", \"amount_type\": \"other\", \"amount\": 9}";
            var roulette = NewRoulette(OneItem("gold", items));
            var all = roulette.GetCategories()[0].items;
            // A single amount and the unknown "other" type both give their fixed amount. The
            // gold-multiplied range gives 0 until UpdateItemsAmounts sets the gold base.
            Assert.Equal(50, all[0].amount.Get());
            Assert.Equal(9, all[3].amount.Get());
            Assert.Equal(0, all[2].amount.Get());
            roulette.UpdateItemsAmounts(100);
            // The amounts are random, so they are sampled 20 times. The range 2 to 5 gives 2 to 4,
            // and 1.5 to 3 times the base of 100 gives 150 to 299.
            for (var i = 0; i < 20; i++)
            {
                Assert.InRange(all[1].amount.Get(), 2, 4);
                Assert.InRange(all[2].amount.Get(), 150, 299);
            }
        }

        [Fact]
        public void CanSpinWithEitherCurrencyCoveringItsFee()
        {
            // Either gold of at least 100 or tickets of at least 1 is enough to spin.
            Assert.True(NewAccount(null, 100, 0).CanSpin());
            Assert.True(NewAccount(null, 99, 1).CanSpin());
            Assert.False(NewAccount(null, 99, 0).CanSpin());
        }

        private static DailyBonus NewDailyBonus(IStorage storage, int firstMinutes)
        {
            CodeWriter.Unity.Locator.Register(storage);
            // The first bonus waits firstMinutes and gives 100. Later ones wait 2 minutes and give
            // 20, 30 or 50.
            var def = new DailyBonusDef(RawNode.Parse("{\"first\": {\"interval_minutes\": " + firstMinutes
                + ", \"awards\": [100]}, \"default\": {\"interval_minutes\": 2, \"awards\": [20, 30, 50]}}"));
            return new DailyBonus(def);
        }

        private static int Take(DailyBonus bonus)
        {
            var gold = -1;
            // Gives -1 when no reward arrives during the call; a failure is swallowed.
            bonus.Take().Then(r => { gold = r.gold; }).Catch<Exception>(ex => { });
            return gold;
        }

        [Fact]
        public void DailyBonusGivesTheFirstAwardThenDefaultAwardsAfterTheInterval()
        {
            var storage = NewStorage();
            // A first interval of 0 makes the first bonus ready at once.
            var bonus = NewDailyBonus(storage, 0);
            Take(bonus);
            // The default interval now runs from the claim.
            Assert.False(bonus.hasBonus.value);
            // The 2-minute default interval now runs from the claim, so between 110 and 120
            // seconds are left.
            Assert.InRange(bonus.timeLeft.value.TotalSeconds, 110, 120);
            Assert.Equal(-1, Take(bonus));

            // The value under "dbl" is set to three minutes ago, more than the 2-minute interval,
            // so a bonus built over this storage has a default award ready.
            storage.SetString("dbl", Assets.utils.DateTimeUtils.Stringify(DateTime.Now.AddMinutes(-3)));
            bonus = NewDailyBonus(storage, 0);
            Assert.True(bonus.hasBonus.value);
            Assert.Contains(Take(bonus), new[] { 20, 30, 50 });
        }

        [Fact]
        public void HeaderFreezesItsAmountsUntilReleased()
        {
            var account = NewAccount(OneItem("gold", GoldSeven), 250, 3);
            var header = new CurrenciesModel(name => { });
            // FreezeAmounts is passed as the fee callback, so the header stops at 250 - 100 = 150
            // gold after the fee and before the 7 prize. UpdateAmounts then shows the real 157.
            account.SpinRoulette(SpinType.Gold, header.FreezeAmounts);
            Assert.Equal(157, account.gold.value);
            Assert.Equal(150, header.goldModel.amount.value);
            Assert.Equal(3, header.ticketModel.amount.value);
            header.UpdateAmounts();
            Assert.Equal(157, header.goldModel.amount.value);
        }
    }
}
