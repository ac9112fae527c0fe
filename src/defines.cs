/*
 * Central table of string and int constants: tutorial, analytics and leaderboard keys, audio clip
 * names, service names, system resource paths, config file names and UI prefab paths. The Audio
 * and Config classes also fill lists as their fields initialize, giving callers every registered
 * name to preload or iterate. All fields are public static and not readonly, so other code can
 * reassign them.
 */
using System.Collections.Generic;

namespace Assets.game {
    public static class Defines {
        public static class Notification {
            public static int DailyBonusId = 1;
        }

        public static class Tutorial {
            public static string Game = "game";
            public static string RouletteAds = "rouletteAds";
            public static string NoAccountSync = "noAccountSync";
        }

        public static class Analytics {
            public static string GameOver = "gameover";
            public static string BuyTicket = "buyticket";
            public static string BuyKnife = "buyknife";
            public static string WatchGameAds = "watchGameAds";
            public static string WatchRouletteAds = "watchRouletteAds";
            public static string NoAdsAvailable = "noAdsAvailable";
        }

        public static class Leaderboards {
            public static string Score = "Score";
        }

        public static class Audio {
            /// <summary>
            /// Returns the bare clip name but records the Resources-style path. Reg("MenuTheme")
            /// returns "MenuTheme" and adds "Audios/MenuTheme" to PATHES. Calling it twice with the
            /// same name adds a duplicate entry.
            /// </summary>
            private static string Reg(string name) {
                PATHES.Add(@"Audios/" + name);
                return name;
            }

            /// <summary>
            /// Static fields initialize in textual order, so this list must stay above every
            /// Reg(...) field. Moved below them, it would still be null when Reg runs, and the type
            /// initializer would throw.
            /// </summary>
            public static List<string> PATHES = new List<string>();
            
            // musics
            public static string MENU_THEME = Reg("MenuTheme");
            public static string GAME_THEME = Reg("GameTheme");
            public static string ROULETTE_THEME = Reg("RouletteTheme");

            public static string STORE_GRAB = Reg("StoreGrab");
            public static string KNIFE_FLY_SLOW = Reg("KnifeFlySlow");
            public static string KNIFE_FLY_NORMAL = Reg("KnifeFlyNormal");
            public static string KNIFE_FLY_FAST = Reg("KnifeFlyFast");
            public static string KNIFE_FLY_VERYFAST = Reg("KnifeFlyVeryFast");
            public static string KNIFE_GROUND_SUCCESS = Reg("KnifeSuccessGround");
            public static string KNIFE_GROUND_FAIL = Reg("KnifeFailGround");
            public static string KNIFE_THROW = Reg("KnifeThrow");
            public static string PERFECT_FLIP = Reg("PerfectFlip");

            public static string CURRENCY = Reg("Currency");

            /// <summary>
            /// Ordered from slowest to fastest, so an index can pick a fly sound by speed. It is
            /// declared after the four fields, so it captures their assigned values rather than
            /// nulls.
            /// </summary>
            public static string[] KNIFE_FLY = {KNIFE_FLY_SLOW, KNIFE_FLY_NORMAL, KNIFE_FLY_FAST, KNIFE_FLY_VERYFAST};
        }

        public static class ServiceNames {
            public static string LocalStorage = @"localstorage";

            public static class Switcher {
                public static string ROULETTE_CATEGORY = @"categorySwitcher";
                public static string ROULETTE_ITEM = @"itemSwitcher";
                public static string ROULETTE_KNIVES = @"knivesSwitcher";
            }
        }

        public static class System {
            public static string App = @"system/AppSettings";
            public static string HockeyApp = @"system/HockeyApp";
            public static string WebConfig = @"system/WebConfig";
            public static string Localization = @"system/Localization";
            public static string GooglePlay = @"system/GooglePlay";
            public static string UnityStore = @"system/UnityStore";

            public static string UnityCloudBuildManifest = @"UnityCloudBuildManifest.json";
        }

        public static class Config {
            /// <summary>
            /// Works like Audio.Reg, but records the name unchanged. With its ten fields, All holds
            /// ten file names once the class has initialized.
            /// </summary>
            private static string Name(string name) {
                All.Add(name);
                return name;
            }

            /// <summary>
            /// Must stay above the Name(...) fields for the same initialization-order reason as
            /// Audio.PATHES.
            /// </summary>
            public static List<string> All = new List<string>();

            public static string Settings = Name("settings.json");
            public static string Knives = Name("knives.json");
            public static string KnifeSets = Name("knivesSets.json");
            public static string Account = Name("Account.json");
            public static string Roulette = Name("roulette.json");
            public static string Ads = Name("ads.json");
            public static string DailyBonus = Name("dailybonus.json");
            public static string GameQuality = Name("gamequality.json");
            public static string Store = Name("Store.json");
            public static string StandaloneInputSettings = Name("StandaloneInputSettings.json");
        }

        // ----------------
        // ui prefabs
        // ----------------
        public static class UI {
            /// <summary>
            /// Builds the path by plain concatenation with no padding. GetLevel(3) gives
            /// "prefabs/levels/level3", and GetLevel(12) gives "prefabs/levels/level12".
            /// </summary>
            public static string GetLevel(int nr) {
                return @"prefabs/levels/level" + nr;
            }
            public static string Preloader = @"prefabs/preloader";
            public static string Collection = @"prefabs/collection";
            public static string CollectionDetails = @"prefabs/collection_details";
            public static string MainMenu = @"prefabs/mainmenu";
            public static string Currencies = @"prefabs/Currencies";
            public static string Store = @"prefabs/store";
            public static string StoreGrab = @"prefabs/storeGrab";
            public static string Game = @"prefabs/gameplayui";
            public static string GameResult = @"prefabs/gameresults";
            public static string GameTutorial = @"prefabs/gametutorial";
            public static string Roulette = @"prefabs/roulette";
            public static string Settings = @"prefabs/settings";
            public static string Authors = @"prefabs/authors";
            public static string AlertBox = @"prefabs/AlertBox";
        }

        public static class AudioTags {
            public static string MUSIC = @"music";
            public static string EFFECTS = @"effect";
        }
    }
}
