/*
 * Drives the HUD health slider and the two-digit level display for the local player's own non-bot
 * car. Start sets the avatar sprite from the current car's name and finds the two level labels.
 * Update searches for the car until one is found, then copies its health fraction and level every
 * frame.
 */
using UnityEngine;

public class CarHealthBar : MonoBehaviour {
	
	public GameObject myCar;
	public float currentHealth;
	public float maxHealth;
	private UISlider slider;
	private UILabel Level1Sprite;
	private UILabel Level2Sprite;
	public bool flagFindCar;
	
	private GameObject carAvatar;
	private Car _car;
	               
	void  Start ()
	{
		flagFindCar = true;
		carAvatar = GameObject.Find("Header/Left/AvatarRank");
		carAvatar.GetComponent<UISprite>().spriteName = CsGlobals.myCurrentCar.CurrentCar.name + "_small_icon";
		slider = gameObject.GetComponent<UISlider>();
		Level1Sprite = GameObject.Find ("Level1Sprite").GetComponent<UILabel>();
		Level2Sprite = GameObject.Find ("Level2Sprite").GetComponent<UILabel>();
	}
	
	void  Update ()
	{
		if(flagFindCar)
		{
			// The loop has no break, so if several cars match, the last one found is used.
			foreach (GameObject carObj in GameObject.FindGameObjectsWithTag("Car")) {
				if(carObj.GetComponent<PhotonView>().isMine
				   && !carObj.GetComponent<Car>().isBot)
				{		
					myCar = carObj;
					_car = myCar.GetComponent<Car>();
					flagFindCar = false;
				}
			}
		}

		if (myCar != null) {
			// The level is split into tens and ones digits, so level 23 shows "2" and "3".
			Level1Sprite.text = (_car.LevelInBattle / 10).ToString ();
			Level2Sprite.text = (_car.LevelInBattle % 10).ToString ();
			slider.value = _car.Health / _car.MaxHealth;
		}
	}
}   
