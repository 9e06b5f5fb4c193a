/*
 * Checks that the self-destroying components remove their object only once their time is up. Each
 * test first runs frames so the game is started, then measures time by Session.Run steps.
 * Assert.True on a GameObject uses Unity's bool conversion, which is false once the object is
 * destroyed.
 */
using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void DestroyByTimerRemovesItsObjectAfterTheDelay()
	{
		using (var s = new Session())
		{
			s.Run("frames 10");
			var go = new GameObject("Smoke");
			go.AddComponent<DestroyByTimer>().delay = 1f;
			s.Run("wait 0.9");
			Assert.True(go);
			// 0.9 + 0.2 = 1.1 s have passed, past the 1 s delay, so the object is gone from both
			// the reference and the scene.
			s.Run("wait 0.2");
			Assert.False(go);
			Assert.Null(Host.Find("Smoke"));
		}
	}

	[Fact]
	public void DestroyWhenParticlesAreDoneWaitsForTheSystemsDuration()
	{
		using (var s = new Session())
		{
			s.Run("frames 10");
			var go = new GameObject("Sparks");
			go.AddComponent<ParticleSystem>().duration = 0.5f;
			go.AddComponent<DestroyWhenParticlesAreDone>();
			// The object must survive these 20 frames and be gone after 6 more.
			s.Run("frames 20");
			Assert.True(go);
			s.Run("frames 6");
			Assert.False(go);
		}
	}
}
