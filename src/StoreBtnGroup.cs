using UnityEngine;

/// <summary>
/// A store tab button. On click, it switches StoreWnd to its Button type.
/// </summary>
public class StoreBtnGroup : MonoBehaviour
{
	public enum StoreButtonType
	{
		Cars,
		Weapons,
		Consumable,
		UltUp
	}

	public StoreButtonType Button;
	public GameObject StoreWnd;

	void OnClick()
	{
		StoreWnd.GetComponent<StoreWnd>().ButtonActivate(Button);
	}
}
