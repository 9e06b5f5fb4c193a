/*
 * Runs one car's special weapon each frame, for both the local player and bots. Update caches the
 * Car and its WeaponSetup, runs the cartridge reload in OnOvercharge, turns an auto-targeting
 * weapon base toward the aim target and, while IsShooting is set, calls UpdateShooting.
 * UpdateShooting checks ownership, visibility, charges, shot delay and cartridge rounds. Hitscan
 * guns then apply damage straight to the target by RPC and show their gun effects. Other weapons
 * go to LocalPlayerShooting or BotShooting, which launch a projectile or start a shield, turbo, X2
 * or oil effect, and then OnShoot is sent as well. Projectiles are pre-placed children that
 * CreateProjectile detaches and records in m_Projectiles, so OnSpecProjectileHit can later find
 * them by id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BotShootingSpecWeapon : CarBase
{
	/// <summary>
	/// Base distance ahead of the visual parent where projectiles appear;
	/// GetProjectileSpawnPosition adds a ping-based lead to it.
	/// </summary>
	public float ProjectileSpawnForwardOffset;
	
	/// <summary>
	/// Request flag read by Update; UpdateShooting clears it on every pass, and OnOvercharge clears
	/// it while a cartridge reloads.
	/// </summary>
	public bool IsShooting;
	/// <summary>
	/// Measured in Time.realtimeSinceStartup and compared against the weapon's shootDelay.
	/// </summary>
	private float m_LastShootTime;
	/// <summary>
	/// Raised before every non-gun shot and sent with the creation call, so a later hit message can
	/// name the same projectile.
	/// </summary>
	private int m_LastProjectileId;

	/// <summary>
	/// Projectiles created by this car; OnSpecProjectileHit prunes destroyed entries and looks them
	/// up by ProjectileId.
	/// </summary>
	private List<ProjectileMissile> m_Projectiles = new List<ProjectileMissile>();

	/// <summary>
	/// Shared by Update and both shooting methods; each overwrites it before use.
	/// </summary>
	private Quaternion launchRotation;
	private GameObject aimTarget;
	private Car car;
	private WeaponSetup weaponSetup;
	private int numShotEffect;
	private GameObject fireSpecButton;
	private UISlider fireProgressbar;
	private UIButton SpecButton;
	private float damage;
	private Elements element;
	/// <summary>
	/// Slow-down duration sent with SlowDownCar for Stinger_V hits; reset to 2.5 after each
	/// shooting pass.
	/// </summary>
	private float timerOffEffect = 2.5f;

	/// <summary>
	/// Maximum raycast distance used by the gun shot effects.
	/// </summary>
	private float Range = 1000f;
	/// <summary>
	/// Copied into CarVisuals.timerShield when a shield starts; only writable through ShieldTimer.
	/// </summary>
	private float shieldTime = 5f;

	public float ShieldTimer
	{
		set{shieldTime = value;}
	}

	void Start()
	{
		// Only non-bot cars look up the HUD objects, so on bots these fields stay null and every
		// later use is guarded by an isBot check.
		if (!GetComponent<Car> ().isBot) 
		{
			fireSpecButton = GameObject.Find ("SpecButton");
			fireProgressbar = GameObject.Find ("SpecProgressbar").GetComponent<UISlider> ();
			SpecButton = fireSpecButton.GetComponent<UIButton> ();
		}
	}

	void Update()
	{
		// Car is cached lazily here, so anything using car must run after the first Update.
		if (car == null)
		{
			car = GetComponent<Car>();
		}

		if (car.objSpecWeapon != null || car.objSpecWeaponLauncher != null)
		{
			if (car.objSpecWeapon != null && car.objSpecWeapon.GetComponent<WeaponSetup> ())
			{
				weaponSetup = car.objSpecWeapon.GetComponent<WeaponSetup> ();
			}

			// Checked after the plain weapon, so when both objects carry a WeaponSetup the
			// launcher's one is used.
			if (car.objSpecWeaponLauncher != null && car.objSpecWeaponLauncher.GetComponent<WeaponSetup> ())
			{
				weaponSetup = car.objSpecWeaponLauncher.GetComponent<WeaponSetup> ();
			}

			// Runs before the shooting check, so a cartridge that is reloading clears IsShooting
			// in the same frame, before UpdateShooting can see it.
			OnOvercharge ();
		}

		if (IsShooting)
		{
			UpdateShooting(car.SpecWeapon);
			timerOffEffect = 2.5f;
		}

		if (car.objSpecWeapon != null || car.objSpecWeaponLauncher != null) 
		{
			// An auto-targeting base aims at the target's "Effects" child; with no target it
			// follows the car's visual heading, passing 0.001 instead of 0 to RotationBase.
			if ((weaponSetup != null) && weaponSetup.OnAutoTarget) 
			{
				aimTarget = car.autocannonAimTarget;

				if (aimTarget != null) 
				{
					launchRotation = Quaternion.LookRotation (aimTarget.transform.transform.Find ("Effects").transform.position - this.CarVisuals.VisualParent.transform.position);
					weaponSetup.RotationBase (launchRotation, 0f);
				} 
				else 
				{
					launchRotation = this.CarVisuals.VisualParent.rotation;
					weaponSetup.RotationBase (launchRotation, 0.001f);
				}
			}
		}
	}

	void UpdateShooting(TypeSpecWeapon _typeSpecWeapon)
	{
		// Only the owning client fires; other clients see the results through the RPCs sent below.
		if (!this.PhotonView.isMine)
		{
			return;
		}

		if (!this.Car.IsVisible)
		{
			return;
		}


		// Gating uses this car's own charges and weapon type, for players and bots alike.
		if (!IsShooting || car.SpecWeapon == TypeSpecWeapon.NONE || car.NumberChargesSpecWeapon <= 0)
		{
			// Clearing the request here means a shot that fails these checks is dropped, not
			// retried.
			IsShooting = false;
			return;
		}

		// Cleared before the delay and round checks as well, so a request blocked by them is also
		// discarded and must be set again.
		IsShooting = false;

		if (car.objSpecWeapon != null || car.objSpecWeaponLauncher != null)
		{
			// Starts from the cached WeaponSetup and is replaced by the launcher's delay when a
			// launcher exists. Example: delay 0.5, last shot at 10.0, now 10.3; 0.3 < 0.5, so the
			// method returns without firing.
			float shootDelay = 0;
			shootDelay = weaponSetup.shootDelay;

			if ((car.objSpecWeaponLauncher != null) && car.objSpecWeaponLauncher.GetComponent<WeaponSetup> ()) 
			{
				shootDelay = car.objSpecWeaponLauncher.GetComponent<WeaponSetup> ().shootDelay;
			}

			if (Time.realtimeSinceStartup - m_LastShootTime < shootDelay)
				return;
		}

		// A round is used when one is left. With none left, a -1 reload time means the weapon has
		// no cartridge limit and fires anyway; otherwise the shot waits for OnOvercharge to refill
		// the rounds.
		if (weaponSetup.m_numberRoundsCartridge > 0)
		{
			weaponSetup.m_numberRoundsCartridge--;
		}
		else if (weaponSetup.m_rechangeTimeCartridge != -1)
		{
			return;
		}

		// Recorded only after all gates pass, so blocked attempts don't restart the delay.
		m_LastShootTime = Time.realtimeSinceStartup;

		// These types are hitscan weapons handled in this block; every other type falls through to
		// the projectile or buff path.
		if ((car.SpecWeapon == TypeSpecWeapon.gun1) 
			|| (car.SpecWeapon == TypeSpecWeapon.gun2) 
			|| (car.SpecWeapon == TypeSpecWeapon.gun3)
			|| (car.SpecWeapon == TypeSpecWeapon.gun4)
			|| (car.SpecWeapon == TypeSpecWeapon.gun5)
			|| (car.SpecWeapon == TypeSpecWeapon.flame)
			|| (car.SpecWeapon == TypeSpecWeapon.laserbeam)
			|| (car.SpecWeapon == TypeSpecWeapon.AcidCloud)
			|| (car.SpecWeapon == TypeSpecWeapon.plasmaTorch)
			|| (car.SpecWeapon == TypeSpecWeapon.plasmaBall)
			|| (car.SpecWeapon == TypeSpecWeapon.pulsarWeapon)
			|| (car.SpecWeapon == TypeSpecWeapon.needle)
			|| (car.SpecWeapon == TypeSpecWeapon.spear)
			|| (car.SpecWeapon == TypeSpecWeapon.Quantum)
			|| (car.SpecWeapon == TypeSpecWeapon.Stinger_V)) 
		{
			GameObject tmpObjWeapon = GetComponent<Car> ().objSpecWeapon;

			// Weapon stats are matched by the object's name with "(Clone)" removed.
			CsGlobals.Weapon itemWeapon = CsGlobals.specWeaponList.Find (x => x.name == GetComponent<Car> ().objSpecWeapon.name.Replace ("(Clone)", string.Empty));

			// Damage is dealt only when the gun auto-targets and has a target; otherwise the shot
			// only plays effects.
			if (car.objSpecWeapon.GetComponent<WeaponSetup>().OnAutoTarget && (car.autocannonAimTarget != null)) 
			{
				damage = itemWeapon.damage;
				element = itemWeapon.element;

				// A zero flat damage means a continuous weapon, so one shot deals dps times
				// rechange; for example 20 × 0.5 = 10.
				if (itemWeapon.damage == 0)
				{
					damage = itemWeapon.dps*itemWeapon.rechange;
				}

				// Sent to every client on the target's own PhotonView, with the element as an int
				// and this car's view id.
				car.autocannonAimTarget.GetComponent<PhotonView>().RPC("OnGunHit", PhotonTargets.All, damage, (int)element, this.PhotonView.viewID, true);

				Vector3 impactPosition = GetComponent<Car> ().autocannonAimTarget.transform.position;

				if (car.SpecWeapon == TypeSpecWeapon.Stinger_V)
				{
					// Stinger_V hits also slow the target for timerOffEffect seconds.
					car.autocannonAimTarget.GetComponent<PhotonView>().RPC("SlowDownCar", PhotonTargets.All, timerOffEffect);
				}

				string hitEffectName = string.Empty;

				if (car.objSpecWeapon.GetComponent<WeaponSetup>().gunHitEffect != null) 
				{
					hitEffectName = car.objSpecWeapon.GetComponent<WeaponSetup> ().gunHitEffect.name;
				}
			}

			// Gun effects are shown on every client. The return keeps hitscan guns out of the
			// projectile path, so they never raise m_LastProjectileId.
			if (car.objSpecWeapon != null) 
			{
				if(PhotonNetwork.offlineMode) 
				{
					ChangeSpecWeaponState(true);
				}
				else
				{
					this.PhotonView.RPC("ChangeSpecWeaponState", PhotonTargets.All, true);
				}

				return;
			}
		}

		m_LastProjectileId++;

		// A car that is neither the local player nor a bot skips the type-specific call but still
		// sends OnShoot below.
		if (car == Car.LocalPlayer) 
		{
			LocalPlayerShooting(_typeSpecWeapon);
		}
		else if (car.isBot) 
		{
			BotShooting(_typeSpecWeapon);
		}

		if(PhotonNetwork.offlineMode) 
		{
			// Offline, OnShoot is called directly with null info, so it uses the local
			// PhotonNetwork.time; online, Photon supplies the message info.
			OnShoot((int)_typeSpecWeapon, GetProjectileSpawnPosition(), this.CarVisuals.VisualParent.rotation, m_LastProjectileId, null);
		}
		else
		{
			this.PhotonView.RPC("OnShoot", PhotonTargets.All, (int)_typeSpecWeapon, GetProjectileSpawnPosition(), this.CarVisuals.VisualParent.rotation, m_LastProjectileId);
		}
	}


	/// <summary>
	/// Updates the HUD icon from the local player's remaining charges, then dispatches on the local
	/// player's weapon type.
	/// </summary>
	public void LocalPlayerShooting(TypeSpecWeapon _typeSpecWeapon)
	{
		if (Car.LocalPlayer.NumberChargesSpecWeapon > 0)
		{
			GameObject.Find ("SpecWeaponIcon").GetComponent<UISprite> ().enabled = true;
			GameObject.Find ("SpecWeaponIcon").GetComponent<UISprite> ().spriteName = Car.LocalPlayer.SpecWeapon.ToString ();
			GameObject.Find ("SpecWeaponCountLabel").GetComponent<UILabel> ().text = string.Empty;
		} 
		else 
		{
			GameObject.Find ("SpecWeaponIcon").GetComponent<UISprite> ().enabled = false;
			GameObject.Find ("SpecWeaponCountLabel").GetComponent<UILabel> ().text = string.Empty;
		}

		if((Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.missile) 
			|| (Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.HomingMissile) 
			|| (Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.guidedMissile)
			|| (Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.Oil)
			|| (Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.EMP)	
			|| (Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.VoidBall)	
			|| (Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.TacticalMissile))
		{

			// True once the local player's charge count is zero or below; it is sent with the
			// creation RPC.
			bool IsLastProjectile = Car.LocalPlayer.NumberChargesSpecWeapon <= 0 ? true : false;

			double timestamp = PhotonNetwork.time;

			if (aimTarget != null) 
			{
				launchRotation = Quaternion.LookRotation (aimTarget.transform.transform.Find ("Effects").transform.position - this.CarVisuals.VisualParent.transform.position);
			} 
			else 
			{
				Debug.Log ("aimTarget.transform.position null     CarVisuals.VisualParent.transform.position " + this.CarVisuals.VisualParent.transform.position);
				launchRotation = this.CarVisuals.VisualParent.rotation;
			}

			// Offline, the projectile is created right away and no RPC is sent.
			if (PhotonNetwork.offlineMode) 
			{
				CreateProjectile(_typeSpecWeapon, GetProjectileSpawnPosition(), this.launchRotation, timestamp, m_LastProjectileId);
				return;
			}

			// The projectile is a child named after the weapon type, for example
			// "Chassis/SpecWeapons/missile(Clone)"; if it is missing, Find returns null and
			// .gameObject throws a NullReferenceException.
			string tmpSpecWeapon = "Chassis/SpecWeapons/" + _typeSpecWeapon.ToString() + "(Clone)";
			GameObject tmpProjectileMissile = base.transform.Find (tmpSpecWeapon).gameObject;
			PhotonView tmpPhotonViewProjectileMissile = tmpProjectileMissile.GetComponent<PhotonView> ();
			Quaternion launchRot;

			if (Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.guidedMissile) 
			{
				launchRot = launchRotation;
			} 
			else 
			{
				launchRot = launchRotation;
			}

			// Sent on the projectile's own PhotonView rather than the car's, together with the
			// shared timestamp and projectile id.
			tmpPhotonViewProjectileMissile.RPC("SendCreateProjectile", PhotonTargets.All, (int)_typeSpecWeapon, GetProjectileSpawnPosition(), launchRot, timestamp, m_LastProjectileId, IsLastProjectile);
		}
		else if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.Shield) 
		{
			if(PhotonNetwork.offlineMode) 
			{
				OnShield();
			}
			else
			{
				this.PhotonView.RPC("OnShield", PhotonTargets.All);
			}
		}
		else if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.Turbo) 
		{
			if(PhotonNetwork.offlineMode) 
			{
				OnTurbo();
			}
			else
			{
				this.PhotonView.RPC("OnTurbo", PhotonTargets.All);
			}
		}
		else if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.X2) 
		{
			if(PhotonNetwork.offlineMode) 
			{
				OnX2();
			}
			else
			{
				this.PhotonView.RPC("OnX2", PhotonTargets.All);
			}
		}
		else if(Car.LocalPlayer.SpecWeapon == TypeSpecWeapon.Oil) 
		{
			if(PhotonNetwork.offlineMode) 
			{
				OnOil();
			}
			else
			{
				this.PhotonView.RPC("OnOil", PhotonTargets.All);
			}
		}
	}

	/// <summary>
	/// Does the same dispatch as LocalPlayerShooting but reads this car's own weapon and charges,
	/// and makes no HUD changes.
	/// </summary>
	public void BotShooting(TypeSpecWeapon _typeSpecWeapon)
	{
		if((car.SpecWeapon == TypeSpecWeapon.missile) 
			|| (car.SpecWeapon == TypeSpecWeapon.HomingMissile) 
			|| (car.SpecWeapon == TypeSpecWeapon.guidedMissile)
			|| (car.SpecWeapon == TypeSpecWeapon.Oil)
			|| (car.SpecWeapon == TypeSpecWeapon.EMP)
			|| (car.SpecWeapon == TypeSpecWeapon.VoidBall)	
			|| (car.SpecWeapon == TypeSpecWeapon.TacticalMissile))
		{

			bool IsLastProjectile = car.NumberChargesSpecWeapon <= 0 ? true : false;

			double timestamp = PhotonNetwork.time;

			if (aimTarget != null) 
			{
				launchRotation = Quaternion.LookRotation (aimTarget.transform.transform.Find ("Effects").transform.position - this.CarVisuals.VisualParent.transform.position);
			} 
			else 
			{
				Debug.Log ("aimTarget.transform.position null     CarVisuals.VisualParent.transform.position " + this.CarVisuals.VisualParent.transform.position);
				launchRotation = this.CarVisuals.VisualParent.rotation;
			}

			if (PhotonNetwork.offlineMode) 
			{
				CreateProjectile(_typeSpecWeapon, GetProjectileSpawnPosition(), this.launchRotation, timestamp, m_LastProjectileId);
				return;
			}

			string tmpSpecWeapon = "Chassis/SpecWeapons/" + _typeSpecWeapon.ToString() + "(Clone)";
			GameObject tmpProjectileMissile = base.transform.Find (tmpSpecWeapon).gameObject;
			PhotonView tmpPhotonViewProjectileMissile = tmpProjectileMissile.GetComponent<PhotonView> ();
			Quaternion launchRot;

			if (car.SpecWeapon == TypeSpecWeapon.guidedMissile) 
			{
				launchRot = launchRotation;
			} 
			else 
			{
				launchRot = launchRotation;
			}

			tmpPhotonViewProjectileMissile.RPC("SendCreateProjectile", PhotonTargets.All, (int)_typeSpecWeapon, GetProjectileSpawnPosition(), launchRot, timestamp, m_LastProjectileId, IsLastProjectile);
		}
		else if(car.SpecWeapon == TypeSpecWeapon.Shield) 
		{
			if(PhotonNetwork.offlineMode) 
			{
				OnShield();
			}
			else
			{
				this.PhotonView.RPC("OnShield", PhotonTargets.All);
			}
		}
		else if(car.SpecWeapon == TypeSpecWeapon.Turbo)
		{
			if(PhotonNetwork.offlineMode) 
			{
				OnTurbo();
			}
			else
			{
				this.PhotonView.RPC("OnTurbo", PhotonTargets.All);
			}

		}
		else if(car.SpecWeapon == TypeSpecWeapon.X2) 
		{
			if(PhotonNetwork.offlineMode) 
			{
				OnX2();
			}
			else
			{
				this.PhotonView.RPC("OnX2", PhotonTargets.All);
			}

		}
		else if(car.SpecWeapon == TypeSpecWeapon.Oil) 
		{
			if(PhotonNetwork.offlineMode) 
			{
				OnOil();
			}
			else
			{
				this.PhotonView.RPC("OnOil", PhotonTargets.All);
			}

		}
	}

	[PunRPC]
	public void OnShield()
	{
		// Each client takes its own current network time; Shield sets the same visuals either way.
		double timestamp = PhotonNetwork.time;
		Shield (timestamp);
	}

	public void Shield(double timestamp)
	{
		// CarVisuals counts timerShield down from shieldTime.
		this.CarVisuals.OnShield = true;
		this.CarVisuals.timerShield = shieldTime;
		this.CarVisuals.Shield.SetActive (true);
	}

	[PunRPC]
	public void OnTurbo()
	{
		double timestamp = PhotonNetwork.time;
		Turbo (timestamp);
	}

	public void Turbo(double timestamp)
	{
		// The Car is given a turbo timer of 5.
		this.Car.onTurbo = true;
		this.Car.timerTurbo = 5;
	}

	[PunRPC]
	public void OnX2()
	{
		double timestamp = PhotonNetwork.time;
		X2 (timestamp);
	}

	public void X2(double timestamp)
	{
		// The Car is given an X2 timer of 5.
		this.Car.onX2 = true;
		this.Car.timerX2 = 5;
	}

	[PunRPC]
	public void OnOil()
	{
		Oil (PhotonNetwork.time);
	}

	public void Oil(double timestamp)
	{
		// Only clients that don't own the car run this; each casts down from the car and spawns a
		// networked oil patch.
		if (!this.PhotonView.isMine) 
		{
			Transform wheelTransforms = this.transform.Find ("Wheel Transforms");
			Transform rearLeftWheel = GetComponent<RCCCarControllerV2> ().RearLeftWheelTransform;
			Transform rearRightWheel = GetComponent<RCCCarControllerV2> ().RearRightWheelTransform;
			// Midpoint between the rear wheels, so the oil lands behind the car.
			Vector3 rearCenterPos = Vector3.Lerp (rearLeftWheel.position, rearRightWheel.position, 0.5f);

			// Casts straight down with no distance limit. Unity does not sort RaycastAll hits,
			// which is why two passes follow.
			RaycastHit[] m_rays = Physics.RaycastAll (rearCenterPos, -Vector3.up, float.PositiveInfinity);

			foreach (var hit in m_rays) 
			{
				// An "Untagged" surface is preferred over terrain; the patch is raised 0.01 so it
				// sits just above the hit point.
				if (hit.collider.tag == "Untagged") 
				{
					GameObject tmpOil = PhotonNetwork.Instantiate ("SpecWeapons/Oil_ground", hit.point + new Vector3 (0f, 0.01f, 0f), Quaternion.identity, 0);
					return;
				}
			}

			foreach (var hit in m_rays) 
			{
				if (hit.collider.tag == "terrain") 
				{
					GameObject tmpOil = PhotonNetwork.Instantiate ("SpecWeapons/Oil_ground", hit.point + new Vector3 (0f, 0.01f, 0f), Quaternion.identity, 0);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Photon fills info with the sender's timestamp; when it is null the local network time is
	/// used.
	/// </summary>
	[PunRPC]
	public void OnShoot(int _typeAddWeapon, Vector3 position, Quaternion rotation, int projectileId, PhotonMessageInfo info)
	{
		double timestamp = PhotonNetwork.time;

		if (info != null)
		{
			timestamp = info.timestamp;
		}
		
		CreateProjectile((TypeSpecWeapon)_typeAddWeapon, position, rotation, timestamp, projectileId);
	}
	
	/// <summary>
	/// Placed 0.3 up and ahead along the visual forward. Example: offset 2 and ping 80 ms give 2 +
	/// 100 × 80 × 0.001 = 10 units ahead.
	/// </summary>
	private Vector3 GetProjectileSpawnPosition()
	{
		return transform.position + new Vector3 (0f, 0.3f, 0f) + CarVisuals.VisualParent.forward * ( ProjectileSpawnForwardOffset + (100 * PhotonNetwork.GetPing ()) * 0.001f);
	}

	/// <summary>
	/// Turns a pre-placed child weapon into a live projectile: it adds physics, detaches and
	/// renames the object, sets its time, id and owner, reports the charge use, plays its sound,
	/// picks a target for guided missiles and records it.
	/// </summary>
	public void CreateProjectile(TypeSpecWeapon _typeAddWeapon, Vector3 position, Quaternion rotation, double createTime, int projectileId)
	{
		string tmpSpecWeapon = "Chassis/SpecWeapons/" + _typeAddWeapon.ToString() + "(Clone)";
		GameObject tmpProjectileMissile = base.transform.Find (tmpSpecWeapon).gameObject;
		tmpProjectileMissile.AddComponent<Rigidbody> ();

		if ((_typeAddWeapon == TypeSpecWeapon.missile) || (_typeAddWeapon == TypeSpecWeapon.HomingMissile)
			|| (_typeAddWeapon == TypeSpecWeapon.VoidBall) || (_typeAddWeapon == TypeSpecWeapon.TacticalMissile)) 
		{
			// These projectile types keep a fixed orientation under physics.
			tmpProjectileMissile.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation;
		}

		// Once detached and renamed with the "ZZZ_" prefix, the object no longer matches the
		// Chassis/SpecWeapons path, so later lookups won't return it.
		tmpProjectileMissile.transform.parent = null;
		tmpProjectileMissile.name = "ZZZ_" + tmpProjectileMissile.name;
		ProjectileMissile missile = tmpProjectileMissile.GetComponent<ProjectileMissile> ();

		missile.enabled = true;
		missile.SetCreationTime(createTime);
		missile.SetProjectileId(projectileId);

		missile.Owner = this.Car;
		if (Car.LocalPlayer != null) 
		{
			// A charge change of -1 is reported for the weapon held by the shooting car.
			this.Car.SendWeapon (this.Car.SpecWeapon, -1, PhotonNetwork.time);
		}
		else if (Car.botCar != null) 
		{
			this.Car.SendWeapon (this.Car.SpecWeapon, -1, PhotonNetwork.time);
		}

		AudioSource source = tmpProjectileMissile.GetComponent<AudioSource> ();
		// Stopping before Play restarts the launch sound from the beginning.
		source.Stop ();
		source.Play ();

		// Guided missiles lock onto the nearest car on another team. A distance of 0 means "none
		// found yet"; enemies at 30 and 12 give a target at 12.
		if (missile.typeSpecWeapon == TypeSpecWeapon.guidedMissile) 
		{
			GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Car");

			float distanseToClosestTarget = 0f;
			float tmpDistanse = 0f;

			foreach (GameObject nearEnemy in enemies) 
			{
				if ((nearEnemy != null) && (nearEnemy.GetComponent<Car> ().Team != missile.Owner.Team)) 
				{
					tmpDistanse = (nearEnemy.transform.position - missile.Owner.transform.position).magnitude;
					if ((distanseToClosestTarget <= 0) || (distanseToClosestTarget > tmpDistanse))
					{
						distanseToClosestTarget = tmpDistanse;
						missile.target = nearEnemy.transform;
					}
				}
			}
		}

		if ((missile.typeSpecWeapon == TypeSpecWeapon.guidedMissile) || (missile.typeSpecWeapon == TypeSpecWeapon.missile)) 
		{
			// Only guided and plain missiles turn on their trail.
			tmpProjectileMissile.GetComponent<TrailRenderer> ().enabled = true;
		}
		// Recorded so OnSpecProjectileHit can find it by id.
		m_Projectiles.Add (missile);
	}

	/// <summary>
	/// Offline, the hit is applied locally; online, it goes to the other clients only, not to this
	/// one.
	/// </summary>
	public void SendProjectileHit(int projectileId)
	{
		if (PhotonNetwork.offlineMode) 
		{
			OnSpecProjectileHit (projectileId);
		} 
		else 
		{
			PhotonView.RPC("OnSpecProjectileHit", PhotonTargets.Others, projectileId);
		}
	}
	
	[PunRPC]
	public void OnSpecProjectileHit(int projectileId)
	{
		Debug.Log ("OnSpecProjectileHit");

		// Destroyed projectiles compare equal to null in Unity and are pruned before the search.
		m_Projectiles.RemoveAll(item => item == null);

		ProjectileMissile missile = m_Projectiles.Find(item => item.ProjectileId == projectileId);

		// An unknown id, or a projectile already handled, is ignored.
		if(missile != null)
		{
			missile.OnProjectileHit(missile.transform.position.x, missile.transform.position.y, missile.transform.position.z);
			m_Projectiles.Remove(missile);
		}
	}

	/// <summary>
	/// Finds the effect prefab by name in the scene's EffectsPack list (the last match wins),
	/// spawns it at the given point with this car's rotation and destroys it after 6 seconds.
	/// </summary>
	[PunRPC]
	public void SendCreateHitFxSpecWeapon(string hitFXName, float posX, float posY, float posZ)
	{
		if (hitFXName != string.Empty)
		{
			var effectsPack = GameObject.Find("EffectsPack").GetComponent<EffectsPack>();
			var Effects = effectsPack.EffecttsFX;
			GameObject tmpGObj = null;

			if (Effects != null) 
			{
				foreach (GameObject eff in Effects) 
				{
					if (eff.name == hitFXName) 
					{
						tmpGObj = eff;
					}
				}

				GameObject effect2 = (GameObject)Instantiate (tmpGObj, new Vector3(posX, posY, posZ), transform.rotation);
				Destroy (effect2, 6);
			}
		}
	}
		
	[PunRPC]
	public void ChangeSpecWeaponState(bool state)
	{
		OnSpecWeaponGunEffects(state);
	}

	/// <summary>
	/// Switches the gun shot effects on or off and raycasts from each shot effect to place hit
	/// particles and launch trails.
	/// </summary>
	public void OnSpecWeaponGunEffects(bool state)
	{
		if (GetComponent<Car> ().objSpecWeapon == null)
			return;

		if (!GetComponent<Car> ().objSpecWeapon.GetComponent<WeaponSetup> ())
			return;

		WeaponSetup tmpweaponSetup = GetComponent<Car> ().objSpecWeapon.GetComponent<WeaponSetup> ();
		bool isOnAutoTarget = tmpweaponSetup.OnAutoTarget;

		if (GetComponent<Car> ().SpecWeapon != TypeSpecWeapon.NONE)
		{
			tmpweaponSetup.GunShotEffectSetStatus (state);

			// Iterates over a copy, so the loop is not affected if the effect list changes.
			GameObject[] arr = tmpweaponSetup.gunShotEffectsList.ToArray();

			foreach (GameObject p in arr)
			{
				if (p != null)
				{
					RaycastHit hit;
					Vector3 target;

					GameObject enemy = GetComponent<Car> ().autocannonAimTarget;

					if ((enemy != null) && isOnAutoTarget)
					{
						// Aims at the target's "Effects" child with ±0.2 jitter when
						// auto-targeting; otherwise it uses the effect's forward with ±0.01
						// spread.
						target = enemy.transform.transform.Find ("Effects").transform.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f)) - p.transform.position;
					}
					else
					{
						target = new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 0) + p.transform.forward;
					}

					if (Physics.Raycast (p.transform.position, target, out hit, Range))
					{
						if (hit.rigidbody || hit.collider)
						{
							Debug.Log ("Hit.rigidbody " + hit.transform.gameObject.name + "  " + hit.transform.gameObject.tag);

							// Hitting a car picks a different particle from spawnParticle than
							// hitting scenery.
							bool CarHit = hit.transform.gameObject.tag == "Car" ? true : false;

							GameObject hitFxInstance = tmpweaponSetup.spawnParticle(CarHit);

							if (hitFxInstance != null)
							{
								hitFxInstance.transform.position = hit.point;
								// Parented to the hit object so the impact follows it, and turned
								// to face along the surface normal.
								hitFxInstance.transform.parent = hit.transform;
								hitFxInstance.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
							}

							if (p.GetComponent<LaunchTrail> ()) 
							{
								// The trail's original parent is stored only the first time, so
								// later detaches don't overwrite it.
								if (p.GetComponent<LaunchTrail> ().parentShot == null) 
								{
									p.GetComponent<LaunchTrail> ().parentShot = p.transform.parent;
								}

								p.transform.parent = null;
								p.GetComponent<LaunchTrail> ().InitializeLaunch (hit.point);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the cartridge reload and keeps the HUD button and progress bar in step. Stats come from
	/// the weapon name, or for a launcher from the name with "Launcher(Clone)" removed.
	/// </summary>
	private void OnOvercharge()
	{
		CsGlobals.Weapon itemWeapon = null;
		if (car.objSpecWeapon != null) 
		{
			itemWeapon = CsGlobals.specWeaponList.Find (x => x.name == car.objSpecWeapon.name.Replace ("(Clone)", string.Empty));
		}
		if (car.objSpecWeaponLauncher != null) 
		{
			itemWeapon = CsGlobals.specWeaponList.Find (x => x.name == car.objSpecWeaponLauncher.name.Replace ("Launcher(Clone)", string.Empty));
		}

		// The button is turned on each frame here and turned off again below while reloading.
		if (!car.isBot && !SpecButton.isEnabled)
		{
			SpecButton.isEnabled = true;
		}

		// While reloading, the remaining time counts down each frame and the bar shows 1 −
		// remaining/total; with a total of 4 and 1 left it shows 0.75. At zero or below, the
		// rounds and timer refill and the button comes back.
		if (weaponSetup.m_rechangeTimeCartridge != -1 && weaponSetup.m_numberRoundsCartridge <= 0) 
		{
			IsShooting = false;
			weaponSetup.m_rechangeTimeCartridge -= Time.deltaTime;

			if (!car.isBot) 
			{
				SpecButton.isEnabled = false;
				fireSpecButton.GetComponent<CarSpecShootingButton> ().isFire = false;
				fireSpecButton.GetComponent<CarSpecShootingButton> ().isFireMouse = false;
				fireProgressbar.value = 1 - (weaponSetup.m_rechangeTimeCartridge / itemWeapon.rechangeTimeCartridge);
			}

			if (weaponSetup.m_rechangeTimeCartridge <= 0) 
			{
				weaponSetup.m_numberRoundsCartridge = itemWeapon.numberRoundsCartridge;
				weaponSetup.m_rechangeTimeCartridge = itemWeapon.rechangeTimeCartridge;
				if (!car.isBot) 
				{
					SpecButton.isEnabled = true;
				}
				return;
			}
		}
		else
		{
			if (!car.isBot)
			{
				// A weapon without cartridges (-1) shows a full bar; otherwise the bar shows the
				// rounds left against the full count.
				if (weaponSetup.m_rechangeTimeCartridge == -1)
				{
					fireProgressbar.value = 1;
				}
				else
				{
					fireProgressbar.value = weaponSetup.m_numberRoundsCartridge / itemWeapon.numberRoundsCartridge;
				}
			}
		}
	}
	
	/// <summary>
	/// After 0.06 seconds, turns off every LineRenderer under the given shot object.
	/// </summary>
	private IEnumerator OffLineEffect(GameObject gun_shot)
	{
		yield return new WaitForSeconds(0.06f);
		
		foreach(var line in gun_shot.GetComponentsInChildren<LineRenderer>())
		{
			line.enabled = false;
		}
	}
}
