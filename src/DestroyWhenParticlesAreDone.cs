/*
 * Destroys its object once the particle system's duration has passed after Start.
 */
using UnityEngine;

public class DestroyWhenParticlesAreDone : MonoBehaviour
{
	private ParticleSystem Particles;

	private void Start()
	{
		Particles = GetComponent<ParticleSystem>();
		Object.Destroy(gameObject, Particles.duration);
	}
}
