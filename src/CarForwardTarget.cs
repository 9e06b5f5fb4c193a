/*
 * Shows a marker over the nearest enemy car ahead of the local human player's car and keeps that
 * car as the Car's forwardTarget. Update finds the owned non-bot car. Every searchDelay seconds
 * FindForwardTarget scans cars within aimAngle of the owner's forward and within
 * forwardTargetRange, then sends the result to other clients by RPC. Between searches, setAimToCar
 * keeps the marker over the stored car and makes it visible, while setDefaultPosition hides it and
 * clears forwardTarget.
 */
using UnityEngine;

public class CarForwardTarget : MonoBehaviour {
	
	public GameObject cam;
	public float searchDelay = 0.5f;
	public float forwardTargetRange = 500;
	public float aimAngle = 15f;

	
	float searchTimer;

	GameObject targetCar;

	public bool friendlyFire;
	GameObject carAimOwner;
	GameObject carAimOwnerEffects;
	Team enemyFlag;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if (carAimOwner == null) {
			foreach (GameObject carObj in GameObject.FindGameObjectsWithTag("Car")) {
				// Bots owned by this client are skipped, so only the player's own car can become
				// carAimOwner.
				if(carObj.GetComponent<PhotonView>().isMine
				   && !carObj.GetComponent<Car>().isBot)
				{		
					carAimOwner = carObj;
					carAimOwnerEffects = carObj.transform.Find("Effects").gameObject;
					initializeAim();
					break;
				}
			}
		}
		

		if(cam == null)
		{
			cam = GameObject.Find("Camera");
		}
		

		searchTimer += Time.deltaTime;
		if(searchTimer > searchDelay)
		{
			searchTimer = 0;
			FindForwardTarget();
		}
		if(targetCar != null)
		{
			setAimToCar();
		}
		else
		{
			setDefaultPosition();
		}
	}
	
	void FindForwardTarget()
	{
		if(!carAimOwner)
			return;
		
		// minDistance narrows to each accepted car's distance from the Effects child, so every
		// later car must be nearer than the last one kept.
		float minDistance = forwardTargetRange;
		Transform directionalFireTransform = carAimOwner.transform.Find("Effects/DirectionFire");
		Vector3 forwardDir = directionalFireTransform.TransformDirection (Vector3.forward);
		
		targetCar = null;
		
		foreach (GameObject carObj in GameObject.FindGameObjectsWithTag("Car")) {
			
			if(carObj != carAimOwner)
			{
				if( (friendlyFire ? carObj.GetComponent<Car>() != null : carObj.GetComponent<Car>().Team == enemyFlag)  
				   && Vector3.Angle(carAimOwner.transform.forward, carObj.transform.position - carAimOwner.transform.position) < aimAngle 
				   && Vector3.Distance(carAimOwner.transform.position, carObj.transform.position) <= minDistance) {
					
					RaycastHit result;
					
					Physics.Raycast(carAimOwnerEffects.transform.position,
					                		carObj.transform.Find("Effects").position - carAimOwnerEffects.transform.position, out result, forwardTargetRange);
					
					
					// A car is kept when the ray's first hit is any object tagged Car, not
					// necessarily carObj itself.
					if(result.collider != null && result.collider.gameObject.tag == "Car")
					{
						minDistance = Vector3.Distance(carAimOwnerEffects.transform.position, carObj.transform.position);
						targetCar = carObj;
					}
				}
			}
		}
		
		if(targetCar != null)
		{
			carAimOwner.GetComponent<Car>().forwardTarget = targetCar;
			// Other clients receive the target's viewID, or -1 to clear it.
			carAimOwner.GetComponent<PhotonView>().RPC("setForwardTarget", PhotonTargets.Others, new object[]{targetCar.GetComponent<PhotonView>().viewID});
		}
		else
		{
			carAimOwner.GetComponent<Car>().forwardTarget = null;
			carAimOwner.GetComponent<PhotonView>().RPC("setForwardTarget", PhotonTargets.Others, new object[]{-1});
		}
	}
	
	void setAimToCar()
	{		
		Vector3 carScreenPosition = Camera.main.WorldToScreenPoint(targetCar.transform.Find("Effects").position);
		carScreenPosition.z = 0;
		
		transform.position = cam.GetComponent<Camera>().ScreenToWorldPoint(carScreenPosition);
		// forwardTarget is written again every frame while a target is held, because
		// setDefaultPosition clears it on every frame with no target.
		carAimOwner.GetComponent<Car>().forwardTarget = targetCar;
		GetComponent<UITexture>().alpha = 1;
	} 
	
	void initializeAim()
	{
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
		// The hidden marker sits a quarter of the screen height above the parent's origin; a 1080
		// px screen gives y = 270.
		transform.localPosition = new Vector3(0,Screen.height / 4f, 0);

		if (carAimOwner != null) {
						carAimOwner.GetComponent<Car>().forwardTarget = null;
				}
		// Alpha 0 hides the marker until setAimToCar sets it back to 1.
		GetComponent<UITexture>().alpha = 0;
	}
}
