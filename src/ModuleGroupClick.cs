/*
 * Forwards a click to the shop window, telling its ShopWndActivate which module category this
 * button stands for.
 */
using UnityEngine;
public class ModuleGroupClick : MonoBehaviour {

    public enum ModuleButtonType
    {
        Weapons,
        Consumable,
        UltUp,
        Premium
    };

    public ModuleButtonType Button;

    public GameObject StoreWnd;

    void OnClick() {
        StoreWnd.GetComponent<ShopWndActivate>().ButtonActivate(Button);
    }

}
