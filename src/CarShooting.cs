/*
 * Runs a car's gun. Each frame the owning client checks the cooldown and ammo, raycasts forward
 * for an enemy car, rolls a hit chance and sends damage to that car through Photon RPCs. It then
 * broadcasts a fire state that drives muzzle and impact effects on every client. Weapon stats come
 * from CsGlobals.weaponList, matched by the car's BaseWeapons name in UpdateSetup, which Start
 * calls after caching the Car. m_LastShootTime is shared by the firing cooldown, the effect
 * shut-off in Update and projectile creation, while separate paths create networked projectiles
 * and resolve them by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarShooting : CarBase
{
    GameObject gun_shot;
    public float ShootDelay;
    public float ProjectileSpawnForwardOffset;
    float m_LastShootTime;
    int m_LastProjectileId;
    /// <summary>
    /// Reach of the effect raycasts in OnGunEffects; target finding uses the shorter
    /// forwardTargetRange.
    /// </summary>
    float Range = 1000f;
    public float damage = 0.5f;
    public GameObject BImpactFXCar;
    public GameObject BImpactFXGround;
    List<ProjectileMissile> m_Projectiles = new List<ProjectileMissile>();
    /// <summary>
    /// These hold defaults until UpdateSetup finds the weapon; currentMount is the remaining rounds
    /// and is decremented once per shot in UpdateShooting.
    /// </summary>
    public float timerOvercharge = 0f;
    float timeOvercharge = 5f;
    public float numberMount = 9999f;
    public float currentMount;
    public bool IsShooting { get; set; }
    public bool IsShooting2 { get; set; }
    private AudioSource audioOvercharge;
    /// <summary>
    /// Index of the muzzle effect that gets an impact raycast on the next firing, unless ShootDelay
    /// is 0.5 or more.
    /// </summary>
    private int numShotEffect;
    Elements element;
    Car car;
    float forwardTargetRange = 500f;
    public GameObject targetCar;
    public Gamemode gm;
    bool flagHitToTarget = false;
    /// <summary>
    /// Multiplier on the weapon's chanceToHit, applied only when the car is a bot.
    /// </summary>
    public float botAccuracy = 1;

    /// <summary>
    /// Extra hit chance as a fraction, set from a mounted Deadeye consumable; it stays 0 otherwise.
    /// </summary>
    float chanceToHitOfDeadeye = 0;

    void Start()
    {
        car = GetComponent<Car>();
        gm = GamemodeManager.CurrentGamemode.GetGamemodeType();
        audioOvercharge = gameObject.transform.Find("Weapons").GetComponent<AudioSource>();
        UpdateSetup();
    }

    public void UpdateSetup()
    {
        // Start calls this after caching car; calls made before then return without changing
        // anything.
        if (!car)
        {
            return;
        }

        // Weapon stats are matched by the enum's name string; with no match, the previous
        // cartridge, reload and delay values stay.
        CsGlobals.Weapon currW = CsGlobals.weaponList.Find(x => x.name == car.BaseWeapons.ToString());
        if (currW != null)
        {
            timerOvercharge = currW.rechangeTimeCartridge;
            timeOvercharge = currW.rechangeTimeCartridge;
            numberMount = currW.numberRoundsCartridge;
            currentMount = currW.numberRoundsCartridge;
            ShootDelay = currW.rechange;
        }

        if (car.mountedConsumable.typeConsumable == TypeConsumable.Deadeye)
        {
            // The percent is stored as a fraction, so 25 becomes 0.25, which is added to every hit
            // roll.
            chanceToHitOfDeadeye = car.mountedConsumable.percent / 100f;
        }
    }

    void Update()
    {
        UpdateShooting();
        // Half the time since the last shot is compared with ShootDelay, so effects are switched
        // off while 2 to 6 ShootDelays have passed. With ShootDelay 0.1 that window is 0.2 to 0.6
        // seconds. This runs on every client, not only the owner, and repeats each frame inside
        // the window.
        if ((Time.realtimeSinceStartup - m_LastShootTime) * 0.5 > ShootDelay && (Time.realtimeSinceStartup - m_LastShootTime) * 0.5 < 3 * ShootDelay)
        {
            OnGunEffects(false, 0, 0, 0, true);
        }
    }

    void UpdateShooting()
    {
        // Only the owning client fires; other clients see the shot through the ChangeState RPC.
        if (!PhotonView.isMine)
        {
            return;
        }

        if (!car.IsVisible)
        {
            return;
        }

        if (!car.isBot)
        {
            OnOvercharge();
        }

        // Cooldown: at most one shot per ShootDelay seconds of real time.
        if ((Time.realtimeSinceStartup - m_LastShootTime) < ShootDelay)
        {
            return;
        }

        FindForwardTarget();

        // Nothing fires, and the cooldown is not used up, unless the forward ray found an enemy
        // car.
        if (car.forwardTarget == null)
        {
            return;
        }

        IsShooting = false;

        // The cooldown restarts here even if the weapon origin check below returns.
        m_LastShootTime = Time.realtimeSinceStartup;

        var origin = car.objBaseWeapon;

        if (origin == null)
        {
            return;
        }

        // This stays true when no weapon is mounted or the cartridge is empty, because the roll
        // below is skipped.
        flagHitToTarget = true;
        if (car.BaseWeapons != BaseWeapons.NONE && currentMount > 0)
        {
            CsGlobals.Weapon currW = CsGlobals.weaponList.Find(x => x.name == car.BaseWeapons.ToString());
            // Per-shot damage is damage per second times the delay between shots, so dps 10 and
            // rechange 0.2 give 2.
            damage = currW.dps * currW.rechange;
            element = currW.element;
            var chanceToHit = currW.chanceToHit;
            if (GetComponent<Car>().isBot)
            {
                chanceToHit = currW.chanceToHit * botAccuracy;
            }

            // Hit chance is the weapon chance (scaled for bots) plus the level coefficient plus
            // the Deadeye fraction, for example 0.6 + 0.1 + 0.15 = 0.85. A sum of 1 or more always
            // hits. A miss still spends a round but sends zero damage.
            flagHitToTarget = Random.Range(0, 1.0f) < chanceToHit + car.currentLevelCarKoef.chanceToHit + chanceToHitOfDeadeye;
            if (!flagHitToTarget)
            {
                damage = 0;
            }

            currentMount -= 1;
        }

        // Auto-target weapons damage the car found by FindForwardTarget; the RPC goes to all
        // clients, and OnGunHit2 applies it only on the client that owns that car.
        if (car.objBaseWeapon.GetComponent<WeaponSetup>().OnAutoTarget)
        {
            if (car.forwardTarget != null)
            {
                car.forwardTarget.GetComponent<PhotonView>().RPC(
                    "OnGunHit2", PhotonTargets.All,
                    damage, (int)element, PhotonView.viewID, 0, car.objBaseWeapon.name);
            }
        }
        else
        {
            var rayOrigin = transform.Find("Effects/DirectionFire");
            var rayDirection = rayOrigin.TransformDirection(Vector3.forward);

            RaycastHit hit;


            // A second ray along the same direction confirms that a car is ahead, but the damage
            // goes to car.autocannonAimTarget rather than to the hit object.
            if (Physics.Raycast(rayOrigin.position, rayDirection, out hit, forwardTargetRange))
            {
                if (hit.rigidbody)
                {
                    if (hit.transform.gameObject.tag == "Car")
                    {
                        if (car.autocannonAimTarget != null)
                        {
                            car.autocannonAimTarget.GetComponent<PhotonView>().RPC(
                                "OnGunHit2", PhotonTargets.All,
                                damage, (int)element, PhotonView.viewID, 0, car.objBaseWeapon.name);
                        }
                    }
                }
            }
        }
        // Sent after every shot, hit or miss, so all clients play muzzle and impact effects; the
        // hit flag decides whether the visual ray lands on the target.
        OnChangeState(true, 0, 0, 0, flagHitToTarget);
    }

    void FindForwardTarget()
    {
        var rayOrigin = transform.Find("Effects/DirectionFire");
        var rayDirection = rayOrigin.TransformDirection(Vector3.forward);
        // Cleared first so that a failed raycast leaves no stale target.
        car.forwardTarget = null;
        targetCar = null;
        RaycastHit hit;
        if (Physics.Raycast(rayOrigin.position, rayDirection, out hit, forwardTargetRange))
        {
            if (hit.rigidbody)
            {
                if (hit.transform.gameObject.tag == "Car")
                {
                    // In team games only cars on the opposing team count, and in deathmatch any
                    // car does; other game modes never get a target.
                    if (((gm == Gamemode.CommandGame && hit.transform.gameObject.GetComponent<Car>().Team != car.Team) || (gm == Gamemode.deathmatch)))
                    {
                        targetCar = hit.transform.gameObject;
                    }
                }
            }
        }

        if (targetCar != null)
        {
            car.forwardTarget = targetCar;
        }
    }


    public void OnChangeState(bool state, float eul_x, float eul_y, float eul_z, bool flagHitToTarget)
    {
        // Offline there is no network, so the effect change runs directly; online the RPC reaches
        // all clients, including this one.
        if (PhotonNetwork.offlineMode)
        {
            ChangeState(state, eul_x, eul_y, eul_z, flagHitToTarget);
        }
        else
        {
            PhotonView.RPC("ChangeState", PhotonTargets.All, state, eul_x, eul_y, eul_z, flagHitToTarget);
        }
    }

    [PunRPC]
    public void ChangeState(bool state, float eul_x, float eul_y, float eul_z, bool flagHitToTarget)
    {
        OnGunEffects(state, eul_x, eul_y, eul_z, flagHitToTarget);
    }

    public void OnGunEffects(bool state, float eul_x, float eul_y, float eul_z, bool flagHitToTarget)
    {
        if (car.objBaseWeapon == null)
        {
            return;
        }

        var currWeaponSetup = GetComponent<Car>().objBaseWeapon.GetComponent<WeaponSetup>(); ;
        bool onAutoTarget = currWeaponSetup.OnAutoTarget;
        currWeaponSetup.GunShotEffectSetStatus(state);
        int counter = -1;

        if (car.BaseWeapons != BaseWeapons.NONE)
        {
            // Effects come from the child under Weapons named after the BaseWeapons value, while
            // impact particles come from objBaseWeapon's WeaponSetup.
            var gunShotEffectsList = transform.FindChild("Weapons/" + car.BaseWeapons).GetComponent<WeaponSetup>().gunShotEffectsList.ToArray();
            // The effect index advances on each call and goes back to 0 once it has passed the
            // last index.
            if (numShotEffect > gunShotEffectsList.Length - 1)
            {
                numShotEffect = 0;
            }
            else
            {
                numShotEffect++;
            }
            counter = -1;

            foreach (GameObject go in gunShotEffectsList)
            {
                counter++;
                if (go != null)
                {
                    if (go.GetComponent<GunParticles>())
                    {
                        go.GetComponent<GunParticles>().ChangeState(state);
                    }
                    else
                    {
                        var emitters = go.transform.GetComponentsInChildren<ParticleEmitter>();
                        foreach (ParticleEmitter emitter in emitters)
                        {
                            emitter.emit = state;
                        }

                        var particleSystems = go.transform.GetComponentsInChildren<ParticleSystem>();
                        foreach (ParticleSystem ps in particleSystems)
                        {
                            if (state)
                            {
                                ps.Play();
                                ps.enableEmission = true;
                            }
                            else
                            {
                                ps.enableEmission = false;
                            }
                        }
                    }

                    RaycastHit hit;
                    var target = car.forwardTarget;

                    Transform targetTransform;
                    if (target != null)
                    {
                        // Each effect is turned toward the target's Effects child; without a
                        // target, the given Euler angles are applied, and every caller shown
                        // passes 0, 0, 0.
                        targetTransform = target.transform.Find("Effects").transform;
                        go.transform.LookAt(targetTransform);
                    }
                    else
                    {
                        if (go.transform.parent != null)
                        {
                            go.transform.localEulerAngles = new Vector3(eul_x, eul_y, eul_z);
                        }
                        targetTransform = null;
                    }

                    if (state)
                    {
                        // Only the current rotating effect spawns an impact, except for slow
                        // weapons (ShootDelay 0.5 or more), where every effect does.
                        if (counter == numShotEffect || ShootDelay >= 0.5f)
                        {
                            Vector3 target_dir;
                            if (target != null && onAutoTarget)
                            {
                                if (flagHitToTarget)
                                {
                                    // A hit aims at the target with up to 0.2 units of jitter per
                                    // axis.
                                    target_dir = targetTransform.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f)) - go.transform.position;
                                }
                                else
                                {
                                    // A miss picks a random sign per axis and offsets the aim by
                                    // 0.8 to 1.8 units, so the ray passes beside the target rather
                                    // than through its centre.
                                    float x = Random.Range(-1.0f, 1.0f) <= 0f ? -1 : 1;
                                    float y = Random.Range(-1.0f, 1.0f) <= 0f ? -1 : 1;
                                    float z = Random.Range(-1.0f, 1.0f) <= 0f ? -1 : 1;
                                    target_dir = targetTransform.position + new Vector3(Random.Range(0.8f, 1.8f) * x, Random.Range(0.8f, 1.8f) * y, Random.Range(0.8f, 1.8f) * z) - go.transform.position;
                                }
                            }
                            else
                            {
                                // Without an auto-target lock, the ray follows the effect's
                                // forward axis with a slight spread.
                                target_dir = new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 0f) + go.transform.forward;
                            }

                            if (Physics.Raycast(go.transform.position, target_dir, out hit, Range))
                            {
                                if (hit.rigidbody || hit.collider)
                                {
                                    bool isCar = hit.transform.gameObject.tag == "Car" ? true : false;
                                    // Car hits and other surfaces get different impact prefabs
                                    // from the weapon's WeaponSetup.
                                    GameObject newObj = currWeaponSetup.spawnParticle(isCar);
                                    if (newObj != null)
                                    {
                                        newObj.transform.position = hit.point;
                                        // Parenting to the hit object keeps the impact attached if
                                        // that object moves; the rotation aligns the impact's up
                                        // axis with the surface normal.
                                        newObj.transform.parent = hit.transform;
                                        newObj.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                                    }
                                    else
                                    {
                                        Debug.Log("Not find particle");
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public GameObject spawnParticle(bool isCar)
    {
        GameObject obj;
        if (isCar)
        {
            obj = (GameObject)Instantiate(BImpactFXCar);
        }
        else
        {
            obj = (GameObject)Instantiate(BImpactFXGround);
        }

        obj.SetActive(true);

        // Only direct children are activated; deeper descendants keep their saved active state.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            obj.transform.GetChild(i).gameObject.SetActive(true);
        }
        return obj;
    }

    [PunRPC]
    public void OnShoot(Vector3 position, Quaternion rotation, int projectileId, PhotonMessageInfo info)
    {
        double timestamp = PhotonNetwork.time;

        // The sender's timestamp is used as the creation time; without message info, the current
        // network time is used instead.
        if (info != null)
        {
            timestamp = info.timestamp;
        }


        CreateProjectile(position, rotation, timestamp, projectileId);
    }

    private Vector3 GetProjectileSpawnPosition()
    {
        // The spawn point moves further ahead as ping rises: 80 ms adds 10 * 80 * 0.001 = 0.8
        // units to the base offset.
        return transform.position + CarVisuals.VisualParent.forward * (ProjectileSpawnForwardOffset + 10 * PhotonNetwork.GetPing() * 0.001f);
    }

    public void CreateProjectile(Vector3 position, Quaternion rotation, double createTime, int projectileId)
    {
        m_LastShootTime = Time.realtimeSinceStartup;

        // Spawned at the world origin; SetStartPosition then supplies the real position.
        GameObject projectile = (GameObject)Instantiate(Resources.Load<GameObject>("Weapons/GunHits"), new Vector3(0f, 0f, 0f), rotation);
        projectile.name = "ZZZ_" + projectile.name;

        ProjectileMissile projectileissile = projectile.GetComponent<ProjectileMissile>();
        projectileissile.SetCreationTime(createTime);
        projectileissile.SetStartPosition(position);
        projectileissile.SetProjectileId(projectileId);

        projectileissile.Owner = Car;

        // Kept so that OnProjectileHit can find the projectile by id later.
        m_Projectiles.Add(projectileissile);
    }

    public void SendProjectileHit(int projectileId)
    {
        if (PhotonNetwork.offlineMode)
        {
            OnProjectileHit(projectileId);
        }
        else
        {
            // Online, only other clients receive this, so the local list is not touched by this
            // call.
            PhotonView.RPC("OnProjectileHit", PhotonTargets.Others, projectileId);
        }
    }

    [PunRPC]
    public void OnProjectileHit(int projectileId)
    {
        // Destroyed projectiles compare equal to null in Unity, so they are pruned before the id
        // lookup.
        m_Projectiles.RemoveAll((ProjectileMissile item) => item == null);
        // The first projectile with the id is taken and removed after its hit plays, so a repeated
        // message for the same id finds nothing.
        ProjectileMissile projectile = m_Projectiles.Find((ProjectileMissile item) => item.ProjectileId == projectileId);

        if (projectile != null)
        {
            projectile.OnProjectileHit(projectile.transform.position.x, projectile.transform.position.y, projectile.transform.position.z);
            m_Projectiles.Remove(projectile);
        }
    }


    public void SendGunHit(float damage, Elements element, int viewID, ClassWeapons classWeapons, string weaponName)
    {
        if (PhotonNetwork.offlineMode)
        {
            OnGunHit2(damage, (int)element, viewID, (int)classWeapons, weaponName);
        }
        else
        {
            // Only the owner broadcasts, so one hit is sent once rather than by every client that
            // runs this.
            if (PhotonView.isMine)
            {
                PhotonView.RPC("OnGunHit2", PhotonTargets.All, damage, (int)element, viewID, (int)classWeapons, weaponName);
            }
        }
    }

    [PunRPC]
    public void OnGunHit(float damage, int elementInt, int viewID, bool isGun)
    {
        // Damage is applied once, on the client that owns the car that was hit; other recipients
        // ignore the RPC.
        if (PhotonView.isMine)
        {
            // If the attacker's view no longer exists, damage is dealt with no source car.
            if (PhotonView.Find(viewID) == null)
            {
                car.DealDamage(damage, (Elements)elementInt, null, ClassWeapons.Gun, string.Empty);
            }
            else
            {
                car.DealDamage(damage, (Elements)elementInt, PhotonView.Find(viewID).gameObject.GetComponent<Car>(), ClassWeapons.Gun, string.Empty);
            }
        }
    }

    [PunRPC]
    public void OnGunHit2(float damage, int elementInt, int viewID, int classWeaponsInt, string weaponName)
    {
        // Works like OnGunHit but passes the weapon class and name through to DealDamage.
        if (PhotonView.isMine)
        {
            if (PhotonView.Find(viewID) == null)
            {
                car.DealDamage(damage, (Elements)elementInt, null, (ClassWeapons)classWeaponsInt, weaponName);
            }
            else
            {
                car.DealDamage(damage, (Elements)elementInt, PhotonView.Find(viewID).gameObject.GetComponent<Car>(), (ClassWeapons)classWeaponsInt, weaponName);
            }
        }
    }

    void OnOvercharge()
    {
    }
}
