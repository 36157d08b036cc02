/*
 * Static helpers that rewrite the velocities of a particle system's live particles to steer them
 * toward a target, and are called once per frame. Each helper reads the particles into an array
 * sized by particleCount and writes back only as many as GetParticles returned. Each heads
 * particles in the XZ plane by Atan2 of the z and x offsets. For example, a target 5 units
 * straight along z gives an angle of π/2 and velocity (0, y, aSpeed).
 */
using UnityEngine;

namespace CaldaNex.Particles.Shot
{
    public class ShotPaths : MonoBehaviour
    {
        public static void StraightPath(ParticleSystem aInstantiatedParticle, GameObject aTarget, float aSpeed)
        {
            var particles = new ParticleSystem.Particle[aInstantiatedParticle.particleCount];
            var length = aInstantiatedParticle.GetParticles(particles);

            for (var j = 0; j < length; j++)
            {
                var angle = Mathf.Atan2(aTarget.transform.position.z - particles[j].position.z,
                    aTarget.transform.position.x - particles[j].position.x);

                // Flat path: the vertical velocity is always zero.
                particles[j].velocity = new Vector3(Mathf.Cos(angle) * aSpeed, 0, Mathf.Sin(angle) * aSpeed);
            }

            aInstantiatedParticle.SetParticles(particles, length);
        }

        public static void Lob(ParticleSystem aInstantiatedParticle, GameObject aTarget, float aSpeed, float aDistance)
        {
            var particles = new ParticleSystem.Particle[aInstantiatedParticle.particleCount];
            var length = aInstantiatedParticle.GetParticles(particles);

            for (var j = 0; j < length; j++)
            {
                var angle = Mathf.Atan2(aTarget.transform.position.z - particles[j].position.z,
                    aTarget.transform.position.x - particles[j].position.x);
                // Bias is the remaining x offset as a share of the starting distance, shifted down
                // by 1 below one half. With a starting distance of 10, an x offset of 8 gives
                // sin(0.8) ≈ 0.72 times aSpeed upward, while an x offset of 3 gives 0.3 − 1 =
                // −0.7, or about 0.64 times aSpeed downward.
                var bias = (aTarget.transform.position.x - particles[j].position.x) / aDistance;
                if (bias < 0.5f) bias--;


                particles[j].velocity = new Vector3(Mathf.Cos(angle) * aSpeed, Mathf.Sin(bias) * aSpeed,
                    Mathf.Sin(angle) * aSpeed);
            }

            aInstantiatedParticle.SetParticles(particles, length);
        }

        public static void Wave(ParticleSystem aInstantiatedParticle, GameObject aTarget, float aSpeed)
        {
            var particles = new ParticleSystem.Particle[aInstantiatedParticle.particleCount];
            var length = aInstantiatedParticle.GetParticles(particles);

            for (var j = 0; j < length; j++)
            {
                var angle = Mathf.Atan2(aTarget.transform.position.z - particles[j].position.z,
                    aTarget.transform.position.x - particles[j].position.x);

                float bias = 0;
                // Bias divides the x offset by the current x velocity. A zero x velocity leaves
                // bias at 0, so that particle gets no vertical speed this frame.
                if (particles[j].velocity.x != 0)
                {
                    bias = (aTarget.transform.position.x - particles[j].position.x) / particles[j].velocity.x;
                }


                particles[j].velocity = new Vector3(Mathf.Cos(angle) * aSpeed, Mathf.Sin(bias * aSpeed) * aSpeed,
                    Mathf.Sin(angle) * aSpeed);
            }

            aInstantiatedParticle.SetParticles(particles, length);
        }
    }
}
