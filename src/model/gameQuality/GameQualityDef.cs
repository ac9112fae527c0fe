/*
 * Maps each of three quality levels to a Unity quality level index and a target frame rate read
 * from config.
 */
using System;
using OEPFramework;
using UnityEngine;

namespace Assets.game.model.gameQuality
{
    public class GameQualityDef
    {
        public GameQualityLevelDef fast;
        public GameQualityLevelDef normal;
        public GameQualityLevelDef best;

        public GameQualityDef(RawNode config)
        {
            fast = new GameQualityLevelDef(config.GetNode("fast", '/'));
            normal = new GameQualityLevelDef(config.GetNode("normal", '/'));
            best = new GameQualityLevelDef(config.GetNode("best", '/'));
        }

        public GameQualityLevelDef GetLevelDef(GameQualityLevel level)
        {
            // Each GameQualityLevel value returns its matching section; any other value, such as
            // an out-of-range integer cast to the enum, throws ArgumentOutOfRangeException.
            switch (level)
            {
                case GameQualityLevel.Best:
                    return best;
                case GameQualityLevel.Normal:
                    return normal;
                case GameQualityLevel.Fast:
                    return fast;
                default:
                    throw new ArgumentOutOfRangeException("level");
            }
        }
    }

    public class GameQualityLevelDef
    {
        public int unityQualityLevel;
        public int framerate;

        public GameQualityLevelDef(RawNode config)
        {
            // Missing values fall back to quality index 1 and 30 frames per second.
            unityQualityLevel = config.GetInt("unity_quality_level", 1);
            framerate = config.GetInt("framerate", 30);
        }
    }
}
