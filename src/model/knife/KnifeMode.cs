/*
 * Knife rarity tiers and speed modes; KnifeMode starts at 1 and has no zero member.
 */
namespace Assets.game.model.knife {
    public enum KnifeRarity {

        Common, Rare, Epic
    }

    public enum KnifeMode {

        Slow = 1, Medium = 2, Fast = 3, VeryFast = 4
    }
}
