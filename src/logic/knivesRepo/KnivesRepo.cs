/*
 * Holds a knives definition and finds a knife by key with a linear scan, throwing
 * ArgumentOutOfRangeException when no key matches.
 */
using System;
using Assets.game.model.knife;

namespace Assets.game.logic.knivesRepo
{
	public class KnivesRepo
	{
		private readonly KnivesRepoDef m_def;

		public KnivesRepo(KnivesRepoDef def)
		{
			m_def = def;
		}

		public int knivesCount
		{
			get { return m_def.knives.Length; }
		}

		public KnifeDef[] GetKnives()
		{
			return m_def.knives;
		}

		/// <summary>
		/// If several knives share a key, the first one in the array is returned.
		/// </summary>
		public KnifeDef GetKnife(string knife)
		{
			for (int i = 0; i < m_def.knives.Length; i++)
			{
				if (m_def.knives[i].key == knife)
				{
					return m_def.knives[i];
				}
			}

			throw new ArgumentOutOfRangeException("knife", knife);
		}
	}
}
