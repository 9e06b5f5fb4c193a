/*
 * Shows the wiki panel for one element: its localized title, info text and image, all keyed by the
 * element's name. OnEnable starts from WikiWnd's prevStihiyaName, else the selected car's element,
 * else the grid's first child. The grid item names must equal the element names.
 */
using UnityEngine;

public class WikiStihiya : MonoBehaviour {
	public Texture[] stihiyaImage;
	UILocalize stihiyaInfo;
	UILocalize stihiyaName;
	
	public GameObject stihiyaGrid;
	public WikiWnd Wiki;
	
	
	void OnEnable()
    {
		stihiyaName = transform.Find("StihiyaName").gameObject.GetComponent<UILocalize>();
		stihiyaInfo = transform.Find("Description").gameObject.GetComponent<UILocalize>();
		
		if(Wiki.prevStihiyaName != string.Empty) {
			RefreshPanel(Wiki.prevStihiyaName);
		}
		else {
			if(CsGlobals.mySelectedCar.SelectedCar == null) {
				RefreshPanel(stihiyaGrid.transform.GetChild(0).gameObject.name);
			}
			else {
				// The element enum's ToString result must match a child name in stihiyaGrid.
				RefreshPanel(CsGlobals.mySelectedCar.SelectedCar.carElement.ToString());
			}
		}
    }

    public void RefreshPanel(string name)
    {
		if(Wiki.prevStihiyaName != name && Wiki.prevStihiyaName != string.Empty) {
			string checkMark = Wiki.prevStihiyaName + "/Checkmark";
			stihiyaGrid.transform.Find(checkMark).gameObject.SetActive(false);
		}
		
		Wiki.prevStihiyaName = name;
		
		string checkMarkCurr = name + "/Checkmark";
		stihiyaGrid.transform.Find(checkMarkCurr).gameObject.SetActive(true);
		
		stihiyaInfo.key = name+"_info";
		stihiyaInfo.OnLocalize();
		
		stihiyaName.key = name+"_title";
		stihiyaName.OnLocalize();
		
		// The image is matched by texture name; with no match, the previous image stays.
		for(int i = 0; i < stihiyaImage.Length; i++)
        {
			if(stihiyaImage[i].name == name)
			{
				transform.Find("Image").GetComponent<UITexture>().mainTexture = stihiyaImage[i];
			}
		}
    }
}
