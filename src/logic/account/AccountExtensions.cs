/*
 * Read-only queries on an IAccount: ownership and reveal checks by name use LINQ Contains on the
 * account's collections, and CanSpin compares balances with spin fees.
 */
using System.Linq;

namespace Assets.game.logic.account {
    public static class AccountExtensions {
        public static bool HasKnife(this IAccount account, string knife) {            
            return account.knives.value.Contains(knife);
        }
        public static bool HasKnifeSet(this IAccount account, string knifeSet) {            
            return account.knifeSets.value.Contains(knifeSet);
        }
        public static bool HasRevealedKnife(this IAccount account, string knife) {            
            return account.revealedKnives.value.Contains(knife);
        }
        public static bool HasRevealedKnifeSet(this IAccount account, string knifeSet) {
            return account.revealedKnifeSets.value.Contains(knifeSet);
        }
        /// <summary>
        /// Either currency is enough on its own. With gold 50 against a fee of 100 but tickets 1
        /// against a fee of 1, the result is true. Fees of 0 always allow a spin.
        /// </summary>
        public static bool CanSpin(this IAccount account) {
            return account.gold.value >= account.spinGoldFee.value || account.tickets.value >= account.spinTicketsFee.value;
        }
    }
}
