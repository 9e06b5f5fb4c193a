/*
 * Builds the location selection window. Start adds one grid item per battle area, turns on the
 * first one and shows its info. OnEnable saves the scroll view's clip region. Update then
 * repositions the grid and resets scrolling once, on the first frame that region differs from the
 * saved one.
 */
using UnityEngine;

public class LocWndActivate : MonoBehaviour
{
	public GameObject LocWindow;
    public GameObject LocGrid;
    public GameObject LocScrollView;
    public GameObject LocItemPrefab;

    public GameObject LocInfoPanel;

    private Vector3 LocGridPos;

    /// <summary>
    /// Clip region saved in OnEnable; widthFlag stays true until one change to it has been handled.
    /// </summary>
    private float widthSave;
    private float posX_Save;
    private float posY_Save;
    private bool widthFlag = true;

    public void SelLocation(string locName)
    {
        LocInfoPanel.transform.GetComponent<LocInfoActivate>().RefreshLocInfo(locName);
    }

    private void FillGrid()
    {
        GameObject obj;

        int n = 0;

        foreach (CsGlobals.BattleArea battleArea in CsGlobals.battleAreaList)
        {
            // Each item is linked to the shared info panel and its area name, and placed 830 units
            // apart along x before the grid repositions it. Example: the third area, n = 2, starts
            // at x = 1660.
            obj = NGUITools.AddChild(LocGrid, LocItemPrefab);

            obj.transform.GetComponent<LocItemSel>().LocInfoPanel = LocInfoPanel;

            obj.name = battleArea.name;

            obj.transform.GetComponent<LocItemSel>().LocName = battleArea.name;

            obj.transform.localPosition = new Vector3(830 * n, 0.0f, 0.0f);
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            obj.transform.Find("LocImage").GetComponent<UISprite>().spriteName = battleArea.name + "_Icon";
            obj.transform.Find("TitleImage/TitleText").GetComponent<UILocalize>().key = battleArea.name + "_Up";

            // Only the first item starts toggled on, matching the SelLocation of area 0 in Start.
            if (n == 0)
            {
                obj.GetComponent<UIToggle>().value = true;
            }

            n++;           
        }
      
        LocGrid.GetComponent<UIGrid>().repositionNow = true;
        // repositionNow is set and Reposition is also called, so the layout is applied right away.
        LocGrid.GetComponent<UIGrid>().Reposition();
    }    

	// Use this for initialization
	void Start ()
    {
        FillGrid();

        LocGrid.GetComponent<UIGrid>().Reposition();

        LocScrollView.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.TopLeft;
        LocScrollView.GetComponent<UIScrollView>().ResetPosition();

        // Start needs battleAreaList to hold at least one entry.
        SelLocation(CsGlobals.battleAreaList[0].name);
    }

    void OnEnable()
    {
        widthFlag = true;

        Vector4 region = LocScrollView.GetComponent<UIPanel>().baseClipRegion;
        posX_Save = region.x;
        posY_Save = region.y;
        widthSave = region.z;

        LocGrid.GetComponent<UIGrid>().Reposition();

        LocScrollView.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.TopLeft;
        LocScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

	// Update is called once per frame
	void Update ()
    {
        if (widthFlag)
        {
            Vector4 region = LocScrollView.GetComponent<UIPanel>().baseClipRegion;
            // A change in x, y or width triggers exactly one reposition; after that widthFlag
            // stays false until the next OnEnable.
            if ((region.z != widthSave) || (region.x != posX_Save) || (region.y != posY_Save))
            {
                widthSave = region.z;
                posX_Save = region.x;
                posY_Save = region.y;
                LocGrid.GetComponent<UIGrid>().Reposition();

                LocScrollView.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.TopLeft;
                LocScrollView.GetComponent<UIScrollView>().ResetPosition();

                widthFlag = false;
            }
        }
        
	}
}
