using UnityEngine;

/// <summary>
/// The header's back button: closes the screen that opened it and shows the main window again.
/// </summary>
public class BackButton : MonoBehaviour
{
	public GameObject ActiveScreen;

	void OnClick()
	{
		ActiveScreen.SetActive(false);
		transform.root.Find("MainWnd").gameObject.SetActive(true);
	}
}
