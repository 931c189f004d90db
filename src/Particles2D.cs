/*
 * Each frame copies out the live particles, forces every particle's z velocity and z position to
 * the two public values, and writes the same count back.
 */
using UnityEngine;

// Generated 24.2.2014 19:37:43

public class Particles2D : MonoBehaviour
{
	// velocity of particles
	private Particle[] _particles;
	
	public float _velocityZ;
	
	public float _positionZ;
	
	private void Update() {
		// Force particle system to apply any positioning changes
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount+1];
		int num = particleSystem.GetParticles(particles);
		for (int i = 0; i < num; i++)
		{
			Vector3 vel = particles[i].velocity;
			vel.z = _velocityZ;
			particles[i].velocity = vel;
			
			Vector3 pos = particles[i].position;
			pos.z = _positionZ;
			particles[i].position = pos;
		}
		particleSystem.SetParticles(particles, num);
	}
}
