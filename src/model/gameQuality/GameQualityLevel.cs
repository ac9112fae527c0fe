/*
 * Quality tiers ordered by value, from Fast (0) to Best (2).
 */
namespace Assets.game.model.gameQuality {
    public enum GameQualityLevel {

        Fast, Normal, Best
    }
}
