/*
 * Runs one battle car in a Photon-networked Unity match: it keeps health, per-battle counters and
 * level, turns incoming hits into health loss through level, consumable, armor and element
 * modifiers, and turns dealt damage into experience and level-ups. Start loads table values,
 * prefabs, HUD text and camera settings. Update and FixedUpdate then tick the timed effects (oil,
 * freeze, stun, bubble, burn, aura, turbo, double damage), self-repair, turret aim, air
 * stabilisation and in-place spins. Actions that must reach every copy go through Send methods,
 * which call the handler directly in offline mode and otherwise have the owner broadcast an RPC to
 * all clients. Death is detected in OnHealthChanged, which on the owner credits kills, writes the
 * event log and schedules SendRespawn; health itself travels through OnPhotonSerializeView.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using ExitGames.Client.Photon;
using Random = UnityEngine.Random;

#endregion

public class Car : CarBase
{
	#region Properties and Fields

	/// <summary>
	/// Keys under which the counters below are stored as PhotonView custom properties; each
	/// property hands Helper its key together with its backing field.
	/// </summary>
	public const string KillCountProperty = "KillCount";
	public const string LevelInBattleProperty = "LevelInBattle";
	private const string FlagGrabCountProperty = "FlagGrabCount";
	private const string FlagCaptureCountProperty = "FlagCaptureCount";
	public const string DeadCountProperty = "DeadCount";
	public const string SuicideCountProperty = "SuicideCount";
	public const string DamageFromOthers = "DamageRecived";
	public const string TeamProperty = "TeamProperty";

	public float fireworksAngle = 51.15f;
	public float fireworkskoeff = 0.3f;

	public float gunRotationSpeed = 3.0f;
	/// <summary>
	/// Together with isBot, decides in Start whether this instance claims the static LocalPlayer
	/// slot (owned human car) or the botCar slot, and whether its counters are zeroed.
	/// </summary>
	public bool IsLocalPlayer = true;
	public bool isBot = false;
	public int forceCoef;
	/// <summary>
	/// Set in Start by the owned human car; FindCars reads its Team to colour every health bar,
	/// X2State notifies its CarShooting, and Start reads the camera offsets under its name.
	/// </summary>
	public static Car LocalPlayer;
	/// <summary>
	/// Last bot with IsLocalPlayer set that ran Start.
	/// </summary>
	public static Car botCar;

	/// <summary>
	/// Multiplier on starting health in Start, and on armor and every element resistance in
	/// DealDamage; 1 leaves the table values unchanged.
	/// </summary>
	public float botHeroicKoef = 1;

	public GameObject[] BaseWeaponArr;
	public int indBaseWeapon;
	public GameObject[] RamWeaponArr;
	public int indRamWeapon;

	public GameObject objBaseWeapon;
	public GameObject objRamWeapon;
	public HUDText mText;
	public GameObject hudText;

	private HUDText mTextPlayerName;
	public GameObject hudTextPlayerName;

	private HUDText logoutText;
	private HUDText logoutDamageText;

	public GameObject CrosshairPrefab;

	public GameObject ExplosionPrefab;
	public float lastDamageTime = 0;

	public bool isUltShoot = true;
	public float speedRotate = 50.0f;
	public float liftUp = 5.0f;
	/// <summary>
	/// Seconds between death and the SendRespawn call, also used as the length of the disarm
	/// applied at death.
	/// </summary>
	private float delayBeforeRespawn = 3;

	/// <summary>
	/// Set through setAutocannonAimTarget; while it is non-null Update turns both eyes toward it,
	/// and GunRotation needs it non-null.
	/// </summary>
	public GameObject autocannonAimTarget;  // aim target
	public GameObject forwardTarget;  // lerp forward here
	public bool isDead = false;  //dead marker

	public GameObject eye1; // guns turret
	public GameObject eye2; // guns turret
	public Quaternion eye1Forward; // store to enpose eyes to base value
	public Quaternion eye2Forward; // store to enpose eyes to base value

	//OILED anim
	public float onOilTimer;
	/// <summary>
	/// Seconds the oil effect lasts; Update adds frame time to onOilTimer and calls
	/// oilFrictionRelease once it reaches this value.
	/// </summary>
	public float onOilT;
	/// <summary>
	/// Forward and sideways friction peaks read in Start from the first wheel collider;
	/// oilFrictionRelease writes this one pair back to every wheel.
	/// </summary>
	public float oldForwFrictionVal;
	public float oldSideFrictionVal;

	private bool onOil = false;

	// fire DOT
	private bool onArsonistUlt = false;

	// slow, freeze
	private bool frozenCar = false;

	//HEALTH
	public float Health
	{
		get { return m_Health; }
	}

	public float MaxHealth
	{
		get { return m_maxHealth; }
	}

	public bool IsVisible
	{
		get { return m_IsVisible; }
	}

	[HideInInspector]
	public bool controllOn = true;

	/// <summary>
	/// Burn state written by OnArsonistUltDot on the owner and counted down in Update.
	/// </summary>
	private float arsonistDotDamage;
	private float arsonistDotTime;
	private float arsonistDotTimer;
	private int arsonistDamageDealerID;

	/// <summary>
	/// Recomputed on each DealDamage call from the car table and the current resistances.
	/// </summary>
	private float defence;
	private float elementResist;

	// exp colect
	public Dictionary<string, int> weaponKills = new Dictionary<string, int>();

	// premium player
	public bool premiumOn = true;
	/// <summary>
	/// Scales dealt damage into experience in AddExp; remote copies set it from the PremiumAccount
	/// consumable percent in OnPhotonInstantiate.
	/// </summary>
	public float premiumKoeff = 1.0f;

	public string NickName = string.Empty;

	#region camera motion while ramp+ speedcamera

	public bool ads;
	/// <summary>
	/// Controller speed values captured in Start; freeze, snake slowdown and their timeouts put the
	/// controller back to these.
	/// </summary>
	private float m_speedRate;
	private float m_speed;
	/// <summary>
	/// Freeze duration from SlowDownCar and the elapsed time Update compares against it.
	/// </summary>
	private float defrostTime;
	private float timer;

	[HideInInspector]
	public bool onTurbo;
	[HideInInspector]
	public float timerTurbo;

	[HideInInspector]
	public bool onX2;
	[HideInInspector]
	public float timerX2;

	// camera settings
	private RCCCarCamera cameraCar;
	/// <summary>
	/// Camera distance and height captured in Start for the owned human car; the ramp and turbo
	/// camera motions offset from these baselines.
	/// </summary>
	private float cameraDistance;
	private float cameraHeight;

	// wheel colliders
	private WheelCollider wheelColliderFL;
	private WheelCollider wheelColliderFR;
	private WheelCollider wheelColliderRL;
	private WheelCollider wheelColliderRR;

	private float cameraRampFullTime = 1;
	/// <summary>
	/// Last ground state seen by CameraRamp, used to spend one frame on each landing or take-off
	/// change before easing resumes.
	/// </summary>
	private bool allGrounded;

	private float addDistanceRamp = 2;

	private bool cameraRampMotion;
	private bool cameraRampConnect;
	private float cameraRampTimer;

	private float cameraTurboFullTime = 1;
	private bool cameraTurboMotion;
	private bool cameraTurboConnect;
	private float cameraTurboTimer;
	private float addDistanceTurbo = 3;
	private float addHeightTurbo = 1;

	#endregion

	#region Effects

	//STUN
	private bool stunOn = false;

	#endregion

	#region BABLE

	public bool onBable = false;

	/// <summary>
	/// Remaining stun seconds; StunState subtracts frame time and returns control once it drops
	/// below zero.
	/// </summary>
	private float timeStun;

	#endregion

	#region CATCH

	private bool onCatch = false;

	#endregion

	#region ULTIMATES

	private bool onAura = false;
	private float timeAura;

	/// <summary>
	/// Values saved by ClawUltEffect before it triples them, written back when the bubble ends.
	/// </summary>
	private float ultDamage;
	private float shootDamage;
	private float specDamage;

	/// <summary>
	/// Downward raycast result from the bubble lift, kept between frames so the height check still
	/// has a point after the car turns kinematic and stops casting.
	/// </summary>
	private RaycastHit hit;

	[HideInInspector]
	public bool onDrakoUlt = false;

	#endregion

	private TypeGravity typeGravity;
	private Transform directionGravity;
	public CsGlobals.LevelCarKoef currentLevelCarKoef;

	// kill count
	private int m_killCount;

	/// <summary>
	/// Per-battle counters stored as custom properties of the PhotonView so other clients can read
	/// them; the backing field is handed to Helper by ref on set and by value on get.
	/// </summary>
	public int KillCount
	{
		get
		{
			return Helper.GetCustomProperty(PhotonView, KillCountProperty, m_killCount);
		}
		set
		{
			Helper.SetCustomProperty(PhotonView, KillCountProperty, ref m_killCount, value);
		}
	}

	// level in battle
	public int m_LevelInBattle;

	public int LevelInBattle
	{
		get
		{
			return Helper.GetCustomProperty(PhotonView, LevelInBattleProperty, m_LevelInBattle);
		}
		set
		{
			Helper.SetCustomProperty(PhotonView, LevelInBattleProperty, ref m_LevelInBattle, value);
		}
	}

	/// <summary>
	/// Experience that AddExp must exceed before it re-walks the level table; it starts at 0, so
	/// the first positive gain triggers a pass, and it stays 0 once experience passes every table
	/// entry.
	/// </summary>
	public int expNextLevel;
	// flag grab count
	private int m_flagGrabCount;

	public int FlagGrabCount
	{
		get
		{
			return Helper.GetCustomProperty(PhotonView, FlagGrabCountProperty, m_flagGrabCount);
		}
		set
		{
			Helper.SetCustomProperty(PhotonView, FlagGrabCountProperty, ref m_flagGrabCount, value);
		}
	}
	// flag capture count
	private int m_flagCaptureCount;

	public int FlagCaptureCount
	{
		get
		{
			return Helper.GetCustomProperty(PhotonView, FlagCaptureCountProperty, m_flagCaptureCount);
		}
		set
		{
			Helper.SetCustomProperty(PhotonView, FlagCaptureCountProperty, ref m_flagCaptureCount, value);
		}
	}
	// dead count
	private int m_deadCount;

	public int DeadCount
	{
		get
		{
			return Helper.GetCustomProperty(PhotonView, DeadCountProperty, m_deadCount);
		}
		set
		{
			Helper.SetCustomProperty(PhotonView, DeadCountProperty, ref m_deadCount, value);
		}
	}
	// suicide count
	private int m_suicideCount;

	public int SuicideCount
	{
		get
		{
			return Helper.GetCustomProperty(PhotonView, SuicideCountProperty, m_suicideCount);
		}
		set
		{
			Helper.SetCustomProperty(PhotonView, SuicideCountProperty, ref m_suicideCount, value);
		}
	}

	private float m_damageRecived;

	public float DamageRecived
	{
		get { return Helper.GetCustomProperty(PhotonView, DamageFromOthers, m_damageRecived); }
		set { Helper.SetCustomProperty(PhotonView, DamageFromOthers, ref m_damageRecived, value); }
	}

	// Bot stats
	public int BotDeadCount;
	/// <summary>
	/// Bots keep these plain fields instead of the custom-property counters above; Start zeroes
	/// them and the death, kill and level code picks bot or human fields by isBot.
	/// </summary>
	public int BotKillCount;
	public float BotDamageRecived;
	public int BotSuicideCount;
	public int BotLevelInBattle;
	public int BotFlagCaptureCount;
	public int BotFlagGrabCount;

	// team
	private int m_teamProperty;

	/// <summary>
	/// Numeric team value written by SetTeam outside Deathmatch: 1 for blue, 0 for any other team,
	/// and 2 when the car has no DecalIcon.
	/// </summary>
	public int teamProperty
	{
		get
		{
		    return Helper.GetCustomProperty(PhotonView, TeamProperty, m_teamProperty);
		}
		set
		{
            Helper.SetCustomProperty(PhotonView, TeamProperty, ref m_teamProperty, value);
		}
	}

	//HEALTH
	private float m_Health = 750;
	private float m_maxHealth = 750;
	private bool m_IsVisible = true;

	public Team Team
	{
		get { return m_Team; }
	}

	private Team m_Team;

	//BASE WEAPONS
	private BaseWeapons m_BaseWeapons;

	public BaseWeapons BaseWeapons
	{
		get { return m_BaseWeapons; }
		set { m_BaseWeapons = value; }
	}

	/// <summary>
	/// Maps a weapon name to its BaseWeapons value; names not listed, including differently cased
	/// ones, give NONE.
	/// </summary>
	public BaseWeapons BaseWeaponsStr(string name)
	{
		BaseWeapons typeWeaponOut = BaseWeapons.NONE;

		switch (name)
		{

			case "GunMK1":
				typeWeaponOut = BaseWeapons.GunMK1;
				break;
			case "GunMK2":
				typeWeaponOut = BaseWeapons.GunMK2;
				break;
			case "GunSD":
				typeWeaponOut = BaseWeapons.GunSD;
				break;
			case "GunAlienHell":
				typeWeaponOut = BaseWeapons.GunAlienHell;
				break;
			case "GunKiller":
				typeWeaponOut = BaseWeapons.GunKiller;
				break;
			case "GunOrganic":
				typeWeaponOut = BaseWeapons.GunOrganic;
				break;
			case "GunOrganic2":
				typeWeaponOut = BaseWeapons.GunOrganic2;
				break;
			case "GunTacticalCannon":
				typeWeaponOut = BaseWeapons.GunTacticalCannon;
				break;
			case "GunTurbine":
				typeWeaponOut = BaseWeapons.GunTurbine;
				break;
		}

		return typeWeaponOut;
	}

	//RAM WEAPONS
	private RamWeapons m_RamWeapons;

	public RamWeapons RamWeapons
	{
		get { return m_RamWeapons; }
	}

	//SPEC WEAPONS	
	public GameObject objSpecWeapon;
	public GameObject objSpecWeaponLauncher;
	private double m_timeDestroySpecWeapon;

	/// <summary>
	/// Reads and writes m_timeDestroySpecWeapon, the expiry time stored by OnWeaponChanged;
	/// SendWeapon passes 0 when the weapon has no lifetime.
	/// </summary>
	public double TimeCreateSpecWeapon
	{
		get { return m_timeDestroySpecWeapon; }
		set { m_timeDestroySpecWeapon = value; }
	}

	private TypeSpecWeapon m_SpecWeapon;

	public TypeSpecWeapon SpecWeapon
	{
		get { return m_SpecWeapon; }
		set { m_SpecWeapon = value; }
	}

	private int m_NumberChargesSpecWeapon;

	public int NumberChargesSpecWeapon
	{
		get { return m_NumberChargesSpecWeapon; }
		set { m_NumberChargesSpecWeapon = value; }
	}

	/// <summary>
	/// Parses the name as a TypeSpecWeapon member with case-sensitive matching; any parse
	/// exception, such as from an unknown or null name, yields NONE.
	/// </summary>
	public TypeSpecWeapon SpecWeaponsStr(string name)
	{
		TypeSpecWeapon typeWeaponOut = TypeSpecWeapon.NONE;
		try
		{
			typeWeaponOut = (TypeSpecWeapon) Enum.Parse(typeof (TypeSpecWeapon), name);
		}
		catch
		{
			typeWeaponOut = TypeSpecWeapon.NONE;
		}


		return typeWeaponOut;
	}

	//EXP
	public int m_Exp;

	public int Exp
	{
		get { return m_Exp; }
		set { m_Exp = value; }
	}

	/// <summary>
	/// Set by OnConsumableChanged; Update's self-repair, ParamsRecalculation and other cars'
	/// DealDamage read its type and percent, and those reads expect it to be non-null.
	/// </summary>
	public CsGlobals.Consumable mountedConsumable;
	public CsGlobals.Consumable mountedUltUp;

	private RCCCarControllerV2 controler;
	private Rigidbody rigid;

	#endregion

	/// <summary>
	/// Order of work: reset the networked or bot counters, build a neutral coefficient set that
	/// ParamsRecalculation fills for the current level, cache spec-weapon prefabs, derive health
	/// from the car table, attach HUD text, find the turret eyes, record wheel friction, then apply
	/// the scene's gravity type and the owner's camera settings.
	/// </summary>
	private void Start()
	{
		// Only the owned human instance resets the networked counters; copies on other clients
		// leave the owner's properties alone.
		if (!isBot)
		{
			if (PhotonView.isMine && IsLocalPlayer)
			{
				LocalPlayer = this;
				KillCount = 0;
				DeadCount = 0;
				//params
				LevelInBattle = 0;
				DamageRecived = 0;
				SuicideCount = 0;
			}
		}
		else
		{
			if (IsLocalPlayer)
			{
				botCar = this;
				BotDeadCount = 0;
				BotKillCount = 0;
				BotLevelInBattle = 0;
				BotDamageRecived = 0;
				BotSuicideCount = 0;
			}
		}

		// base params calcilation ---------------------------

		currentLevelCarKoef =
			new CsGlobals.LevelCarKoef(name.Replace("(Clone)", string.Empty),
				1,
				1,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				1,
				1,
				1,
				1,
				1,
				1,
				1
			);

		// recalc by level: resist
		ParamsRecalculation();

		// -----------------------------------------------------

		// loadaing prefabs
		ArrayList objectSpecList = new ArrayList();
		// Resource paths preloaded into Photon's prefab cache; repeated paths in the list do no
		// harm because each is added only when missing.
		objectSpecList.Add("SpecWeapons/ACGShot");
		objectSpecList.Add("SpecWeapons/FlameThrowerShot");
		objectSpecList.Add("SpecWeapons/Firework");
		objectSpecList.Add("SpecWeapons/HomingMissile");
		objectSpecList.Add("SpecWeapons/BlackDeath");

		objectSpecList.Add("SpecWeapons/FlamethrowerShot");

		objectSpecList.Add("SpecWeapons/RocketHoming");
		objectSpecList.Add("SpecWeapons/RocketNonHoming");
		objectSpecList.Add("SpecWeapons/HomingMissile");
		objectSpecList.Add("SpecWeapons/BlackDeath");

		objectSpecList.Add("SpecWeapons/OilGun");
		objectSpecList.Add("SpecWeapons/Blaster");
		objectSpecList.Add("SpecWeapons/ImpulseCannon");
		objectSpecList.Add("SpecWeapons/ElectricGun");

		foreach (string str in objectSpecList)
		{
			GameObject go;
			// TryGetValue guards the Add, which would throw on a key that is already cached.
			if (!PhotonNetwork.PrefabCache.TryGetValue(str, out go))
				PhotonNetwork.PrefabCache.Add(
					str,
					(GameObject) Resources.Load(str, typeof (GameObject))
					);
		}

		// HEALTH
		CsGlobals.Car car = CsGlobals.carList.Find(
			x => x.name == name.Replace("(Clone)", string.Empty)
			);
		if (car != null)
		{
			// Starting health is table hp times the level hp multiplier times botHeroicKoef; hp
			// 1000 with multiplier 1 at level 0 and botHeroicKoef 1.5 gives 1500. Cars missing
			// from the table fall back to 750.
			m_Health = (float) car.hp*currentLevelCarKoef.hp*botHeroicKoef;
		}
		else
		{
			m_Health = (float) 750;
		}
		CarVisuals.healthSav = m_Health;
		// Max health equals starting health; self-repair caps against it and OnHeal resets it.
		m_maxHealth = m_Health;

		// Original controller speed values, restored when freeze and snake slowdown end.
		m_speedRate = GetComponent<RCCCarControllerV2>().speedRate;
		rigid = GetComponent<Rigidbody>();
		m_speed = GetComponent<RCCCarControllerV2>().maxspeed;

		//HUD
		GameObject hud = (GameObject) Instantiate(Resources.Load("Prefabs/GUI/HUDText", typeof (GameObject)));
		// The HUD text is parented under the scene's HUD object and follows this car's
		// Effects/target child; OnDestroy removes it through mText.
		hud.transform.parent = GameObject.Find("HUD").transform;
		hud.transform.localScale = Vector3.one;
		GetComponent<Car>().hudText = hud;
		mText = hud.GetComponentInChildren<HUDText>();
		hud.AddComponent<UIFollowTarget>().target = transform.Find("Effects/target").transform;
		// logout from server events
		logoutText = GameObject.Find("LogTextContainer/LogText").GetComponent<HUDText>();
		logoutDamageText = GameObject.Find("LogDamageContainer/logoutDamageText").GetComponent<HUDText>();

		//AUTOCANNON
		foreach (Transform child in GetComponentsInChildren<Transform>())
		{
			// Takes the first two transforms tagged EYE in hierarchy order as turret eyes and
			// stores their rest rotations; the loop stops at the second.
			if (eye1 == null)
			{
				if (child.tag == "EYE")
				{
					eye1 = child.gameObject;
					eye1Forward = eye1.transform.localRotation;
				}
			}
			else if (eye2 == null)
			{
				if (child.tag == "EYE")
				{
					eye2 = child.gameObject;
					eye2Forward = eye2.transform.localRotation;
					break;
				}
			}
		}
		// OilGun!!!!
		Transform wheelCollidersOilSpec = transform.Find("Wheel Colliders");
		foreach (Transform wheelPartOilSpec in wheelCollidersOilSpec.transform)
		{
			if (wheelPartOilSpec.GetComponent<WheelCollider>() != null)
			{
				WheelCollider wheelOilSpec = wheelPartOilSpec.GetComponent<WheelCollider>();
				WheelFrictionCurve fwfOilSpec = wheelOilSpec.forwardFriction;
				oldForwFrictionVal = fwfOilSpec.extremumValue;
				fwfOilSpec = wheelOilSpec.sidewaysFriction;
				oldSideFrictionVal = fwfOilSpec.extremumValue;

				break;
			}
		}
		// camera settings
		cameraCar = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RCCCarCamera>();

		// gravity type
		InitArea InitArea = GameObject.Find("gl").GetComponent<InitArea>();
		// The InitArea on the scene object named gl supplies one gravity type that the controller,
		// the camera and this car all share.
		typeGravity = InitArea.typeGravity;
		GetComponent<RCCCarControllerV2>().typeGravity = typeGravity;
		cameraCar.typeGravity = typeGravity;

		// Normal and FreeRotate keep Unity gravity; any other type hands gravity to the
		// GravityController, if present, with its ConstantForce on and Rigidbody gravity off.
		if (typeGravity != TypeGravity.Normal && typeGravity != TypeGravity.FreeRotate)
		{
			if (GetComponent<GravityController>() != null)
			{
				GetComponent<GravityController>().typeGravity = typeGravity;
				GetComponent<GravityController>().enabled = true;
				GetComponent<GravityController>().terrainHead = InitArea.gravityRootMesh;
				GetComponent<ConstantForce>().enabled = true;
				GetComponent<Rigidbody>().useGravity = false;
			}
		}

		// Only the owned human car records camera baselines and wheel colliders for CameraRamp,
		// and loads per-car camera offsets from PlayerPrefs under CarCam_ plus the car name,
		// defaulting to 4, 0 and 0.
		if (PhotonView.isMine && !isBot)
		{
			cameraDistance = cameraCar.distance;
			cameraHeight = cameraCar.height;

			wheelColliderFL = GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider;
			wheelColliderFR = GetComponent<RCCCarControllerV2>().FrontRightWheelCollider;
			wheelColliderRL = GetComponent<RCCCarControllerV2>().RearLeftWheelCollider;
			wheelColliderRR = GetComponent<RCCCarControllerV2>().RearRightWheelCollider;

			CameraBalancerScript cameraBalancerScript = GameObject.Find("CameraBalancer").GetComponent<CameraBalancerScript>();

			if (typeGravity == TypeGravity.Normal)
			{
				cameraBalancerScript.distanceAdd = PlayerPrefs.GetFloat("CarCam_" + LocalPlayer.name.Replace("(Clone)", string.Empty) + "distanceAdd", 4);
				cameraBalancerScript.heightAdd = PlayerPrefs.GetFloat("CarCam_" + LocalPlayer.name.Replace("(Clone)", string.Empty) + "heightAdd", 0); 
				cameraBalancerScript.heightOffsetAdd = PlayerPrefs.GetFloat("CarCam_" + LocalPlayer.name.Replace("(Clone)", string.Empty) + "heightOffsetAdd", 0);
			}

		}
		// Each new car re-runs the health bar colouring from the local player's point of view.
		if (LocalPlayer != null)
		{
			LocalPlayer.FindCars();
		}


	}

	#region Custom functions

	/// <summary>
	/// A view id of 0 or less clears the target and sends the eyes back to their rest rotation;
	/// positive ids resolve to an object through PhotonView.Find.
	/// </summary>
	[PunRPC]
	void setAutocannonAimTarget(int photonId)
	{
		if (photonId > 0)
		{
			autocannonAimTarget = PhotonView.Find(photonId).gameObject;
		}
		else
		{
			autocannonAimTarget = null;
		}
	}

	[PunRPC]
	void setForwardTarget(int photonId)
	{
		if (photonId > 0)
		{
			forwardTarget = PhotonView.Find(photonId).gameObject;
		}
		else
		{
			forwardTarget = null;
		}
	}


	/// <summary>
	/// Offline the stun applies directly; online only the owner broadcasts it, so a call on another
	/// client's copy does nothing.
	/// </summary>
	public void SendStunOn(float timeStun)
	{

		if (PhotonNetwork.offlineMode)  //for Offline Mode
		{
			StartStunOn(timeStun);
		}
		else  //for online mode
		{
			if (PhotonView.isMine)
			{
				PhotonView.RPC("StartStunOn", PhotonTargets.All, timeStun);
			}
		}
	}

	/// <summary>
	/// Stun removes control; StunState counts timeStun down each frame and gives control back when
	/// it drops below zero.
	/// </summary>
	[PunRPC]
	void StartStunOn(float timeStunIn)
	{
		stunOn = true;
		timeStun = timeStunIn;
		controllOn = false;
	}

	/// <summary>
	/// Per frame: fall check, oil, freeze and burn timers, bubble lift, turret aim, turbo, the
	/// owner-only controller toggle and self-repair, then double damage, stun, dozer blade, aura
	/// and in-place spin.
	/// </summary>
	void Update()
	{
		// Falling below y -80 deals twice current health as NeutralPure with no dealer, which
		// OnHealthChanged counts as a suicide unless a shield blocks it. With health 100 and armor
		// 50 the hit is 200 × (1 − 50/(50 + 9000)) ≈ 198.9; the isDead check in DealDamage stops
		// repeats after death.
		if (transform.position.y < -80.0f)
		{
			DealDamage(Health*2, Elements.NeutralPure, null, ClassWeapons.ControlledExplosion, string.Empty);
		}

		if (onOil)
		{
			// Oil ends once its accumulated time reaches onOilT; the release restores the friction
			// captured in Start.
			if (onOilTimer >= onOilT)
			{
				oilFrictionRelease();
			}
			else
			{
				onOilTimer += Time.deltaTime;
			}
		}

		if (frozenCar)
		{
			// Once the freeze time has passed, the controller's speed values captured in Start
			// come back.
			if (timer <= defrostTime)
			{
				timer += Time.deltaTime;
			}
			else
			{
				timer = 0;
				frozenCar = false;
				GetComponent<RCCCarControllerV2>().maxspeed = m_speed;
				GetComponent<RCCCarControllerV2>().speedRate = m_speedRate;
			}
		}
		
		// Burn loop: each full second of accumulated time deals arsonistDotDamage as Fire from the
		// car with the stored view id and takes one from the remaining seconds; with dotTime 3
		// that is three ticks, after which the flag clears.
		if(onArsonistUlt && arsonistDotTimer <= arsonistDotTime)
		{
			if (arsonistDotTimer >= 1)
			{
				arsonistDotTimer = 0;
				arsonistDotTime--;
				DealDamage(arsonistDotDamage, Elements.Fire, PhotonView.Find(arsonistDamageDealerID).gameObject.GetComponent<Car>(), ClassWeapons.SpecWeapon, string.Empty);
			}
			arsonistDotTimer += Time.deltaTime;
			if (arsonistDotTime <= 0)
			{
				onArsonistUlt = false;
			}
		}

		// Bubble: the car rises at liftUp units per second while still dynamic, casting down from
		// one unit above itself; once 3 units above the hit point it turns kinematic and spins at
		// speedRotate degrees per second about its up and forward axes.
		if (onBable)
		{
			if (!rigid.isKinematic)
			{
				transform.Translate(Vector3.up*liftUp*Time.deltaTime);
				Physics.Raycast(transform.position + transform.up*1.0f, -Vector3.up, out hit);
			}
			if (transform.position.y - hit.point.y >= 3.0f)
			{
				rigid.isKinematic = true;
				transform.Rotate(Vector3.up*speedRotate*Time.deltaTime);
				transform.Rotate(Vector3.forward*speedRotate*Time.deltaTime);
			}
		}

		// Lerping with Time.deltaTime as the factor closes a share of the remaining angle each
		// frame rather than turning at a fixed speed.
		if (autocannonAimTarget != null && eye1 != null && eye2 != null)
		{
			// autocannon aim
			Vector3 lookPos1 = autocannonAimTarget.transform.position - eye1.transform.position;
			Vector3 lookPos2 = autocannonAimTarget.transform.position - eye2.transform.position;

			Quaternion rotation1 = Quaternion.LookRotation(lookPos1);
			Quaternion rotation2 = Quaternion.LookRotation(lookPos2);

			eye1.transform.rotation = Quaternion.Lerp(eye1.transform.rotation, rotation1, Time.deltaTime);
			eye2.transform.rotation = Quaternion.Lerp(eye2.transform.rotation, rotation2, Time.deltaTime);
		}
		// Without a target the eyes ease back to the local rotations stored in Start.
		if (autocannonAimTarget == null && eye1 != null && eye2 != null)
		{
			//enpose aim
			eye1.transform.localRotation = Quaternion.Lerp(eye1.transform.localRotation, eye1Forward, Time.deltaTime);
			eye2.transform.localRotation = Quaternion.Lerp(eye2.transform.localRotation, eye2Forward, Time.deltaTime);
		}

		TurboState();
        
		// Owner only: the controller follows controllOn, so stun, bubble and death disable driving
		// here.
		if (PhotonView.isMine)
		{
			gameObject.GetComponent<RCCCarControllerV2>().enabled = controllOn;

			// repair Consumable
			if (mountedConsumable.typeConsumable == TypeConsumable.SelfRepair)
			{
				// SelfRepair heals once per second by its percent of max health, capped at max;
				// percent 2 on 1000 max health gives 20 per tick.
				timerRepair -= Time.deltaTime;
				if (timerRepair < 0)
				{
					timerRepair = 1;
					m_Health += mountedConsumable.percent*m_maxHealth/100;
					if (m_Health > m_maxHealth)
					{
						m_Health = m_maxHealth;
					}

					OnHealthChanged();
				}
			}
		}

		#region Effects ----------------------------------------------------

		// These effect ticks run on every copy, not only the owner.
		X2State();
		StunState();

		#endregion

		CatchDozer();
		AuraCrucifier();

		InPlaceReversApply();
	}

	/// <summary>
	/// While controllable and all four wheels are off the ground, torque pulls the car upright. The
	/// up vector is first rotated ahead by 20% of the current angular speed in degrees around the
	/// spin axis, so at 1 rad/s it is read about 11.5° ahead; crossing it with world up, or the
	/// gravity direction's forward, gives the levelling axis.
	/// </summary>
	private void FixedUpdate()
	{
		if (controllOn)
		{
			controler = Helper.GetCachedComponent(gameObject, ref controler);

			if (!controler.FrontRightWheelCollider.isGrounded && 
				!controler.FrontLeftWheelCollider.isGrounded && 
				!controler.RearRightWheelCollider.isGrounded && 
				!controler.RearLeftWheelCollider.isGrounded)
			{
				if (!rigid) rigid = GetComponent<Rigidbody>();

				//stabilize body in air roll axis
				//angular velocity -> angle offset * coeff -> 

				float numerator = 20;
				float denominator = 100;

				Vector3 torqueVector = Quaternion.AngleAxis(rigid.angularVelocity.magnitude*Mathf.Rad2Deg*numerator/denominator, rigid.angularVelocity)*transform.up;

				Vector3 torqueForce;

				if (typeGravity == TypeGravity.Normal)
				{
					torqueForce = Vector3.Cross(torqueVector, Vector3.up);
				}
				else
				{
					torqueForce = Vector3.Cross(torqueVector, GravityController.DirectionGravity.transform.forward);
				}

				// Torque applies only when tilted more than 5° from world up, scaled by 100 × 100.
				if (Vector3.Angle(transform.up, Vector3.up) > 5)
				{
					rigid.AddTorque(torqueForce*denominator*denominator);
				}
			}
		}

		// The spin end check runs every physics step whether or not the car is controllable.
		CheckRevers();
	}

	/// <summary>
	/// Zeroes the friction peak of every wheel collider so the car slides; WheelFrictionCurve is a
	/// struct, so each curve is copied, changed and assigned back. Update releases it after time
	/// seconds.
	/// </summary>
	public void oilFrictionSet(float time)
	{
		onOilTimer = 0;
		onOilT = time;
		onOil = true;

		Transform wheelColliders = transform.Find("Wheel Colliders");
		foreach (Transform wheelPart in wheelColliders.transform)
		{
			if (wheelPart.GetComponent<WheelCollider>() != null)
			{
				WheelCollider wheel = wheelPart.GetComponent<WheelCollider>();
				WheelFrictionCurve fwf = wheel.forwardFriction;
				fwf.extremumValue = 0;
				wheel.forwardFriction = fwf;
				fwf = wheel.sidewaysFriction;
				fwf.extremumValue = 0;
				wheel.sidewaysFriction = fwf;
			}
		}
	}

	/// <summary>
	/// Ends oil and restores the friction pair captured in Start to every wheel.
	/// </summary>
	public void oilFrictionRelease()
	{
		onOilTimer = 0;
		onOilT = 0;
		onOil = false;

		Transform wheelColliders = transform.Find("Wheel Colliders");
		foreach (Transform wheelPart in wheelColliders.transform)
		{
			if (wheelPart.GetComponent<WheelCollider>() != null)
			{
				WheelCollider wheel = wheelPart.GetComponent<WheelCollider>();
				WheelFrictionCurve fwf = wheel.forwardFriction;
				fwf.extremumValue = oldForwFrictionVal;
				wheel.forwardFriction = fwf;
				fwf = wheel.sidewaysFriction;
				fwf.extremumValue = oldSideFrictionVal;
				wheel.sidewaysFriction = fwf;
			}
		}
	}

	/// <summary>
	/// Builds a crosshair child at the car's origin, then tells this object and its children
	/// through BroadcastMessage, with no receiver required.
	/// </summary>
	private void CreateCrosshair()
	{
		GameObject go = Instantiate(CrosshairPrefab) as GameObject;
		go.name = "Crosshair";
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;

		BroadcastMessage("OnCrosshairCreated", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Called by Invoke after death. Clears the spec-weapon HUD, re-arms, picks a spawn point for
	/// the car's team and moves there through OnRespawn, directly offline or as an RPC to all
	/// online. The owner or bot then destroys networked spec-weapon objects, and the claw, snake
	/// and disarm effects are ended by zero-delay coroutines.
	/// </summary>
	public void SendRespawn()
	{
		PlayerSpawner spawner = GameObject.Find("PlayerSpawner").GetComponent<PlayerSpawner>();

		//enable and diseable chassis
		transform.Find("Wheel Colliders").gameObject.SetActive(true);

		GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().enabled = false;
		GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().spriteName = null;
		GameObject.Find("SpecWeaponCountLabel").GetComponent<UILabel>().text = null;

		DisarmedEffect(0, true);

		controllOn = true;
		isDead = false;

		Transform spawnPoint = spawner.FindSpawnPoint(Team);
		if (PhotonNetwork.offlineMode)  //for Offline Mode
		{
			OnRespawn(spawnPoint.transform.position, spawnPoint.transform.rotation);
		}
		else //for online mode
		{
			PhotonView.RPC("OnRespawn", PhotonTargets.All, spawnPoint.transform.position, spawnPoint.transform.rotation);
		}

		if (LocalPlayer != null)
		{
			LocalPlayer.FindCars();
		}

		// PhotonNetwork.Destroy is used for objects with a PhotonView, so their removal reaches
		// every client.
		if (PhotonView.isMine || isBot)
		{
			// SPEC WEAPON -------------------------
			if (objSpecWeaponLauncher != null && objSpecWeaponLauncher.GetComponent<PhotonView>())
			{
				PhotonNetwork.Destroy(objSpecWeaponLauncher);
			}
			// ------------------------------

			// SPEC WEAPON -------------------------
			if (objSpecWeapon != null && objSpecWeapon.GetComponent<PhotonView>())
			{
				PhotonNetwork.Destroy(objSpecWeapon);
			}
			foreach (Transform child in transform.Find("Chassis/SpecWeapons").transform)
			{
				if (child.GetComponent<PhotonView>())
				{
					PhotonNetwork.Destroy(child.gameObject);
				}
			}
			// ------------------------------

			m_SpecWeapon = TypeSpecWeapon.NONE;
		}

		// Bots lose a ready ultimate on respawn.
		if (isBot)
		{
			transform.GetComponent<BotShoot>().ultReady = false;
		}

		if (transform.name == "Buffalo(Clone)")
		{
			GetComponent<PhotonView>().RPC("BuffaloShieldOff", PhotonTargets.All);
		}
		// WaitForSeconds(0) lets these end-of-effect paths run on a later frame; ClawUltOff does
		// nothing unless the car is still in the bubble.
		StartCoroutine(ClawUltOff(0));
		StartCoroutine(SnakeUltOFF(0));
		StartCoroutine(DisarmedEffectOFF(0));
	}

	//respawn (destroy-started) without destroy
	public void SendReset()
	{
		// Moves the car to a team spawn point like SendRespawn but through OnReset, which keeps
		// current health and spec weapon and only rebuilds position, visuals, input, camera and
		// HUD text.
		PlayerSpawner spawner = GameObject.Find("PlayerSpawner").GetComponent<PlayerSpawner>();

		//enable and diseable chassis
		transform.Find("Wheel Colliders").gameObject.SetActive(true);

		GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().enabled = false;
		GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().spriteName = null;
		GameObject.Find("SpecWeaponCountLabel").GetComponent<UILabel>().text = null;

		DisarmedEffect(0, true);

		controllOn = true;
		isDead = false;

		Transform spawnPoint = spawner.FindSpawnPoint(Team);
		if (PhotonNetwork.offlineMode)  //for Offline Mode
		{
			OnReset(spawnPoint.transform.position, spawnPoint.transform.rotation);
		}
		else //for online mode
		{
			PhotonView.RPC("OnReset", PhotonTargets.All, spawnPoint.transform.position, spawnPoint.transform.rotation);
		}

		if (LocalPlayer != null)
		{
			LocalPlayer.FindCars();
		}
	}

	/// <summary>
	/// m_Team keeps the team as passed even in Deathmatch, where only the local variable is set to
	/// Red for the log line and teamProperty is left unwritten.
	/// </summary>
	public void SetTeam(Team team)
	{

		m_Team = team;

		if (CsGlobals.myCurrentGameMode == CsGlobals.GameMode.Deathmatch)
		{
			team = Team.Red;
			Debug.Log("team:" + team);
		}
		else
		{
			//change icon color
			DecalIcon decalIcon = GetComponent<DecalIcon>();
			// The default 2 stays when there is no DecalIcon; otherwise blue gives 1 and every
			// other team 0, matching the decal colour.
			teamProperty = 2;
			if (decalIcon != null)
			{
				if (team == Team.Blue)
				{
					decalIcon.Color = Color.blue;
					teamProperty = 1;
				}
				else
				{
					decalIcon.Color = Color.red;
					teamProperty = 0;
				}
			}
		}
	}

	/// <summary>
	/// Colours every Car-tagged object's health bar from LocalPlayer's view: in Deathmatch every
	/// car but LocalPlayer is red; in team modes cars of another team are red and teammates,
	/// LocalPlayer included, green. LocalPlayer must be set and each tagged object must carry a
	/// Car.
	/// </summary>
	private void FindCars()
	{
		Team myTeam = LocalPlayer.Team;
		GameObject exceptCar = LocalPlayer.gameObject;

		GameObject[] allCars = GameObject.FindGameObjectsWithTag("Car");
		foreach (GameObject car in allCars)
		{
			if (((CsGlobals.myCurrentGameMode == CsGlobals.GameMode.Deathmatch) &&
				(car != exceptCar))
				||
				((CsGlobals.myCurrentGameMode != CsGlobals.GameMode.Deathmatch) &&
				(myTeam != car.GetComponent<Car>().Team))
				)
			{
				ChangeColor(Color.red, car);
			}
			else
			{
				ChangeColor(Color.green, car);
			}
		}
	}

	/// <summary>
	/// The health bar foreground Image is found by a fixed child path under NamePlayer.
	/// </summary>
	private void ChangeColor(Color color, GameObject car)
	{
		car.transform.Find("NamePlayer/CanvasSliderHP/HealthBar/HealthBG/HealthFG").gameObject.GetComponent<UnityEngine.UI.Image>().color = color;
	}

	/// <summary>
	/// Turns the base weapon toward autocannonAimTarget by a lerp of deltaTime × gunRotationSpeed
	/// per call; both objBaseWeapon and the target must be set.
	/// </summary>
	public void GunRotation()
	{
		Vector3 gunForvardDirection = objBaseWeapon.transform.rotation*Vector3.forward;
		Vector3 gunTargetDirection = (autocannonAimTarget.transform.position - objBaseWeapon.transform.position).normalized;
		Quaternion gunTargetRotation = Quaternion.LookRotation(gunTargetDirection);
		// Only while the dot of forward and target direction is below 0.999, roughly 2.6° off, is
		// the gun moved; after each lerp its roll is set to the car body's roll.
		if (Vector3.Dot(gunForvardDirection, gunTargetDirection) < 0.999f)
		{
			objBaseWeapon.transform.rotation = Quaternion.Lerp(objBaseWeapon.transform.rotation, gunTargetRotation, Time.deltaTime*gunRotationSpeed);

			// make gun always looks on crosshair
			objBaseWeapon.transform.eulerAngles = new Vector3(objBaseWeapon.transform.eulerAngles.x, objBaseWeapon.transform.eulerAngles.y, transform.eulerAngles.z);
		}
	}

	/// <summary>
	/// Applies one hit: dealer-side multipliers by weapon class, then this car's armor and element
	/// resistance, then health loss, dealer experience, counters and OnHealthChanged. Firearms,
	/// Melee and AOE hits need a non-null damageDealer.
	/// </summary>
	public void DealDamage(float damage, Elements element, Car damageDealer, ClassWeapons classWeapons, string weaponName = "")
	{

		// A shield blocks only positive damage, so negative amounts still pass; a dead car ignores
		// everything.
		if ((CarVisuals.OnShield && damage > 0) || isDead)
		{
			return;
		}

		// calc damage
		if (
			(classWeapons == ClassWeapons.Firearms) || 
			(classWeapons == ClassWeapons.Melee) ||
			(classWeapons == ClassWeapons.AOE)
			)
		{

			
			// IncreaseWeaponDamage multiplies by 1 plus its percent over 100, applied before the
			// dealer's level damage multiplier.
			if (damageDealer.mountedConsumable != null)
			{
				if (damageDealer.mountedConsumable.typeConsumable ==
				    TypeConsumable.IncreaseWeaponDamage)
				{
					damage *= (1 + (damageDealer.mountedConsumable.percent/100));
				}
			}

			damage *= damageDealer.currentLevelCarKoef.damage;

		}

		// ultimate damage bonus
		if ((classWeapons == ClassWeapons.SpecWeapon) && (damageDealer != null))
		{

			// Spec-weapon hits with a known dealer use the dealer's UltimateDamageUp and
			// damageFromUltimates multipliers instead.
			if (damageDealer.mountedUltUp != null)
			{
				if (damageDealer.mountedUltUp.typeConsumable == TypeConsumable.UltimateDamageUp)
				{
					damage *= (1 + (damageDealer.mountedUltUp.percent/100));
				}
			}

			damage *= damageDealer.currentLevelCarKoef.damageFromUltimates;
		}

		// Recorded before the damage formula, for every hit that gets past the shield and death
		// checks.
		lastDamageTime = Time.time;

		//DEFENCE
		CsGlobals.Car car = CsGlobals.carList.Find(x => x.name == PhotonView.gameObject.name.Replace("(Clone)", string.Empty));
		// Armor comes from the car table entry matching this object's name without (Clone), so
		// this car's name must be in the table.
		defence = car.armor*botHeroicKoef;

		// Each element picks its level-adjusted resistance percent, scaled by botHeroicKoef;
		// NeutralPure and unlisted elements have none.
		switch (element)
		{
			case Elements.Water:
				elementResist = currentLevelCarKoef.resistWater*botHeroicKoef;
				break;
			case Elements.Ether:
				elementResist = currentLevelCarKoef.resistEther*botHeroicKoef;
				break;
			case Elements.Earth:
				elementResist = currentLevelCarKoef.resistEarth*botHeroicKoef;
				break;
			case Elements.Air:
				elementResist = currentLevelCarKoef.resistAir*botHeroicKoef;
				break;
			case Elements.Fire:
				elementResist = currentLevelCarKoef.resistFire*botHeroicKoef;
				break;
			case Elements.Acid:
				elementResist = currentLevelCarKoef.resistAcid*botHeroicKoef;
				break;
			case Elements.NeutralPure:
				elementResist = 0.0f;
				break;
			default:
				elementResist = 0.0f;
				break;
		}

		// Armor cuts small hits harder than big ones: with defence 450 and 20% resistance, a 100
		// hit becomes 100 × (1 − 450/4950) × 0.8 ≈ 72.7, while a 10 hit becomes 10 × (1 − 450/900)
		// × 0.8 = 4.
		float currentDamage = damage*(1 - defence/(defence + 45*damage))*(1 - elementResist/100);

		m_Health -= currentDamage;

		if (damageDealer != null)
		{
			// The dealer gains the final damage as experience on every client through AddExp, and
			// this car's received-damage counter grows; hits with no dealer do neither.
			damageDealer.PhotonView.RPC("AddExp", PhotonTargets.All, currentDamage);

			if (isBot)
			{
				BotDamageRecived += currentDamage;
			}
			else
			{
				DamageRecived += currentDamage;
			}
		}

		// In the scene named Test the numbers of each hit go to the damage log.
		if (Application.loadedLevelName == "Test")
		{
			LogDamage
				(
				"HLT:" + m_Health.ToString("F0")
				+ " DMG: " + damage
				+ " DMGCur: " + currentDamage.ToString("F1")
				+ " ARM: " + defence
				+ " Resist(" + element + "): " + elementResist + "%"
				);
		}

		// A bot struck by a human switches its movement target to that attacker.
		if (isBot && damageDealer && !damageDealer.isBot)
		{
			GetComponent<BotMoveAI>().curentTarget = damageDealer.gameObject;
		}

		OnHealthChanged(damageDealer, weaponName);

		if (GetComponent<CarSounds>() != null)
		{
			CarSounds.PlaySound(weaponName);
		}
	}

	/// <summary>
	/// Offline writes the line locally; online only the owner broadcasts it to every client.
	/// </summary>
	public void LogDamage(string logString)
	{

		if (PhotonNetwork.offlineMode) //for Offline Mode
		{
			SendLogDamage(logString);
		}
		else //for online mode
		{
			if (PhotonView.isMine)
			{
				PhotonView.RPC("SendLogDamage", PhotonTargets.All, logString);
			}
		}
	}

	[PunRPC]
	public void SendLogDamage(string logString)
	{
		logoutDamageText.Add(logString, Color.red, 15f);
	}


	/// <summary>
	/// Runs on every client. The gain is truncated to int before Abs, so 87.9 adds 87. Only when
	/// total experience exceeds expNextLevel and the car is below max level does it re-walk the
	/// level table.
	/// </summary>
	[PunRPC]
	public void AddExp(float damage)
	{
		m_Exp += Mathf.Abs((int) (damage*premiumKoeff));

		if (m_Exp > expNextLevel)
		{

			if ((!isBot && LevelInBattle < CsGlobals.maxLevelInBattle)||(isBot && BotLevelInBattle < CsGlobals.maxLevelInBattle))
			{
				bool tmpBool = false;
				expNextLevel = 0;
				
				foreach (CsGlobals.MyExpInBattle myExpInBattle in CsGlobals.myExpInBattleList)
				{
					
					// Every entry whose threshold is below current experience sets the level, so
					// the last such entry wins and table order matters.
					if (m_Exp > myExpInBattle.exp)
					{
						if (isBot)
						{
							BotLevelInBattle = myExpInBattle.level;
						}
						else
						{
							LevelInBattle = myExpInBattle.level;
						}
					}
					// The first entry above current experience becomes the next threshold; tmpBool
					// stops later entries replacing it. With thresholds 100, 300, 600 for levels 1
					// to 3 and 350 experience, the level becomes 2 and the next threshold 600.
					if (m_Exp < myExpInBattle.exp && expNextLevel <= myExpInBattle.exp && !tmpBool)
					{
						
						expNextLevel = myExpInBattle.exp;
						tmpBool = true;
					}
				}
				

				// A level above 0 is announced in the event log and the level coefficients are
				// recomputed.
				if ((!isBot && LevelInBattle > 0) || (isBot && BotLevelInBattle > 0))
				{
					if(!isBot)
						logoutText.Add(Localization.Get("player") + " " + PhotonView.owner.name + " - " + Localization.Get("Level_Up") + ": " + LevelInBattle, Color.green, 0f);
					else
						logoutText.Add(NickName + " - " + Localization.Get("Level_Up") + ": " + BotLevelInBattle, Color.green, 0f);
					ParamsRecalculation();
				}

			}
		}

	}

	/// <summary>
	/// Recomputes coefficients for the current level, using the bot or human level and adding an
	/// ArmorUp consumable's percent to every resistance; mountedConsumable must be set and the
	/// car's name must be in the level table.
	/// </summary>
	private void ParamsRecalculation()
	{
		string nameCar = name.Replace("(Clone)", string.Empty);
		CsGlobals.LevelCarKoef levelCarKoef = CsGlobals.levelCarsKoefList.Find(x => x.nameCar == nameCar);
		float consumablePercentArmor = 0;
		if (mountedConsumable.typeConsumable == TypeConsumable.ArmorUp)
		{
			consumablePercentArmor = mountedConsumable.percent;
		}

		if (isBot)
		{
			Recalculcalation(levelCarKoef, BotLevelInBattle, consumablePercentArmor);
		}
		else
		{
			Recalculcalation(levelCarKoef, LevelInBattle, consumablePercentArmor);
		}
	}

	/// <summary>
	/// The LevelInBattle parameter hides the property of the same name, so the level passed in is
	/// used. Most multipliers are 1 plus the table value × level / max level / 100, so they are 1
	/// at level 0.
	/// </summary>
	private void Recalculcalation(CsGlobals.LevelCarKoef levelCarKoef, int LevelInBattle, float consumablePercentArmor)
	{
		currentLevelCarKoef.hp = 1 + levelCarKoef.hp*LevelInBattle/CsGlobals.maxLevelInBattle/100;
		currentLevelCarKoef.damage = 1 + levelCarKoef.damage*LevelInBattle/CsGlobals.maxLevelInBattle/100;

		CsGlobals.Car cars = CsGlobals.carList.Find(x => x.name == PhotonView.gameObject.name.Replace("(Clone)", string.Empty));
		
		// Each resistance starts at the table value plus the ArmorUp percent and closes part of
		// the remaining gap to 100, scaled by resistKoeffA and an exponential in resistLambda ×
		// level / max level; at level 0 the gap term is zero. With base 20, ArmorUp 10, A 0.5 and
		// the exponential term at 0.632, the result is 30 + 70 × 0.5 × 0.632 ≈ 52.1.
		currentLevelCarKoef.resistEther =
						cars.resistEther + consumablePercentArmor + (100 -
						cars.resistEther - consumablePercentArmor)*CsGlobals.resistKoeffA*
						(1 - Mathf.Exp(-CsGlobals.resistLambda*LevelInBattle/CsGlobals.maxLevelInBattle));
		currentLevelCarKoef.resistAir =
						cars.resistAir + consumablePercentArmor + (100 -
						cars.resistAir - consumablePercentArmor)*CsGlobals.resistKoeffA*
						(1 - Mathf.Exp(-CsGlobals.resistLambda*LevelInBattle/CsGlobals.maxLevelInBattle));
		currentLevelCarKoef.resistWater =
						cars.resistWater + consumablePercentArmor + (100 -
						cars.resistWater - consumablePercentArmor)*CsGlobals.resistKoeffA*
						(1 - Mathf.Exp(-CsGlobals.resistLambda*LevelInBattle/CsGlobals.maxLevelInBattle));
		currentLevelCarKoef.resistFire =
						cars.resistFire + consumablePercentArmor + (100 -
						cars.resistFire - consumablePercentArmor)*CsGlobals.resistKoeffA*
						(1 - Mathf.Exp(-CsGlobals.resistLambda*LevelInBattle/CsGlobals.maxLevelInBattle));
		currentLevelCarKoef.resistAcid =
						cars.resistAcid + consumablePercentArmor + (100 -
						cars.resistAcid - consumablePercentArmor)*CsGlobals.resistKoeffA*
						(1 - Mathf.Exp(-CsGlobals.resistLambda*LevelInBattle/CsGlobals.maxLevelInBattle));
		currentLevelCarKoef.resistMetal =
						cars.resistMetal + consumablePercentArmor + (100 -
						cars.resistMetal - consumablePercentArmor)*CsGlobals.resistKoeffA*
						(1 - Mathf.Exp(-CsGlobals.resistLambda*LevelInBattle/CsGlobals.maxLevelInBattle));
		currentLevelCarKoef.resistEarth =
						cars.resistEarth + consumablePercentArmor + (100 -
						cars.resistEarth - consumablePercentArmor)*CsGlobals.resistKoeffA*
						(1 - Mathf.Exp(-CsGlobals.resistLambda*LevelInBattle/CsGlobals.maxLevelInBattle));

		currentLevelCarKoef.damageFromUltimates = 1 + levelCarKoef.damageFromUltimates*LevelInBattle/CsGlobals.maxLevelInBattle/100;
		currentLevelCarKoef.damageDoT = 1 + levelCarKoef.damageDoT*LevelInBattle/CsGlobals.maxLevelInBattle/100;
		currentLevelCarKoef.timeDoT = 1 + levelCarKoef.timeDoT*LevelInBattle/CsGlobals.maxLevelInBattle/100;
		currentLevelCarKoef.probExplosion = 1 + levelCarKoef.probExplosion*LevelInBattle/CsGlobals.maxLevelInBattle/100;
		currentLevelCarKoef.shieldUltDamage = 1 + levelCarKoef.shieldUltDamage*LevelInBattle/CsGlobals.maxLevelInBattle/100;
		currentLevelCarKoef.damageTaran = 1 + levelCarKoef.damageTaran*LevelInBattle/CsGlobals.maxLevelInBattle/100;
		// chanceToHit has no base of 1, so it is 0 at level 0.
		currentLevelCarKoef.chanceToHit = levelCarKoef.chanceToHit*LevelInBattle/CsGlobals.maxLevelInBattle/100;

	}

	/// <summary>
	/// Counts kills per weapon name on every client; the first kill with a name adds it with 1.
	/// </summary>
	[PunRPC]
	public void SendWeaponKill(string weaponName)
	{
		if (weaponKills.ContainsKey(weaponName))
		{
			weaponKills[weaponName]++;
		}
		else
		{
			weaponKills.Add(weaponName, 1);
		}
	}

	/// <summary>
	/// Offline heals directly; online only the owner broadcasts OnHeal to all.
	/// </summary>
	public void SendHeal()
	{
		if (PhotonNetwork.offlineMode) //for Offline Mode
		{
			OnHeal();
		}
		else //for online mode
		{
			if (PhotonView.isMine)
			{
				PhotonView.RPC("OnHeal", PhotonTargets.All);
			}
		}
	}

	/// <summary>
	/// Gives the car a spec weapon. Expiry is timeCreate plus the table's timeLife, or 0 when the
	/// weapon is not listed or has no lifetime. Online, the owner or bot clears old spec-weapon
	/// objects, spawns networked projectiles for BlackDeath, HomingMissile and Firework, then has
	/// every client run OnWeapon; offline only OnWeapon runs.
	/// </summary>
	public void SendWeapon(TypeSpecWeapon typeSpecWeapon, int numberCharges, double timeCreate)
	{
		double delayCreateSpecWeapon = 0;
		double timeDestroySpecWeapon = 0;

		CsGlobals.Weapon specWeapon = CsGlobals.specWeaponList.Find(
			x => x.name == typeSpecWeapon.ToString()
			);
		if (specWeapon != null)
		{
			delayCreateSpecWeapon = specWeapon.timeLife;
		}

		if (delayCreateSpecWeapon != 0)
		{
			timeDestroySpecWeapon = timeCreate + delayCreateSpecWeapon;
		}

		if (PhotonNetwork.offlineMode) //for Offline Mode
		{
			OnWeapon((int) typeSpecWeapon, numberCharges, timeDestroySpecWeapon);
		}
		else //for online mode
		{
			if (PhotonView.isMine || isBot)
			{


				// Networked children are removed with PhotonNetwork.Destroy, local ones with
				// Destroy.
				foreach (Transform child in transform.Find("Chassis/SpecWeapons").transform)
				{
					if (child.GetComponent<PhotonView>())
					{
						PhotonNetwork.Destroy(child.gameObject);
					}
					else
					{
						Destroy(child.gameObject);
					}
				}

				if (objSpecWeaponLauncher != null && objSpecWeaponLauncher.GetComponent<PhotonView>())
				{
					PhotonNetwork.Destroy(objSpecWeaponLauncher);
				}

				if (objSpecWeapon != null && objSpecWeapon.GetComponent<PhotonView>())
				{
					PhotonNetwork.Destroy(objSpecWeapon);
				}


				Vector3 positionWeapon =
					transform.Find("Chassis/SpecWeapons").position;
				int i = 0;
				switch (typeSpecWeapon)
				{
					case TypeSpecWeapon.BlackDeath:
						Debug.Log(" add SpecWeapons/BlackDeath");
						objSpecWeapon = (GameObject) PhotonNetwork.Instantiate(
							"SpecWeapons/BlackDeath",
							positionWeapon,
							transform.rotation,
							0
							);
						objSpecWeapon.transform.parent = transform.Find("Chassis/SpecWeapons");
						objSpecWeapon.GetComponent<ProjectileMissile>().Owner = Car;
						break;

					case TypeSpecWeapon.HomingMissile:
						Debug.Log(" add SpecWeapons/HomingMissile");
						objSpecWeapon = (GameObject) PhotonNetwork.Instantiate(
							"SpecWeapons/HomingMissile",
							positionWeapon,
							transform.rotation,
							0
							);
						objSpecWeapon.transform.parent = transform.Find("Chassis/SpecWeapons").transform;
						objSpecWeapon.GetComponent<ProjectileMissile>().Owner = Car;
						break;

					case TypeSpecWeapon.Firework:

						// Firework spawns four networked rockets, then every SpecWeapons child is
						// moved to the same fixed local position and the charge count is set to 4.
						for (int u = 0; u < 4; u++)
						{
							objSpecWeapon = (GameObject) PhotonNetwork.Instantiate("SpecWeapons/Firework", positionWeapon, transform.rotation, 0);
							objSpecWeapon.transform.parent = transform.Find("Chassis/SpecWeapons").transform;
							objSpecWeapon.GetComponent<ProjectileMissile>().Owner = Car;
						}

						foreach (Transform child in transform.Find("Chassis/SpecWeapons").transform)
						{
							child.localPosition = new Vector3(-0.488f, 0.537f, 0);
							i++;
						}
						m_NumberChargesSpecWeapon = 4;
						break;
				}

				// Charges are sent as given; OnWeaponChanged treats a negative count as a change
				// to the current one.
				PhotonView.RPC("OnWeapon", PhotonTargets.All, (int) typeSpecWeapon, numberCharges, timeDestroySpecWeapon);
			}
		}
	}

	/// <summary>
	/// The weapon type arrives as an int, since the enum travels as its number.
	/// </summary>
	[PunRPC]
	void OnWeapon(int typeAddWeapon, int numberCharges, double timeDestroy)
	{
		OnWeaponChanged((TypeSpecWeapon) typeAddWeapon, numberCharges, timeDestroy);
	}

	/// <summary>
	/// Runs on every client: stores type and expiry, removes spec-weapon objects that have no
	/// PhotonView, then either adjusts or replaces the charge count.
	/// </summary>
	private void OnWeaponChanged(TypeSpecWeapon typeSpecWeapon, int numberChargesSpecWeapon, double timeDestroy)
	{
		m_SpecWeapon = typeSpecWeapon;
		m_timeDestroySpecWeapon = timeDestroy;

		foreach (Transform child in transform.Find("Chassis/SpecWeapons").transform)
		{
			if (!child.GetComponent<PhotonView>())
			{
				Destroy(child.gameObject);
			}
		}

		if (objSpecWeaponLauncher != null && !objSpecWeaponLauncher.GetComponent<PhotonView>())
		{
			Destroy(objSpecWeaponLauncher);
		}

		if (objSpecWeapon != null && !objSpecWeapon.GetComponent<PhotonView>())
		{
			Destroy(objSpecWeapon);
		}

		// A negative count is a delta: 3 charges plus −1 leaves 2, and no objects are remounted.
		if (numberChargesSpecWeapon < 0)
		{
			m_NumberChargesSpecWeapon = m_NumberChargesSpecWeapon + numberChargesSpecWeapon;
		}

		else
		{
			m_NumberChargesSpecWeapon = numberChargesSpecWeapon;


			// Only the owned human car shows the spec-weapon icon, and only when charges are above
			// 0.
			if ((numberChargesSpecWeapon > 0) && (PhotonView.isMine) && !isBot)
			{
				GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().enabled = true;
				GameObject.Find("SpecWeaponIcon").GetComponent<UISprite>().spriteName = typeSpecWeapon.ToString();
				GameObject.Find("SpecWeaponCountLabel").GetComponent<UILabel>().text = string.Empty;
			}

			Vector3 positionWeapon = transform.Find("Chassis/SpecWeapons").position;
			// Weapons in this group are one local object loaded under the type's name, mounted at
			// the SpecWeapons origin.
			switch (typeSpecWeapon)
			{
				case TypeSpecWeapon.Flamethrower:
				case TypeSpecWeapon.LandMine:
				case TypeSpecWeapon.OilGun:
				case TypeSpecWeapon.SpreadMines:
				case TypeSpecWeapon.RocketHoming:
				case TypeSpecWeapon.RocketNonHoming:
				case TypeSpecWeapon.MODBomb:
				case TypeSpecWeapon.Blaster:
				case TypeSpecWeapon.ElectricGun:
				case TypeSpecWeapon.LandDozer:
				case TypeSpecWeapon.IonBlocker:
				case TypeSpecWeapon.ImpulseCannon:
				case TypeSpecWeapon.Proton:
				case TypeSpecWeapon.MagneticTraps:
				case TypeSpecWeapon.DarkMine:
				case TypeSpecWeapon.Storm:
				case TypeSpecWeapon.SpiderMine:
				case TypeSpecWeapon.oilSprayer:
				case TypeSpecWeapon.laser:
				case TypeSpecWeapon.plasmaGun:
				case TypeSpecWeapon.cannon:
				case TypeSpecWeapon.supershield:
				case TypeSpecWeapon.Turbo:
				case TypeSpecWeapon.X2:
					objSpecWeapon = getSpecialWeapon("SpecWeapons/" + typeSpecWeapon);
					objSpecWeapon.transform.parent = transform.Find("Chassis/SpecWeapons").transform;
					objSpecWeapon.transform.localPosition = new Vector3(0, 0, 0);
					objSpecWeapon.transform.localEulerAngles = Vector3.zero;
					objSpecWeapon.GetComponent<WeaponSetup>().OnMount();
					break;

				// These use a local launcher; the owner also spawns the launcher's projectile
				// prefab as a networked object.
				case TypeSpecWeapon.ACG:
				case TypeSpecWeapon.ElectroStorm:
				case TypeSpecWeapon.FTL:
				case TypeSpecWeapon.PenetrationLaser:
					objSpecWeaponLauncher = getSpecialWeapon("SpecWeapons/" + typeSpecWeapon + "Launcher");
					objSpecWeaponLauncher.transform.parent = transform.Find("Chassis/SpecWeapons").transform;
					objSpecWeaponLauncher.transform.localPosition = new Vector3(0, 0, 0);
					objSpecWeaponLauncher.transform.localEulerAngles = Vector3.zero;
					objSpecWeaponLauncher.GetComponent<WeaponSetup>().OnMount();

					if (PhotonView.isMine)
					{
						string objSpecWeaponName = objSpecWeaponLauncher.GetComponent<WeaponSetup>().projectilePrefab.name;
						objSpecWeapon = (GameObject) PhotonNetwork.Instantiate(
							"SpecWeapons/" + objSpecWeaponName,
							positionWeapon,
							transform.rotation,
							0
							);

						// Parenting to join_fire_point and zeroing the local position puts the
						// projectile at the fire point; reparenting with .parent keeps that world
						// position under SpecWeapons.
						objSpecWeapon.transform.parent = CsGlobals.GetTransformChild(transform, "join_fire_point");
						objSpecWeapon.transform.localPosition = new Vector3(0, 0, 0);
						objSpecWeapon.transform.parent = transform.Find("Chassis/SpecWeapons").transform;
						objSpecWeapon.GetComponent<ProjectileMissile>().Owner = Car;
					}
					break;

				// Only the launcher is mounted here; their projectiles are spawned by SendWeapon.
				case TypeSpecWeapon.BlackDeath:
				case TypeSpecWeapon.HomingMissile:
				case TypeSpecWeapon.Firework:
					objSpecWeaponLauncher = getSpecialWeapon("SpecWeapons/" + typeSpecWeapon + "Launcher");
					objSpecWeaponLauncher.transform.parent = transform.Find("Chassis/SpecWeapons").transform;
					objSpecWeaponLauncher.transform.localPosition = new Vector3(0f, 0f, 0f);
					objSpecWeaponLauncher.transform.localEulerAngles = Vector3.zero;
					break;
			}
		}
	}

	/// <summary>
	/// Returns a new instance of the cached prefab, or of the prefab loaded from Resources when the
	/// cache has none under that path.
	/// </summary>
	private GameObject getSpecialWeapon(string name)
	{
		GameObject specWeapon;
		CsGlobals.specialWeaponsCache.TryGetValue(name, out specWeapon);
		if (specWeapon)
		{
			return Instantiate(specWeapon);
		}
		return Instantiate((GameObject)Resources.Load(name, typeof(GameObject)));
	}

	//BASE WEAPON
	public void SendBaseWeapon(BaseWeapons baseWeapon)
	{
		if (PhotonNetwork.offlineMode) //for Offline Mode
		{
			OnBaseWeapon((int) baseWeapon);
		}
		else //for online mode
		{
			// Base weapons can be sent by the owner or a bot; ram weapons below only by the owner.
			if (PhotonView.isMine || isBot)
			{
				PhotonView.RPC("OnBaseWeapon", PhotonTargets.All, (int) baseWeapon);
			}
		}
	}

	//RAM WEAPON
	public void SendRamWeapon(RamWeapons ramWeapon)
	{
		if (PhotonNetwork.offlineMode) //for Offline Mode
		{
			OnRamWeapon((int) ramWeapon);
		}
		else //for online mode
		{
			if (PhotonView.isMine)
			{
				PhotonView.RPC("OnRamWeapon", PhotonTargets.All, (int) ramWeapon);
			}
		}
	}

	/// <summary>
	/// Called from a victim's OnHealthChanged on the victim owner's client; adds one to the
	/// networked KillCount.
	/// </summary>
	public void OnKilledCar(Car otherCar)
	{
		KillCount++;
	}

	#region revers

	private Vector3 startReversDirection;
	private Vector3 directionReversVector;
	private bool isReversed;
	private int reversDirection; //wich side to spin
	private Vector3 planeForward;

	/// <summary>
	/// Starts an in-place spin: records the current heading, flattened to the ground plane under
	/// normal gravity, and the spin side; InPlaceReversApply and CheckRevers drive and end it.
	/// </summary>
	[PunRPC]
	void InPlaceRevers(int direction)
	{
		startReversDirection = transform.forward;
		if (typeGravity == TypeGravity.Normal)
		{
			startReversDirection.y = 0;
		}
		
		reversDirection = direction;
		isReversed = true;
	}

	/// <summary>
	/// Each frame of the spin adds direction × maxspeed × 2 of angular velocity around the vertical
	/// or the car's up axis; for the owner the camera's rotation and height boosts go to 50.
	/// </summary>
	void InPlaceReversApply()
	{
		if (isReversed)
		{
			if (typeGravity == TypeGravity.Normal)
			{
				rigid.AddTorque(0, reversDirection*controler.maxspeed*2, 0, ForceMode.VelocityChange);
			}
			else
			{
				rigid.AddTorque(reversDirection*transform.up*controler.maxspeed*2, ForceMode.VelocityChange);
			}

			if (PhotonView.isMine)
			{
				cameraCar.rotationBoost = 50;
				cameraCar.heightBoost = 50;
			}
		}
	}

	/// <summary>
	/// The spin ends once the heading is 170° or more from the start; the owner's camera boosts are
	/// reset one second later.
	/// </summary>
	void CheckRevers()
	{

		if (isReversed)
		{
			planeForward = transform.forward;

			if (typeGravity == TypeGravity.Normal)
			{
				planeForward.y = 0;

				if (Vector3.Angle(startReversDirection, planeForward) >= 170)
				{
					isReversed = false;
					if (PhotonView.isMine)
					{
						Invoke("NormalizeCamera", 1.0f);
					}
				}

			}
			else
			{
				// The projection of the start heading onto forward lies along forward or against
				// it, so the angle is 0 or 180 and the spin ends once the car has turned past 90°.
				if (Vector3.Angle(planeForward, Vector3.Project(startReversDirection, planeForward)) >= 170)
				{
					isReversed = false;
					if (PhotonView.isMine)
					{
						Invoke("NormalizeCamera", 1.0f);
					}
				}
			}

		}

	}

	void NormalizeCamera()
	{
		cameraCar.rotationBoost = 0;
		cameraCar.heightBoost = 0;
	}

	#endregion

	/// <summary>
	/// A change with no dealer and no weapon name, so a death here counts as a suicide.
	/// </summary>
	private void OnHealthChanged()
	{
		OnHealthChanged(null, null);
	}

	/// <summary>
	/// Handles the move to death once per life through isDead, then forwards the health to
	/// CarVisuals on every call.
	/// </summary>
	private void OnHealthChanged(Car damageDealer, string weaponName)
	{
		// On every copy death disarms for the respawn delay, removes control, clamps health at 0
		// and disables the wheel colliders; only the owner sends the explosion RPC, counts and
		// schedules the respawn.
		if (m_Health <= 0 && !isDead)
		{
			isDead = true;
			DisarmedEffect(delayBeforeRespawn, false);
			controllOn = false;
			m_Health = 0;

			if (PhotonView.isMine)
				PhotonView.RPC("MakeExplosionEffects", PhotonTargets.All);

			//disable chassis
			transform.Find("Wheel Colliders").gameObject.SetActive(false);

			if (PhotonView.isMine)
			{
				if (isBot)
				{
					BotDeadCount++;
				}
				else
				{
					DeadCount++;
				}

				// A bot killer gets BotKillCount; a human killer gets KillCount and, on every
				// client, a weapon kill under weaponName.
				if (damageDealer != null)
				{
					if (damageDealer.isBot)
					{
						damageDealer.BotKillCount++;
					}
					else
					{
						damageDealer.OnKilledCar(this);
						damageDealer.PhotonView.RPC("SendWeaponKill", PhotonTargets.All, weaponName);
					}

					if (!isBot)
					{
						if (damageDealer.isBot)
							logoutText.Add(Localization.Get("player") + " " + PhotonView.owner.name + " " + Localization.Get("was_killed_by") + " " + damageDealer.NickName, Color.red, 0f);
						else
							logoutText.Add(Localization.Get("player") + " " + PhotonView.owner.name + " " + Localization.Get("was_killed_by") + " " + damageDealer.PhotonView.owner.name, Color.red, 0f);
					}
					else
					{
						if (damageDealer.isBot)
							logoutText.Add(NickName + " " + Localization.Get("was_killed_by") + " " + damageDealer.NickName, Color.red, 0f);
						else
							logoutText.Add(NickName + " " + Localization.Get("was_killed_by") + " " + damageDealer.PhotonView.owner.name, Color.red, 0f);
					}
				}
				else
				{
					// With no dealer the death is a suicide for the matching counter.
					if (!isBot)
					{
						SuicideCount++;
						logoutText.Add(Localization.Get("player") + " " + PhotonView.owner.name + " " + Localization.Get("killed himself"), Color.red, 0f);
					}
					else
					{
						BotSuicideCount++;
						logoutText.Add(NickName + " " + Localization.Get("killed himself"), Color.red, 0f);
					}
				}


				// killing curse Debuffalo Crucifier
				if (transform.name == "Buffalo(Clone)")
				{
					transform.GetComponent<CarUlt>().isAlreadyDead = true;
				}

				// In the Tutorial scene a dead bot is destroyed and the target spawner is told to
				// make a new one instead of respawning it.
				if (Application.loadedLevelName == "Tutorial")
				{
					if (isBot)
					{
						PhotonNetwork.Destroy(transform.gameObject);
						GameObject.Find("TargetSpawner").GetComponent<TargetControl>().needTarget = true;
					}
					else
					{
						Invoke("SendRespawn", delayBeforeRespawn);
					}
				}
				else
				{
					Invoke("SendRespawn", delayBeforeRespawn);
				}
			}
		}

		CarVisuals.OnHealthChanged(m_Health);
	}

	/// <summary>
	/// Removes every child under Weapons that has no PhotonView, along with its shot effects, then
	/// loads Weapons/ plus the type name from Resources, mounts it and refreshes CarShooting; NONE
	/// leaves objBaseWeapon null.
	/// </summary>
	public void OnBaseWeaponChanged(BaseWeapons baseWeapon)
	{
		//Destroy old base weapon
		foreach (Transform child in transform.Find("Weapons").transform)
		{
			if (!child.GetComponent<PhotonView>())
			{
				if (child.gameObject.GetComponent<WeaponSetup>())
				{
					foreach (GameObject effects in child.gameObject.GetComponent<WeaponSetup>().gunShotEffectsList)
					{
						Destroy(effects);
					}
				}

				Destroy(child.gameObject);
			}
		}

		m_BaseWeapons = baseWeapon;
		objBaseWeapon = null;
		if (baseWeapon != BaseWeapons.NONE)
		{
			objBaseWeapon = (GameObject) Instantiate(Resources.Load("Weapons/" + baseWeapon, typeof (GameObject)));
			objBaseWeapon.name = baseWeapon.ToString();
			objBaseWeapon.transform.parent = transform.Find("Weapons").transform;
			objBaseWeapon.transform.localPosition = Vector3.zero;
			objBaseWeapon.transform.localEulerAngles = Vector3.zero;

			objBaseWeapon.GetComponent<WeaponSetup>().OnMount();

			CarShooting.UpdateSetup();
		}
	}

	public void OnRamWeaponChanged(RamWeapons ramWeapon)
	{
		m_RamWeapons = ramWeapon;
	}

	public void OnConsumableChanged(string consumableName)
	{
		// Starts from a fresh NONE consumable so an unknown name still leaves a non-null value.
		mountedConsumable = new CsGlobals.Consumable();
		mountedConsumable.typeConsumable = TypeConsumable.NONE;
		if (CsGlobals.consumableList.Exists(x => x.name == consumableName))
		{
			mountedConsumable = CsGlobals.consumableList.Find(x => x.name == consumableName);
		}
	}

	/// <summary>
	/// Same lookup as OnConsumableChanged for the ultimate upgrade slot.
	/// </summary>
	public void OnUltUpChanged(string ultUpName)
	{
		mountedUltUp = new CsGlobals.Consumable();
		mountedUltUp.typeConsumable = TypeConsumable.NONE;
		if (CsGlobals.consumableList.Exists(x => x.name == ultUpName))
		{
			mountedUltUp = CsGlobals.consumableList.Find(x => x.name == ultUpName);
		}
	}

	//VISIBILITY
	private void SetVisibility(bool visible)
	{
		// Toggles every child renderer.
		m_IsVisible = visible;

		var renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = visible;
		}
	}

	private GameObject tmpPoolGO;

	/// <summary>
	/// Uses a pooled explosion when the pool has one, activating it without moving it here;
	/// otherwise a new one appears at the car. The child BigExplosionCar then runs BigBang.
	/// </summary>
	[PunRPC]
	void MakeExplosionEffects()
	{
		tmpPoolGO = null;
		if (PoolController.Instance)
		{
			tmpPoolGO = PoolController.Instance.GetObjectFromPool(ExplosionPrefab.name);
			if (tmpPoolGO != null)
			{
				tmpPoolGO.SetActive(true);
			}
			else
			{
				Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
			}
		}
		else
		{
			Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
		}
		GetComponentInChildren<BigExplosionCar>().BigBang();
	}

	//ULTIMATES EFFECTS
	//ARSONIST
	[PunRPC]
	void OnArsonistUltDot(float damage, float dotTime, int viewID)
	{
		// Only the owner runs the burn, so its damage is applied once and reaches other clients as
		// health through SerializeState.
		if (PhotonView.isMine)
		{
			onArsonistUlt = true;
			arsonistDotDamage = damage;
			arsonistDotTime = dotTime;
			arsonistDamageDealerID = viewID;
			arsonistDotTimer = 0;
		}
	}

	/// <summary>
	/// Restores health to the table hp times the level multiplier, or 750 times the multiplier when
	/// the car is not listed, resets max health to match, and repairs wheels.
	/// </summary>
	[PunRPC]
	void OnHeal()
	{
		m_Health = 750 * currentLevelCarKoef.hp;
		CsGlobals.Car car = CsGlobals.carList.Find(
			x => x.name == name.Replace("(Clone)", string.Empty)
			);
		if (car != null)
		{
			m_Health = (float) car.hp * currentLevelCarKoef.hp;
		}
		m_maxHealth = m_Health;

		OnHealthChanged();
		GetComponent<CarVisuals>().RepairWheel();
		GetComponent<RCCCarControllerV2>().repairNow = true;
	}

	[PunRPC]
	void OnBaseWeapon(int baseWeapon)
	{
		OnBaseWeaponChanged((BaseWeapons) baseWeapon);
	}

	[PunRPC]
	void OnRamWeapon(int ramWeapon)
	{
		OnRamWeaponChanged((RamWeapons) ramWeapon);
	}

	/// <summary>
	/// Runs on every client: destroys the networked launcher and weapon objects and every
	/// SpecWeapons child locally, teleports, restores health from the table like OnHeal, notifies
	/// visuals, input and the following camera, and attaches new HUD text.
	/// </summary>
	[PunRPC]
	void OnRespawn(Vector3 spawnPosition, Quaternion spawnRotation)
	{
		//destroy SpecWeapon
		if (objSpecWeaponLauncher != null && objSpecWeaponLauncher.GetComponent<PhotonView>())
		{
			Destroy(objSpecWeaponLauncher);
		}

		if (objSpecWeapon != null && objSpecWeapon.GetComponent<PhotonView>())
		{
			Destroy(objSpecWeapon);
		}

		foreach (Transform child in transform.Find("Chassis/SpecWeapons").transform)
		{
			Destroy(child.gameObject);
		}
		m_SpecWeapon = TypeSpecWeapon.NONE;
		//---------------------------------------------------------

		transform.position = spawnPosition;
		transform.rotation = spawnRotation;
		m_Health = 750 * currentLevelCarKoef.hp;

		CsGlobals.Car car = CsGlobals.carList.Find(
			x => x.name == name.Replace("(Clone)", string.Empty)
			);
		if (car != null)
		{
			m_Health = (float) car.hp*currentLevelCarKoef.hp;
		}
		CarVisuals.healthSav = m_Health;
		m_maxHealth = m_Health;

		OnHealthChanged();


		if (GetComponent<CarVisuals>() != null)
		{
			CarVisuals.OnRespawn();
		}
		if (GetComponent<CarInput>() != null)
		{
			GetComponent<CarInput>().OnRespawn();
		}

		CameraCarFollow cameraCarFollow = Camera.main.GetComponent<CameraCarFollow>();
		if (cameraCarFollow != null)
		{
			// Only a camera that follows this car resets.
			if (cameraCarFollow.GetTarget()  == this )
			{
				cameraCarFollow.OnRespawn();
			}
		}

		//HUD
		GameObject hud = (GameObject) Instantiate(Resources.Load("Prefabs/GUI/HUDText", typeof (GameObject)));
		hud.transform.parent = GameObject.Find("HUD").transform;
		hud.transform.localScale = Vector3.one;
		GetComponent<Car>().hudText = hud;
		GetComponent<RCCCarControllerV2>().repairNow = true;
		mText = hud.GetComponentInChildren<HUDText>();
		hud.AddComponent<UIFollowTarget>().target = transform.Find("Effects/target").transform;
		// WakeUp makes the rigidbody simulate again at once after the teleport.
		GetComponent<Rigidbody>().WakeUp();
	}

	/// <summary>
	/// Like OnRespawn without the spec-weapon cleanup and health restore.
	/// </summary>
	[PunRPC]
	void OnReset(Vector3 spawnPosition, Quaternion spawnRotation)
	{
		transform.position = spawnPosition;
		transform.rotation = spawnRotation;

		if (GetComponent<CarVisuals>() != null)
		{
			CarVisuals.OnRespawn();
		}
		if (GetComponent<CarInput>() != null)
		{
			GetComponent<CarInput>().OnRespawn();
		}

		CameraCarFollow cameraCarFollow = Camera.main.GetComponent<CameraCarFollow>();
		if (cameraCarFollow != null)
		{
			if (cameraCarFollow.GetTarget() == this)
			{
				cameraCarFollow.OnRespawn();
			}
		}

		//HUD
		GameObject hud = (GameObject) Instantiate(Resources.Load("Prefabs/GUI/HUDText", typeof (GameObject)));
		hud.transform.parent = GameObject.Find("HUD").transform;
		hud.transform.localScale = Vector3.one;
		GetComponent<Car>().hudText = hud;
		mText = hud.GetComponentInChildren<HUDText>();
		hud.AddComponent<UIFollowTarget>().target = transform.Find("Effects/target").transform;
		GetComponent<Rigidbody>().WakeUp();
	}

	// CATCH DOZER
	private GameObject blade;

	private bool onForward = false;
	private bool onBackward = false;

	private float timeStart = 0;
	private float timeProgress = 0;

	private Vector3 startPosition;
	private Vector3 endPosition;

	/// <summary>
	/// Grabs the Blade child of the car with this view id and slides it distanceHit local units
	/// forward over timeMoving seconds, then back over the same time, driven by CatchDozer each
	/// frame.
	/// </summary>
	[PunRPC]
	void OnCatchDozer(int viewId)
	{
		if (viewId > 0)
		{
			GameObject car = PhotonView.Find(viewId).gameObject;
			blade = car.transform.Find("Blade").gameObject;
			onCatch = true;
			onForward = true;
			timeStart = Time.time;
			startPosition = blade.transform.localPosition;
			endPosition = blade.transform.localPosition + Vector3.forward*distanceHit;
		}
	}

	/// <summary>
	/// Countdown between self-repair ticks, reset to 1 second after each one.
	/// </summary>
	private float timerRepair = 1;
	private float timeMoving = 0.5f;
	private float distanceHit = 2;

	private void CatchDozer()
	{
		if (onCatch)
		{
			if (onForward)
			{
				// Progress is elapsed time over timeMoving: 0.25 s into a 0.5 s move gives 0.5, so
				// the blade is 1 unit out of 2; Lerp clamps values past 1.
				timeProgress = (Time.time - timeStart)/timeMoving;
				blade.transform.localPosition = Vector3.Lerp(startPosition, endPosition, timeProgress);
				if (timeProgress >= 1)
				{
					timeStart = Time.time;
					onBackward = true;
					onForward = false;
				}
			}
			// The backward leg starts on the same frame the forward one finishes.
			if (onBackward)
			{
				timeProgress = (Time.time - timeStart)/timeMoving;
				blade.transform.localPosition = Vector3.Lerp(endPosition, startPosition, timeProgress);
				if (timeProgress >= 1)
				{
					onBackward = false;
					onCatch = false;
				}
			}
		}
	}

	//AURA CRUCIFIER
	[PunRPC]
	void OnAuraCrucifier(int viewId, float time)
	{
		// Turns on the UltAuraCrucifier child of the car with this view id for time seconds;
		// AuraCrucifier counts it down and hides it.
		if (viewId > 0)
		{
			GameObject car = PhotonView.Find(viewId).gameObject;
			aura = car.transform.Find("UltAuraCrucifier").gameObject;
			aura.SetActive(true);
			timeAura = time;
			onAura = true;
		}
	}

	private GameObject aura;

	private void AuraCrucifier()
	{
		if (onAura)
		{
			timeAura -= Time.deltaTime;
			if (timeAura < 0)
			{
				aura.SetActive(false);
				onAura = false;
			}
		}
	}

	//DISARMED
	[PunRPC]
	public void DisarmedEffect(float ultTime, bool isActive)
	{
		// Turns shooting, spec shooting and, for humans or bots with isUltShoot, the ultimate on
		// or off; each call sets the recharge to −10 and refreshes the bar. Turning off also
		// schedules a turn-on after ultTime.
		GetComponent<CarShooting>().enabled = isActive;
		GetComponent<CarShootingSpecWeapon>().enabled = isActive;
		if (!isBot || isUltShoot)
		{
			GetComponent<CarUlt>().enabled = isActive;
			GetComponent<CarUlt>().rechargeTime = -10;
			GetComponent<CarUlt>().rechargeProgressBar();
		}

		if (!isActive)
		{
			StartCoroutine(DisarmedEffectOFF(ultTime));
		}
	}

	/// <summary>
	/// Re-arms after the delay even if another call already did.
	/// </summary>
	IEnumerator DisarmedEffectOFF(float ultTime)
	{
		yield return new WaitForSeconds(ultTime);
		DisarmedEffect(0, true);
	}

	//SNAKE
	[PunRPC]
	public void SnakeUltEffect(float ultTime, float slowSpeed)
	{
		// Slows a living car to slowSpeed with speedRate 10; SnakeUltOFF restores the Start values
		// after ultTime.
		if (!isDead)
		{
			GetComponent<RCCCarControllerV2>().speedRate = 10;
			GetComponent<RCCCarControllerV2>().maxspeed = slowSpeed;
			StartCoroutine(SnakeUltOFF(ultTime));
		}
	}

	/// <summary>
	/// Each pending coroutine restores the speeds when its own time runs out.
	/// </summary>
	IEnumerator SnakeUltOFF(float ultTime)
	{
		yield return new WaitForSeconds(ultTime);
		GetComponent<RCCCarControllerV2>().speedRate = m_speedRate;
		GetComponent<RCCCarControllerV2>().maxspeed = m_speed;
	}

	//DrakoY2Shot
	[PunRPC]
	public void PeriodicDamage(float ultTime, float damageUltPercent, bool isPersentDamage, int elementInt, int viewID)
	{
		//без останвки цикла каждую секунду
		if ((ultTime > 0) && !isDead)
		{
			// Ticks once per second: while time is left and the car lives, each tick broadcasts an
			// OnGunHit2 spec-weapon hit and schedules the next with one second less, so ultTime 3
			// gives hits at 0, 1 and 2 seconds.
			float damage;
			if (isPersentDamage)
			{
				CsGlobals.Car car = CsGlobals.carList.Find(
					x => x.name == PhotonView.gameObject.name.Replace("(Clone)", string.Empty)
					);
				// Percent mode uses the table hp, not current health: hp 1000 at 5 gives 50.
				damage = car.hp*(damageUltPercent/100);
			}
			else
			{
				damage = damageUltPercent;
			}
			GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, damage, elementInt, viewID, (int) ClassWeapons.SpecWeapon, string.Empty);
			StartCoroutine(
				PeriodicDamageOFF(
					ultTime,
					damageUltPercent,
					isPersentDamage,
					elementInt,
					viewID
					)
				);
		}
	}

	IEnumerator PeriodicDamageOFF(
		float ultTime,
		float damageUltPercent,
		bool isPersentDamage,
		int elementInt,
		int viewID
		)
	{
		yield return new WaitForSeconds(1);
		ultTime = ultTime - 1;
		PeriodicDamage(ultTime, damageUltPercent, isPersentDamage, elementInt, viewID);
	}

	//CLAW MARK
	//PraetorUltBubbleMobile
	[PunRPC]
	void ClawUltEffect(float effectTime, bool isActive)
	{
		// isActive false turns the bubble on and true turns it off. On, the car floats without
		// control or gravity and its ultimate, base weapon and spec weapon damage are tripled by
		// xDamage after saving the old values; the weapon values changed are entries in the
		// CsGlobals weapon lists. Off restores them and makes the body dynamic again.
		if (!isActive)
			//включение эффектов
		{
			// a car already in the bubble stays in it as it is, as BableTouch does
			if (onBable)
				return;
			transform.Find("Effects/WaterShieldMobile").gameObject.SetActive(true);
			controllOn = isActive;
			rigid.useGravity = isActive;
			onBable = true;
			FriendlyFire(true);

			//x2 damage
			if (GetComponent<CarUlt>() != null)
			{
				ultDamage = GetComponent<CarUlt>().damageUltPercent;
				// A damageUltPercent of 40 becomes 120 while the bubble lasts.
				GetComponent<CarUlt>().damageUltPercent *= xDamage;
			}

			if (GetComponent<CarShooting>() != null && BaseWeapons != BaseWeapons.NONE)
			{
				CsGlobals.Weapon weapon = CsGlobals.weaponList.Find(x => x.name == GetComponent<Car>().BaseWeapons.ToString());
				shootDamage = weapon.damage;
				weapon.damage *= xDamage;

			}

			if (objSpecWeapon != null)
			{
				CsGlobals.Weapon specWeapon = CsGlobals.specWeaponList.Find(x => x.name == GetComponent<Car>().objSpecWeapon.name.Replace("(Clone)", string.Empty));
				// Spec weapons with no flat damage have their dps saved and scaled instead.
				if (specWeapon.damage == 0)
				{
					specDamage = specWeapon.dps;
					specWeapon.dps *= xDamage;					
				}
				else
				{
					specDamage = specWeapon.damage;
					specWeapon.damage *= xDamage;
				}

				Debug.Log("сохраненный урон" + specDamage);
			}

			StartCoroutine(ClawUltOff(effectTime));
		}
		else //выключение эффектов
		{
			transform.Find("Effects/WaterShieldMobile").gameObject.SetActive(false);
			controllOn = isActive;
			rigid.useGravity = isActive;
			// Clearing isKinematic undoes the lock set by the lift in Update.
			rigid.isKinematic = false;
			FriendlyFire(false);



			//x2off damage
			if (GetComponent<CarUlt>() != null)
			{
				GetComponent<CarUlt>().damageUltPercent = ultDamage;
			}

			if (GetComponent<CarShooting>() != null && BaseWeapons != BaseWeapons.NONE)
			{
				CsGlobals.Weapon weapon = CsGlobals.weaponList.Find(x => x.name == GetComponent<Car>().BaseWeapons.ToString());
				weapon.damage = shootDamage;
			}

			if (objSpecWeapon != null)
			{
				CsGlobals.Weapon specWeapon = CsGlobals.specWeaponList.Find(x => x.name == GetComponent<Car>().objSpecWeapon.name.Replace("(Clone)", string.Empty));
				if (specWeapon.damage == 0)
				{
					specWeapon.dps = specDamage;
				}
				else
				{
					specWeapon.damage = specDamage;
				}
			}

		}
	}

	/// <summary>
	/// Ends the bubble after effectTime unless it already ended; clearing onBable first stops the
	/// restore from running twice.
	/// </summary>
	IEnumerator ClawUltOff(float effectTime)
	{
		yield return new WaitForSeconds(effectTime);
		if (!onBable)
			yield break;
		onBable = false;
		ClawUltEffect(0, true);
	}

	[PunRPC]
	void BuffaloShieldOff()
	{
		//effect
		if (transform.Find("Effects/ExplosionRadius") != null)
		{
			transform.Find("Effects/ExplosionRadius").gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Only the owner changes the aim's friendly-fire flag, which is on while in the bubble.
	/// </summary>
	void FriendlyFire(bool isActive)
	{
		if (PhotonView.isMine)
			GameObject.Find("UIRootArea/AutocannonAIM").GetComponent<CarAim>().friendlyFire = isActive;
	}

	/// <summary>
	/// On remote copies the instantiation data is read by position: team, base weapon, ram weapon,
	/// consumable name, ultimate upgrade name, premium flag, nickname; the spawning call must send
	/// them in that order.
	/// </summary>
	void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		if (!PhotonView.isMine)
		{
			Team team = (Team) PhotonView.instantiationData[0];
			SetTeam(team);
			OnBaseWeaponChanged((BaseWeapons) PhotonView.instantiationData[1]);
			OnRamWeaponChanged((RamWeapons) PhotonView.instantiationData[2]);

			OnConsumableChanged((string) PhotonView.instantiationData[3]);
			OnUltUpChanged((string) PhotonView.instantiationData[4]);
			premiumOn = (bool) PhotonView.instantiationData[5];
			if (premiumOn)
				premiumKoeff = 1.0f + CsGlobals.consumableList.Find(x => x.typeConsumable == TypeConsumable.PremiumAccount).percent/100;

			NickName = (string) PhotonView.instantiationData[6];
			transform.Find("NamePlayer").GetComponent<TextMesh>().text = NickName;
		}

	}

	#endregion


	//SERIALIZE
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Health, visuals and movement share one stream, so writer and reader must call them in
		// this order.
		SerializeState(stream, info);
		CarVisuals.SerializeState(stream, info);
		CarMovement.SerializeState(stream, info);
	}

	/// <summary>
	/// The writer sends only health; the reader runs OnHealthChanged when the value differs, so
	/// remote copies also go through the death path.
	/// </summary>
	public void SerializeState(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext(m_Health);
		}
		else
		{
			float newHealth = m_Health;
			m_Health = (float) stream.ReceiveNext();
			if (m_Health != newHealth)
			{
				OnHealthChanged();
			}
		}
	}

	//Destroying
	
	void OnDestroy()
	{
		//health text destroy
		if (mText != null)
		{
			// Removes this car's HUD text objects along with the car.
			Destroy(mText.gameObject);
		}
		//player name text destroy
		if (mTextPlayerName != null)
		{
			Destroy(mTextPlayerName.gameObject);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
	}

	//STUN
	private void StunState()
	{
		if (stunOn == true)
		{
			timeStun = timeStun - Time.deltaTime;
			if (timeStun < 0)
			{
				stunOn = false;
				controllOn = true;
			}
		}
	}

	/// <summary>
	/// Freezes the car to maxspeed 20 and speedRate 10; Update restores the Start values after
	/// freezeTime.
	/// </summary>
	[PunRPC]
	public void SlowDownCar(float freezeTime)
	{
		GetComponent<RCCCarControllerV2>().maxspeed = 20;
		GetComponent<RCCCarControllerV2>().speedRate = 10;
		defrostTime = freezeTime;
		frozenCar = true;
	}

	#region camera motion

	private float velo;
	private float coeff;
	/// <summary>
	/// Speed bands for AddVelocity, picked by the absolute x velocity.
	/// </summary>
	private float coeffAdd_0_20 = 1.025f;
	private float coeffAdd_20_50 = 1.005f;
	private float coeffAdd_50_100 = 1.0025f;
	private float coeffAdd_100_250 = 1.0005f;
	private float coeffAdd_250_450 = 1.00025f;
	private float coeffAdd_450 = 1f;

	/// <summary>
	/// While the turbo timer runs, holding Vertical or Horizontal pushes the car forward each
	/// frame; at expiry onTurbo and cameraTurboConnect clear.
	/// </summary>
	private void TurboState()
	{
		if (onTurbo == true)
		{
			timerTurbo -= Time.deltaTime;

			if (Input.GetButton("Vertical") ||
				Input.GetButton("Horizontal"))
			{
				AddVelocity();
			}

			if (timerTurbo < 0)
			{
				onTurbo = false;
				cameraTurboConnect = false;
			}
		}
	}

	/// <summary>
	/// A speed of 0 or above 450 leaves coeff as it was; the push itself is forceCoef along the
	/// car's forward.
	/// </summary>
	private void AddVelocity()
	{
		velo = Mathf.Abs(gameObject.GetComponent<Rigidbody>().velocity.x);

		if (velo > 0 && velo <= 20)
		{
			coeff = coeffAdd_0_20;
		}
		if (velo > 20 && velo <= 50)
		{
			coeff = coeffAdd_20_50;
		}
		if (velo > 50 && velo <= 100)
		{
			coeff = coeffAdd_50_100;
		}
		if (velo > 100 && velo <= 250)
		{
			coeff = coeffAdd_100_250;
		}
		if (velo > 250 && velo <= 450)
		{
			coeff = coeffAdd_250_450;
		}
		
		
		gameObject.GetComponent<Rigidbody>().AddForce(transform.forward*forceCoef);
	}

	/// <summary>
	/// Pulls the camera back by addDistanceTurbo and up by addHeightTurbo over cameraTurboFullTime
	/// when turbo starts with Vertical held, and eases back after turbo ends; a ramp motion in
	/// progress takes precedence.
	/// </summary>
	private void TurboCameraMotion()
	{
		if ((onTurbo == true) && (Input.GetButton("Vertical")) &&
			(cameraTurboConnect == false))
		{
			cameraTurboTimer = 1f;
			cameraTurboMotion = true;
			cameraTurboConnect = true;
		}
		else
		{
			if ((cameraTurboMotion == true) && (cameraRampMotion == false))
			{
				if ((cameraTurboTimer > 0))
				{
					cameraTurboTimer = cameraTurboTimer - Time.deltaTime;
					// With the timer at 0.5 of 1, distance is the base plus 1.5 and height the
					// base plus 0.5; within 0.1 of the target it snaps and the timer goes just
					// below 0 to enter the return phase.
					cameraCar.distance = cameraDistance + addDistanceTurbo*((cameraTurboFullTime - cameraTurboTimer)/
						cameraTurboFullTime);
					cameraCar.height = cameraHeight + addHeightTurbo*((cameraTurboFullTime - cameraTurboTimer)/cameraTurboFullTime);
					if (cameraCar.distance > (cameraDistance + addDistanceTurbo - 0.1f))
					{
						cameraCar.distance = cameraDistance + addDistanceTurbo;
						cameraCar.height = cameraHeight + addHeightTurbo;
						cameraTurboTimer = -0.01f;
						return;
					}
				}
				if (cameraTurboTimer < 0 && onTurbo == false)
				{
					cameraTurboTimer = cameraTurboTimer - Time.deltaTime;
					// The timer keeps falling below 0, so at −0.5 the offset is back to half;
					// within 0.1 of the base the camera snaps home.
					cameraCar.distance = cameraDistance + addDistanceTurbo*((cameraTurboFullTime + cameraTurboTimer)/cameraTurboFullTime);
					cameraCar.height = cameraHeight + addHeightTurbo*((cameraTurboFullTime + cameraTurboTimer)/cameraTurboFullTime);
					if (cameraCar.distance < (cameraDistance + 0.1f))
					{
						cameraCar.distance = cameraDistance;
						cameraCar.height = cameraHeight;
						cameraTurboMotion = false;
					}
				}
			}
		}
	}

	#endregion

	#region xDamage

	private float damage;
	/// <summary>
	/// xDamage triples damage during the bubble; damage holds CarShooting's base value saved on the
	/// first double-damage frame.
	/// </summary>
	private float xDamage = 3;
	private bool saveDamage = true;

	/// <summary>
	/// While onX2 runs, CarShooting deals twice the saved base damage; at expiry the base returns
	/// and the local player's CarShooting is told the state ended.
	/// </summary>
	void X2State()
	{
		if (onX2 == true)
		{
			if (saveDamage)
			{
				damage = gameObject.GetComponent<CarShooting>().damage;
				saveDamage = false;
			}

			timerX2 -= Time.deltaTime;
			gameObject.GetComponent<CarShooting>().damage = damage*2;

			if (timerX2 < 0)
			{
				onX2 = false;
				gameObject.GetComponent<CarShooting>().damage = damage;
				LocalPlayer.gameObject.GetComponent<CarShooting>().OnChangeState(onX2, 0, 0, 0, true);
			}
		}
	}

	#endregion

	/// <summary>
	/// Owner only: pulls the camera in by addDistanceRamp while all wheels are airborne and lets it
	/// out again after landing; a turbo camera motion blocks it.
	/// </summary>
	private void CameraRamp()
	{
		if (!PhotonView.isMine)
			return;

		if (wheelColliderFL == null)
		{
			wheelColliderFL = GetComponent<RCCCarControllerV2>().FrontLeftWheelCollider;
			wheelColliderFR = GetComponent<RCCCarControllerV2>().FrontRightWheelCollider;
			wheelColliderRL = GetComponent<RCCCarControllerV2>().RearLeftWheelCollider;
			wheelColliderRR = GetComponent<RCCCarControllerV2>().RearRightWheelCollider;
		}

		if (!wheelColliderFL.isGrounded && !wheelColliderFR.isGrounded && !wheelColliderRL.isGrounded &&
			!wheelColliderRR.isGrounded)
		{
			if (cameraRampMotion == false)
			{
				cameraRampTimer = 1f;
				cameraRampMotion = true;
			}
			// Each change between airborne and grounded costs one frame before easing continues.
			if (allGrounded == true)
			{
				allGrounded = false;
				return;
			}
		}
		else
		{
			if ((allGrounded == false))
			{
				allGrounded = true;
				return;
			}
		}
		if ((cameraRampMotion == true) && (cameraTurboMotion == false))
		{
			if ((cameraRampTimer > 0 && allGrounded == false))
			{
				cameraRampTimer = cameraRampTimer - Time.deltaTime;
				// Halfway through the 1 s pull, distance is the base minus 1; within 0.05 of the
				// target it snaps and the timer goes just below 0.
				cameraCar.distance = cameraDistance - addDistanceRamp*((cameraRampFullTime - cameraRampTimer)/cameraRampFullTime);
				if (cameraCar.distance < (cameraDistance - addDistanceRamp + 0.05f))
				{
					cameraCar.distance = cameraDistance - addDistanceRamp;
					cameraRampTimer = -0.01f;
					return;
				}
			}
			if (cameraRampTimer < 0 && allGrounded == true)
			{
				cameraRampTimer = cameraRampTimer - Time.deltaTime;
				// After landing the timer keeps falling, so the pull shrinks back and snaps to the
				// base distance.
				cameraCar.distance = cameraDistance - addDistanceRamp*((cameraRampFullTime + cameraRampTimer)/cameraRampFullTime);
				if (cameraCar.distance > (cameraDistance - 0.05f))
				{
					cameraCar.distance = cameraDistance;
					cameraRampMotion = false;
				}
			}
		}
	}
}
