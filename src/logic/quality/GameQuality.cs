/*
 * Keeps the graphics quality level in an observable atom and persists it in local storage. Each
 * SetLevel call saves the level, updates the atom, then applies the matching Unity quality level
 * and target frame rate from the definition.
 */
using Assets.game.model.gameQuality;
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.logic.quality
{
	public class GameQuality
	{
		private const string STORAGE_KEY = "gamequality";

		private readonly GameQualityDef m_def;
		private readonly IStorage m_localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);

		private Atom<GameQualityLevel> m_level;
		public Atom<GameQualityLevel> level { get { return m_level; } }

		public GameQuality(GameQualityDef def)
		{
			m_def = def;
			// Normal is used when nothing is stored. The SetLevel call applies the stored level
			// to Unity at startup.
			m_level = Atom.Value((GameQualityLevel)m_localStorage.GetInt(STORAGE_KEY, (int)GameQualityLevel.Normal));
			SetLevel(m_level.value);
		}

		public void SetLevel(GameQualityLevel level)
		{
			// Saving comes first, so the constructor's call writes back the value it just read.
			m_localStorage.SetInt(STORAGE_KEY, (int)level);
			m_level.value = level;
			GameQualityLevelDef levelDef = m_def.GetLevelDef(level);
			QualitySettings.SetQualityLevel(levelDef.unityQualityLevel);
			Application.targetFrameRate = levelDef.framerate;
		}
	}
}
