/*
 * When clicked, asks the WikiWnd component on the WikiWnd object to switch to the tab set in
 * Button.
 */
using UnityEngine;

public class WikiButtonGroup : MonoBehaviour
{
    public enum WikiButtonType
    {
        Weapons,
        Consumable,
        Stihiya,
        Cars
    }

    public WikiButtonType Button;
    public GameObject WikiWnd;

    private void OnClick()
    {
        WikiWnd.GetComponent<WikiWnd>().ButtonActivate(Button);
    }
}
