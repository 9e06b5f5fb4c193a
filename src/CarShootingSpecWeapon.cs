/*
 * Fires a car's special weapon and runs the reload, aiming and effects around it. Each frame,
 * Update caches the Car, picks the WeaponSetup from the mounted weapon or launcher, advances the
 * cartridge reload through OnOvercharge, turns auto-targeting turrets and calls UpdateShooting
 * while IsShooting is set. UpdateShooting checks ownership, charges, shot delay and cartridge
 * rounds. Instant-hit weapons roll a hit, send damage to the target and broadcast
 * ChangeSpecWeaponState for the visual rays. Other types go to LocalPlayerShooting or BotShooting,
 * which spawn a projectile or trigger shield, turbo, X2 or oil, by RPC online or by direct call
 * offline. Spawned projectiles are kept in m_Projectiles by id so OnSpecProjectileHit can find and
 * detonate them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

public class CarShootingSpecWeapon : CarBase
{
	/// <summary>
	/// Base distance ahead of the car where projectiles appear; GetProjectileSpawnPosition adds a
	/// ping-based amount on top.
	/// </summary>
	public float ProjectileSpawnForwardOffset;
	
	/// <summary>
	/// Value of Time.realtimeSinceStartup at the last accepted shot, compared against the weapon's
	/// shootDelay.
	/// </summary>
	private float m_LastShootTime;
	/// <summary>
	/// Incremented for each projectile shot and sent along with its creation, so later hit messages
	/// can be matched to the right projectile.
	/// </summary>
	private int m_LastProjectileId;
	
	/// <summary>
	/// Request flag: once UpdateShooting passes its ownership and visibility checks it clears this,
	/// so one set yields at most one shot attempt.
	/// </summary>
	public bool IsShooting;
	Quaternion launchRotation;
	GameObject aimTarget;
	Car car;
	
	WeaponSetup weaponSetup;

	/// <summary>
	/// Projectiles this car has launched, searched by ProjectileId when a hit message arrives.
	/// </summary>
	private List<ProjectileMissile> m_Projectiles = new List<ProjectileMissile>();
	private int numShotEffect = 0;

	GameObject fireSpecButton;
	UISlider fireProgressbar;
	UIButton SpecButton;
	public float botAccuracy = 1f;
	float damage;
	Elements element;
	bool flagHitToTarget = false;
	/// <summary>
	/// Slow-down duration sent with SlowDownCar; Update resets it to 2.5 after every shooting pass.
	/// </summary>
	float timerOffEffect = 2.5f;
	/// <summary>
	/// Extra hit chance from a mounted Deadeye consumable, e.g. percent 15 gives 0.15 added to
	/// every hit roll.
	/// </summary>
	float chanceToHitOfDeadeye;
	float Range = 1000f;

	/// <summary>
	/// The progress slider moves only between these two values; min means empty or reloading from
	/// zero, max means full.
	/// </summary>
	float specWeaponSliderMinValue = 0.5f;
	float specWeaponSliderMaxValue = 0.95f;
	/// <summary>
	/// Shield duration copied into CarVisuals.timerShield on each activation; ShieldTimer can
	/// overwrite it.
	/// </summary>
	private float shieldTime = 5f; 

	public float ShieldTimer {
		set {
			this.shieldTime = value;
		}
	}
	
	/// <summary>
	/// Only human-controlled cars look up the fire button, optional progress bar and UIButton; bots
	/// never touch these UI fields.
	/// </summary>
	void Start(){
		if(!GetComponent<Car>().isBot){
			fireSpecButton = GameObject.Find("FireButton");
			if(GameObject.Find("FireProgressbar")){
				fireProgressbar = GameObject.Find("FireProgressbar").GetComponent<UISlider>();
			}
			SpecButton = fireSpecButton.GetComponent<UIButton>();
		}
	}

	void Update()
	{
		// The Car is cached on the first frame, and the Deadeye bonus is read only at that moment.
		if(car == null)
		{
			car = GetComponent<Car>();
			if(car.mountedConsumable.typeConsumable == TypeConsumable.Deadeye)
			{
				chanceToHitOfDeadeye = car.mountedConsumable.percent / 100f;
			}
		}

		// When both a weapon and a launcher are mounted, the launcher's WeaponSetup is assigned
		// second and wins.
		if(car.objSpecWeapon != null || car.objSpecWeaponLauncher != null)
		{
			if(car.objSpecWeapon != null && car.objSpecWeapon.GetComponent<WeaponSetup>())
			{
				weaponSetup = car.objSpecWeapon.GetComponent<WeaponSetup>();
			}
			if(car.objSpecWeaponLauncher != null && car.objSpecWeaponLauncher.GetComponent<WeaponSetup>())
			{
				weaponSetup = car.objSpecWeaponLauncher.GetComponent<WeaponSetup>();
			}
			// Reload bookkeeping runs every frame a weapon is mounted, whether or not the car is
			// shooting.
			OnOvercharge();
		}else{
			// With nothing mounted, a human player's slider drops to minimum and the fire button
			// is disabled.
			if(!GetComponent<Car>().isBot){
				fireProgressbar.value = specWeaponSliderMinValue;
				SpecButton.isEnabled = false;
			}
		}

		if(IsShooting)
		{
			UpdateShooting(car.SpecWeapon);
			timerOffEffect = 2.5f;
		} 
		
		if(car.objSpecWeapon != null || car.objSpecWeaponLauncher != null)
		{
			if(weaponSetup != null)
			{
				// Auto-targeting turrets aim at the target's child named "Effects"; with no target
				// they turn back to the car's facing, passing 0.001 instead of 0 as the second
				// argument.
				if(weaponSetup.OnAutoTarget)
				{
					aimTarget = car.autocannonAimTarget;
					if(aimTarget != null)
					{
						launchRotation = Quaternion.LookRotation(aimTarget.transform.transform.Find("Effects").transform.position - CarVisuals.VisualParent.transform.position);
						weaponSetup.RotationBase(launchRotation, 0);
					}else{
						launchRotation = CarVisuals.VisualParent.rotation;
						weaponSetup.RotationBase(launchRotation, 0.001f);
					}
				}
			}
		}
		
	}

	void UpdateShooting(TypeSpecWeapon _typeSpecWeapon)
	{
		// Only the owning client fires; other clients see the result through the RPCs sent below.
		if(!PhotonView.isMine)
			return;
		
		if(!Car.IsVisible)
			return;
		
		// Human cars check charges on Car.LocalPlayer. Bot cars first store this car in
		// Car.botCar, which BotShooting later reads.
		if(!GetComponent<Car>().isBot){
			if(!IsShooting || Car.LocalPlayer.SpecWeapon == 0 || Car.LocalPlayer.NumberChargesSpecWeapon <= 0)
			{
				IsShooting = false;
				
				return;
			}
		}else{
			if(!IsShooting || (Car.botCar = car).SpecWeapon == 0 || Car.botCar.NumberChargesSpecWeapon <= 0){
				IsShooting = false;
				return;
			}
		}
		IsShooting = false;
		
		// Shot delay comes from the launcher when it has a WeaponSetup. Example: delay 0.5, last
		// shot at 10.2, now 10.5, so 0.3 < 0.5 and the shot is skipped.
		if(car.objSpecWeapon != null)
		{
			float _shootDelay = 0f;
			_shootDelay = weaponSetup.shootDelay;
			if(car.objSpecWeaponLauncher != null && car.objSpecWeaponLauncher.GetComponent<WeaponSetup>())
			{
				_shootDelay = car.objSpecWeaponLauncher.GetComponent<WeaponSetup>().shootDelay;
			}
			if(Time.realtimeSinceStartup - m_LastShootTime < _shootDelay)
			{
				return;
			}
		}

		// A round is taken from the cartridge. With the cartridge empty, a reload time of -1 lets
		// the shot through without counting; any other value blocks it until OnOvercharge refills
		// the cartridge.
		if(weaponSetup.m_numberRoundsCartridge > 0)
		{
			weaponSetup.m_numberRoundsCartridge--;
		} else if(weaponSetup.m_rechangeTimeCartridge != -1)
		{
			return;
		}
		
		m_LastShootTime = Time.realtimeSinceStartup;
		
		// These types are instant-hit: damage is applied at once by RPC instead of through a
		// flying projectile.
		if(car.SpecWeapon == TypeSpecWeapon.autocannon || car.SpecWeapon == TypeSpecWeapon.laser || car.SpecWeapon == TypeSpecWeapon.EMP || 
		   car.SpecWeapon == TypeSpecWeapon.hideScanner || car.SpecWeapon == TypeSpecWeapon.radioBomb || car.SpecWeapon == TypeSpecWeapon.cannon || 
		   car.SpecWeapon == TypeSpecWeapon.Flamethrower || car.SpecWeapon == TypeSpecWeapon.machineGun || car.SpecWeapon == TypeSpecWeapon.iceCream ||
		   car.SpecWeapon == TypeSpecWeapon.cameraScanner || car.SpecWeapon == TypeSpecWeapon.railgun || car.SpecWeapon == TypeSpecWeapon.weak ||
		   car.SpecWeapon == TypeSpecWeapon.shotgun || car.SpecWeapon == TypeSpecWeapon.plasmaGun || car.SpecWeapon == TypeSpecWeapon.oilSprayer)
		{				
			GameObject cameraObj = GetComponent<Car>().objSpecWeapon;
			// Weapon stats are found by the mounted object's name with "(Clone)" removed.
			CsGlobals.Weapon wp = CsGlobals.specWeaponList.Find(x => x.name == GetComponent<Car>().objSpecWeapon.name.Replace("(Clone)", string.Empty));
			if(car.objSpecWeapon.GetComponent<WeaponSetup>().OnAutoTarget)
			{
				if(car.autocannonAimTarget != null){
					damage = wp.damage;
					element = wp.element;

					// Weapons with zero damage deal dps times rechange per shot, e.g. dps 20 and
					// rechange 1.5 give 30.
					if(wp.damage == 0)
						damage = wp.dps * wp.rechange;

					float _chanceToHit = wp.chanceToHit;
					if(GetComponent<Car>().isBot)
						_chanceToHit = wp.chanceToHit * botAccuracy;

					// Hit roll example: chanceToHit 0.6 on a bot with botAccuracy 0.5 gives 0.3,
					// plus level bonus 0.05 and Deadeye 0.1 gives 0.45, so a random value below
					// 0.45 hits.
					flagHitToTarget = UnityEngine.Random.Range(0f, 1f) < _chanceToHit + car.currentLevelCarKoef.chanceToHit + chanceToHitOfDeadeye;

					if(!flagHitToTarget)
						damage = 0f;

					
					// A miss still sends OnGunHit2, with damage set to 0.
					car.autocannonAimTarget.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, damage, (int)element, PhotonView.viewID, 1, car.objSpecWeapon.name);
					
					Vector3 effectHitPos = GetComponent<Car>().autocannonAimTarget.transform.position;
					
					if((car.SpecWeapon == TypeSpecWeapon.oilSprayer) && flagHitToTarget)
					{
						car.autocannonAimTarget.GetComponent<PhotonView>().RPC("SlowDownCar", PhotonTargets.All, timerOffEffect);
					}
					
					string _effectHitName = string.Empty;
					if(car.objSpecWeapon.GetComponent<WeaponSetup>().gunHitEffect != null)
					{
						_effectHitName = car.objSpecWeapon.GetComponent<WeaponSetup>().gunHitEffect.name;
					}
				}
			}
			
			// The effect state goes to all clients, including this one. The return keeps
			// instant-hit weapons from reaching the projectile id and charge decrement below.
			if(car.objSpecWeapon != null)
			{
				if(PhotonNetwork.offlineMode)
				{
					ChangeSpecWeaponState(true, flagHitToTarget);
				}else{
					PhotonView.RPC("ChangeSpecWeaponState", PhotonTargets.All, true, flagHitToTarget);
				}
				return;
			}
		}
		
		// Charges are reduced here only online; offline mode leaves NumberChargesSpecWeapon
		// unchanged on this path.
		m_LastProjectileId += 1;
		if(!PhotonNetwork.offlineMode)
			car.NumberChargesSpecWeapon--;
		if(!GetComponent<Car>().isBot){
			LocalPlayerShooting(_typeSpecWeapon);
		}else{
			BotShooting(_typeSpecWeapon);
		}
	}

	/// <summary>
	/// Refreshes the weapon icon from the charges left, which UpdateShooting has already
	/// decremented, then dispatches on the local player's weapon type.
	/// </summary>
	public void LocalPlayerShooting(TypeSpecWeapon _typeSpecWeapon)
	{
		if(Car.LocalPlayer.NumberChargesSpecWeapon > 0)
		{
			GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().enabled = true;
			GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().spriteName = Car.LocalPlayer.SpecWeapon.ToString(); 
			GameObject.Find("SpecWeaponCountLabel").GetComponent<UILabel>().text = string.Empty;
		}else{
			GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().enabled = false;
			GameObject.Find("SpecWeaponCountLabel").GetComponent<UILabel>().text = string.Empty;
		}

		
		if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.gun ||Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.HomingMissile || Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.pulse || 
		   Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.oilSpray || Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.pulseLeft || 
		   Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.pulseRight || Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.bomb)
		{
			// True when the shot just fired used the last charge; it is sent with the creation
			// RPC.
			bool _bLastShell = (Car.LocalPlayer.NumberChargesSpecWeapon <= 0 ? true : false);
			// The network time is used as the projectile's creation timestamp.
			double t = PhotonNetwork.time;
			
			if(aimTarget != null)
			{
				launchRotation = Quaternion.LookRotation(aimTarget.transform.transform.Find("Effects").transform.position - CarVisuals.VisualParent.transform.position);
			}else{
				Debug.Log("aimTarget.transform.position null     CarVisuals.VisualParent.transform.position " + CarVisuals.VisualParent.transform.position);
				launchRotation = CarVisuals.VisualParent.rotation;
			}			
			if(PhotonNetwork.offlineMode)
			{
				CreateProjectile(_typeSpecWeapon, GetProjectileSpawnPosition(), launchRotation, t, m_LastProjectileId);
			}else{
				// Online, the creation RPC goes through the PhotonView on the mounted weapon child
				// at this path, not through this component's own view.
				string objWpn = "Chassis/SpecWeapons/" + _typeSpecWeapon.ToString() + "(Clone)";
				GameObject wpn = transform.Find(objWpn).gameObject;
				PhotonView pv = wpn.GetComponent<PhotonView>();

				Quaternion launchRotation2;
				if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.missile)
				{
					launchRotation2 = launchRotation;
				}else{
					launchRotation2 = launchRotation;
				}
				
				pv.RPC("SendCreateProjectile", PhotonTargets.All, (int)_typeSpecWeapon, GetProjectileSpawnPosition(), launchRotation2, t, m_LastProjectileId, _bLastShell);
			}
			return;
		}

		// Non-projectile specials apply effects to this car on every client, or only locally when
		// offline.
		if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.supershield)
		{
			if(PhotonNetwork.offlineMode)
			{
				OnShield();
			}else{
				PhotonView.RPC("OnShield", PhotonTargets.All);
			}
			return;
		}
		
		if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.Turbo)
		{
			if(PhotonNetwork.offlineMode)
			{
				OnTurbo();
			}else{
				PhotonView.RPC("OnTurbo", PhotonTargets.All);
			}
			return;
		}
		
		if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.X2)
		{
			if(PhotonNetwork.offlineMode)
			{
				OnX2();
			}else{
				PhotonView.RPC("OnX2", PhotonTargets.All);
			}
			return;
		}

		if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.oilSpray)
		{
			if(PhotonNetwork.offlineMode)
			{
				OnOil();
			}else{
				PhotonView.RPC("OnOil", PhotonTargets.All);
			}
			return;
		}
	}

	/// <summary>
	/// Same dispatch as LocalPlayerShooting, but reads the weapon type and charges from Car.botCar,
	/// which UpdateShooting set to this car. It does not update the HUD icon.
	/// </summary>
	public void BotShooting(TypeSpecWeapon _typeSpecWeapon)
	{
		if(Car.botCar.SpecWeapon == TypeSpecWeapon.gun ||Car.botCar.SpecWeapon == TypeSpecWeapon.HomingMissile || Car.botCar.SpecWeapon == TypeSpecWeapon.pulse || 
		   Car.botCar.SpecWeapon == TypeSpecWeapon.oilSpray || Car.botCar.SpecWeapon == TypeSpecWeapon.pulseLeft || 
		   Car.botCar.SpecWeapon == TypeSpecWeapon.pulseRight || Car.botCar.SpecWeapon == TypeSpecWeapon.bomb){
			bool _bLastShell = (Car.botCar.NumberChargesSpecWeapon <= 0 ? true : false);
			double t = PhotonNetwork.time;		
			if(aimTarget != null)
			{
				launchRotation = Quaternion.LookRotation(aimTarget.transform.transform.Find("Effects").transform.position - CarVisuals.VisualParent.transform.position);
			}else{
				Debug.Log("aimTarget.transform.position null     CarVisuals.VisualParent.transform.position " + CarVisuals.VisualParent.transform.position);
				launchRotation = CarVisuals.VisualParent.rotation;
			}			
			if(PhotonNetwork.offlineMode)
			{
				CreateProjectile(_typeSpecWeapon, GetProjectileSpawnPosition(), launchRotation, t, m_LastProjectileId);
			}else{
				string objWpn = "Chassis/SpecWeapons/" + _typeSpecWeapon.ToString() + "(Clone)";
				GameObject wpn = transform.Find(objWpn).gameObject;
				PhotonView pv = wpn.GetComponent<PhotonView>();
				
				Quaternion launchRotation2;
				if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.missile)
				{
					launchRotation2 = launchRotation;
				}else{
					launchRotation2 = launchRotation;
				}				

				pv.RPC("SendCreateProjectile", PhotonTargets.All, (int)_typeSpecWeapon, GetProjectileSpawnPosition(), launchRotation2, t, m_LastProjectileId, _bLastShell);
			}
			return;
		}
		
		if(Car.botCar.SpecWeapon == TypeSpecWeapon.supershield)
		{
			if(PhotonNetwork.offlineMode)
			{
				OnShield();
			}else{
				PhotonView.RPC("OnShield", PhotonTargets.All);
			}
			return;
		}
		
		if(Car.botCar.SpecWeapon == TypeSpecWeapon.Turbo)
		{
			if(PhotonNetwork.offlineMode)
			{
				OnTurbo();
			}else{
				PhotonView.RPC("OnTurbo", PhotonTargets.All);
			}
			return;
		}
		
		if(Car.botCar.SpecWeapon == TypeSpecWeapon.X2)
		{
			if(PhotonNetwork.offlineMode)
			{
				OnX2();
			}else{
				PhotonView.RPC("OnX2", PhotonTargets.All);
			}
			return;
		}

		if(Car.botCar.SpecWeapon == TypeSpecWeapon.oilSpray)
		{
			if(PhotonNetwork.offlineMode)
			{
				OnOil();
			}else{
				PhotonView.RPC("OnOil", PhotonTargets.All);
			}
			return;
		}
	}

	/// <summary>
	/// RPC entry point; runs on every client and applies the shield locally.
	/// </summary>
	[PunRPC]
	public void OnShield()
	{
		double t = PhotonNetwork.time;
		
		Shield(t);
	}

	/// <summary>
	/// Turns on the shield visual and starts its countdown at shieldTime seconds.
	/// </summary>
	public void Shield(double timestamp)
	{
		CarVisuals.OnShield = true;
		CarVisuals.timerShield = this.shieldTime;
		CarVisuals.Shield.SetActive(true);
	}


	[PunRPC]
	public void OnTurbo()
	{
		double t = PhotonNetwork.time;
		
		Turbo(t);
	}

	/// <summary>
	/// Turbo always lasts a fixed 5 seconds, unlike the configurable shield.
	/// </summary>
	public void Turbo(double timestamp)
	{
		Car.onTurbo = true;
		Car.timerTurbo = 5f;
	}

	[PunRPC]
	public void OnX2()
	{
		double t = PhotonNetwork.time;
		
		X2(t);
	}
	
	/// <summary>
	/// X2 also uses a fixed 5-second timer.
	/// </summary>
	public void X2(double timestamp)
	{
		Car.onX2 = true;
		Car.timerX2 = 5f;
	}

	[PunRPC]
	public void OnOil()
	{
		double t = PhotonNetwork.time;
		
		Oil(t);
	}
	
	public void Oil(double timestamp)
	{
		// Runs only on clients that do not own the car. It casts a ray straight down from the
		// midpoint between the rear wheels.
		if(!PhotonView.isMine)
		{
			Transform WheelTransforms = transform.Find("Wheel Transforms");
			Transform RearL_Wheel = GetComponent<RCCCarControllerV2>().RearLeftWheelTransform;
			Transform RearR_Wheel = GetComponent<RCCCarControllerV2>().RearRightWheelTransform;


			Vector3 pos = Vector3.Lerp(RearL_Wheel.position, RearR_Wheel.position, 0.5f);
			RaycastHit[] hits = Physics.RaycastAll(pos, Vector3.down, Mathf.Infinity);
			    // Hits on Untagged colliders are preferred; terrain is used only when no Untagged
			    // hit exists. The oil spot is raised 0.01 so it sits just above the surface.
			    foreach(RaycastHit h in hits){
			        if(h.collider.tag == "Untagged"){
			        	GameObject _spot = PhotonNetwork.Instantiate("SpecWeapons/Oil_ground", h.point + new Vector3(0, 0.01f, 0), Quaternion.identity, 0);
			        	return;
			        }
			}
			foreach(RaycastHit h in hits){
				if(h.collider.tag == "terrain"){
					GameObject _spot = PhotonNetwork.Instantiate("SpecWeapons/Oil_ground", h.point + new Vector3(0, 0.01f, 0), Quaternion.identity, 0);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Uses the sender's timestamp when message info is present, so creation time reflects when the
	/// shot was sent.
	/// </summary>
	[PunRPC]
	public void OnShoot(int _typeAddWeapon, Vector3 position, Quaternion rotation, int projectileId, PhotonMessageInfo info)
	{
		double t = PhotonNetwork.time;
		
		if(info != null)
		{
			t = info.timestamp;
		}

		CreateProjectile((TypeSpecWeapon)_typeAddWeapon, position, rotation, t, projectileId);
	}
	
	/// <summary>
	/// Example: offset 2 and ping 80 ms give 2 + 100 * 80 * 0.001 = 10 units ahead of the car, and
	/// 0.3 units up.
	/// </summary>
	private Vector3 GetProjectileSpawnPosition()
	{
		float factorPing = ProjectileSpawnForwardOffset + 100 * PhotonNetwork.GetPing() * 0.001f;
		return transform.position + new Vector3(0f, 0.3f, 0f) + CarVisuals.VisualParent.forward * factorPing;
	}

	/// <summary>
	/// The mounted weapon child itself becomes the projectile: it gets a Rigidbody, is detached
	/// from the car and renamed with a ZZZ_ prefix. After that the path lookup no longer finds it.
	/// </summary>
	public void CreateProjectile(TypeSpecWeapon _typeAddWeapon, Vector3 position, Quaternion rotation, double createTime, int projectileId)
	{
		string objWpn = "Chassis/SpecWeapons/" + _typeAddWeapon.ToString() + "(Clone)";
		GameObject wpn = transform.Find(objWpn).gameObject;
		wpn.AddComponent<Rigidbody>();
		// Gun and pulse projectiles keep their launch orientation because their rotation is
		// frozen.
		if(_typeAddWeapon == TypeSpecWeapon.gun || _typeAddWeapon == TypeSpecWeapon.pulse || _typeAddWeapon == TypeSpecWeapon.pulseLeft || _typeAddWeapon == TypeSpecWeapon.pulseRight)
			wpn.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		
		wpn.transform.parent = null;
		wpn.name = "ZZZ_" + wpn.name;
		
		ProjectileMissile proj =  wpn.GetComponent<ProjectileMissile>();
		proj.enabled = true;
		proj.SetCreationTime(createTime);
		proj.SetProjectileId(projectileId);
		proj.Owner = Car;
		
		// Reports one charge used (-1) for this car's weapon type.
		Car.SendWeapon(Car.SpecWeapon, -1, PhotonNetwork.time);
		
		wpn.GetComponent<AudioSource>().Stop();
		wpn.GetComponent<AudioSource>().Play();
		
		if(proj.typeSpecWeapon == TypeSpecWeapon.missile)
		{
			// Missiles home on the nearest car of another team; dist 0 means no candidate yet.
			// Example: enemies at 40 and 25 units give the one at 25.
			GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
			float dist = 0f;
			float curDist = 0f;
			foreach(GameObject carObj in cars)
			{
				if(carObj != null)
				{
					if(carObj.GetComponent<Car>().Team != proj.Owner.Team)									
					{
						curDist = (carObj.transform.position - proj.Owner.transform.position).magnitude;
						if(dist <= 0)
						{
							dist = curDist;
							proj.target = carObj.transform;
						}else if(dist > curDist)
						{
							dist = curDist;
							proj.target = carObj.transform;
						}
					}
				}
			}
		}
		
		if(proj.typeSpecWeapon == TypeSpecWeapon.missile || proj.typeSpecWeapon == TypeSpecWeapon.gun)
		{
			wpn.GetComponent<TrailRenderer>().enabled = true;
		}
		// The projectile is registered so hit messages carrying its id can find it.
		m_Projectiles.Add(proj);
	}

	/// <summary>
	/// Offline, the hit is handled directly; online, it is sent only to the other clients.
	/// </summary>
	public void SendProjectileHit(int projectileId)
	{
		if(PhotonNetwork.offlineMode)
		{
			OnSpecProjectileHit(projectileId);
		}else{
			PhotonView.RPC("OnSpecProjectileHit", PhotonTargets.Others, projectileId);
		}
	}

	[PunRPC]
	public void OnSpecProjectileHit( int projectileId )
	{
		Debug.Log( "OnSpecProjectileHit" );
		// Destroyed projectiles compare equal to null in Unity and are pruned first. An unknown id
		// does nothing; a match detonates at its current position and is removed.
		m_Projectiles.RemoveAll(item => item == null);
		ProjectileMissile proj = m_Projectiles.Find(item => item.ProjectileId == projectileId);

		if(proj != null)
		{
			proj.OnProjectileHit(proj.transform.position.x, proj.transform.position.y, proj.transform.position.z);
			m_Projectiles.Remove(proj);
		}
	}

	[PunRPC]
	public void SendCreateHitFxSpecWeapon(string hitFXName, float posX, float posY, float posZ)
	{		
		// The effect prefab is matched by name in EffectsPack, and the last match wins. The
		// spawned effect is destroyed after 6 seconds; an empty name spawns nothing.
		if(hitFXName != string.Empty)
		{
			EffectsPack _EffectsPack = GameObject.Find("EffectsPack").GetComponent<EffectsPack>();
			GameObject[] _EffecttsFX = _EffectsPack.EffecttsFX;
			GameObject _effectGo = null;
			if(_EffecttsFX != null)
			{
				foreach (GameObject obj in _EffecttsFX)
				{
					if(obj.name == hitFXName)
					{
						_effectGo = obj;
					}
				}
				GameObject fx = (GameObject)Instantiate( _effectGo, new Vector3(posX, posY, posZ), transform.rotation );				
				Destroy( fx, 6f );
			}
		}
	}

	[PunRPC]
	public void ChangeSpecWeaponState(bool state, bool flagHitToTarget)
	{
		OnSpecWeaponGunEffects(state, flagHitToTarget);
	}

	/// <summary>
	/// Each gun-shot effect point casts a ray up to Range units. On a hit, it places an impact
	/// particle, parented to the hit object and aligned with its surface normal, and launches any
	/// LaunchTrail toward the hit point.
	/// </summary>
	public void OnSpecWeaponGunEffects(bool state, bool flagHitToTarget)
	{
		if(GetComponent<Car>().objSpecWeapon == null)
			return;
		
		if(!GetComponent<Car>().objSpecWeapon.GetComponent<WeaponSetup>())
			return;
		
		WeaponSetup weaponSetup = GetComponent<Car>().objSpecWeapon.GetComponent<WeaponSetup>();
		
		bool bAutoTarget = weaponSetup.OnAutoTarget;
		
		if(GetComponent<Car>().SpecWeapon == TypeSpecWeapon.NONE)
		{
		}else{
			weaponSetup.GunShotEffectSetStatus(state);

			GameObject[] gunShotEffectsArray = (weaponSetup.gunShotEffectsList).ToArray();
			foreach(GameObject gun_shot in gunShotEffectsArray)
			{
				if(gun_shot != null)
				{
					RaycastHit hit;

					GameObject aimTarget = GetComponent<Car>().autocannonAimTarget;
					Vector3 hitDirection;
					if(aimTarget != null && bAutoTarget)
					{
						// Hits aim within 0.2 units of the target's Effects point. Misses add 0.8
						// to 1.8 units with a random sign on each axis, so they land near the
						// target but off it.
						if(flagHitToTarget)
						{
							hitDirection = (aimTarget.transform.transform.Find("Effects").transform.position + new Vector3(UnityEngine.Random.Range(-0.2F,0.2F), UnityEngine.Random.Range(-0.2F,0.2F), UnityEngine.Random.Range(-0.2F,0.2F))) - gun_shot.transform.position;
						}else{
							float x = (UnityEngine.Random.Range(-1f, 1f) <= 0 ? -1 : 1);
							float y = (UnityEngine.Random.Range(-1f, 1f) <= 0 ? -1 : 1);
							float z = (UnityEngine.Random.Range(-1f, 1f) <= 0 ? -1 : 1);
							hitDirection = (aimTarget.transform.transform.Find("Effects").transform.position + new Vector3(UnityEngine.Random.Range(0.8f, 1.8f) * x, UnityEngine.Random.Range(0.8f, 1.8f) * y, UnityEngine.Random.Range(0.8F, 1.8F) * z)) - gun_shot.transform.position;
						}
					}else{
						// Without an auto-target, the ray follows the muzzle's forward direction
						// with jitter of at most 0.01.
						hitDirection = new Vector3(UnityEngine.Random.Range(-0.01F,0.01F), UnityEngine.Random.Range(-0.01f,0.01F), 0) + gun_shot.transform.forward;
					}
					
					if(Physics.Raycast(gun_shot.transform.position, hitDirection, out hit, Range))
					{
						if(hit.rigidbody || hit.collider)
						{
							bool carHit = (hit.transform.gameObject.tag == "Car");
							GameObject hitObj = weaponSetup.spawnParticle(carHit);
							
							if(hitObj != null)
							{
								hitObj.transform.position = hit.point;
								hitObj.transform.parent = hit.transform;
								hitObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
							}
							
							if(gun_shot.GetComponent<LaunchTrail>())
							{
								// The trail's original parent is stored only once, before the
								// first detach, so it can be restored later.
								if(gun_shot.GetComponent<LaunchTrail>().parentShot == null)
								{
									gun_shot.GetComponent<LaunchTrail>().parentShot = gun_shot.transform.parent;
								}
								gun_shot.transform.parent = null;
								gun_shot.GetComponent<LaunchTrail>().InitializeLaunch(hit.point);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Weapon stats come from the weapon name, or the launcher name with "Launcher(Clone)" removed;
	/// the launcher lookup runs second and wins.
	/// </summary>
	void OnOvercharge()
	{
		CsGlobals.Weapon wpn = null;

		if(car.objSpecWeapon != null)
		{
			wpn = CsGlobals.specWeaponList.Find(x => x.name == car.objSpecWeapon.name.Replace("(Clone)", string.Empty));
		}
		if(car.objSpecWeaponLauncher != null)
		{
			wpn = CsGlobals.specWeaponList.Find(x => x.name == car.objSpecWeaponLauncher.name.Replace("Launcher(Clone)", string.Empty));
		}

		if(!car.isBot && !SpecButton.isEnabled)
		{
			SpecButton.isEnabled = true;
		}
		// Reloading happens when the cartridge is empty and the reload time is not -1. Shooting is
		// blocked while the timer counts down by frame time.
		if(weaponSetup.m_rechangeTimeCartridge != -1 && weaponSetup.m_numberRoundsCartridge <= 0)
		{
			IsShooting = false;
			weaponSetup.m_rechangeTimeCartridge -= Time.deltaTime;
			if(!GetComponent<Car>().isBot)
			{
				SpecButton.isEnabled = false;
				fireSpecButton.GetComponent<CarSpecShootingButton>().isFire = false;
				fireSpecButton.GetComponent<CarSpecShootingButton>().isFireMouse = false;
				// Example: reload time 6 with 3 seconds left gives 0.95 - 0.5 * 0.45 = 0.725, so
				// the bar fills toward max as the reload ends.
				fireProgressbar.value = specWeaponSliderMaxValue - weaponSetup.m_rechangeTimeCartridge / wpn.rechangeTimeCartridge * (specWeaponSliderMaxValue - specWeaponSliderMinValue);
			}
			if(weaponSetup.m_rechangeTimeCartridge <= 0)
			{
				// When the timer reaches zero, both the rounds and the timer are reset from the
				// weapon stats.
				weaponSetup.m_numberRoundsCartridge = wpn.numberRoundsCartridge;
				weaponSetup.m_rechangeTimeCartridge = wpn.rechangeTimeCartridge;
				if(!GetComponent<Car>().isBot)
				{
					SpecButton.isEnabled = true;
				}
				return;
			}
		}else{	
			if(!GetComponent<Car>().isBot)
			{
				// A reload time of -1 means no reload cycle, so the bar shows full; otherwise it
				// shows the share of rounds left.
				if(weaponSetup.m_rechangeTimeCartridge == -1)
				{
					fireProgressbar.value = specWeaponSliderMaxValue;
				}else{
					fireProgressbar.value = specWeaponSliderMinValue + weaponSetup.m_numberRoundsCartridge / wpn.numberRoundsCartridge * (specWeaponSliderMaxValue - specWeaponSliderMinValue);
				}
			}
			// Bots request a shot every frame they have a special-weapon target and are not
			// reloading.
			if(GetComponent<Car>().isBot && GetComponent<BotShoot>().targetCarSpec != null)
			{
				IsShooting = true;
			}
		}
	}
	/// <summary>
	/// After 0.06 seconds, disables every LineRenderer under the given shot effect to hide its ray.
	/// </summary>
	IEnumerator OffLineEffect(GameObject gun_shot)
	{
		yield return new WaitForSeconds(0.06f);
		
		LineRenderer[] lines = gun_shot.GetComponentsInChildren<LineRenderer>();
		foreach ( LineRenderer line in lines )
		{
			line.enabled = false;
		}		
	}
}
