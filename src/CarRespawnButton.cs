/*
 * Runs a self-destruct button for the locally owned car. A click only acts while the car has
 * health. If more than suicideDelay seconds have passed since its last damage, the first click
 * unlocks the button and a second click within lockDelay destroys the car. Otherwise a countdown
 * label shows the remaining wait.
 */
using UnityEngine;

public class CarRespawnButton : MonoBehaviour 
{
	public GameObject timerLabelObj;
	public GameObject chainObj;

	public float suicideDelay = 10f;

	private float visibilityTimer=0f;

	public float lockDelay = 5f;

	private float unlockTimer = 0f;

	private bool unlocked=false;

	private GameObject mineCar;

	void Start()
	{
		timerLabelObj = transform.FindChild("Timer").gameObject;
		timerLabelObj.SetActive(false);

		GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");

		foreach (GameObject car in cars)
		{
			if(car.GetComponent<PhotonView>().isMine)
			{
				mineCar = car;
				break;
			}
		}

	}


	void Update()
	{
		#region The search of mine car
		// The car may not exist yet at Start, so the search repeats every frame until a car whose
		// PhotonView is mine turns up.
		if(mineCar == null)
		{
			GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
			
			foreach (GameObject car in cars)
			{
				if(car.GetComponent<PhotonView>().isMine)
				{
					mineCar = car;
					break;
				}
			}
		}
		#endregion

		// Hiding the label here keeps the block below from reading mineCar while it is null.
		if(mineCar == null)
		{
			timerLabelObj.SetActive(false);
		}

		if(timerLabelObj.activeSelf)
		{

			// With suicideDelay 10 and the last hit 3 seconds ago, the label reads 7.0.
			timerLabelObj.GetComponent<UILabel>().text = string.Format("{0:0.0}",(suicideDelay-(Time.time - mineCar.GetComponent<Car>().lastDamageTime)));

			visibilityTimer += Time.deltaTime;

			// The label hides when the wait is over or after it has been shown for suicideDelay
			// seconds, whichever comes first.
			if(Time.time - mineCar.GetComponent<Car>().lastDamageTime > suicideDelay || visibilityTimer > suicideDelay)
			{
				timerLabelObj.SetActive(false);
			}
		}

		if(unlocked && Time.time - unlockTimer > lockDelay)
		{
			lockRespawn();
		}
	}

	public void OnClick()
	{


		if(mineCar != null && mineCar.GetComponent<Car>().Health > 0)
		{
			//suicide

			if(Time.time - mineCar.GetComponent<Car>().lastDamageTime > suicideDelay)
			{
				if(unlocked)
				{
					// The damage is twice the current health, so it is more than the car has left.
					mineCar.GetComponent<Car>().DealDamage(mineCar.GetComponent<Car>().Health * 2, Elements.None, null, ClassWeapons.cannon, string.Empty);
					lockRespawn();
				}
				else
				{
					unlock();
				}
			}

			else
			{
				timerLabelObj.SetActive(true);
				timerLabelObj.GetComponent<UILabel>().text = string.Format("{0:0.0}",(suicideDelay-(Time.time - mineCar.GetComponent<Car>().lastDamageTime)));
				visibilityTimer=0f;
			}
			
		}

	}

	private void lockRespawn()
	{

		unlocked = false;
		
		GetComponent<UIButton>().normalSprite = "RightTopPanel_Autodeath_button";
		GetComponent<UIButton>().pressedSprite = "RightTopPanel_Autodeath_button_active";
	}

	private void unlock()
	{
		unlocked = true;
		unlockTimer = Time.time;

		GetComponent<UIButton>().normalSprite = "RightTopPanel_Autodeath_button_active";
		GetComponent<UIButton>().pressedSprite = "RightTopPanel_Autodeath_button_active";
	}
} 
