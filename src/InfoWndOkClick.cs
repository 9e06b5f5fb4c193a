/*
 * On click, closes the referenced window by deactivating it and then destroying it.
 */
using UnityEngine;

public class InfoWndOkClick : MonoBehaviour
{
    public GameObject Wnd;

    void OnClick()
    {
        Wnd.SetActive(false);
        Destroy(Wnd);
    }
}
