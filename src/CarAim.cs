/*
 * Moves a UI crosshair onto the nearest enemy car in front of the local player's car and shares
 * that choice over the network. Each frame, Update first looks for the locally owned car. That
 * car's Effects child gives the ray origin, and its camera config gives the crosshair's default
 * position. Every searchDelay seconds findClosestEnemy picks a target, writes it to the Car's
 * autocannonAimTarget and sends it to other clients by RPC. Between searches the crosshair follows
 * the stored target or returns to its default spot.
 */
using UnityEngine;
using System.Collections;

public class CarAim : MonoBehaviour {

	public GameObject cam;
	public float searchDelay = 0.5f;
	public float aimAngle = 45f;
	public float aimDistance = 100.0f;

	float searchTimer;
	ArrayList cars = new ArrayList();
	public bool friendlyFire;
	GameObject closestCarInAngle;
	GameObject carAimOwner;
	GameObject carAimOwnerEffects;
	Vector3 defaultPosition = Vector3.zero;

	Team enemyFlag;

	void Start () {
	
	}

	void Update () {

		// The owner search repeats each frame until a car whose PhotonView isMine appears.
		// initializeAim has to run after carAimOwner is set, because it reads that car's team.
		if (carAimOwner == null)
		{
			foreach (GameObject carObj in GameObject.FindGameObjectsWithTag("Car")) {
				if(carObj.GetComponent<PhotonView>().isMine)
				{
					carAimOwner = carObj;
					carAimOwnerEffects = carObj.transform.Find("Effects").gameObject;
					defaultPosition = carAimOwner.GetComponent<RCCCarCameraConfig>().defaultAimPosition;
					initializeAim();
					break;
				}
			}
		}

		searchTimer += Time.deltaTime;
		// With searchDelay 0.5, the search runs on the first frame past 0.5 s and the timer then
		// restarts at zero.
		if(searchTimer > searchDelay)
		{
			searchTimer = 0;
			findClosestEnemy();
		}

		if(cam == null)
		{
			cam = GameObject.Find("Camera");
		}

		if(closestCarInAngle != null)
		{
			setAimToCar();
		}
		else
		{
			setDefaultPosition();
		}
	}

	void findClosestEnemy()
	{
		cars.Clear();

		// minDistance starts at aimDistance and shrinks to each accepted car's distance, so every
		// later car must be nearer. With 100, a car at 60 is kept and a car at 80 checked after it
		// is skipped.
		float minDistance = aimDistance;
		closestCarInAngle = null;

		if(carAimOwner != null && carAimOwnerEffects != null)
		{
			foreach (GameObject carObj in GameObject.FindGameObjectsWithTag("Car")) {

				if(carObj != carAimOwner)
				{
					// With friendlyFire on, any object with a Car component qualifies; otherwise
					// its Team must equal enemyFlag. It must also lie within aimAngle degrees of
					// the owner's forward.
					if( (friendlyFire ? carObj.GetComponent<Car>() != null : carObj.GetComponent<Car>().Team == enemyFlag) 
				   && Vector3.Angle(carAimOwner.transform.forward, carObj.transform.position - carAimOwner.transform.position) < aimAngle 
				   	&& Vector3.Distance(carAimOwner.transform.position, carObj.transform.position) <= minDistance) {

						RaycastHit result;

						// A car counts only if the first collider hit is that car, so scenery or
						// another car in between rejects it.
						Physics.Raycast(carAimOwnerEffects.transform.position, 
						                		carObj.transform.Find("Effects").position - carAimOwnerEffects.transform.position, out result, aimDistance);

						if(result.collider != null && result.collider.gameObject == carObj)
						{
							minDistance = Vector3.Distance(carAimOwnerEffects.transform.position, carObj.transform.position);
							closestCarInAngle = carObj;
						}
					}
				}
			}

			if(closestCarInAngle != null)
			{
				carAimOwner.GetComponent<Car>().autocannonAimTarget = closestCarInAngle;
				// Other clients get the target's PhotonView viewID, or -1 when no target was
				// found.
				carAimOwner.GetComponent<PhotonView>().RPC("setAutocannonAimTarget", PhotonTargets.Others, new object[]{closestCarInAngle.GetComponent<PhotonView>().viewID});
			}
			else
			{
				carAimOwner.GetComponent<Car>().autocannonAimTarget = null;
				carAimOwner.GetComponent<PhotonView>().RPC("setAutocannonAimTarget", PhotonTargets.Others, new object[]{-1});
			}
		}
	}

	void setAimToCar()
	{
		// The target's Effects point is projected to screen with Camera.main, its depth is
		// dropped, and cam maps it back to world space to place the crosshair over the car.
		Vector3 carScreenPosition = Camera.main.WorldToScreenPoint(closestCarInAngle.transform.Find("Effects").position);
		carScreenPosition.z = 0;
		transform.position = cam.GetComponent<Camera>().ScreenToWorldPoint(carScreenPosition);
		GetComponent<UITexture>().color = Color.red;
	} 

	void initializeAim()
	{
		// In TDM the enemy is whichever of Red and Blue the owner is not, and in Deathmatch
		// enemyFlag is Team.None. Any other mode leaves enemyFlag unchanged.
		switch (CsGlobals.myCurrentGameMode) {

			case CsGlobals.GameMode.TDM:
				enemyFlag = carAimOwner.GetComponent<Car> ().Team == Team.Red ? Team.Blue : Team.Red;
				break;

			case CsGlobals.GameMode.Deathmatch:
				enemyFlag = Team.None;
				break;
		}

		setDefaultPosition();
	}

	void setDefaultPosition()
	{
		transform.localPosition = defaultPosition;
		GetComponent<UITexture>().color = Color.white;
	}
}
