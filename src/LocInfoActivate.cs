/*
 * Fills the location info panel for a battle area found by name; an unknown name leaves the panel
 * and CsGlobals.nameCurLevel unchanged.
 */
using UnityEngine;

public class LocInfoActivate : MonoBehaviour
{
    public GameObject LocInfoPanel;

    public void RefreshLocInfo(string locName)
    {
        CsGlobals.BattleArea area = CsGlobals.battleAreaList.Find(p => p.name == locName);
        if (area != null)
        {
            // The chosen area becomes the global current level before the panel visuals are
            // updated.
            CsGlobals.nameCurLevel = locName;

            // Loads a sprite from Resources named after the location and falls back to the None
            // sprite if it is missing.
            Sprite locImg = (Sprite)Resources.Load("Textures/UI/Locations/" + locName, typeof(Sprite));
            if (locImg == null)
            {
                locImg = (Sprite)Resources.Load("Textures/UI/Locations/" + "None", typeof(Sprite));
            }

            LocInfoPanel.transform.Find("MaskImage/LocImage").GetComponent<UI2DSprite>().sprite2D = locImg;
            LocInfoPanel.transform.Find("LocTitle").GetComponent<UILocalize>().key = area.name + "_Up";
            // Called right after the key changes, so the title text updates now.
            LocInfoPanel.transform.Find("LocTitle").GetComponent<UILocalize>().OnLocalize();
            LocInfoPanel.transform.Find("LocInfo").GetComponent<UILabel>().text = area.note;
        }
    }
}
