/*
 * Defines the player account contract: scores, currencies, spin fees, and owned, active and
 * revealed knives and sets are exposed as read-only atoms, and the operations that change them
 * each return a Future that completes later.
 */
using CodeWriter.Async;

namespace Assets.game.logic.account {
    public enum SpinType {
        Gold, Tickets
    }

    public interface IAccount {

        IAtom<int> bestScore { get; }
        IAtom<int> gold { get; }
        IAtom<int> tickets { get; }
        IAtom<int> spinGoldFee { get; }
        IAtom<int> spinTicketsFee { get; }
        IAtom<string> activeKnife { get; }
        IAtom<string[]> knives { get; }
        IAtom<string[]> knifeSets { get; }
        IAtom<string[]> revealedKnives { get; }
        IAtom<string[]> revealedKnifeSets { get; }

        Future GrantKnife(string knife);
        Future GrantTickets(int amount);
        Future ActivateKnife(string knife);
        Future RevealKnife(string knife);
        Future RevealKnifeSet(string knifeSet);
        Future GiveFlipReward(int gold, int score);
        /// <summary>
        /// The spin's future yields its reward; the fee callback is optional and defaults to null.
        /// </summary>
        Future<SpinReward> SpinRoulette(SpinType spinType, System.Action onFeeTaked = null);
        Future GiveGoldReward(int gold);
    }
}
