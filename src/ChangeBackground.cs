using UnityEngine;

/// <summary>
/// The menu's background picture, one per element.
/// </summary>
public class ChangeBackground : MonoBehaviour
{
	public UITexture background;

	public void UpdateBG(Elements element)
	{
		background.mainTexture = Resources.Load<Texture2D>("Textures/UI/Backgrounds/" + element);
	}
}
