using UnityEngine;

/// <summary>
/// The battle area's settings, on the scene object "gl": its gravity and, for gravity that is not
/// normal, the root of the mesh that cars are pulled toward.
/// </summary>
public class InitArea : MonoBehaviour
{
	public TypeGravity typeGravity;
	public Transform gravityRootMesh;
}
