/*
 * On click, mounts on mySelectedCar the item named by the grid item two levels above this button,
 * after checking it is bought. Type chooses the check, and ult-ups go through MountConsumable just
 * like consumables.
 */
using UnityEngine;

public class MountDropdownItems : MonoBehaviour {

  public MountedType type;
  void OnClick() {
    string mountedName = transform.parent.parent.gameObject.name;
    switch(type) {
      case MountedType.WEAPON:
        if(CsGlobals.mySelectedCar.isBoughtWeapon(mountedName)) {
          CsGlobals.mySelectedCar.MountWeapon(mountedName);
        }
        break;
      case MountedType.CONSUMABLE:
        if(CsGlobals.mySelectedCar.isBoughtConsumable(mountedName) > 0) {
          CsGlobals.mySelectedCar.MountConsumable(mountedName);
        }
        break;
      case MountedType.ULTUP:
        Debug.Log (CsGlobals.mySelectedCar.selected);
        Debug.Log (CsGlobals.mySelectedCar.isBoughtConsumable(mountedName));
        if(CsGlobals.mySelectedCar.isBoughtConsumable(mountedName) > 0) {
          CsGlobals.mySelectedCar.MountConsumable(mountedName);
        }
        break;
    }
  }
}
