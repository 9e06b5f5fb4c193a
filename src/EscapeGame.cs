using UnityEngine;

/// <summary>
/// On a menu window: the Escape key closes the message window that MessageEscActivate registered.
/// </summary>
public class EscapeGame : MonoBehaviour
{
	public GameObject messageWnd;

	void Update()
	{
		if (messageWnd != null && Input.GetKeyDown(KeyCode.Escape))
		{
			messageWnd.SetActive(false);
		}
	}
}
