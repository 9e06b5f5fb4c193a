/*
 * Turns a horizontal one-finger swipe into stepping through the wiki entries of whichever panel is
 * shown: cars, weapons, elements or consumables. Update tracks the touch from Began to Ended. On
 * release, a swipe wider than dragDistance that started above scrollPosition finds the current
 * entry by the name held in the shared WikiWnd, then asks that panel's RefreshPanel for the
 * neighbouring entry. Swiping right goes back one entry and swiping left goes forward one, both
 * wrapping around the ends of the list.
 */
using UnityEngine;

public class WikiSwipe : MonoBehaviour {

	private Vector3 fp;   //First touch position
	private Vector3 lp;   //Last touch position
	private float dragDistance;  //minimum distance for a swipe to be registered
	private float scrollPosition;  //minimum height of the first touch for a swipe to be registered

	public GameObject carWiki;
    public GameObject weaponWiki;
    public GameObject stihiyaWiki;
    public GameObject consumableWiki;

	public GameObject scroll;
	public GameObject carGrid;
    public GameObject weaponGrid;
    public GameObject stihiyaGrid;
    public GameObject consumableGrid;

	public WikiWnd wiki;

	void Start() {
		// Screen.width is an int, so this is integer maths: a 1085-pixel width gives 10850 / 100 =
		// 108 pixels.
		dragDistance = Screen.width * 10 / 100; // 10% width 
		// Touch y counts up from the bottom, so this marks the top of the lowest 35% of the
		// screen; swipes that start inside that strip are ignored.
		scrollPosition = Screen.height * 35 / 100; // 35% height
	}

	void Update() {
		// Any other finger count is ignored, and fp and lp keep their values until a new touch
		// begins.
		if (Input.touchCount == 1) { // user is touching the screen with a single touch
			Touch touch = Input.GetTouch(0); // get the touch
			if (touch.phase == TouchPhase.Began) { //check for the first touch
				// Began records both ends, so a tap with no movement has zero width and is never a
				// swipe.
				fp = touch.position;
				lp = touch.position;
			} else if (touch.phase == TouchPhase.Moved) { // update the last position based on where they moved
				lp = touch.position;
			} else if (touch.phase == TouchPhase.Ended) { //check if the finger is removed from the screen
				// Only an Ended touch is tested; Stationary and Canceled phases produce no swipe.
				lp = touch.position;  //last touch position
				//Check if drag distance is greater than 10% of the screen width				

				if ((Mathf.Abs(lp.x - fp.x) > dragDistance) && (fp.y > scrollPosition)) { //It's a drag
					// Panels are checked in this order, and only the first active one is stepped.
					if (carWiki.activeSelf == true) {
                        for (int i = 0; i < CsGlobals.carList.Count; i++) {
                            if (CsGlobals.carList[i].name == wiki.prevCarName) {
                                // A right swipe selects the previous car, wrapping from the first
                                // to the last; with five cars, index 0 goes to index 4.
                                if (lp.x > fp.x) {//If moved left to right 
                                    if (i == 0) {
                                        carWiki.GetComponent<WikiCar>().RefreshPanel(CsGlobals.carList[CsGlobals.carList.Count - 1].name);
                                    } else {
                                        carWiki.GetComponent<WikiCar>().RefreshPanel(CsGlobals.carList[i - 1].name);
                                    }
                                } else {
                                    // A left swipe selects the next car, wrapping from the last
                                    // back to index 0.
                                    if (i == CsGlobals.carList.Count - 1) {
                                        carWiki.GetComponent<WikiCar>().RefreshPanel(CsGlobals.carList[0].name);
                                    } else {
                                        carWiki.GetComponent<WikiCar>().RefreshPanel(CsGlobals.carList[i + 1].name);
                                    }
                                }
                                // Stops after one step; if the stored name matches no entry,
                                // nothing changes.
                                break;

                            }
                        }
					} else if (weaponWiki.activeSelf == true) {
                        // The weapon list is stepped the same way; WikiWeapon.RefreshPanel stores
                        // the new name in wiki.prevWeaponName, so the next swipe continues from
                        // it.
                        for (int i = 0; i < CsGlobals.specWeaponList.Count; i++) {
                            if (CsGlobals.specWeaponList[i].name == wiki.prevWeaponName) {
                                if (lp.x > fp.x) {
                                    if (i == 0) {
                                        weaponWiki.GetComponent<WikiWeapon>().RefreshPanel(CsGlobals.specWeaponList[CsGlobals.specWeaponList.Count - 1].name);
                                    } else {
                                        weaponWiki.GetComponent<WikiWeapon>().RefreshPanel(CsGlobals.specWeaponList[i - 1].name);
                                    }
                                } else {
                                    if (i == CsGlobals.specWeaponList.Count - 1) {
                                        weaponWiki.GetComponent<WikiWeapon>().RefreshPanel(CsGlobals.specWeaponList[0].name);
                                    } else {
                                        weaponWiki.GetComponent<WikiWeapon>().RefreshPanel(CsGlobals.specWeaponList[i + 1].name);
                                    }
                                }
                                break;
                            }
                        }
                    } else if (stihiyaWiki.activeSelf == true) {
                        // Elements are stepped in this fixed order of six and matched by their
                        // ToString names, so a left swipe wraps from Shadow to Fire.
                        Elements[] enums = { Elements.Fire, Elements.Ice, Elements.Nature, Elements.Psy, Elements.Tech, Elements.Shadow };
                        for (int i = 0; i < enums.Length; i++) {
                            if (enums[i] != Elements.None && enums[i] != Elements.Ether && enums[i].ToString() == wiki.prevStihiyaName) {
                                if (lp.x > fp.x) {
                                    if (i == 0) {
                                        stihiyaWiki.GetComponent<WikiStihiya>().RefreshPanel(enums[enums.Length - 1].ToString());
                                    } else {
                                        stihiyaWiki.GetComponent<WikiStihiya>().RefreshPanel(enums[i - 1].ToString());
                                    }
                                } else {
                                    if (i == enums.Length - 1) {
                                        stihiyaWiki.GetComponent<WikiStihiya>().RefreshPanel(enums[0].ToString());
                                    } else {
                                        stihiyaWiki.GetComponent<WikiStihiya>().RefreshPanel(enums[i + 1].ToString());
                                    }
                                }
                                break;
                            }
                        }
                    } else if (consumableWiki.activeSelf == true) {
                        for (int i = 0; i < CsGlobals.consumableConsumableList.Count; i++) {
                            // The current entry must be in the Consumable group; the neighbour is
                            // then picked by its index in this same list.
                            if (CsGlobals.consumableConsumableList[i].name == wiki.prevConsumableName && CsGlobals.consumableConsumableList[i].group == GroupConsumable.Consumable) {
                                if (lp.x > fp.x) {
                                    if (i == 0) {
                                        consumableWiki.GetComponent<WikiConsumable>().RefreshPanel(CsGlobals.consumableConsumableList[CsGlobals.consumableConsumableList.Count - 1].name);
                                    } else {
                                        consumableWiki.GetComponent<WikiConsumable>().RefreshPanel(CsGlobals.consumableConsumableList[i - 1].name);
                                    }
                                } else {
                                    if (i == CsGlobals.consumableConsumableList.Count - 1) {
                                        consumableWiki.GetComponent<WikiConsumable>().RefreshPanel(CsGlobals.consumableConsumableList[0].name);
                                    } else {
                                        consumableWiki.GetComponent<WikiConsumable>().RefreshPanel(CsGlobals.consumableConsumableList[i + 1].name);
                                    }
                                }
                                break;
                            }
                        }
					}
				}
			}
		}
	}
}
