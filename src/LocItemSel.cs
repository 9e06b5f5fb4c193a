/*
 * Click handler for a grid item; LocWndActivate.FillGrid sets both of its hidden fields.
 */
using UnityEngine;

public class LocItemSel : MonoBehaviour
{
    [HideInInspector]
    public GameObject LocInfoPanel;
    [HideInInspector]
    public string LocName;

    void OnClick()
    {
        LocInfoPanel.transform.GetComponent<LocInfoActivate>().RefreshLocInfo(LocName);
    } 
}
