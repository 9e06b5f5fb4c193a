/*
 * Fills the weapon detail panel for one weapon at a time. OnEnable looks up its labels, its icon
 * and the element info box under the root's Message object. It then shows the weapon last viewed
 * or, when none is recorded, the first item in WeaponGrid. RefreshPanel moves the grid checkmark
 * from the previous weapon to the new one, records the name in the shared WikiWnd, and loads the
 * weapon's title, element sprite, large image and localized texts.
 */
using UnityEngine;

public class WikiWeapon : MonoBehaviour
{
    GameObject weaponTitle;
    GameObject checkmark;
    GameObject element;
    GameObject stihiya;
    public WikiWnd Wiki;
    public GameObject WeaponGrid;

    UILocalize description;
    UILocalize stihiyaInfo;
    UILocalize stihiyaName;

    void OnEnable ()
    {
        weaponTitle = transform.Find("WeaponName").gameObject;
        element = transform.Find("ElementIcon").gameObject;
        stihiya = transform.root.transform.Find("Message/STIHIYAinfo").gameObject;
        stihiyaName = stihiya.transform.Find("InfoLabel").gameObject.GetComponent<UILocalize>();
        stihiyaInfo = stihiya.transform.Find("info").gameObject.GetComponent<UILocalize>();
        description = transform.Find("Description").gameObject.GetComponent<UILocalize>();
        CsGlobals.mySelectedCar = new CsGlobals.MySelectedCar(CsGlobals.myCurrentCar.CurrentCar.name);

        if (Wiki.prevWeaponName != string.Empty) {
            RefreshPanel(Wiki.prevWeaponName);
        } else {
            RefreshPanel(WeaponGrid.transform.GetChild(0).gameObject.name);
        }
    }

    public void RefreshPanel(string name) {
        // Grid items are named after their weapons, so the path name/Checkmark finds each item's
        // checkmark. An empty previous name leaves no checkmark to hide.
        if (Wiki.prevWeaponName != name && Wiki.prevWeaponName != string.Empty) {
            string prevName = Wiki.prevWeaponName + "/Checkmark";
            WeaponGrid.transform.Find(prevName).gameObject.SetActive(false);
        }

        Wiki.prevWeaponName = name;
        CsGlobals.Weapon spW = CsGlobals.specWeaponList.Find(p => p.name == name);
        string newName = name + "/Checkmark";
        WeaponGrid.transform.Find(newName).gameObject.SetActive(true);

        weaponTitle.GetComponent<UILabel>().text = spW.name;
        element.GetComponent<UISprite>().spriteName = spW.element.ToString();
        transform.Find("Image").GetComponent<UITexture>().mainTexture = Resources.Load("Textures/UI/wiki/big_icons/big_icon_" + name) as Texture;

        description.key = spW.name + "_note_weapon_up";
        // OnLocalize applies each new key to its label right away.
        description.OnLocalize();
        stihiyaInfo.key = spW.element + "_info";
        stihiyaInfo.OnLocalize();
        stihiyaName.key = spW.element + "_title";
        stihiyaName.OnLocalize();
    }
}
