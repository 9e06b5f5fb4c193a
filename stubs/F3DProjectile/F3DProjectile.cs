// Stand-in for the Forge3D projectile scripts (F3DProjectile, F3DProjectile2): they keep the shot point they return to and draw nothing.
using UnityEngine;

public class F3DProjectile : MonoBehaviour
{
	public Transform parentShot;
}

public class F3DProjectile2 : MonoBehaviour
{
	public Transform parentShot;
	public void OnSpawned() { }
}
