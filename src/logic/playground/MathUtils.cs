/*
 * Maps an angle in degrees into the range (-180, 180]; for example, 370 becomes 10 and -190
 * becomes 170.
 */
using System;

namespace Assets.game.logic.playground
{
	public static class MathUtils
	{
		public static float NormalizeAngle180(float angle)
		{
			angle -= (float)Math.Truncate(angle / 360.0f) * 360.0f;

			if (angle > 180)
				angle -= 360;
			else if (angle <= -180)
				angle += 360;

			return angle;
		}
	}
}
