using System;
using Assets.game.model.knife;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.logic.playground
{
	/// <summary>
	/// The thrown knife. It rests stuck in the ground (Freeze) until Throw sends it up, turning
	/// (Flying). Back on the ground it sticks again if its angle is within the def's success angle
	/// (Freeze, throwSuccess); otherwise it tips over (Falling) and lies there (Free, throwFail).
	/// The flight is a ballistic arc worked out from the throw, so where and how it lands depends
	/// on the force only, not on the step size. The knife view's transform just shows it.
	/// </summary>
	public class Knife
	{
		public enum State
		{
			Freeze,
			Flying,
			Falling,
			Free
		}

		private KnifeDef m_def;
		private State m_state = State.Freeze;
		private Transform m_transform;
		private Vector3 m_restPosition;

		// Offset from the rest position, and the turn in degrees (counter-clockwise, 0 upright).
		private Vector2 m_position;
		private float m_angle;

		private Vector2 m_start;
		private Vector2 m_velocity;
		private float m_spin;
		private float m_time;
		private float m_duration;
		private int m_flips;
		private float m_fallFrom;
		private float m_fallTo;
		private float m_miss;

		public event Action<State> stateChanged;
		public event KnifeThrowSuccess throwSuccess;
		public event KnifeThrowFail throwFail;
		public event Action onFlip;

		public State state { get { return m_state; } }

		/// <summary>
		/// The world point where the knife last hit the ground, set before the landing's state
		/// change.
		/// </summary>
		public Vector3 lastCollisionPoint { get; private set; }

		/// <summary>
		/// Setting a def (a new mode) applies its time scale, unless the game is paused: unpausing
		/// restores it from the def.
		/// </summary>
		public KnifeDef def
		{
			get { return m_def; }
			set
			{
				m_def = value;

				if (Time.timeScale != 0.0f)
					Time.timeScale = m_def.timeScale;
			}
		}

		/// <summary>
		/// The view's pose at this call is the rest pose the knife flies from and returns to.
		/// </summary>
		public void SetCC(CachedComponents cc)
		{
			m_transform = cc.transform;
			m_restPosition = m_transform.localPosition;
		}

		/// <summary>
		/// Launches the resting knife upward; its speed and spin both grow with force, and x is a
		/// sideways speed. Ignored unless the knife rests.
		/// </summary>
		public void Throw(float force, float x)
		{
			if (m_state != State.Freeze)
				return;

			m_start = new Vector2(m_position.x, 0f);
			m_velocity = new Vector2(x, force * m_def.throwSpeed);
			m_spin = force * m_def.throwSpin;
			// The arc is back at the ground after 2v/g; a throw always starts upright.
			m_duration = 2f * m_velocity.y / m_def.gravity;
			m_time = 0f;
			m_flips = 0;
			SetState(State.Flying);
		}

		public void Update(float dt)
		{
			switch (m_state)
			{
				case State.Flying:
					m_time = Mathf.Min(m_time + dt, m_duration);
					m_position = m_start + m_velocity * m_time + Vector2.down * (m_def.gravity * m_time * m_time / 2f);
					m_angle = m_spin * m_time;
					ApplyPose();

					while (m_angle >= (m_flips + 1) * 360f)
						Flip();

					if (m_time >= m_duration)
						Land();
					break;

				case State.Falling:
					m_time = Mathf.Min(m_time + dt, m_def.fallTime);
					m_angle = Mathf.Lerp(m_fallFrom, m_fallTo, m_def.fallTime > 0f ? m_time / m_def.fallTime : 1f);
					ApplyPose();

					if (m_time >= m_def.fallTime)
					{
						SetState(State.Free);

						if (throwFail != null)
							throwFail(m_miss);
					}
					break;
			}
		}

		/// <summary>
		/// Puts the knife back upright at its rest pose, in Freeze.
		/// </summary>
		public void Reset()
		{
			m_position = Vector2.zero;
			m_angle = 0f;
			ApplyPose();
			SetState(State.Freeze);
		}

		/// <summary>
		/// The miss is the angle off the nearest full turn; a knife short of its first turn misses
		/// by what it lacks of 360. The skill is reported only when its wider angle decided the
		/// landing: a perfect one (PerfectDeflection) or a landing at all (SuccessDeflection).
		/// </summary>
		private void Land()
		{
			lastCollisionPoint = m_transform.position;

			float tilt = MathUtils.NormalizeAngle180(m_angle);
			int turns = Mathf.RoundToInt((m_angle - tilt) / 360f);
			float miss = turns > 0 ? Mathf.Abs(tilt) : 360f - m_angle;

			SkillType skill = SkillType.None;
			bool perfect = miss <= m_def.perfectAngle;
			if (!perfect && miss <= m_def.skillPerfectAngle)
			{
				perfect = true;
				skill = SkillType.PerfectDeflection;
			}

			bool success = perfect || miss <= m_def.successAngle;
			if (!success && miss <= m_def.skillSuccessAngle)
			{
				success = true;
				skill = SkillType.SuccessDeflection;
			}

			if (success)
			{
				// Sticking just short of a full turn still completes it, so onFlip and flips agree.
				while (m_flips < turns)
					Flip();

				SetState(State.Freeze);

				if (throwSuccess != null)
					throwSuccess(turns, perfect, skill);
			}
			else
			{
				// It tips over to lie flat on the side it leans to.
				m_miss = miss;
				m_time = 0f;
				m_fallFrom = m_angle;
				m_fallTo = m_angle - tilt + Mathf.Sign(tilt) * 90f;
				SetState(State.Falling);
			}
		}

		private void Flip()
		{
			m_flips++;

			if (onFlip != null)
				onFlip();
		}

		private void ApplyPose()
		{
			m_transform.localPosition = m_restPosition + (Vector3)m_position;
			m_transform.localRotation = Quaternion.Euler(0f, 0f, m_angle);
		}

		private void SetState(State state)
		{
			if (m_state == state)
				return;

			m_state = state;

			if (stateChanged != null)
				stateChanged(state);
		}
	}
}
