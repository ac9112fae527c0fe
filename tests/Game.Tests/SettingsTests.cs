/*
 * Checks the player's settings, saves, cloud sync, update check, ads, tutorial and quality rules
 * in two ways. Some tests script a PlayerRun and read the screens its show commands print; others
 * build the services directly over temporary files. A PlayerRun reuses one data folder, so each
 * Play call is a new start of the player over what the last call saved, and deleting files there
 * makes a fresh install. In-process tests register storages, an account, a roulette and an ad
 * service with Locator before building the object under test. Process-wide switches such as the
 * no-ads flag and GAME_DATA_PATH are restored in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Assets.game;
using Assets.game.logic;
using Assets.game.logic.account;
using Assets.game.logic.account.local;
using Assets.game.logic.ads;
using Assets.game.logic.knifeSetsRepo;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.quality;
using Assets.game.logic.roulette;
using Assets.game.logic.server;
using Assets.game.logic.tutorial;
using Assets.game.model.ads;
using Assets.game.model.gameQuality;
using Assets.game.model.knife;
using Assets.game.model.knifeSet;
using Assets.game.model.roulette;
using Assets.game.scenes;
using CodeWriter.Ads;
using CodeWriter.Ads.Appodeal;
using CodeWriter.Async;
using CodeWriter.Config.Resources;
using CodeWriter.Security.Crypt;
using CodeWriter.Storage;
using CodeWriter.Storage.Json;
using CodeWriter.Switchers;
using CodeWriter.Switchers.Probability;
using CodeWriter.Switchers.Random;
using CodeWriter.Unity;
using OEPFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// A 0.75 s hold lands a perfect single flip worth 2 gold. A 0.2 s hold falls and ends the
        /// round.
        /// </summary>
        private const string Throw = "press 540 900|wait 0.75|release 540 900|wait 3";
        private const string Lose = "press 540 900|wait 0.2|release 540 900|wait 4";

        // Commands given as lines joined by '|'; the screens printed after each "show"; checks.
        private static string[] Play(PlayerRun run, params string[] lines) => Shows(run.Play(lines.SelectMany(l => l.Split('|')).ToArray()));
        /// <summary>
        /// Only pieces that begin with the echoed word show are kept, so results are numbered by
        /// show command rather than by command.
        /// </summary>
        private static string[] Shows(string output) => output.Split("\n> ").Where(p => p.StartsWith("show")).ToArray();
        /// <summary>
        /// Counts occurrences of `part` by splitting on it: two matches give three pieces.
        /// </summary>
        private static int Count(string text, string part) => text.Split(part).Length - 1;

        private static void Has(string screen, params string[] parts)
        {
            foreach (var part in parts)
                Assert.Contains(part, screen);
        }

        // --- through the player ---

        [Fact]
        public void SettingsAreKeptAcrossStartsAndResetStartsAFreshInstall()
        {
            var run = new PlayerRun();
            // The first start opens Authors, where no Sound button shows, and backs out. It then
            // switches sound and effects off, sets quality 0 and toggles the language, after which
            // the labels appear in Russian.
            var first = Play(run, "wait 3|click Settings|click Authors|wait 1|show",
                "key Escape|wait 1|click Sound|click Effects|slide Quality 0|click Language|wait 1|show");
            Assert.DoesNotContain("button: Sound", first[0]);
            // The version text pairs build 1 with a config version of 0, since no config server
            // answers here; the update test shows 7 when one does.
            Has(first[1], "text: Выкл", "text: v.1.0 (1/0)");

            // A second start finds every setting kept. Reset asks for confirmation and Cancel
            // dismisses it. Reset then Ok wipes the progress and quits, so nothing is printed
            // after the Ok.
            var second = run.Play("wait 3", "click Settings", "wait 1", "show", "click Reset", "wait 1", "show",
                "click Cancel", "wait 1", "show", "click Reset", "wait 1", "click Ok", "show");
            var screens = Shows(second);
            Assert.Equal(2, Count(screens[0], "text: Выкл"));
            Has(screens[0], "text: Русский", "slider: Quality = 0");
            Has(screens[1], "text: Сброс прогресса");
            Assert.DoesNotContain("Сброс", screens[2]);
            Assert.StartsWith("\n> click Ok", PlayerRun.LastScreen(second)); // quit

            // Fresh: with no record of the last sync, the server's copy is offered first.
            var fresh = Play(run, "wait 3|show|click Cancel|click Settings|wait 1|show");
            Has(fresh[0], "text: Saved progress found");
            // After Cancel the defaults are back: both toggles On, English and quality 1.
            Assert.Equal(2, Count(fresh[1], "text: On"));
            Has(fresh[1], "text: English", "slider: Quality = 1");
        }

        [Fact]
        public void BackGoesBackAndTheMainMenuAsksBeforeQuitting()
        {
            var run = new PlayerRun();
            // Escape from Settings returns to the menu, and Escape on the menu asks to quit;
            // Cancel keeps the game running. The leaderboard notice closes on Escape, and a final
            // Escape and Ok quit.
            var output = run.Play("wait 3|click Settings|key Escape|wait 1|show|key Escape|wait 1|show|click Cancel|show|click Leaderboard|wait 1|show|key Escape|wait 1|show|key Escape|wait 1|click Ok|show".Split('|'));
            var screens = Shows(output);
            Has(screens[0], "button: Play");
            Assert.DoesNotContain("button: Sound", screens[0]);
            Has(screens[1], "text: Do you want to quit the game?");
            Assert.DoesNotContain("quit the game", screens[2]);
            Has(screens[3], "text: The leaderboard is coming soon.");
            Assert.DoesNotContain("coming soon", screens[4]);
            Assert.StartsWith("\n> click Ok", PlayerRun.LastScreen(output));
        }

        [Fact]
        public void ProgressIsSavedEncryptedOnPauseAndQuitAndShownOnTheNextStart()
        {
            var run = new PlayerRun();
            // One perfect throw takes gold from 250 to 252 and sets best to 2, and the fall ends
            // the round. The grabbed bonus accounts for the other 100 of the 352.
            var output = run.Play(("wait 3|click Play|wait 1|" + Throw + "|" + Lose + "|click Menu|wait 1|click Bonus|wait 1|click Grab|wait 1|pause|resume").Split('|'));
            // Pause and quit each schedule the bonus notification anew.
            Assert.Equal(2, Count(output, "Notification 1 scheduled in 00:01:5"));

            // The save is read straight from the data folder. The raw file must not show the gold
            // key, while decrypting it with the app's key from AppSettings reveals the saved
            // values.
            var app = Resources.Load<AppSettings>(Defines.System.App);
            var text = File.ReadAllText(Path.Combine(run.dataPath, app.progressPath));
            Assert.DoesNotContain("gold", text);
            Has(new XorCrypt(app.progressCryptKey).DecryptString(text), "\"gold\":352", "\"best\":2");

            // The next start shows the saved gold and best, with Bonus disabled after the earlier
            // grab.
            Has(Play(run, "wait 3|show")[0], "text: 352", "text: 2\n", "button: Bonus (disabled)");
        }

        [Fact]
        public void CloudSaveOffersTheServerCopyToAFreshInstall()
        {
            var run = new PlayerRun();
            // One perfect throw while signed in sends the progress, gold 252, to server.json in
            // the data folder.
            Play(run, "wait 3|click Play|wait 1", Throw);
            Has(File.ReadAllText(Path.Combine(run.dataPath, "server.json")), "\"gold\":252");

            // Deleting the local save and prefs makes the next start a fresh install, while the
            // server copy remains.
            File.Delete(Path.Combine(run.dataPath, "UserLocalData.dat"));
            File.Delete(Path.Combine(run.dataPath, "playerprefs.json"));
            var screens = Play(run, "wait 3|show|key Escape|wait 1|show|click Ok|wait 1|show|click Play|wait 1", Throw);
            Has(screens[0], "text: The server has progress saved for your account. Load it?");
            Assert.DoesNotContain("button: Play", screens[0]); // the start waits for the answer
            Has(screens[1], "button: Ok"); // it can't be cancelled
            Has(screens[2], "text: 252\n  text: 3\n"); // the running game goes on from the server's copy

            // One more landed throw made 254. Once the server copy has been taken, the next start
            // no longer offers it.
            var next = Play(run, "wait 3|show")[0];
            Assert.DoesNotContain("Saved progress found", next);
            Has(next, "text: 254\n  text: 3\n");
        }

        [Fact]
        public void UpdateCheckAsksTheVersionServerAndConfigComesFromTheConfigServer()
        {
            // The listener answers /version with the current `latest` build and every other path
            // with a config of version 7 that overrides the game quality file. `latest` is changed
            // from the test thread while the listener thread reads it, so both sides go through
            // Volatile.
            var port = FreePort();
            var latest = "1";
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() => {
                try
                {
                    // The loop only ends when Stop makes GetContext throw, and the catch absorbs
                    // that.
                    for (var context = listener.GetContext(); ; context = listener.GetContext())
                    {
                        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/version"
                            ? "{\"build\": " + Volatile.Read(ref latest) + "}"
                            : "{\"version\": 7, \"files\": {\"gamequality.json\": {\"normal\": {\"framerate\": 50}}}}"));
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // stopped
                }
            }) { IsBackground = true }.Start();

            var run = new PlayerRun();
            // The run uses a copied player whose AppSettings point at this listener.
            run.program = ScratchPlayer(run.dataPath, "http://127.0.0.1:" + port);
            try
            {
                // Build 1 matches the server's latest, so no alert appears; the 7 shows that the
                // config was downloaded from the listener.
                Has(Play(run, "wait 3|click Settings|wait 1|show")[0], "text: v.1.0 (1/7)");

                // With a newer build on the server, the start shows an update alert that Escape
                // cannot close. Ok quits and opens the update link.
                Volatile.Write(ref latest, "2");
                var output = run.Play("wait 3", "show", "key Escape", "wait 1", "show", "click Ok", "show");
                var screens = Shows(output);
                Has(screens[0], "text: A new version of the game is out. Please update it.");
                Has(screens[1], "button: Ok");
                Assert.StartsWith("\n> click Ok", PlayerRun.LastScreen(output));
                Has(output, "[OpenURL] https://example.com/knife-game/update");
            }
            finally
            {
                listener.Stop();
            }
            // A build without the cloud build manifest keeps the app settings' name and build.
            File.Delete(Path.Combine(Path.GetDirectoryName(run.program), "Resources", "UnityCloudBuildManifest.json"));
            Has(Play(run, "wait 3|click Settings|wait 1|show")[0], "text: v.1.0 (1/0)");
        }

        [Fact]
        public void AdsPayTheDefeatAwardWithTheSkillBonusAndShowInterstitialsAfterLosses()
        {
            var run = new PlayerRun();
            // The prefs mark the game tutorial done. The local data owns knife01 and knife06 and
            // makes knife06 active, which raises the award.
            File.WriteAllText(Path.Combine(run.dataPath, "playerprefs.json"), "{\"int\": {\"Tutor.game\": 1}}");
            File.WriteAllText(Path.Combine(run.dataPath, "UserLocalData.dat"), "{\"k\": \"knife01|knife06\", \"ak\": \"knife06\"}");
            var output = run.Play(("wait 3|click Play|wait 1|" + Lose + "|show|click Replay|wait 1|" + Lose
                + "|show|click Ads|wait 2|show|click Replay|wait 1|" + Lose).Split('|'));
            var screens = Shows(output);
            // The first loss offers no ad and the second one, after Replay, does. The award is
            // parsed from the single line ending in " for an ad".
            Assert.DoesNotContain("button: Ads", screens[0]);
            var offer = screens[1].Split('\n').Single(l => l.EndsWith(" for an ad"));
            var award = int.Parse(offer.Substring("  text: +".Length).Split(' ')[0]);
            Assert.Contains(award, new[] { 45, 60, 75 }); // 30, 40 or 50 and half of it for knife06
            // Watching the ad adds the award to the starting 250. The third loss, after another
            // Replay, shows one interstitial instead.
            Has(screens[2] + "\n", "text: " + (250 + award) + "\n");
            Assert.Equal(1, Count(output, "Ads: rewarded ad shown"));
            Assert.Equal(1, Count(output, "Ads: interstitial ad shown"));
        }

        [Fact]
        public void AServerFailureAtTheStartShowsTheErrorAlertThenTheGameGoesOn()
        {
            var run = new PlayerRun();
            // An unreadable server file makes the start show the error alert, which names the
            // cause.
            File.WriteAllText(Path.Combine(run.dataPath, "server.json"), "not json");
            var screens = Play(run, "wait 3|show|key Escape|wait 1|show"); // back closes it, as Close does
            Has(screens[0], "text: Error", "text: Something went wrong: server file unreadable:");
            Assert.DoesNotContain("Something went wrong", screens[1]);
            Has(screens[1], "button: Play");
        }

        private static int FreePort()
        {
            // Binding port 0 lets the system pick a free port, which is released again so that
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // A copy of the player whose AppSettings name the local version and config servers.
        private static string ScratchPlayer(string dataPath, string server)
        {
            // Copies every Resources file, plus the player and game assemblies, under
            // dataPath/player, keeping their layout relative to the build folder.
            var from = Path.GetDirectoryName(typeof(Player.Program).Assembly.Location);
            var to = Path.Combine(dataPath, "player");
            foreach (var file in Directory.GetFiles(Path.Combine(from, "Resources"), "*", SearchOption.AllDirectories)
                .Concat(new[] { "Player.dll", "Player.deps.json", "Player.runtimeconfig.json", "Game.dll", "Stubs.dll" }.Select(f => Path.Combine(from, f))))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            var settings = Path.Combine(to, "Resources", "system", "AppSettings.json");
            // Both server URLs are empty in the bundled AppSettings; the count of 2 confirms that
            // each replacement happened.
            var changed = File.ReadAllText(settings).Replace("\"m_serverVersionUrl\": \"\"", "\"m_serverVersionUrl\": \"" + server + "/version\"")
                .Replace("\"m_serverConfigUrl\": \"\"", "\"m_serverConfigUrl\": \"" + server + "/config\"");
            Assert.Equal(2, Count(changed, server));
            File.WriteAllText(settings, changed);
            // The returned path is the copied Player.dll, which a PlayerRun runs instead of the
            // built one.
            return Path.Combine(to, "Player.dll");
        }

        // --- the rules, in-process ---

        private static JsonFileStorage NewLocalStorage()
        {
            // The prefs go unencrypted into a new folder and are registered under the
            // local-storage name. Tutorial and GameQuality then read and write them there.
            var storage = new JsonFileStorage(Path.Combine(PlayerRun.NewFolder(), "prefs"), null);
            Locator.Register<IStorage>(storage, Defines.ServiceNames.LocalStorage);
            return storage;
        }

        [Fact]
        public void StoredValuesRoundTripThroughTheEncryptedFileAndDefaultWhenAbsent()
        {
            var file = Path.Combine(PlayerRun.NewFolder(), "progress");
            var storage = new JsonFileStorage(file, new XorCrypt("key"));
            // An absent key yields the default it is given, 250 here.
            Assert.Equal(250, storage.IntValue("gold", 250).value);
            storage.IntValue("gold").value = 300;
            storage.SetInt("two", 2);
            // An int 2 stored under a key does not read back as true, even with true as the
            // default.
            Assert.False(storage.BoolValue("two", true).value);
            Assert.Equal(new[] { "knife01" }, storage.StringArrayValue("k", new[] { "knife01" }).value);
            // On reload the empty entry is dropped. An array set explicitly to empty stays empty
            // instead of falling back to a default.
            storage.StringArrayValue("k").value = new[] { "a", "", "b" };
            storage.StringArrayValue("none").value = new string[0];
            Assert.Equal(7u, storage.NullableUIntValue("seed", 7).value);
            storage.NullableUIntValue("seed").value = 42;
            // The DateTimes come back equal and with Utc kind after the round trip.
            var when = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            storage.DateTimeArraysValue("ds").value = new[] { when, when.AddDays(1) };
            storage.Save();
            // Save writes the encrypted form, so the key name is not visible in the file.
            Assert.DoesNotContain("gold", File.ReadAllText(file));

            var again = new JsonFileStorage(file, new XorCrypt("key"));
            Assert.Equal(300, again.IntValue("gold", 250).value);
            Assert.Equal(new[] { "a", "b" }, again.StringArrayValue("k").value);
            Assert.Empty(again.StringArrayValue("none", new[] { "x" }).value);
            Assert.Equal(42u, again.NullableUIntValue("seed", 7).value);
            // Setting null removes the value, so the default 7 comes back.
            again.NullableUIntValue("seed").value = null;
            Assert.Equal(7u, again.NullableUIntValue("seed", 7).value);
            Assert.Equal(new[] { when, when.AddDays(1) }, again.DateTimeArraysValue("ds").value);
            Assert.All(again.DateTimeArraysValue("ds").value, d => Assert.Equal(DateTimeKind.Utc, d.Kind));
        }

        private static Ads NewAds(string loseAds, string interstitial = "\"interval_minutes\": 2, \"interval_losses\": 3")
        {
            // The progress storage, local prefs, roulette, account and ad service are all
            // registered before Ads is built. The gold and the roulette fee checked below come
            // from them.
            Locator.Register<IStorage>(new JsonFileStorage(Path.Combine(PlayerRun.NewFolder(), "progress"), null));
            NewLocalStorage();
            RouletteTests.NewRoulette(null);
            Locator.Register<IAccount>(new LocalAccount(new ResourcesConfig().GetScriptableObject<LocalAccountSettings>(Defines.Config.Account)));
            Locator.Register<IAdsService>(new AppodealAdsService("key", true));
            // Every configuration here gives lose ads a single award of 30.
            return new Ads(new AdsDef(RawNode.Parse("{\"lose_ads\": {" + loseAds + ", \"awards\": [30]}, \"interstitial_ads\": {" + interstitial + "}}")));
        }

        private static Exception Failure(Future future)
        {
            // Catch is attached after the call, so only a failure that has already settled is
            // seen; null means the future had not failed.
            Exception error = null;
            future.Catch<Exception>(ex => { error = ex; });
            return error;
        }

        private static void Lost(Ads ads, int times)
        {
            while (times-- > 0)
                ads.OnGameDefeat();
        }

        [Fact]
        public void AdsFollowLossIntervalsMinutesAndWatchSlots()
        {
            // Fee 100 from the bundled roulette; every second loss; one watch per 10 minutes.
            const string OneSlot = "\"min_roulette_gold_fee\": 100, \"interval_losses\": 2, \"interval_minutes\": 10, \"count_per_interval\": 1";
            var ads = NewAds(OneSlot);
            Assert.False(ads.isGameDefeatAdAwailable.value);
            Lost(ads, 1);
            Assert.False(ads.isGameDefeatAdAwailable.value); // off the interval, within a minute of the last offer
            Lost(ads, 1);
            Assert.True(ads.isGameDefeatAdAwailable.value);
            Assert.False(ads.isGameInterstitialAdAwailable.value);
            // Watching pays the 30 award, so 250 becomes 280.
            Assert.Null(Failure(ads.ShowGameDefeatAd(30)));
            Assert.Equal(280, Locator.Resolve<IAccount>().gold.value);
            Lost(ads, 1);
            Assert.True(ads.isGameInterstitialAdAwailable.value); // third loss
            Assert.Null(Failure(ads.ShowGameInterstitialAd()));
            Lost(ads, 3);
            Assert.False(ads.isGameInterstitialAdAwailable.value); // within its 2 minutes
            Assert.False(ads.isGameDefeatAdAwailable.value); // the one slot is used

            // With two watches per interval and no interstitial wait, a second offer comes two
            // losses after the first watch.
            ads = NewAds(OneSlot.Replace("\"count_per_interval\": 1", "\"count_per_interval\": 2"), "\"interval_minutes\": 0, \"interval_losses\": 3");
            Lost(ads, 2);
            Failure(ads.ShowGameDefeatAd(30));
            Lost(ads, 2);
            Assert.True(ads.isGameDefeatAdAwailable.value);
            ads.OnGameStart(); // playing on skips the offer
            Assert.False(ads.isGameDefeatAdAwailable.value);
            // After this interstitial, three more losses make another one due, since the
            // zero-minute interval imposes no wait.
            Assert.Null(Failure(ads.ShowGameInterstitialAd()));
            Lost(ads, 3);
            Assert.True(ads.isGameInterstitialAdAwailable.value);

            // Raising the minimum fee above the roulette's 100 withholds the offer.
            ads = NewAds(OneSlot.Replace("100", "150"));
            Lost(ads, 2);
            Assert.False(ads.isGameDefeatAdAwailable.value); // the spin fee is under the minimum

            ads = NewAds(OneSlot, "\"interval_minutes\": 0, \"interval_losses\": 2");
            Lost(ads, 2);
            Assert.True(ads.isGameInterstitialAdAwailable.value);
            // With the service reporting no ads, both kinds are unavailable and watching fails
            // without paying. The static flag is cleared in finally so later tests see ads again.
            AppodealAdsService.testNoAds = true;
            try
            {
                Assert.False(ads.isGameInterstitialAdAwailable.value);
                Assert.IsType<NoAdsAvailableException>(Failure(ads.ShowGameDefeatAd(30)));
                Assert.Equal(250, Locator.Resolve<IAccount>().gold.value);
            }
            finally
            {
                AppodealAdsService.testNoAds = false;
            }
        }

        private static bool Changed(IServer server)
        {
            // Reads the result only if the check has completed by the time Then is attached;
            // otherwise it returns false.
            var changed = false;
            server.CheckUserDataChangedOnServer().Then(c => { changed = c; });
            return changed;
        }

        [Fact]
        public void CloudSaveSplitsRootFieldsAndSendsOnlyChangedData()
        {
            var folder = PlayerRun.NewFolder();
            var file = Path.Combine(folder, "server.json");
            // `user` reads this account's record from server.json afresh, and `edit` rewrites the
            // record in place. This lets the test see and change what the server holds.
            Func<JsonNode> user = () => JsonNode.Parse(File.ReadAllText(file))["users"]["token_a"];
            Action<Action<JsonNode>> edit = change => {
                var db = JsonNode.Parse(File.ReadAllText(file));
                change(db["users"]["token_a"]);
                File.WriteAllText(file, db.ToJsonString());
            };
            var previous = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder); // server stand-in and prefs
            try
            {
                var storage = new JsonFileStorage(Path.Combine(folder, "progress"), new XorCrypt("k"));
                Locator.Register<IStorage>(storage);
                storage.SetInt("best", 5);
                storage.SetInt("gold", 10);
                storage.SetString("k", "a|b");
                // Nothing is sent before signing in, so the upload fails.
                var server = new OfflineServer("", "key");
                Assert.NotNull(Failure(server.UploadUserData())); // not signed in
                server.AuthGooglePlay("token_a");
                Assert.False(Changed(server)); // nothing on the server yet

                server.UploadUserData();
                // best and gold are sent as root fields, and tickets is absent locally, so it goes
                // empty. Every other key travels in data as a JSON string, and hash is the MD5 of
                // the whole stored data.
                var sent = user();
                Assert.Equal("5 10  {\"k\":\"a|b\"}", sent["best"] + " " + sent["gold"] + " " + sent["tickets"] + " " + sent["data"]);
                Assert.Equal(MD5.Calculate(storage.GetData().Stringify()), (string)sent["hash"]);
                Assert.False(Changed(server));

                storage.SetInt("gold", 11);
                storage.Save(); // every save uploads while signed in
                Assert.Equal(11, (int)user()["gold"]);
                // The server's gold is changed without the client knowing. The local data and its
                // hash are unchanged, so the next upload sends nothing and 99 stays.
                edit(u => u["gold"] = 99);
                server.UploadUserData(); // same data: nothing sent
                Assert.Equal(99, (int)user()["gold"]);

                // A different hash marks the server copy as changed, and downloading replaces the
                // local data. Gold becomes 7, the removed best falls back to its default of 1,
                // tickets to 3 and k to c, and the hash is not kept as a local key.
                edit(u => {
                    u["hash"] = "other";
                    u["data"] = "{\"k\":\"c\"}";
                    u["gold"] = 7;
                    u.AsObject().Remove("best");
                });
                Assert.True(Changed(server));
                server.DownloadUserData();
                Assert.Equal("7 1 3 c", storage.GetInt("gold", 250) + " " + storage.GetInt("best", 1) + " " + storage.GetInt("tickets", 3) + " " + storage.GetString("k"));
                Assert.False(storage.HasKey("hash"));
                // After the download the hashes agree again, so no change is reported.
                Assert.False(Changed(server));
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_DATA_PATH", previous);
            }
        }

        [Fact]
        public void TutorialStepsAreCompletedOnceAndKeptInLocalStorage()
        {
            var prefs = NewLocalStorage();
            var tutorial = new Tutorial();
            // Get hands back one instance per step.
            var step = tutorial.Get(Defines.Tutorial.Game);
            Assert.False(step.completed);
            Assert.Same(step, tutorial.Get(Defines.Tutorial.Game));
            // Completing writes 1 under the step's key in local prefs, and a new Tutorial reads it
            // back; other steps stay incomplete.
            step.Complete();
            Assert.Equal(1, prefs.GetInt("Tutor.game", 0));
            Assert.False(tutorial.Get(Defines.Tutorial.NoAccountSync).completed);
            Assert.True(new Tutorial().Get(Defines.Tutorial.Game).completed);
            // A stored 2 does not count as completed.
            prefs.SetInt("Tutor.rouletteAds", 2);
            Assert.False(new Tutorial().Get(Defines.Tutorial.RouletteAds).completed);
        }

        [Fact]
        public void GameQualityLevelsSetTheFrameRateAndAreKept()
        {
            var prefs = NewLocalStorage();
            var def = new GameQualityDef(RawNode.Parse("{\"fast\": {\"framerate\": 20}, \"normal\": {\"framerate\": 40}, \"best\": {\"framerate\": 90}}"));
            // Without a stored level the quality starts at Normal, and its frame rate applies at
            // once.
            var quality = new GameQuality(def);
            Assert.Equal(GameQualityLevel.Normal, quality.level.value);
            Assert.Equal(40, Application.targetFrameRate);
            quality.SetLevel(GameQualityLevel.Best);
            Assert.Equal(90, Application.targetFrameRate);
            quality.SetLevel(GameQualityLevel.Fast);
            Assert.Equal(20, Application.targetFrameRate);
            // Each SetLevel sets the target frame rate and stores the level, Fast as 0, which a
            // new GameQuality reads back.
            Assert.Equal(0, prefs.GetInt("gamequality", -1));
            Assert.Equal(GameQualityLevel.Fast, new GameQuality(def).level.value);
        }
    }
}
