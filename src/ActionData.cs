using System.Collections;
using UnityEngine;

/// <summary>
/// One server promotion: its code ("0" means none), message, image URL and reward factor.
/// </summary>
public class ActionData
{
	public string Code = "0";
	public string Message = string.Empty;
	public string Image = string.Empty;
	public float Koef = 1f;

	/// <summary>
	/// The promotion image once DownloadImage has finished; null before or on error.
	/// </summary>
	public Texture2D ImageTexture;

	public IEnumerator DownloadImage()
	{
		WWW www = new WWW(Image);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("ActionData image error: " + www.error);
			yield break;
		}

		ImageTexture = www.texture;
	}
}
