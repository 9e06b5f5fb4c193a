/*
 * Makes the child particle systems emit only while this object touches something: emission is off
 * at start, switched on during every frame of a collision and off when a collision ends.
 */
using UnityEngine;

public class BladeDozerTouchFX : MonoBehaviour
{
	private void Start()
	{
		ParticleSystem[] componentsInChildren = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren)
		{
			particleSystem.enableEmission = false;
		}
	}

	private void OnCollisionStay(Collision collisionInfo)
	{
		foreach (ContactPoint contact in collisionInfo.contacts)
		{
			ParticleSystem[] componentsInChildren = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particleSystem in componentsInChildren)
			{
				particleSystem.enableEmission = true;
			}
		}
	}

	/// <summary>
	/// Ending any one collision turns emission off; if another collision is still going, its next
	/// OnCollisionStay turns it back on.
	/// </summary>
	private void OnCollisionExit(Collision collisionInfo)
	{
		ParticleSystem[] componentsInChildren = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in componentsInChildren)
		{
			particleSystem.enableEmission = false;
		}
	}
}
