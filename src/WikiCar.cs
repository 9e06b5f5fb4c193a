/*
 * Shows the wiki panel for one car: its localized name and description, the element popup text,
 * its image and element icon, and it plays the car's sound clip. OnEnable caches the widgets and
 * picks the car: WikiWnd's prevCarName, else the selected car, else the grid's first child.
 * RefreshPanel moves the grid checkmark and stores the choice in Wiki.prevCarName.
 */
using UnityEngine;

public class WikiCar : MonoBehaviour {
	public Texture[] carsImage;
	
	UILocalize carTitle;
	UILocalize description;
	
	UILocalize stihiyaInfo;
	UILocalize stihiyaName;
	GameObject stihiya;
	
	public GameObject CarsGrid;
	public WikiWnd Wiki;
	
	
	AudioSource audio;
	public AudioClip[] Clip;
	
	void OnEnable()
    {
		carTitle = transform.Find("CarName").gameObject.GetComponent<UILocalize>();
		
		stihiya = transform.root.transform.Find("Message/STIHIYAinfo").gameObject;
		stihiyaName = stihiya.transform.Find("InfoLabel").gameObject.GetComponent<UILocalize>();
		stihiyaInfo = stihiya.transform.Find("info").gameObject.GetComponent<UILocalize>();
		
		description = transform.Find("Description").gameObject.GetComponent<UILocalize>();
		
		audio = transform.GetComponent<AudioSource>();
		if(Wiki.prevCarName != string.Empty) {
			RefreshPanel(Wiki.prevCarName);
		}
		else {
			if(CsGlobals.mySelectedCar.SelectedCar == null) {
				RefreshPanel(CarsGrid.transform.GetChild(0).gameObject.name);
			}
			else {
				RefreshPanel(CsGlobals.mySelectedCar.SelectedCar.name);
			}
		}
    }

    /// <summary>
    /// The name must be both a carList entry and a CarsGrid child. For car X, the keys are
    /// "X_name_weapon_up" and "X_wiki_weapon_up".
    /// </summary>
    public void RefreshPanel(string name)
    {
		if(Wiki.prevCarName != name && Wiki.prevCarName != string.Empty) {
			string checkMark = Wiki.prevCarName + "/Checkmark";
			CarsGrid.transform.Find(checkMark).gameObject.SetActive(false);
		}
		
		Wiki.prevCarName = name;
		
		CsGlobals.Car item = CsGlobals.carList.Find(p => p.name == name);
		
		string checkMarkCurr = name + "/Checkmark";
		CarsGrid.transform.Find(checkMarkCurr).gameObject.SetActive(true);
		carTitle.key = (item.name+"_name_weapon_up");
		
		carTitle.OnLocalize();
		
		description.key = (item.name+"_wiki_weapon_up");
			description.OnLocalize();
		
		
		//Стихии
		stihiyaInfo.key = item.carElement + "_info";
		stihiyaInfo.OnLocalize();
		
		stihiyaName.key = item.carElement+"_title";
		stihiyaName.OnLocalize();
		//Стихии конец
		
		for(int i = 0; i < carsImage.Length; i++) {
			if(carsImage[i].name == item.name) {
				transform.Find("Image").GetComponent<UITexture>().mainTexture = carsImage[i];
			}
		}
		for(int i = 0; i < Clip.Length; i++) {
			if(Clip[i].name == item.name) {
				audio.clip = Clip[i];
				audio.Play();
			}
		}
		transform.Find("ElementIcon").GetComponent<UISprite>().spriteName = item.carElement.ToString();
    }
}
