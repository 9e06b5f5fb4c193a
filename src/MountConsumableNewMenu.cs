/*
 * On click, mounts on mySelectedCar the consumable or ult-up name the store recorded earlier, with
 * consumableOrUlt choosing which one.
 */
using UnityEngine;

public class MountConsumableNewMenu : MonoBehaviour {

  public StoreWnd store;
  
  public bool consumableOrUlt = true;
  
  SocialManager SM {
    get { return SocialManager.Instance; }
  }
  
  void OnClick() {
    string lastMountedConsumName = string.Empty;
    if(consumableOrUlt)
      lastMountedConsumName = store.prevConsumableName;
    else
      lastMountedConsumName = store.prevUltUpName;
    CsGlobals.mySelectedCar.MountConsumable(lastMountedConsumName);
  }
}
