using System.Linq;
using OEPFramework;

namespace Assets.game.model.knife
{
    /// <summary>
    /// One knife: its collection entry, its skill and the flight numbers Knife reads. KnivesRepoDef
    /// passes the raw knife node; Game passes the node merged for one mode (the knife's mode node,
    /// the knife, then the game's modes), so every number here may be missing and defaults quietly.
    /// </summary>
    public class KnifeDef
    {
        public string key;
        public KnifeRarity rarity;
        /// <summary>
        /// The modes named under the knife's "modes" node, slowest first.
        /// </summary>
        public KnifeMode[] modes;
        public string prefab;
        public bool visibleInCollection;
        public bool droppableFromRoulette;
        public float scale;
        public float timeScale;

        /// <summary>
        /// Flight: launch speed (units/s) and spin (degrees/s) per unit of throw force, gravity
        /// (units/s²), the largest angle off upright that still sticks and that counts as perfect,
        /// and the time a missed knife takes to tip over.
        /// </summary>
        public float throwSpeed;
        public float throwSpin;
        public float gravity;
        public float successAngle;
        public float perfectAngle;
        public float fallTime;

        /// <summary>
        /// Skill: every field is null (and the gold range 0) for a knife without a skill. The skill
        /// angles, when set, widen successAngle and perfectAngle.
        /// </summary>
        public string skillIcon;
        public string skillAdsIcon;
        public string skillTooltip;
        public float? skillAdsMultiplier;
        public float? skillSuccessAngle;
        public float? skillPerfectAngle;
        public float? skillPefectFlipGoldProbability;
        public int skillPefectFlipGoldMin;
        public int skillPefectFlipGoldMax;

        public KnifeDef(string key, KnifeMode mode, RawNode config)
        {
            this.key = key;
            rarity = KnifeUtils.GetRarity(config.GetString("rarity", "common"));
            var modesNode = config.GetNode("modes");
            modes = KnifeUtils.AllKnifeModes.Where(m => modesNode.CheckKey(KnifeUtils.GetKnifeModeKey(m))).ToArray();
            prefab = config.GetString("prefab", null);
            visibleInCollection = config.GetInt("visible_in_collection", 1) != 0;
            droppableFromRoulette = config.GetInt("droppable_from_roulette", 1) != 0;
            scale = config.GetFloat("scale", 1);
            timeScale = config.GetFloat("time_scale", 1);

            throwSpeed = config.GetFloat("throw_speed", 0);
            throwSpin = config.GetFloat("throw_spin", 0);
            gravity = config.GetFloat("gravity", 0);
            successAngle = config.GetFloat("success_angle", 0);
            perfectAngle = config.GetFloat("perfect_angle", 0);
            fallTime = config.GetFloat("fall_time", 0);

            skillIcon = config.GetString("skill_icon", null);
            skillAdsIcon = config.GetString("skill_ads_icon", null);
            skillTooltip = config.GetString("skill_tooltip", null);
            skillAdsMultiplier = GetOptionalFloat(config, "skill_ads_multiplier");
            skillSuccessAngle = GetOptionalFloat(config, "skill_success_angle");
            skillPerfectAngle = GetOptionalFloat(config, "skill_perfect_angle");
            skillPefectFlipGoldProbability = GetOptionalFloat(config, "skill_perfect_flip_gold_probability");
            skillPefectFlipGoldMin = config.GetInt("skill_perfect_flip_gold_min", 0);
            skillPefectFlipGoldMax = config.GetInt("skill_perfect_flip_gold_max", 0);
        }

        /// <summary>
        /// Medium when the knife has it, else its slowest mode.
        /// </summary>
        public KnifeMode GetDefaultKnifeMode()
        {
            return modes.Contains(KnifeMode.Medium) ? KnifeMode.Medium : modes[0];
        }

        private static float? GetOptionalFloat(RawNode config, string key)
        {
            return config.CheckKey(key) ? config.GetFloat(key, 0) : (float?)null;
        }
    }
}
