/*
 * Compares spin rewards by what a player would see: type, amount and knife, with a null on either
 * side never equal. The hash skips the knife, which keeps equal rewards hashing alike.
 */
using System.Collections.Generic;
using Assets.game.logic.account;

namespace Assets.game.scenes.roulette
{
	internal class SpinRewardHumanComparer : IEqualityComparer<SpinReward>
	{
		public bool Equals(SpinReward x, SpinReward y)
		{
			if (x == null || y == null) {
				return false;
			}

			return (x.type == y.type && x.amount == y.amount && x.knife == y.knife);
		}

		public bool TypeAmountEquals(SpinReward x, SpinReward y)
		{
			if (x == null || y == null) {
				return false;
			}
			return (x.type == y.type && x.amount == y.amount);
		}

		public int GetHashCode(SpinReward obj)
		{
			return obj.type.GetHashCode() ^ (obj.amount.GetHashCode() << 2);
		}
	}
}
