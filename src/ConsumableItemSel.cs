using UnityEngine;

/// <summary>
/// A consumable of the shop's grids: a click selects it; its coin button buys one more.
/// </summary>
public class ConsumableItemSel : MonoBehaviour
{
	public GameObject ConsumableWnd;
	public string ConsumableName;
	public GameObject QuantityLabel;
	public GameObject MountedIco;
	public GameObject MountBtn;

	void OnClick()
	{
		ConsumableWnd.GetComponent<ShopWndActivate>().RefreshSelConsumable(ConsumableName);
	}

	public void Buy()
	{
		BuyButton.Buy(transform, ConsumableName);
	}
}
