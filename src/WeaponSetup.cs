/*
 * Mounts weapon models onto a car, attaches firing effects to them, and switches those effects on
 * and off. OnMount runs directly or through onMountFlag on the next Update. It clears the mount,
 * reads scale and fire data from the CsGlobals catalogs by car and weapon name, and places one or
 * two guns at the car's named gun points, then calls MountEffects. MountEffects fills
 * gunShotEffectsList from weaponsList, and GunShotEffectSetStatus later starts or stops everything
 * in that list, so OnMount must run before firing. RotationBase turns a named base child toward a
 * target, and spawnParticle hands out impact effects from a pool or as new instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponSetup : MonoBehaviour {
	
	/// <summary>
	/// Its enum name is passed to GetTransformChild on the car. Main takes the car's mount scale
	/// and the catalog fire stats, and None skips the per-weapon scale.
	/// </summary>
	public	ClassWeapons	classWeapons;
	public GameObject	weaponPrefab;
	public SeatMountWeapons	seatMount;
	/// <summary>
	/// scaleMount, shootDelay and the two cartridge fields start from these defaults, which OnMount
	/// may overwrite from the catalogs.
	/// </summary>
	public float		scaleMount			= 1f;
	public float		shootDelay			= 1f;
	public bool			OnAutoTarget;
	public float		m_numberRoundsCartridge = 0;
	public float		m_rechangeTimeCartridge = 1f;
	/// <summary>
	/// Guns placed by the last OnMount; MountEffects reads this list to find effect points.
	/// </summary>
	public List<GameObject>		weaponsList = new List<GameObject>();
	
	/*
	 * Параметры визуальных эффектов при выстреле
	 */
	public List<GameObject>	gunShotEffectsList = new List<GameObject>();
	public Elements				element;
	[Header("Effects")]
	public	GameObject			gunMuzzleEffect;
	public	GameObject			gunCapsulasEffect;
	public	GameObject			gunShotEffect;
	public	GameObject			gunHitEffect;
	
	public	GameObject			BImpactFXCar;
	public	GameObject			BImpactFXGround;
	
	[Header("Projetile")]
	// Префаб пули
	public	GameObject			projectilePrefab;
	// Трансформ, куда создаются пульки при выстреле
	public	Transform			parentShot;
	
	[Header("SoundFX")]
	public	AudioSource			soundFX;
	/// <summary>
	/// Setting this true requests a remount: Update runs OnMount on the next frame and then clears
	/// the flag.
	/// </summary>
	public	bool				onMountFlag;
	/// <summary>
	/// Last state passed to GunShotEffectSetStatus. It starts false, so an initial stop call does
	/// nothing.
	/// </summary>
	private	bool				gunShotEffectStatusSav;
	
	/// <summary>
	/// Scratch slot for the pool lookup in spawnParticle.
	/// </summary>
	private GameObject 			tmpGO;
	
	public void OnMount () {
		// The list is emptied and the mount's children destroyed before new guns are built.
		// Object.Destroy takes effect at the end of the frame, so the old children still exist
		// while this call runs.
		weaponsList.Clear();
		
		// Очищаем место установки оружия
		foreach (Transform tr in transform) {
			Object.Destroy(tr.gameObject);
		}
		
		// Выясняем родительский трансформ
		var	carTransform	= transform.root;
		var currentGunPoint = CsGlobals.GetTransformChild(carTransform, classWeapons.ToString());
		/*
		 * Фактор умножения на скейл модели машины
		 */
		var scaleModel = CsGlobals.carList.Find(x => x.name == carTransform.name.Replace("(Clone)", string.Empty));
		if (scaleModel != null)
			if (classWeapons == ClassWeapons.Main)
				scaleMount = scaleModel.scaleSpecWeaponMount;

		/*
		 * Фактор умножения на скейл спец оружия
		 */
		var scaleSpecWeaponModel = CsGlobals.carSpecWeaponScaleList.Find(x => x.nameCar == carTransform.name.Replace("(Clone)", string.Empty) &&
									x.nameSpecWeapon == gameObject.name.Replace("(Clone)", string.Empty).Replace("Launcher", string.Empty));
		// This is applied after the car scale, so a matching car-and-weapon entry overrides it.
		// The weapon name also has Launcher removed before matching.
		if (scaleSpecWeaponModel != null)
			if (classWeapons != ClassWeapons.None)
				scaleMount = scaleSpecWeaponModel.scale;

		var number = CsGlobals.specWeaponList.Find(x => x.name == gameObject.name.Replace("(Clone)", string.Empty));
		// Fire rate, magazine size, reload time and element come from the catalog only for Main
		// weapons; other classes keep their inspector values.
		if (number != null) {
			if (classWeapons == ClassWeapons.Main) {
				shootDelay = number.rechange;
				m_numberRoundsCartridge = number.numberRoundsCartridge;
				m_rechangeTimeCartridge = number.rechangeTimeCartridge;
				element = number.element;
			}
		}
		/*
		 * Монтаж, левая и правая пушка
		 */
		if (seatMount == SeatMountWeapons.Sides) {
			GameObject leftGun;
			if (weaponPrefab != null) 
				leftGun = Object.Instantiate(weaponPrefab);
			else
				leftGun = gameObject;
		 
			Transform gunPoint 		= CsGlobals.GetTransformChild(carTransform, "Gun_point_left_01");
			Transform weaponMounting = CsGlobals.GetTransformChild(leftGun.transform, "join_weapon_left");

			// Gun scale is scaleMount times the car's own scale on each axis. For example,
			// scaleMount 0.5 on a car scaled (2, 2, 2) gives (1, 1, 1).
			leftGun.transform.localScale = new Vector3(scaleMount * carTransform.localScale.x, scaleMount * carTransform.localScale.y, scaleMount * carTransform.localScale.z);
			leftGun.transform.parent = gunPoint;
			// Under the gun point, the gun is shifted by the negated, scaled position of its
			// mounting joint, moving that joint toward the gun point. A joint at (0, 0.4, 0) with
			// scaleMount 0.5 gives (0, -0.2, 0).
			leftGun.transform.localPosition = -weaponMounting.transform.localPosition * scaleMount;
			// With no weaponPrefab the gun is this object, which keeps its own name.
			if (weaponPrefab != null)
				leftGun.name = weaponPrefab.name + "-left";
			// Setting parent keeps the world pose, so the gun stays where the gun point put it
			// while becoming a child of this object. The 90 degree yaw is then set relative to
			// this object.
			leftGun.transform.parent = transform;
			leftGun.transform.localEulerAngles = new Vector3(0f, 90f, 0f);

			// The left gun hides its right and top brackets, so only the left bracket shows.
			if (leftGun.transform.Find("join_weapon_right/GUN_right_mounting"))
				leftGun.transform.Find("join_weapon_right/GUN_right_mounting").gameObject.SetActive(false);
			if (leftGun.transform.Find("join_weapon_up/GUN_top_mounting"))
				leftGun.transform.Find("join_weapon_up/GUN_top_mounting").gameObject.SetActive(false);
			weaponsList.Add(leftGun);
			
			GameObject rightGun;
			if (weaponPrefab != null)
				rightGun = Object.Instantiate(weaponPrefab);
			else
				rightGun = gameObject;
			Transform gunPoint1 = CsGlobals.GetTransformChild(carTransform, "Gun_point_right_01");
			Transform weaponMounting1 = CsGlobals.GetTransformChild(rightGun.transform, "join_weapon_right");

			rightGun.transform.localScale = new Vector3(scaleMount * carTransform.localScale.x, scaleMount * carTransform.localScale.y, scaleMount * carTransform.localScale.z);
			rightGun.transform.parent = gunPoint1;
			rightGun.transform.localPosition = -weaponMounting1.localPosition * scaleMount;
			if (weaponPrefab != null)
				rightGun.name = weaponPrefab.name + "-right";
			rightGun.transform.parent = transform;
			rightGun.transform.localEulerAngles = new Vector3(0f, 90f, 0f);

			if (rightGun.transform.Find("join_weapon_left/GUN_left_mounting"))
				rightGun.transform.Find("join_weapon_left/GUN_left_mounting").gameObject.SetActive(false);
			if (rightGun.transform.Find("join_weapon_up/GUN_top_mounting"))
				rightGun.transform.Find("join_weapon_up/GUN_top_mounting").gameObject.SetActive(false);
			
			// Without a prefab both sides are this same object, and the check keeps it from being
			// listed twice.
			if (rightGun != leftGun)
				weaponsList.Add(rightGun);
		}
		/*
		 * Монтаж, левая и правая пушка на верхнем креплении
		 */
		if (seatMount == SeatMountWeapons.SidesTop) {
			// In SidesTop both guns attach by their top joint but sit at the left and right gun
			// points, and both side brackets are hidden.
			GameObject leftGun;
			
			if (weaponPrefab != null) 
				leftGun = Object.Instantiate(weaponPrefab);
			else
				leftGun = gameObject;

			Transform gunPoint = CsGlobals.GetTransformChild(carTransform, "Gun_point_left_01");
			Transform weaponMounting = CsGlobals.GetTransformChild(leftGun.transform, "join_weapon_up");
			leftGun.transform.localScale = new Vector3(scaleMount * carTransform.localScale.x, scaleMount * carTransform.localScale.y, scaleMount * carTransform.localScale.z);
			leftGun.transform.parent = gunPoint;
			leftGun.transform.localPosition = -weaponMounting.transform.localPosition * scaleMount;
			if (weaponPrefab != null)
				leftGun.name = weaponPrefab.name + "-left";
			leftGun.transform.parent = transform;
			leftGun.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			
			leftGun.transform.Find("join_weapon_right/GUN_right_mounting").gameObject.SetActive(false);
			leftGun.transform.Find("join_weapon_left/GUN_left_mounting").gameObject.SetActive(false);
			weaponsList.Add(leftGun);
			
			GameObject rightGun;
			
			if (weaponPrefab != null)
				rightGun = Object.Instantiate(weaponPrefab);
			else
				rightGun = gameObject;
			
			Transform gunPoint1 = CsGlobals.GetTransformChild(carTransform, "Gun_point_right_01");
			Transform weaponMounting1 = CsGlobals.GetTransformChild(rightGun.transform, "join_weapon_up");

			rightGun.transform.localScale = new Vector3(scaleMount * carTransform.localScale.x, scaleMount * carTransform.localScale.y, scaleMount * carTransform.localScale.z);
			rightGun.transform.parent = gunPoint1;
			rightGun.transform.localPosition = -weaponMounting1.localPosition * scaleMount;
			if (weaponPrefab != null)
				rightGun.name = weaponPrefab.name + "-right";
			rightGun.transform.parent = transform;
			rightGun.transform.localEulerAngles = new Vector3(0f, 90f, 0f);

			rightGun.transform.Find("join_weapon_right/GUN_right_mounting").gameObject.SetActive(false);
			rightGun.transform.Find("join_weapon_left/GUN_left_mounting").gameObject.SetActive(false);
			
			if (rightGun != leftGun)
				weaponsList.Add(rightGun);
		}
		/*
		 * Монтаж, верхняя пушка
		 */
		if (seatMount == SeatMountWeapons.Top) {
			GameObject topGun;
			if (weaponPrefab != null)
				topGun = Object.Instantiate(weaponPrefab);
			else
				topGun = gameObject;

			Transform gunPoint 		= CsGlobals.GetTransformChild(carTransform, "Gun_point_up");
			Transform weaponMounting = CsGlobals.GetTransformChild(topGun.transform, "join_weapon_up");

			topGun.transform.localScale = new Vector3(scaleMount * carTransform.localScale.x, scaleMount * carTransform.localScale.y, scaleMount * carTransform.localScale.z);
			topGun.transform.parent = gunPoint;
			topGun.transform.localPosition = -weaponMounting.transform.localPosition * scaleMount;
			if (weaponPrefab != null)
				topGun.name = weaponPrefab.name + "-top";
			topGun.transform.parent = transform;
			topGun.transform.localEulerAngles = new Vector3(0f, 90f, 0f);

			// Top mode finds the brackets by name with GetTransformChild and hides the side ones
			// when found.
			Transform _tr = CsGlobals.GetTransformChild(topGun.transform, "GUN_left_mounting");
			if (_tr)
				_tr.gameObject.SetActive(false);

			_tr = CsGlobals.GetTransformChild(topGun.transform, "GUN_right_mounting");
			if (_tr)
				_tr.gameObject.SetActive(false);
			
			weaponsList.Add(topGun);
		}
		/*
		 * Добавление спец эффектов выстрела пушке
		 */
		gunShotEffectsList.Clear();
		// The effect list was emptied just before this call, so it holds only effects for the guns
		// just mounted.
		MountEffects();
	}
	
	/// <summary>
	/// For each mounted gun, up to five named effect points are looked up. Each point found is
	/// cleared and gets a gun_shot instance, plus a muzzle_effect instance if that prefab is set,
	/// both placed at its origin. Without gunShotEffect nothing is spawned, not even the muzzle
	/// effect.
	/// </summary>
	void MountEffects () {
		foreach (GameObject group in weaponsList) {
			if (gunShotEffect == null)
				return;
			
			// Сбор всех точек для спаун эффекта вместе в один список
			List<Transform> gunEfcPoints = new List<Transform>();
			gunEfcPoints.Add(CsGlobals.GetTransformChild(group.transform, "join_fire_smoke_point_Bottom"));
			gunEfcPoints.Add(CsGlobals.GetTransformChild(group.transform, "join_fire_smoke_point_Up"));
			gunEfcPoints.Add(CsGlobals.GetTransformChild(group.transform, "join_fire_smoke_point_left"));
			gunEfcPoints.Add(CsGlobals.GetTransformChild(group.transform, "join_fire_smoke_point_right"));
			gunEfcPoints.Add(CsGlobals.GetTransformChild(group.transform, "join_fire_smoke_point"));

			foreach (Transform gunEfcPoint in gunEfcPoints) {
				/*
				 * Спаун эффекта выстрела
				 */
				if (gunEfcPoint != null) {
					// Очистка точки гроднации эффектов
					foreach (Transform tr in gunEfcPoint) {
						// Removing earlier effects keeps a remount from stacking duplicates on the
						// same point.
						Object.Destroy(tr.gameObject);
					}

					if (gunShotEffect != null) {
						var p = Object.Instantiate(gunShotEffect);
						p.name = "gun_shot";
						p.transform.parent = gunEfcPoint;
						p.transform.localPosition = Vector3.zero;
						p.transform.localRotation = Quaternion.identity;
						gunShotEffectsList.Add(p);
					}

					if (gunMuzzleEffect != null) {
						var p = Object.Instantiate(gunMuzzleEffect);
						p.name = "muzzle_effect";
						p.transform.parent = gunEfcPoint;
						p.transform.localPosition = Vector3.zero;
						p.transform.localRotation = Quaternion.identity;
						gunShotEffectsList.Add(p);
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns every effect in gunShotEffectsList on or off. Only a repeated off call returns early:
	/// saved false with state false returns, while saved true with state true goes on and
	/// retriggers the effects.
	/// </summary>
	public void GunShotEffectSetStatus (bool state) {
		if (gunShotEffectStatusSav == state && !gunShotEffectStatusSav)
			return;
		
		gunShotEffectStatusSav = state;
		
		foreach (GameObject fx in gunShotEffectsList) {
			// Projectile effects are reset and detached. The first call records the current parent
			// as parentShot, and later calls find the effect already detached and reattach it
			// there. Local pose is zeroed under that parent, and setting parent to null leaves it
			// at that world pose so it moves on its own.
			if (fx.GetComponent<F3DProjectile2>()) {
				fx.SetActive(false);
				fx.GetComponent<F3DProjectile2>().enabled = true;
				fx.GetComponent<F3DProjectile2>().OnSpawned();
				Transform parent = fx.transform.parent;
				if (parent == null)
					fx.transform.parent = fx.GetComponent<F3DProjectile2>().parentShot;
				else
					fx.GetComponent<F3DProjectile2>().parentShot = parent;
				fx.transform.localPosition = new Vector3(0f, 0f, 0f);
				fx.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				fx.transform.parent = null;
				fx.SetActive(true);
			}

			if (fx.GetComponent<EnableDeactiveFX>()) {
				fx.GetComponent<EnableDeactiveFX>().setEnabled = state;
			}
			
			/*
			 * Если есть компонент F3DProjectile
			 * за стрельбу и анимацию отвечает класс из Plugins
			 * F3DProjectile.cs
			 */
			if (fx.GetComponent<F3DProjectile>()) {
				// Same reset and detach for F3DProjectile, without the enable and OnSpawned steps.
				fx.SetActive(false);
				Transform parent = fx.transform.parent;
				if (parent == null)
					fx.transform.parent = fx.GetComponent<F3DProjectile>().parentShot;
				else
					fx.GetComponent<F3DProjectile>().parentShot = parent;
				fx.transform.localPosition = new Vector3(0f, 0f, 0f);
				fx.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				fx.transform.parent = null;
				fx.SetActive(true);
			}

			if (fx.GetComponent<GunParticles>()) {
				// Looping audio is requested only for Main weapons.
				fx.GetComponent<GunParticles>().b_LoopAudio = (classWeapons == ClassWeapons.Main);
				fx.GetComponent<GunParticles>().ChangeState(state);
			} else {// В противном случае режим стрельбы прописан здесь
				// Without GunParticles, the ParticleEmitter and ParticleSystem children are
				// toggled directly. Turning on restarts playback and enables emission; turning off
				// only stops emission, so live particles finish.
				ParticleEmitter[] pe = fx.transform.GetComponentsInChildren<ParticleEmitter>();
				foreach (ParticleEmitter p in pe) {
					p.emit = state;
				}
				
				// Поиск всех партиклов в дочерних объектах
				ParticleSystem[] ps = fx.transform.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem p in ps) {
					if (state) {
						p.Play();
						p.enableEmission = true;
					} else {
						p.enableEmission = false;
					}
				}
			}
			/*
			 * Если есть аудио-компонент
			 */
			if (soundFX != null && state == true) {
				// Stop then Play restarts the clip from the beginning. Because this is inside the
				// loop, the clip restarts once per listed effect.
				soundFX.Stop();
				soundFX.Play();
			}
		}
	}
	
	public void RotationBase (Quaternion autoTargetRotation, float speed) {
		// The base is looked up by name on every call; with no such child, nothing turns.
		Transform bazaTransform = CsGlobals.GetTransformChild(transform, "join_weapon_rotation_baza");
		if (bazaTransform != null) {
			// Speed 0 snaps straight to the target. Otherwise Lerp covers the fraction deltaTime ×
			// speed of the remaining turn on each call, for example 0.02 × 10 = 0.2. The product
			// with (0, 1, 0, 1) adds a quarter turn about Y once that quaternion is normalized.
			if (speed == 0f)
				bazaTransform.rotation = autoTargetRotation  * new Quaternion(0f, 1f, 0f, 1f);
			else
				bazaTransform.rotation = Quaternion.Lerp(bazaTransform.rotation, autoTargetRotation  * new Quaternion(0f, 1f, 0f, 1f), Time.deltaTime * speed);
		}
	}

	/// <summary>
	/// Returns an active impact effect for a car hit or a ground hit, or null when the matching
	/// prefab is unset. Placing the effect and ending it are left to the caller.
	/// </summary>
	public GameObject spawnParticle (bool isCar) {
		if (BImpactFXCar == null && isCar)
			return null;
		
		if (BImpactFXGround == null && !isCar)
			return null;
		
		GameObject fx;
		// Выбор глобального эффекта
		if (isCar) {
			if (PoolController.Instance) {
				// The pool is asked for an object by prefab name. When it has none, or there is no
				// PoolController, a new instance is made.
				tmpGO = PoolController.Instance.GetObjectFromPool(BImpactFXCar.name);
				if (tmpGO)
					fx = tmpGO;
				else
					fx = Object.Instantiate(BImpactFXCar);
			} else {
				fx = Object.Instantiate(BImpactFXCar);
			}
		} else {
			if (PoolController.Instance) {
				tmpGO = PoolController.Instance.GetObjectFromPool(BImpactFXGround.name);
				if (tmpGO)
					fx = tmpGO;
				else
					fx = Object.Instantiate(BImpactFXGround);
			} else {
				fx = Object.Instantiate(BImpactFXGround);
			}
		}
		
		// Pooled objects may come back inactive with inactive children, so the root and each
		// direct child are switched on; deeper descendants are left as they are.
		fx.SetActive(true);
		for (int i = 0; i < fx.transform.childCount; i++)
			fx.transform.GetChild(i).gameObject.SetActive(true);
		
		return fx;
	}
	
	/// <summary>
	/// OnMount runs here on the frame after onMountFlag is set, and the flag is cleared only after
	/// it returns.
	/// </summary>
	private void Update () {
		if (onMountFlag) {
			OnMount();
			onMountFlag = false;
		}
	}
}
