/*
 * Shows the wiki panel for one consumable: its name, sprite and localized note. OnEnable picks the
 * item from WikiWnd's prevConsumableName, else the current car's mounted consumable, else the
 * grid's first child. RefreshPanel moves the grid checkmark to the new item and stores its name
 * back on WikiWnd.
 */
using UnityEngine;

public class WikiConsumable : MonoBehaviour {
	GameObject consumableTitle;
	
	public GameObject ConsumableGrid;
	public WikiWnd Wiki;
	
	UILocalize description;
	
	void OnEnable()
    {
		consumableTitle = transform.Find("ConsumableName").gameObject;
		description = transform.Find("Description").GetComponent<UILocalize>();
		
		if(Wiki.prevConsumableName != string.Empty) {
			RefreshPanel(Wiki.prevConsumableName);
		}
		else {
			if(CsGlobals.myCurrentCar.MountedConsumableName == null || CsGlobals.myCurrentCar.MountedConsumableName == string.Empty) {
				RefreshPanel(ConsumableGrid.transform.GetChild(0).gameObject.name);
			}
			else {
				RefreshPanel(CsGlobals.myCurrentCar.MountedConsumableName);
			}
		}
	}
	
    /// <summary>
    /// The name must be both a consumableList entry and a ConsumableGrid child. The note key is the
    /// name plus "_note_weapon_up", the same pattern StoreUltUpWiki uses.
    /// </summary>
    public void RefreshPanel(string name)
    {
		if(Wiki.prevConsumableName != name && Wiki.prevConsumableName != string.Empty) {
			string checkMark = Wiki.prevConsumableName + "/Checkmark";
			ConsumableGrid.transform.Find(checkMark).gameObject.SetActive(false);
		}
		
		Wiki.prevConsumableName = name;
		
		CsGlobals.Consumable item = CsGlobals.consumableList.Find(p => p.name == name);
		
		string checkMarkCurr = name + "/Checkmark";
		ConsumableGrid.transform.Find(checkMarkCurr).gameObject.SetActive(true);
		
		consumableTitle.GetComponent<UILabel>().text = item.name;
		transform.Find("Image").GetComponent<UISprite>().spriteName = item.name;
		
		description.key = (name+"_note_weapon_up");
			description.OnLocalize();
	}
}
