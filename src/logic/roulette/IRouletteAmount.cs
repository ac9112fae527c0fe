/*
 * Abstracts a roulette amount that is produced on demand by Get.
 */
namespace Assets.game.logic.roulette {
    public interface IRouletteAmount {

        int Get();
    }
}
