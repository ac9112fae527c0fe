/*
 * Pulls each live particle of the attached system toward a target transform every frame and ends
 * those that get close to it. OnEnable sizes a reusable buffer to the system's maximum particle
 * count. LateUpdate then reads the particles into that buffer, adjusts their velocities and writes
 * them back.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(ParticleSystem))]
public class MoveParticlesToTarget : MonoBehaviour
{
    [SerializeField] private ParticleSystem m_particleSystem;
    [SerializeField] private Transform m_target;
    [SerializeField] private float m_speed = 1.0f;
    [SerializeField] private float m_speedAcceleration;
    [SerializeField] private float m_destroyDistance = 0.1f;
    private ParticleSystem.Particle[] m_particles;

    private void OnEnable()
    {
        if (m_particleSystem == null)
        {
            enabled = false;
            return;
        }

        m_particles = new ParticleSystem.Particle[m_particleSystem.main.maxParticles];
    }

    void LateUpdate()
    {
        if (!m_particleSystem.isPlaying) return;
        if (!m_target) return;

        var particleCount = m_particleSystem.GetParticles(m_particles);

        for (int i = 0; i < particleCount; i++)
        {
            var pt = m_particles[i];

            var v0 = pt.velocity;
            var goalV = ((m_target.position - pt.position).normalized) * m_speed;
            var dV = goalV - v0;

            // Velocity moves toward the goal velocity by m_speedAcceleration per unscaled second;
            // for example, 2 over a 0.5 s frame changes it by 1 unit.
            pt.velocity += dV.normalized * Time.unscaledDeltaTime * m_speedAcceleration;

            if (Vector3.SqrMagnitude(m_target.position - pt.position) < m_destroyDistance * m_destroyDistance)
            {
                pt.remainingLifetime = 0;
            }

            // Particle is a struct, so the edited copy must be written back into the buffer.
            m_particles[i] = pt;
        }

        m_particleSystem.SetParticles(m_particles, particleCount);
    }
}
