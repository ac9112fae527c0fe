/*
 * Holds ad settings read from a config node, with one section for ads after a loss, one for the
 * roulette and one for interstitials. Each section is a plain set of fields filled once in its
 * constructor, and every integer or float defaults to 0 when its key is missing.
 */
using OEPFramework;
using UnityEngine;

namespace Assets.game.model.ads
{
    public class AdsDef
    {
        public LoseAdsDef loseAds;
        public RouletteAdsDef rouletteAds;
        public InterstitialAdsDef interstitialAds;

        public AdsDef(RawNode config)
        {
            // Sub-nodes are found by path, with '/' as the separator.
            loseAds = new LoseAdsDef(config.GetNode("lose_ads", '/'));
            rouletteAds = new RouletteAdsDef(config.GetNode("roulette_ads", '/'));
            interstitialAds = new InterstitialAdsDef(config.GetNode("interstitial_ads", '/'));
        }
    }

    public class InterstitialAdsDef
    {
        public int intervalMinutes;
        public int intervalLoses;

        public InterstitialAdsDef(RawNode config)
        {
            intervalMinutes = config.GetInt("interval_minutes", 0);
            // Read from the "interval_losses" key.
            intervalLoses = config.GetInt("interval_losses", 0);
        }
    }

    public class LoseAdsDef
    {
        public int minRouletteGoldFee;
        public int intervalLosses;
        public int intervalMunites;
        public int countPerInterval;
        public int[] awards;

        public LoseAdsDef(RawNode config)
        {
            minRouletteGoldFee = config.GetInt("min_roulette_gold_fee", 0);
            intervalLosses = config.GetInt("interval_losses", 0);
            intervalMunites = config.GetInt("interval_minutes", 0);
            countPerInterval = config.GetInt("count_per_interval", 0);
            // Unlike the numeric fields, awards is read with no default given here.
            awards = config.GetIntArray("awards");
        }
    }

    public class RouletteAdsDef
    {
        public int intervalMinutes;
        public float spinGoldMinPercent;

        public RouletteAdsDef(RawNode config)
        {
            intervalMinutes = config.GetInt("interval_minutes", 0);
            // A percentage kept as a float, read from "spin_gold_min_percent".
            spinGoldMinPercent = config.GetFloat("spin_gold_min_percent", 0);
        }
    }
}
