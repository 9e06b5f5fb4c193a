/*
 * DecalIcon draws a texture over a world point as an on-screen marker. RotateObj spins its object
 * about Axis at RotationSpeed degrees per second.
 */
using UnityEngine;

public class DecalIcon : MonoBehaviour {
	public Texture2D Icon;
	public Vector3 Offset;
	public Color Color = Color.white;

	void OnGUI()
	{
		var pos = transform.position + Offset;
		var cameraPlane = new Plane(Camera.main.transform.forward, Camera.main.transform.position);
		if (!cameraPlane.GetSide(pos)) return;

		var viewportPos = Camera.main.WorldToViewportPoint(pos);
		// GUI coordinates start at the top-left, so the viewport y is flipped.
		var screenPos = new Vector2(viewportPos.x * Screen.width, Screen.height * (1f - viewportPos.y));
		
		const float overflow = 12;
		// Clamping keeps the icon of an off-screen target pinned 12 pixels inside the screen edge.
		screenPos.x = Mathf.Clamp(screenPos.x, overflow, Screen.width - overflow);
		screenPos.y = Mathf.Clamp(screenPos.y, overflow, Screen.height - overflow);

		GUI.color = Color;
		GUI.DrawTexture(new Rect(screenPos.x - Icon.width * .5f, screenPos.y - Icon.height * .5f, Icon.width, Icon.height), Icon);
	}
}

public class RotateObj : MonoBehaviour {
	public float RotationSpeed;
	public Vector3 Axis;
	void Update () {
		transform.Rotate(Axis, RotationSpeed * Time.deltaTime);
	}
}
