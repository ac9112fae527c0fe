/*
 * Daily bonus settings: one award definition for the first bonus and one used by default, each
 * with an interval in minutes (0 if missing) and an award list.
 */
using OEPFramework;
using UnityEngine;

namespace Assets.game.model.dailyBonus
{
    public class DailyBonusDef
    {
        public DailyBonusAwardDef firstAward;
        public DailyBonusAwardDef defaultAward;

        public DailyBonusDef(RawNode config)
        {
            firstAward = new DailyBonusAwardDef(config.GetNode("first", '/'));
            defaultAward = new DailyBonusAwardDef(config.GetNode("default", '/'));
        }
    }

    public class DailyBonusAwardDef
    {
        public int intervalMinutes;
        public int[] awards;

        public DailyBonusAwardDef(RawNode config)
        {
            intervalMinutes = config.GetInt("interval_minutes", 0);
            awards = config.GetIntArray("awards");
        }
    }
}
