/*
 * Holds the string key naming the multiplied gold roulette amount.
 */
namespace Assets.game.logic.roulette {
    public static class RouletteConsts {

        public const string AMOUNT_GOLD_MULTIPLIED = "gold";
    }
}
