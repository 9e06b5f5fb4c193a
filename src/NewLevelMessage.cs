/*
 * Fills the level-up message with the gold reward and the player's level, then calls GoldData. It
 * then shows a car, weapon or consumable image for each matching entry in SM.newItems.
 */
using UnityEngine;

public class NewLevelMessage : MonoBehaviour {
  public Texture[] carsImage;
  GameObject carImg;
  GameObject weaponImg;
  GameObject consumableImg;

  SocialManager SM {
    get { return SocialManager.Instance; }
  }

  void OnEnable() {
      transform.Find("GoldCount").GetComponent<UILabel>().text = SM.goldReward + " PELF";
      
      transform.Find("LvlCount").GetComponent<UILabel>().text = SM.SocialData[SM.UserId].PlayerLevel.ToString();
      SM.GoldData(string.Empty, string.Empty);
      
      carImg = transform.Find("CarImage").gameObject;
      weaponImg = transform.Find("WeaponImage").gameObject;
      consumableImg = transform.Find("ConsumableImage").gameObject;
      // All three images start hidden and are shown only on a match; with several new items of one
      // kind, the last match is shown. Weapons use the name plus "_icon", while consumables use
      // the bare name.
      carImg.SetActive(false);
      weaponImg.SetActive(false);
      consumableImg.SetActive(false);
      foreach(var item in SM.newItems) {
        foreach(var car in carsImage) {
          if(car.name == item) {
            carImg.SetActive(true);
            carImg.GetComponent<UITexture>().mainTexture = car;
          }
        }
        foreach(var weapon in CsGlobals.weaponList) {
          if(weapon.name == item) {
            weaponImg.SetActive(true);
            string str = item + "_icon";
            weaponImg.GetComponent<UISprite>().spriteName = str;
          }
        }
        foreach(var consumable in CsGlobals.consumableList) {
          if(consumable.name == item) {
            consumableImg.SetActive(true);
            consumableImg.GetComponent<UISprite>().spriteName = item;
          }
        }
      }
  }
}
