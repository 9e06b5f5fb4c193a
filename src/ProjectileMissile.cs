/*
 * Drives a networked missile that rests under its owner's car and, once enabled, flies, homes,
 * detects hits and then returns to its rest position. SendCreateProjectile arms it by adding a
 * kinematic Rigidbody and enabling the component. ResetProjectile later destroys that Rigidbody,
 * re-parents the missile and disables the component. Only the owning client moves the missile,
 * checks hits and sends the damage and effect RPCs. Every client runs the RPC handlers for
 * colliders, hit effects, burning ground and screen effects. The flags rocketLaunchUpTo5,
 * rocketLaunch, flagEnableCollider and flagBoom, plus target and the last raycast hit, carry the
 * flight state between frames.
 */
using UnityEngine;

public class ProjectileMissile:ProjectileBase{
    public float launchAngle = -15;
    public float offset = 1;
	public GameObject effectsRoot;
	public GameObject FireStartEffect;
	public GameObject Model;
	public GameObject Stand;
	private bool flagEnableCollider = false;
	
	/// <summary>
	/// Hides the base class field of the same name. It stays Other unless OnEnable sets Ult or
	/// Utility, and it is sent as an int in every OnGunHit2 RPC.
	/// </summary>
	public new ClassWeapons classWeapons = ClassWeapons.Other;
	/// <summary>
	/// Distance from the owner's position, updated in FixedUpdate on the owning client only.
	/// Colliders and raycast hits wait until it passes 5. On other clients it stays 0, so their
	/// colliders come on only through the EnableCollider RPC.
	/// </summary>
	private float distance = 0;	
	/// <summary>
	/// Set once the launch effects are switched on, and cleared by ResetProjectile so the next
	/// flight switches them on again.
	/// </summary>
	private bool rocketLaunchUpTo5 = false;
	private bool rocketLaunch = false;
	private bool _friendlyFire = false;
	private float deltaDistance;
    private LineRenderer line;
    private int indexChild;
    public CarUlt carUlt;
    private Vector3 effectPos;
    /// <summary>
    /// Latest raycast result, shared by FixedUpdate, FindInRadius and OnCollisionEnter.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Start value of launchAngle. FireUlt tilts launchAngle during flight, and ResetProjectile
    /// restores it from this copy.
    /// </summary>
    private float _launchAngle;
    public float delayBeforeMoveDef=0;
    /// <summary>
    /// Countdown in seconds before the missile leaves its parent. ResetProjectile refills it from
    /// delayBeforeMoveDef.
    /// </summary>
    private float delayBeforeMove=0;
    public Elements element;
    public float damageDoT = 0;
    public float timeDoT = 0;
    private EffectTime fireStartEffectTime;
    private GameObject tmpPoolGO = null;

    private void OnEnable()
    {
        if (Model != null)
            Model.SetActive(false);

        pv = GetComponent<PhotonView>();

        // The owner is taken from the grandparent transform, so a Car must sit two levels above
        // the missile when it spawns locally.
        if (m_Owner == null && pv.isMine)
            m_Owner = transform.parent.parent.GetComponent<Car>();

        if (m_Owner != null && m_Owner.autocannonAimTarget != null)
            target = m_Owner.autocannonAimTarget.transform;

        // The friendly-fire setting comes from the aim UI object and is read only on the owning
        // client. While it is false, hits need an enemy team or an owner with Team.None.
        if (GetComponent<PhotonView>().isMine && GameObject.Find("UIRootArea/AutocannonAIM").GetComponent<CarAim>() != null)
            _friendlyFire = GameObject.Find("UIRootArea/AutocannonAIM").GetComponent<CarAim>().friendlyFire;

        // Ultimate projectiles read their settings from the entry of the car they sit on (the
        // root, without "(Clone)").
        if (typeSpecWeapon == TypeSpecWeapon.ClawUlt || typeSpecWeapon == TypeSpecWeapon.SnakeUlt || typeSpecWeapon == TypeSpecWeapon.BinaryUlt || typeSpecWeapon == TypeSpecWeapon.FireUlt || typeSpecWeapon == TypeSpecWeapon.GuepardUlt)
        {
            CsGlobals.Car weaponSettings = CsGlobals.carList.Find(x => x.name == transform.root.name.Replace("(Clone)", string.Empty));
            damage =  weaponSettings.damage_from_ultimates;
            element = weaponSettings.carElement;
		    damageDoT = weaponSettings.damageDoT;
		    timeDoT   = weaponSettings.timeDoT;

            
            classWeapons = ClassWeapons.Ult;
        }

		// Utility weapons look up their settings by the enum name in specWeaponList, while
		// ultimates use the car entry above.
		if(typeSpecWeapon == TypeSpecWeapon.NeedlegunGrenade  || 
           typeSpecWeapon == TypeSpecWeapon.AutocannonGrenade || 
           typeSpecWeapon == TypeSpecWeapon.RocketJump || 
           typeSpecWeapon == TypeSpecWeapon.Napalm  ){
    	
    		CsGlobals.Weapon weaponSettings = CsGlobals.specWeaponList.Find(x => x.name == typeSpecWeapon.ToString());
			damage = weaponSettings.damage;
	        element = weaponSettings.element;

	        classWeapons = ClassWeapons.Utility;
    	}
    }

    void Start()
    {
         // carUlt is set only on the owning client. The ultimate hit branches and FindInRadius
         // read its fields.
         if(pv.isMine)
            if(m_Owner.GetComponent<CarUlt>())
                carUlt = m_Owner.GetComponent<CarUlt>();

        // ResetProjectile puts ultimate missiles back at this local position.
        effectPos = transform.localPosition;
        delayBeforeMove = delayBeforeMoveDef;
        _launchAngle = launchAngle;

    }

    void Update()
    {
        if (pv.isMine)
        {
            // When network time since creation exceeds LifeTime, the missile detonates where it
            // is.
            if(PhotonNetwork.time-m_CreationTime > LifeTime)
                OnProjectileHit(transform.position.x, transform.position.y, transform.position.z); 

            if (target == null && m_Owner != null && m_Owner.autocannonAimTarget != null)
                target = m_Owner.autocannonAimTarget.transform;
        }


        // This runs on the first Update after each enable and switches on the trail particles,
        // lights and the start flash.
        if (!rocketLaunchUpTo5)
        {
            effectsRoot.SetActive(true);
            rocketLaunchUpTo5 = true;

            foreach (Transform child in effectsRoot.transform)
            {
                if (child.gameObject.GetComponent<ParticleSystem>())
                    child.gameObject.GetComponent<ParticleSystem>().enableEmission = true;
                if (child.gameObject.GetComponent<Light>())
                    child.gameObject.GetComponent<Light>().enabled = true;
            }

            if (FireStartEffect != null)
            {
                FireStartEffect.SetActive(true);
                if (FireStartEffect.GetComponent<EffectTime>())
                    FireStartEffect.GetComponent<EffectTime>().StartTimer(2);
            }
        }

        // Once the missile is more than 5 units from the owner, colliders are switched on here
        // and, through one EnableCollider RPC, on all clients. Until then no collider hit can
        // happen near the launching car.
        if (distance>5 && !rocketLaunch)
        {
            rocketLaunch = true;

            if (GetComponent<BoxCollider>())
                GetComponent<BoxCollider>().enabled = true;

            if (GetComponent<SphereCollider>())
                GetComponent<SphereCollider>().enabled = true;

            if (!flagEnableCollider)
            {
                pv.RPC("EnableCollider", PhotonTargets.All);
                flagEnableCollider = true;
            }



        }
    }

    void FixedUpdate() {
		if(!pv) return;
		if (!flagBoom && pv.isMine) {
			
           
            // While the delay runs the missile stays parented. On the first step after it, the
            // missile detaches and becomes non-kinematic, which relies on the Rigidbody added in
            // SendCreateProjectile. It then moves Speed*fixedDeltaTime per step, for example
            // 40*0.02 = 0.8 units.
            if (delayBeforeMove > 0)
            {
                delayBeforeMove -= Time.fixedDeltaTime;
            }
            else
            {
                 if (transform.parent != null)
                {
                    GetComponent<Rigidbody>().isKinematic = false;
                    transform.parent = null;
                }

                transform.position += transform.forward * Speed * Time.fixedDeltaTime;
            }

		}

        if (Stand != null)
            Stand.SetActive(false);

		//calulate distance to spawn rocket
        if (pv.isMine)
        {

            // Homing missiles turn only while a target exists.
            distance = (transform.position - Owner.transform.position).magnitude;
            // Rotate the projectile if it's homing
            if (typeSpecWeapon == TypeSpecWeapon.NeedlegunGrenade ||
                typeSpecWeapon == TypeSpecWeapon.AutocannonGrenade ||
                typeSpecWeapon == TypeSpecWeapon.RocketJump ||
                typeSpecWeapon == TypeSpecWeapon.BinaryUlt ||
                typeSpecWeapon == TypeSpecWeapon.SnakeUlt ||
                typeSpecWeapon == TypeSpecWeapon.GuepardUlt ||
                typeSpecWeapon == TypeSpecWeapon.ClawUlt)
            {

                if (target != null)
                {
                    RotateProjectile();
                }
            }
            else if (typeSpecWeapon == TypeSpecWeapon.FireUlt && target != null)
            {
                float distanceToTarget = Vector3.Distance(transform.position, target.position);

                // FireUlt homes once it has flown farther from the owner than it is from the
                // target, or once the target is within 50 units. Otherwise it holds the
                // launchAngle pitch.
                if (distance > distanceToTarget || distanceToTarget < 50)
                {
                    RotateProjectile();
                }
                else
                {
                    transform.eulerAngles = (new Vector3(launchAngle, transform.eulerAngles.y, transform.eulerAngles.z));
                }
            }
            else if (typeSpecWeapon == TypeSpecWeapon.FireUlt && target == null)
            {
                transform.eulerAngles = (new Vector3(launchAngle, transform.eulerAngles.y, transform.eulerAngles.z));

                // With no target, beyond 10 units the pitch grows by offset each step until it
                // equals the negated start angle. For example, -15 with offset 1 climbs -14, -13
                // and so on, then stops at 15 after 30 steps.
                if (distance >= 10 && launchAngle != -_launchAngle)
                {
                    launchAngle += offset;
                }
            }
        }
		// Cast a ray straight ahead. If it hits an enemy car, apply damage
		if (distance>5 && pv.isMine) {
			// Raycast fills hit on every call, so hit.collider is null when nothing lies ahead.
			Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity);

			if (hit.collider != null) {
				// A hit counts only when the hit point is within one frame's travel. For example,
				// Speed 50 and a 0.02 delta allow 1 unit.
				if ((transform.position - hit.point).magnitude <= Speed * Time.deltaTime) {
					if (hit.collider.tag != "PickUp" && pv.isMine) {

					    // The missile resets before any damage is sent. OnProjectileHit below
					    // broadcasts SendCreateHitFx, which resets it again on every client.
					    ResetProjectile(); 

						if (hit.collider.tag == "Car") {
                           Car hitCar = hit.collider.gameObject.GetComponent<Car>();

							// The hit must not be the owner's own view. With friendly fire on, any
							// car counts; with it off, the owner must have Team.None or the teams
							// must differ.
							if (hit.collider.gameObject.GetComponent<PhotonView> ().viewID != Owner.GetComponent<PhotonView> ().viewID && (_friendlyFire ? hitCar.GetComponent<Car>() != null : m_Owner.Team == Team.None || hitCar.Team != m_Owner.Team)) {
                                
                                // On this raycast path, ultimate effects take their durations and
                                // damage-over-time values from the car settings. SnakeUlt also
                                // needs carUlt for its range.
                                if (typeSpecWeapon == TypeSpecWeapon.SnakeUlt)
                                {
                                    hitCar.GetComponent<PhotonView>().RPC("SnakeUltEffect", PhotonTargets.All, timeDoT, carUlt.range);
                                    hitCar.GetComponent<PhotonView>().RPC("PeriodicDamage", PhotonTargets.All, timeDoT, damageDoT, false, (int)element, m_Owner.GetComponent<PhotonView>().viewID);
                                }

                                if (typeSpecWeapon == TypeSpecWeapon.BinaryUlt)
									hitCar.GetComponent<PhotonView> ().RPC ("PeriodicDamage", PhotonTargets.All, timeDoT, damageDoT, false, (int)element, m_Owner.GetComponent<PhotonView> ().viewID);

                                if (typeSpecWeapon == TypeSpecWeapon.FireUlt)
                                    hitCar.GetComponent<PhotonView>().RPC("DisarmedEffect", PhotonTargets.All, timeDoT, false);

                                if (typeSpecWeapon == TypeSpecWeapon.ClawUlt)
                                {
                                    hitCar.GetComponent<PhotonView>().RPC("ClawUltEffect", PhotonTargets.All, timeDoT, false);
                                    hitCar.GetComponent<PhotonView>().RPC("PeriodicDamage", PhotonTargets.All, timeDoT, damageDoT, false, (int)element, m_Owner.GetComponent<PhotonView>().viewID);
                                }

								target = hitCar.transform; 

								// Base damage is applied and the missile detonates at the ray's
								// hit point. Every client then shows the hit car's screen effect.
								hitCar.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, damage, (int)element, m_Owner.GetComponent<PhotonView>().viewID, (int)classWeapons, typeSpecWeapon.ToString());
                                OnProjectileHit(hit.point.x, hit.point.y, hit.point.z);
                                pv.RPC("SendScreenEffect" ,  PhotonTargets.All, hitCar.GetComponent<PhotonView>().viewID , hit.point.x, hit.point.y, hit.point.z);
							}
							else if (m_Owner.name == "Target(Clone)")
							{
								// When the team test fails, an owner named "Target(Clone)" still
								// deals base damage, but without ultimate effects or a screen
								// effect.
								hitCar.GetComponent<PhotonView> ().RPC ("OnGunHit2", PhotonTargets.All, damage, (int)element, m_Owner.GetComponent<PhotonView> ().viewID, (int)classWeapons, typeSpecWeapon.ToString());
								OnProjectileHit (hit.point.x, hit.point.y, hit.point.z);
							}

						} else if (hit.collider.tag == "Obstacle" ||  hit.collider.tag == "terrain" || hit.collider.tag == "CameraCloser" || hit.collider.tag == "Untagged" || hit.collider.tag == "Transparentable") {
                            Debug.Log("Magnitude check!");
                            OnProjectileHit (hit.point.x, hit.point.y, hit.point.z); 
						}
					// Area damage runs on every non-PickUp hit, including terrain, and skips the
					// car hit directly. Its radius comes from the owner's CarUlt, so an owner
					// without one deals none.
					if (carUlt != null)
						FindInRadius(damage);
                    }
                    
				}
			}
		}
		
    }

    /// <summary>
    /// Damages each car within carUlt.aoeRadius of the raycast point, except the owner, teammates
    /// (unless the owner has Team.None) and the car hit directly. Each amount comes from the
    /// victim's hp entry. For example, hp 300 and damageUltPercent 30 give 300*(30/3/100) = 30.
    /// </summary>
    private void FindInRadius(float damage)
    {
        GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
        foreach (GameObject go in cars)
        {
            float distance = Vector3.Distance(hit.point, go.transform.position);
            if (distance < carUlt.aoeRadius && go.GetComponent<Car>()!= m_Owner)
            {
                if (go.GetComponent<Car>().Team == Team.None || go.GetComponent<Car>().Team != m_Owner.Team)
                {
                    // If the ray hit something that is not a car, the right side is true, so no
                    // car is skipped.
                    if (go.GetComponent<Car>() != hit.collider.gameObject.GetComponent<Car>() || hit.collider.gameObject.GetComponent<Car>() == null)
                    {
                        CsGlobals.Car weaponSettings = CsGlobals.carList.Find(x => x.name == go.name.Replace("(Clone)", string.Empty));
                        go.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, weaponSettings.hp * (carUlt.damageUltPercent/3f / 100), (int)element, m_Owner.GetComponent<PhotonView>().viewID, (int)classWeapons, typeSpecWeapon.ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on every client so that remote copies of the missile collide too.
    /// </summary>
    [PunRPC]
    void EnableCollider()
    {
        if (GetComponent<BoxCollider>())
            GetComponent<BoxCollider>().enabled = true;

        if (GetComponent<SphereCollider>())
            GetComponent<SphereCollider>().enabled = true;
    }
	
    /// <summary>
    /// Arms a missile for flight. It adds a gravity-free kinematic Rigidbody and re-enables the
    /// component that ResetProjectile turned off. It also applies the creation time, start
    /// position, id and rotation.
    /// </summary>
    [PunRPC]
	public void SendCreateProjectile(int typeAddWeapon, Vector3 position, Quaternion rotation, double createTime, int projectileId, bool flagClear)
	{	
		TypeSpecWeapon typeWeapon = (TypeSpecWeapon)typeAddWeapon;

        float timeFixed = Time.realtimeSinceStartup;

        gameObject.AddComponent<Rigidbody>();
        gameObject.GetComponent<Rigidbody>().useGravity = false;
        gameObject.GetComponent<Rigidbody>().isKinematic = true;

        ProjectileBase projectileBase = gameObject.GetComponent<ProjectileBase>();
        projectileBase.enabled = true;

        projectileBase.SetCreationTime(createTime);
        projectileBase.SetStartPosition(position);
        projectileBase.SetProjectileId(projectileId);

		gameObject.transform.rotation = rotation;

        PhotonView thisView = GetComponent<PhotonView>();
        GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
        GameObject ownerGO = null;
        
        // The owner is the tagged car whose PhotonView id equals this object's view id. If more
        // than one matches, the last one wins.
        foreach (GameObject go in cars)
        {
            if (go != null &&  go.GetComponent<PhotonView>().viewID == thisView.viewID)
            {
                projectileBase.Owner = go.GetComponent<Car>();
                ownerGO = go;
            }
        }


        if (gameObject.GetComponent<AudioSource>())
        {
            gameObject.GetComponent<AudioSource>().Stop();
            gameObject.GetComponent<AudioSource>().Play();
        }

        // The AutocannonGrenade targets the eligible car nearest the owner, and savDistance 0
        // means none has been chosen yet. For example, cars at 30 and 12 units leave the one at
        // 12.
        if (projectileBase.typeSpecWeapon == TypeSpecWeapon.AutocannonGrenade)
        {
            cars = GameObject.FindGameObjectsWithTag("Car");
            float savDistance = 0.0f;
            float tmpDistance; ;
            foreach (GameObject go in cars)
            {
                if (go != null)
                {
                    if (projectileBase.Owner.gameObject != go && (_friendlyFire ? (go.GetComponent<Car>() != null) : (go.GetComponent<Car>().Team != projectileBase.Owner.Team || projectileBase.Owner.Team == Team.None)))
                    {
                        
                        tmpDistance = (go.transform.position - projectileBase.Owner.transform.position).magnitude;
                        if (savDistance <= 0 || savDistance > tmpDistance)
                        {
                            savDistance = tmpDistance;
                            projectileBase.target = go.transform;
                        }
                    }
                }
            }
        }
        // With flagClear set, every child under the owner's Chassis/SpecWeapons is destroyed.
        // Networked children go through PhotonNetwork.Destroy.
        if (flagClear && ownerGO != null)
            foreach (Transform child in ownerGO.transform.Find("Chassis/SpecWeapons").transform)
                {

                    if (child.gameObject.GetComponent<PhotonView>())
                    {
                        PhotonNetwork.Destroy(child.gameObject);
                    }
                    else
                        Destroy(child.gameObject);
                }

    }

	// Rotates the projectile toward the target
	void RotateProjectile()
	{
        // Turns toward the target's Effects child by a fraction Time.deltaTime*seekRate of the
        // remaining rotation. For example, seekRate 5 at 0.02 turns 10% each call.
        Quaternion newRotation = Quaternion.LookRotation(target.transform.Find("Effects").position - transform.position);
        transform.rotation = Quaternion.Lerp(transform.rotation, newRotation, Time.deltaTime * seekRate);       
	}
	
	/// <summary>
	/// Setting flagBoom stops FixedUpdate movement. Offline, only the hit effect is made, locally.
	/// Online, the owner broadcasts the effect and, for three weapon types, burning ground.
	/// </summary>
	public void OnProjectileHit (float pos_x, float pos_y, float pos_z) {
        flagBoom = true;

        if (PhotonNetwork.offlineMode)
        {
            SendCreateHitFx(pos_x, pos_y, pos_z);
        }
        else if (pv.isMine)
        {
            pv.RPC("SendCreateHitFx", PhotonTargets.All, pos_x, pos_y, pos_z);
            if (typeSpecWeapon == TypeSpecWeapon.Napalm || typeSpecWeapon == TypeSpecWeapon.ClawUlt || typeSpecWeapon == TypeSpecWeapon.NeedlegunGrenade)
            {
                Debug.Log("Created Burning ground with napalm");
                pv.RPC("SendCreateBurningGround", PhotonTargets.All, pos_x, pos_y, pos_z);
            }
        }

    }

    /// <summary>
    /// PhotonView is fetched again, since a collision can come before OnEnable has run. This path
    /// reads its ultimate durations and damage-over-time values from carUlt instead of the car
    /// settings. It also detonates at the missile's own position.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log("missle0 " + collision.collider.tag + "   " + collision.collider.name);
        pv = GetComponent<PhotonView>();

		if (pv.isMine) {
			// Checks the raycast hit's tag as well as the collision tag. That raycast result can
			// come from an earlier frame; with no raycast hit yet, no pickup is in the way.
			if (collision.collider.tag == "Car" && (hit.collider == null || hit.collider.tag != "PickUp")) {

                Car hitCar = collision.collider.gameObject.GetComponent<Car>();
					Debug.Log("missle2 " + collision.collider.tag + "   " + collision.collider.name);

					if (collision.collider.gameObject.GetComponent<PhotonView> ().viewID != Owner.GetComponent<PhotonView> ().viewID && (_friendlyFire ? hitCar.GetComponent<Car>() != null : m_Owner.Team == Team.None || hitCar.Team != m_Owner.Team)) {
                    
					Debug.Log("missle2 new target " + hitCar);
					target = hitCar.transform; 

                    if (typeSpecWeapon == TypeSpecWeapon.SnakeUlt)
                    {
                        hitCar.GetComponent<PhotonView>().RPC("SnakeUltEffect", PhotonTargets.All, carUlt.effectUltTime, carUlt.range);
                        hitCar.GetComponent<PhotonView>().RPC("PeriodicDamage", PhotonTargets.All, carUlt.timeDotEffect, carUlt.damageDotEffect, false, (int)element, m_Owner.GetComponent<PhotonView>().viewID);
                    }

                    if (typeSpecWeapon == TypeSpecWeapon.BinaryUlt)
						hitCar.GetComponent<PhotonView>().RPC("PeriodicDamage", PhotonTargets.All, carUlt.effectUltTime, carUlt.damageDotEffect, false, (int)element, m_Owner.GetComponent<PhotonView>().viewID);

                    if (typeSpecWeapon == TypeSpecWeapon.FireUlt)
                        hitCar.GetComponent<PhotonView>().RPC("DisarmedEffect", PhotonTargets.All, carUlt.effectUltTime, false);

                    if (typeSpecWeapon == TypeSpecWeapon.ClawUlt)
                    {
                        hitCar.GetComponent<PhotonView>().RPC("ClawUltEffect", PhotonTargets.All, carUlt.effectUltTime, false);
                        hitCar.GetComponent<PhotonView>().RPC("PeriodicDamage", PhotonTargets.All, carUlt.timeDotEffect, carUlt.damageDotEffect, false, (int)element, m_Owner.GetComponent<PhotonView>().viewID);
                    }

                    hitCar.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, damage, (int)element, m_Owner.GetComponent<PhotonView>().viewID, (int)classWeapons, typeSpecWeapon.ToString());
						OnProjectileHit (transform.position.x, transform.position.y, transform.position.z);
					}
					else if (m_Owner.name == "Target(Clone)")
					{
						hitCar.GetComponent<PhotonView> ().RPC ("OnGunHit2", PhotonTargets.All, damage, (int)element, m_Owner.GetComponent<PhotonView> ().viewID, (int)classWeapons, typeSpecWeapon.ToString());
						OnProjectileHit(transform.position.x, transform.position.y , transform.position.z);
					}

				} else if (collision.collider.tag == "Obstacle" ||  collision.collider.tag == "terrain" || collision.collider.tag == "CameraCloser" || collision.collider.tag == "Untagged" || collision.collider.tag == "Transparentable") {
					Debug.Log("missle1 " + collision.collider.tag + "   " + collision.collider.name);

					OnProjectileHit (transform.position.x, transform.position.y, transform.position.z);
				}
				// bounceCount counts every collision on the owning client, including hits that
				// deal no damage.
				bounceCount++;
			}		
		}

    /// <summary>
    /// Casts down from the hit point and takes the first "Untagged" hit, or failing that the first
    /// "terrain" hit. If neither is found, raycastPoint stays Vector3.zero and no ground effect is
    /// made.
    /// </summary>
    [PunRPC]
    public void SendCreateBurningGround(float posX, float posY, float posZ)
    {
        RaycastHit[] hit = Physics.RaycastAll(new Vector3(posX, posY, posZ), Vector3.down, Mathf.Infinity);

        Vector3 raycastPoint = Vector3.zero;

        foreach (RaycastHit h in hit)
        {
            if (h.collider.tag == "Untagged")
            {
                raycastPoint = h.point;
                break;
            }
        }

        if (raycastPoint == Vector3.zero)
        {
            foreach (RaycastHit h in hit)
            {
                if (h.collider.tag == "terrain")
                {
                    raycastPoint = h.point;
                    break;
                }
            }
        }

        if (raycastPoint != Vector3.zero && GroundFX != null)
        {
            if (GroundFX.GetComponent<BableTouch>() != null)
            {
                // The owner id is written to the GroundFX prefab before Instantiate, so the new
                // copy carries it. In the Tutorial level it is 1001 instead of the owner's view
                // id.
                if (CsGlobals.nameCurLevel == "Tutorial")
                GroundFX.GetComponent<BableTouch>().ownerID = 1001;
                else
                    GroundFX.GetComponent<BableTouch>().ownerID = Owner.GetComponent<PhotonView>().viewID;
            }
            if (GroundFX.GetComponent<BurningDOT>() != null)
            {
                if (CsGlobals.nameCurLevel == "Tutorial")
                    GroundFX.GetComponent<BurningDOT>().ownerID = 1001;
                else
                    GroundFX.GetComponent<BurningDOT>().ownerID = Owner.GetComponent<PhotonView>().viewID;
            }

            GameObject go = (GameObject)Instantiate(GroundFX, raycastPoint, Quaternion.identity);
            // The burning ground is destroyed after 15 seconds.
            Destroy(go, 15);
        }
    }

    /// <summary>
    /// A pooled hit effect is used when the pool has one; otherwise a new HitFX is instantiated.
    /// Each client then resets its copy of the missile.
    /// </summary>
    [PunRPC]
    public void SendCreateHitFx(float posX, float posY, float posZ)
    {
        tmpPoolGO = null;
        if (PoolController.Instance)
        {
            tmpPoolGO = PoolController.Instance.GetObjectFromPool(HitFX.name);
            if (tmpPoolGO != null)
            {
                tmpPoolGO.SetActive(true);
                tmpPoolGO.transform.position = new Vector3(posX, posY, posZ);
                tmpPoolGO.transform.rotation = transform.rotation;
            }
            else
                Instantiate(HitFX, new Vector3(posX, posY, posZ), transform.rotation);
        }
        else
            Instantiate(HitFX, new Vector3(posX, posY, posZ), transform.rotation);

        ResetProjectile();
    }

    /// <summary>
    /// Returns the missile to rest: the Rigidbody is removed, the collider is off, the flags and
    /// target are cleared and the component is disabled. Update and FixedUpdate then stop until
    /// SendCreateProjectile enables it again. This calls GetComponent&lt;SphereCollider&gt;()
    /// directly, so the object needs a SphereCollider.
    /// </summary>
    public void ResetProjectile()
    {
        delayBeforeMove = delayBeforeMoveDef;
        GetComponent<SphereCollider>().enabled = false;
        Destroy(gameObject.GetComponent<Rigidbody>());

        if (effectsRoot != null)
            effectsRoot.SetActive(false);

        if (Model != null)
            Model.SetActive(true);

        flagBoom = false;
        rocketLaunch = false;
        flagEnableCollider = false;
        rocketLaunchUpTo5 = false;
        target = null;

        if (pv.isMine)
        {
            if (typeSpecWeapon == TypeSpecWeapon.BinaryUlt || typeSpecWeapon == TypeSpecWeapon.SnakeUlt || typeSpecWeapon == TypeSpecWeapon.FireUlt || typeSpecWeapon == TypeSpecWeapon.ClawUlt || typeSpecWeapon == TypeSpecWeapon.GuepardUlt)
            {
                transform.parent = CsGlobals.GetTransformChild(Owner.transform, "Effects/UltEffect");
                // Ultimate missiles end up under the owner's Effects child, at the local position
                // recorded in Start.
                transform.parent = Owner.transform.Find("Effects").transform;
                transform.localPosition = effectPos;
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else
            {
                // Other missiles return to the owner's Chassis/SpecWeapons, at its origin.
                transform.parent = CsGlobals.GetTransformChild(Owner.transform, "Chassis/SpecWeapons");
                transform.parent = Owner.transform.Find("Chassis/SpecWeapons").transform;
                transform.localPosition = new Vector3(0, 0, 0);
            }
        }

        launchAngle = _launchAngle;
        enabled = false;
    }

    /// <summary>
    /// Every client passes the contact point to the hit car's BigExplosionCar. The screen flash
    /// plays only on the client that owns the hit car.
    /// </summary>
    [PunRPC]
    public void SendScreenEffect(int targetId , float posX, float posY, float posZ)
    {
        GameObject hitCar = PhotonView.Find(targetId).gameObject;
        hitCar.GetComponentInChildren<BigExplosionCar>().ProjctileContactPoint(new Vector3(posX, posY, posZ));
        if (hitCar.GetComponent<PhotonView>().isMine && hitCar.GetComponent<HitScreenEffect>())
            hitCar.GetComponent<HitScreenEffect>().FireOnScreen();
    }

    /// <summary>
    /// Stretches line from the missile's position to the given point.
    /// </summary>
    [PunRPC]
    public void SendLaserLine(int indexChild, float posX, float posY, float posZ)
    {
        line.SetPosition(0, transform.position);
        line.SetPosition(1, new Vector3(posX, posY, posZ));
    }
	
}
