/*
 * Produces deterministic pseudo-random numbers by hashing the current seed, so the same seed
 * always yields the same value. After each draw the seed is incremented, unless incSeed is false.
 */
using System;

namespace Assets.game.logic.random
{
	public class FastRandom
	{
		private const double RealUnitInt = 1.0 / (int.MaxValue + 1.0);
		private const int W = 273326509;

		private int seed;

		public FastRandom(int seed)
		{
			this.seed = seed;
		}

		public double GetDouble(bool incSeed = true)
		{
			int hash = (((this.seed * 1431655781) & int.MaxValue) + ((this.seed * 1183186591) & int.MaxValue) + ((this.seed * 622729787) & int.MaxValue) + ((this.seed * 338294347) & int.MaxValue)) & int.MaxValue;
			int fastMirror = (hash ^ (hash << 11)) & int.MaxValue;
			double mirroredFloat = RealUnitInt * (int.MaxValue & (273327012 ^ (fastMirror ^ (fastMirror >> 8))));

			if (incSeed)
			{
				this.seed++;
			}

			return mirroredFloat;
		}

		public int GetInt(int max, bool incSeed = true)
		{
			if (max < 0)
			{
				throw new ArgumentOutOfRangeException("max", max, "max must be >= 0");
			}

			// GetDouble stays below 1, so the result lies in 0..max inclusive. For example, max 2
			// with a double of 0.7 gives 2.
			return (int)(this.GetDouble(incSeed) * (max + 1));
		}
	}
}
