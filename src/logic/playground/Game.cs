/*
 * Runs one round of knife throwing. Throw launches the knife and moves the state to Playing. The
 * knife's success and fail events then drive scoring and the move to Results. Each successful
 * throw adds flips, plus one for a perfect throw. It grows a streak counter for perfect throws and
 * may roll extra skill gold. It also pays flip-count milestone bonuses once per round, then
 * reports the gold through goldAdded. SetKnifeMode builds the knife's definition by layering
 * settings, and Update forwards frame time to the knife.
 */
using System;
using Assets.game.model.knife;
using CodeWriter.Logging;
using OEPFramework;
using UnityEngine;

namespace Assets.game.logic.playground
{
	public struct GoldStat
	{
		public int flipsGold;
		public int perfectFlipGold;
		public int stepGold;
		public int skillGold;
		public int total { get { return flipsGold + perfectFlipGold + stepGold + skillGold; } }
	}

	public class Game
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(Game));

		public enum State
		{
			Preparing,
			Playing,
			Results
		}

		private readonly RawNode m_settings;
		private readonly RawNode m_knivesSettings;

		private State m_state;
		private int m_flips;
		private int m_perfectFlipCounter;
		/// <summary>
		/// Index of the first milestone not yet paid this round. Restart resets it so milestones
		/// pay again.
		/// </summary>
		private int m_flipsBonusStartIndex;

		/// <summary>
		/// Parallel arrays read from settings: entry i of the gold array is paid once the flip
		/// total reaches entry i of the flips array.
		/// </summary>
		private readonly int[] m_flipsBonusFlips;
		private readonly int[] m_flipsBonusGold;

		private KnifeMode m_knifeMode;

		private readonly Knife m_knife;
		public Knife knife { get { return m_knife; } }

		public Game(RawNode knivesSettings, RawNode settings)
		{
			m_settings = settings;
			m_knivesSettings = knivesSettings;

			m_knife = new Knife();
			m_knife.throwSuccess += OnKnifeThrowSuccess;
			m_knife.throwFail += OnKnifeThrowFail;

			m_state = State.Preparing;
			m_flips = 0;
			m_perfectFlipCounter = 0;
			m_flipsBonusStartIndex = 0;
			m_knifeMode = KnifeMode.Medium;

			m_flipsBonusFlips = m_settings.GetIntArray("flips_bonus_flips");
			m_flipsBonusGold = m_settings.GetIntArray("flips_bonus_gold");
		}

		public int flips { get { return m_flips; } }

		public event Action<State> stateChanged;
		public State state { get { return m_state; } }

		public event Action<int> flipsChanged;
		public event GoldAdded goldAdded;

		public KnifeDef knifeDef { get { return m_knife.def; } }
		public KnifeMode knifeMode { get { return m_knifeMode; } }

		public event Action<KnifeMode> knifeModeChanged;

		public bool paused
		{
			get { return Time.timeScale == 0.0f; }
			// Unpausing restores the time scale from the current knife definition rather than a
			// fixed 1.
			set { Time.timeScale = value ? 0.0f : knife.def.timeScale; }
		}

		public void Restart()
		{
			m_log.Debug("Restart");

			// Restart clears the score and streak but keeps the chosen knife mode and definition.
			m_perfectFlipCounter = 0;
			m_flipsBonusStartIndex = 0;

			m_knife.Reset();
			UpdateFlips(0);
			SetState(State.Preparing);
		}

		public void Update(float dt)
		{
			m_knife.Update(dt);
		}

		public void Throw(float force)
		{
			m_log.DebugFormat("Throw: force={0}", force);

			m_knife.Throw(force, 0f);
			SetState(State.Playing);
		}

		public void SetKnifeMode(string knife, KnifeMode mode)
		{
			m_log.DebugFormat("SetKnifeMode: {0}", mode);

			m_knifeMode = mode;
			m_knife.def = GetKnifeFullDef(knife, m_knifeMode);

			if (knifeModeChanged != null)
				knifeModeChanged(mode);
		}

		private KnifeDef GetKnifeFullDef(string knife, KnifeMode mode)
		{
			RawNode knifeAndMode = null;

			string modeKey = KnifeUtils.GetKnifeModeKey(mode);
			RawNode knifeNode = m_knivesSettings.GetNode(knife);
			RawNode modes = knifeNode.GetNode("modes");
			// The knife must list the requested mode, or an exception is thrown. The game-level
			// mode and default nodes are optional.
			if (modes.CheckKey(modeKey))
			{
				RawNode modeNode = modes.GetNode(modeKey);
				// WithFallback layering means a key missing from the knife's mode node is read
				// from the knife node, then from the game mode node, then from the game default
				// node.
				knifeAndMode = modeNode.WithFallback(knifeNode);
			}
			else
			{
				throw new InvalidOperationException("Knife " + knife + " not support " + mode + " mode");
			}

			RawNode gameModes = m_settings.GetNode("modes");
			if (gameModes.CheckKey(modeKey))
			{
				knifeAndMode = knifeAndMode.WithFallback(gameModes.GetNode(modeKey));
			}

			if (gameModes.CheckKey("default"))
			{
				knifeAndMode = knifeAndMode.WithFallback(gameModes.GetNode("default"));
			}

			return new KnifeDef(knife, mode, knifeAndMode);
		}

		private void OnKnifeThrowFail(float deltaAngle)
		{
			m_log.Debug("KnifeThrowFail");
			SetState(State.Results);
		}

		private void OnKnifeThrowSuccess(int flips, bool perfect, SkillType skill)
		{
			m_log.DebugFormat("KnifeThrowSuccess: flips={0}, perfect={1}, skill={2}", flips, perfect, skill);
			// Example: 3 flips on a perfect throw add 4 to the flip total and give flipsGold 3. A
			// third perfect throw in a row gives perfectFlipGold 3.
			int flipsDiff = flips;

			if (perfect)
			{
				flipsDiff += 1;
			}

			UpdateFlips(m_flips + flipsDiff);

			GoldStat stat = new GoldStat();
			stat.flipsGold = flips;

			if (perfect)
			{
				++m_perfectFlipCounter;
				stat.perfectFlipGold = m_perfectFlipCounter;
				m_log.DebugFormat("GivePerfectFlipGold: gold={0}", m_perfectFlipCounter);

				if (m_knife.def.skillPefectFlipGoldProbability.HasValue &&
					UnityEngine.Random.value < m_knife.def.skillPefectFlipGoldProbability)
				{
					int min = m_knife.def.skillPefectFlipGoldMin;
					int max = m_knife.def.skillPefectFlipGoldMax;
					// The int overload of Range excludes its upper bound, so max + 1 makes
					// skillPefectFlipGoldMax reachable.
					int amount = UnityEngine.Random.Range(min, max + 1);

					m_log.DebugFormat("SkillPefectFlipGold: {0}", amount);

					stat.skillGold += amount;
				}
			}
			else
			{
				m_perfectFlipCounter = 0;
			}

			// m_flips already holds the new total here. If one throw passes several milestones,
			// stepGold keeps only the last one's gold, and the start index moves past all of them.
			// Example: milestones 10 and 20 at a total of 22 pay only the gold for 20.
			for (int i = m_flipsBonusStartIndex; i < m_flipsBonusFlips.Length; i++)
			{
				if (m_flips >= m_flipsBonusFlips[i])
				{
					m_log.DebugFormat("GiveFlipCountReard: count={0}, gold={1}", m_flips, m_flipsBonusGold[i]);

					stat.stepGold = m_flipsBonusGold[i];
					m_flipsBonusStartIndex = (i + 1);
				}
			}

			if (goldAdded != null)
				goldAdded(stat);
		}

		/// <summary>
		/// State and flip changes raise their events only when the value actually differs.
		/// </summary>
		private void SetState(State state)
		{
			if (m_state == state)
				return;

			m_state = state;

			if (stateChanged != null)
				stateChanged(state);
		}

		private void UpdateFlips(int flips)
		{
			if (m_flips == flips)
				return;

			m_flips = flips;

			if (flipsChanged != null)
				flipsChanged(flips);
		}
	}
}
