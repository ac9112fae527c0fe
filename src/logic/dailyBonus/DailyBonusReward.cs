/*
 * Carries the gold amount granted by a daily bonus.
 */
namespace Assets.game.logic.dailyBonus {
    public struct DailyBonusReward {
        public int gold;
    }
}
