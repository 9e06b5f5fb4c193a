/*
 * Runs a car's ultimate ability: it counts charges, runs a recharge countdown, drives the HUD
 * button and progress bar for human players, and picks the effect by the object's name. Update
 * polls the cooldown, arms bots when their BotShoot reports ultReady, and calls ShootingUlt.
 * ShootingUlt spends a charge and either spawns a projectile or triggers a per-car effect, calling
 * it directly offline or by RPC to all clients online. Timed effects are coroutines that restart
 * themselves each second with one second less left, sharing fields such as burningTime, dpsUlt,
 * weaponDelayOld and onStop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarUlt : CarBase
{
    /// <summary>
    /// Maximum charges; 0 means unlimited, because ShootingUlt only blocks on an empty count when
    /// this is non-zero.
    /// </summary>
    public int numberCharges;
    /// <summary>
    /// Cooldown length in seconds, overwritten by UpdateSetup from the car table; for bots it is
    /// scaled, e.g. 20 s with botDelayKoef 1.5 gives 30 s.
    /// </summary>
    public float rechargeTimer;
    /// <summary>
    /// Percent of the target's table hp dealt per hit, e.g. hp 1000 and 15 give 150.
    /// </summary>
    public float damageUltPercent;
    /// <summary>
    /// Distance and raycast length for FindEnemies; Start replaces 0 with 2000.
    /// </summary>
    public float range;
    public float effectUltTime;
    public float timeDotEffect;
    public float damageDotEffect;
    /// <summary>
    /// Cap on enemyCarList in FindEnemies; 0 removes the cap.
    /// </summary>
    public int maxEnemies = 1;
    public float aoeRadius = 10.0f;
    public GameObject Trunk;
    public GameObject shotPrefab;
    /// <summary>
    /// Fire request set by input or bot logic; ShootingUlt clears it on every pass, whether or not
    /// it fires.
    /// </summary>
    public bool IsShooting = false;
    private Car car;
    public float ProjectileSpawnForwardOffset;
    private int m_LastProjectileId;
    private List<ProjectileMissile> m_Projectiles = new List<ProjectileMissile>();
    /// <summary>
    /// True while the cooldown runs; it blocks ShootingUlt and drives the button label and progress
    /// bar.
    /// </summary>
    private bool rechargeTimerStart = false;
    public float rechargeTime;
    private int numberChargesCurr;
    [HideInInspector] public RaycastHit hitCheck;
    /// <summary>
    /// Shared result list that FindEnemies and FindInAOE clear and refill.
    /// </summary>
    [HideInInspector] public List<GameObject> enemyCarList;
    /// <summary>
    /// Kill radius of the Buffalo blast; the warning indicator is drawn at buffaloRange + 15.
    /// </summary>
    public int buffaloRange = 20;
    /// <summary>
    /// Duration in seconds of the Drako, Barakuda and BigTrice effects.
    /// </summary>
    public float timeShield = 5.0f;
    /// <summary>
    /// HP restored per BigTriceHeal tick, applied as negative damage.
    /// </summary>
    public int restoreHP = 50;
    /// <summary>
    /// Multiplier on weapon delays during the Barakuda ult, e.g. 0.5 s becomes 0.4 s at 0.8.
    /// </summary>
    public float shootDelayCoef = 0.8f;
    /// <summary>
    /// Explosion threshold for DrakoDotDamage: a roll of 0 to 99 at or below it is lethal, so 2
    /// gives 3 chances in 100.
    /// </summary>
    int probExplosion = 2;
    float burningTime = 4.0f;
    /// <summary>
    /// Lerp factor for StopCar, multiplied by Time.deltaTime each frame.
    /// </summary>
    public int breakSpeed = 8;
    public float botDelayKoef = 1.0f;
    [HideInInspector] public GameObject timerUltButtonLabel;
    // Phantom ult Vars
    private bool is_phantom_ult = false;
    /// <summary>
    /// Set once the phantom dash timer has elapsed; from then on a trigger exit restores
    /// collisions.
    /// </summary>
    private bool is_phantom_ult_end = false;
    private int viewEnemy;
    /// <summary>
    /// Assigned in StopCar and read by UltPhantom.
    /// </summary>
    private Rigidbody rig;
    public float speed_phantom_ult;
    /// <summary>
    /// True while the dashing car overlaps a trigger, so UltPhantom leaves collision restore to
    /// OnTriggerExit.
    /// </summary>
    private bool in_trigger;
    /// <summary>
    /// Prefab name without "(Clone)"; it is the key for table lookups and for choosing the ult
    /// branch.
    /// </summary>
    private string carName = string.Empty;
    // end Phantom vars
    public GameObject buffaloUltFx;
    /// <summary>
    /// Spawned only by the owner in online mode; other clients spawn buffaloUltFx instead.
    /// </summary>
    public GameObject buffaloUltFxInv;
    /// <summary>
    /// Main gun delay saved before the Barakuda boost and written back when it ends.
    /// </summary>
    private float weaponDelayOld;
    /// <summary>
    /// Boosted spec weapon delay and name, compared each tick to detect a swapped or reset spec
    /// weapon.
    /// </summary>
    private float specWeaponDelay;
    private GameObject barakudaSpecWeapon;
    private string barakudaSpecWeaponName;
    /// <summary>
    /// Makes BigTriceHeal run its one-time setup only on the first pass of a chain.
    /// </summary>
    private bool b_TriceTimerStart = false;
    private CarShootingButton fireButton;
    private CarSpecShootingButton specButton;
    private RCCCarControllerV2 rcc;
    float dpsUlt;
    float shieldDamage;
    /// <summary>
    /// While true, Update calls StopCar every frame; BigTriceHeal sets and clears it.
    /// </summary>
    bool onStop = false;
    public bool b_effect;
    public IEnumerator BuffaloCorotine;
    /// <summary>
    /// Reset to false when the Buffalo ult fires and again after BuffaloUlt reads it.
    /// </summary>
    public bool isAlreadyDead = false;

    private UISlider ultProgressBar;
    private GameObject fireUltButton;

    /// <summary>
    /// The progress bar moves between these bounds during the cooldown, not over the full 0 to 1.
    /// </summary>
    private float UltSliderMinValue = 0.5f;
    private float UltSliderMaxValue = 1.0f;

    Elements element;
    /// <summary>
    /// Caches the stripped name, finds HUD objects only for human players, refills charges and
    /// loads table values.
    /// </summary>
    void Start()
    {
        carName = gameObject.name.Replace("(Clone)", string.Empty);

        if (!GetComponent<Car>().isBot)
        {
            ultProgressBar = GameObject.Find("UltraProgressbar").GetComponent<UISlider>();
            fireUltButton = GameObject.Find("UltraButton");
        }

       
        numberChargesCurr = numberCharges;
        if (range == 0.0f)
        {
            range = 2000.0f;
        }

        // Only creates the enumerator; nothing here starts it.
        BuffaloCorotine = BuffaloUlt(5f);

        // Must follow the carName assignment, because the table lookup matches on it.
        UpdateSetup();
    }

    /// <summary>
    /// Copies element, damage-over-time values and cooldown from the matching car table entry; with
    /// no match, the inspector values stay.
    /// </summary>
    void UpdateSetup()
    {
        CsGlobals.Car findCar = CsGlobals.carList.Find(x => x.name == carName);
        if (findCar != null)
        {
            element = findCar.carElement;
            dpsUlt = findCar.damageDoT;
            burningTime = findCar.timeDoT;
            probExplosion = findCar.probExplosion;

            rechargeTimer = findCar.rechargeTimeUlt;
            if (GetComponent<Car>().isBot)
                rechargeTimer = findCar.rechargeTimeUlt * botDelayKoef;
        }
    }

    /// <summary>
    /// Each frame: count down the cooldown, refresh the HUD, arm bots, attempt the ult, then apply
    /// braking if the BigTrice heal is active.
    /// </summary>
    void Update()
    {
        // Cached lazily so the first Update still works if Start ran before Car was ready.
        if (car == null)
        {
            car = GetComponent<Car>();
        }
        if (rechargeTimerStart)
        {
            rechargeTime -= Time.deltaTime;

            // The cooldown ends once the time drops below zero, and the button becomes usable
            // again.
            if (rechargeTime < 0.0f)
            {
                rechargeTimerStart = false;
                if (!car.isBot)
                {
                    fireUltButton.GetComponent<UIButton>().isEnabled = true;
                    timerUltButtonLabel.SetActive(false);
                }
            }
            else
            {
                if (!car.isBot)
                {
                    // Shows one decimal, e.g. 3.46 becomes "3.5".
                    timerUltButtonLabel.GetComponent<UILabel>().text = string.Format("{0:0.0}", rechargeTime);
                }
            }
        }
        if (!car.isBot)
        {
            rechargeProgressBar();
        }
        // Bots fire as soon as the cooldown is over and BotShoot reports ultReady; the object must
        // have a BotShoot component.
        if (car.isBot && !rechargeTimerStart && transform.GetComponent<BotShoot>().ultReady)
        {
            IsShooting = true;
        }
        if (IsShooting)
        {
            ShootingUlt(car.SpecWeapon);
        }
        if (onStop)
        {
            StopCar();
        }
    }

    /// <summary>
    /// Only the owner fires, and only while visible and with charges left. It then consumes the
    /// request, starts the cooldown and runs the branch for this car's name.
    /// </summary>
    void ShootingUlt(TypeSpecWeapon _typeSpecWeapon)
    {
        if (!PhotonView.isMine)
            return;
        if (!Car.IsVisible)
            return;
        if (numberChargesCurr <= 0 && numberCharges != 0)
            return;
        // Clears a request made during the cooldown, so it does not fire on its own when the
        // cooldown ends.
        if (!IsShooting || rechargeTimerStart)
        {
            IsShooting = false;
            return;
        }                

        IsShooting = false;
        rechargeTimerStart = true;
        rechargeTime = rechargeTimer;
        numberChargesCurr -= 1;
        if (!car.isBot)
        {
            fireUltButton.GetComponent<UIButton>().isEnabled = false;
            timerUltButtonLabel.SetActive(true);
        }

        // Projectile cars return from this branch, so none of the effect branches below run for
        // them.
        if (carName == "Snake" ||
            carName == "Scorpio" ||
            carName == "Spider" ||
            carName == "Claw" ||
            carName == "WildBoar")
        {
            GameObject currTarget = car.autocannonAimTarget;

            // True when no spec weapon charges remain; it is passed along with the RPC.
            bool localShellCount = (car.NumberChargesSpecWeapon <= 0) ? true : false;
            // Network time sent with the projectile, so every client starts it from the same
            // moment.
            double creationTime = PhotonNetwork.time;
            Quaternion rotation;
            // Aims at the target's "Effects" child when an autocannon target exists, otherwise
            // along the car's visual heading.
            if (currTarget != null)
            {
                rotation = Quaternion.LookRotation(currTarget.transform.Find("Effects").position - transform.position);
            }
            else
            {
                rotation = CarVisuals.VisualParent.rotation;
            }
            // Offline builds the projectile directly; online, the RPC goes through the UltEffect
            // child's PhotonView to all clients, this one included.
            if (PhotonNetwork.offlineMode)
            {
                CreateProjectile(_typeSpecWeapon, GetProjectileSpawnPosition(), rotation, creationTime, m_LastProjectileId);
            }
            else
            {
                GameObject effectsUlt = transform.Find("Effects/UltEffect").gameObject;
                PhotonView photonView = effectsUlt.GetComponent<PhotonView>();
                photonView.RPC("SendCreateProjectile", PhotonTargets.All, (int)_typeSpecWeapon, GetProjectileSpawnPosition(), rotation, creationTime, m_LastProjectileId,
                    localShellCount);
            }
            return;
        }

        // Disables the respawn button until BuffaloUltFx turns it back on, shows the blast radius
        // on every client, and detonates after 5 s.
        if (carName == "Buffalo")
        {
            GameObject.Find("UIRootArea/Header/Right/RespawnButton").GetComponent<BoxCollider>().enabled = false;
            GetComponent<PhotonView>().RPC("BuffaloCaution", PhotonTargets.All);
            isAlreadyDead = false;
            StartCoroutine(BuffaloUlt(5f));
        }

        // BigTrice, Barakuda and Drako share one pattern: a direct call offline, otherwise an RPC
        // to all clients with this car's view id.
        if (carName == "BigTrice")
        {
            if (PhotonNetwork.offlineMode)
            {
                BigTriceUltFx(PhotonView.viewID);
            }
            else
            {
                GetComponent<PhotonView>().RPC("BigTriceUltFx", PhotonTargets.All, PhotonView.viewID);
            }
        }

        if (carName == "Barakuda")
        {
            if (PhotonNetwork.offlineMode)
            {
                BarakudaUlt(PhotonView.viewID);
            }
            else
            {
                GetComponent<PhotonView>().RPC("BarakudaUlt", PhotonTargets.All, PhotonView.viewID);
            }
        }


        if (carName == "Drako")
        {
            if (PhotonNetwork.offlineMode)
            {
                DrakoUltOn(PhotonView.viewID);
            }
            else
            {
                GetComponent<PhotonView>().RPC("DrakoUltOn", PhotonTargets.All, PhotonView.viewID);
            }
        }
    }

    [PunRPC]
    public void DrakoUltOn(int viewID)
    {
        GameObject car = PhotonView.Find(viewID).gameObject;
        Transform effect = car.transform.Find("Effects/UltEffect/DrakoUlt");
        if (effect != null)
        {
            effect.gameObject.GetComponent<EffectTime>().StartTimer(timeShield);
        }
    }

    /// <summary>
    /// Only the owner acts. With friendly fire on, any car is eligible; otherwise only other teams
    /// or Team.None. The burn parameters go to the target's view with this car as damage dealer.
    /// </summary>
    public void AddDrakoDot(int viewID)
    {
        PhotonView car = PhotonView.Find(viewID);
        Team otherTeam = car.GetComponent<Car>().Team;
        Team currentTeam = this.car.Team;
        bool friendlyFire = GameObject.Find("UIRootArea/AutocannonAIM").GetComponent<CarAim>().friendlyFire;
        if (PhotonView.isMine)
        {
            if ((friendlyFire && this.car.GetComponent<Car>() != null) || //we have catched FriendlyFire and can lightning anyone
                    (!friendlyFire && (currentTeam != otherTeam || otherTeam == Team.None))) //simple case, only try lightning enemies
            {
                car.RPC("DrakoDot", PhotonTargets.All, PhotonView.viewID, burningTime, probExplosion, dpsUlt, (int)element);
            }
        }
    }

    [PunRPC]
    public void DrakoDot(int damageDealer, float p_burningTime, int p_probExplosion, float p_dpsUlt, int elementInt)
    {
        car.transform.Find("Effects/BigBang").GetComponent<BigExplosionCar>().ActiveFireCar(true, p_burningTime);
        if (PhotonView.isMine)
        {
            burningTime = p_burningTime;
            probExplosion = p_probExplosion;
            CsGlobals.Car findCar = CsGlobals.carList.Find(x => x.name == car.name.Replace("(Clone)", string.Empty));
            dpsUlt = p_dpsUlt;
            GetComponent<Car>().onDrakoUlt = true;
            if (car.mountedConsumable.typeConsumable == TypeConsumable.AntiFire)
            {
                burningTime *= (1 - (car.mountedConsumable.percent / 100.0f));
            }
            StartCoroutine(DrakoDotDamage(1.0f, burningTime, damageDealer, elementInt));
        }
    }

    /// <summary>
    /// Applies damage before waiting, so the first tick lands at once. Each pass restarts itself
    /// with one second less; 4 s gives ticks at 0, 1, 2 and 3 s, and 2.4 s gives three ticks. The
    /// chain stops early if the car dies.
    /// </summary>
    IEnumerator DrakoDotDamage(float stepTime, float fullTime, int ddCar,  int elementInt)
    {
        int prob = Random.Range(0, 100);
        if (prob > probExplosion)
        {

            car.DealDamage(dpsUlt, Elements.Fire, PhotonView.Find(ddCar).GetComponent<Car>(), ClassWeapons.Ult);
        }
        else
        {
            // A lethal hit of twice current health in the attacker's element; fullTime is zeroed
            // so the chain ends.
            car.DealDamage(car.Health * 2, (Elements) elementInt, PhotonView.Find(ddCar).GetComponent<Car>(), ClassWeapons.Ult);
            fullTime = 0;
        }

        yield return new WaitForSeconds(stepTime);
        fullTime -= 1.0f;
        if (fullTime > 0 && !car.isDead)
        {
            StartCoroutine(DrakoDotDamage(1.0f, fullTime, ddCar, elementInt));
        }
        else
        {
            fullTime = 0;
            GetComponent<Car>().onDrakoUlt = false;
            StopCoroutine(DrakoDotDamage(0, 0, ddCar, elementInt));
        }        
    }

    [PunRPC]
    void BarakudaUlt(int viewID)
    {
        GameObject car = PhotonView.Find(viewID).gameObject;
        Transform effect = car.transform.Find("Effects/UltEffect/BarakudaShield");
        if (effect != null)
        {
            effect.gameObject.GetComponent<EffectTime>().StartTimer(timeShield);
        }
        // Saved before scaling, because the end of BarakudaShootDelay writes this value back.
        weaponDelayOld = car.GetComponent<CarShooting>().ShootDelay;
        car.GetComponent<CarShooting>().ShootDelay = car.GetComponent<CarShooting>().ShootDelay * shootDelayCoef;
        barakudaSpecWeapon = car.transform.Find("Chassis/SpecWeapons").gameObject;
        WeaponSetup barakudaSpecWeaponSetup = barakudaSpecWeapon.GetComponentInChildren<WeaponSetup>();
        if (barakudaSpecWeaponSetup != null)
        {
            barakudaSpecWeaponSetup.shootDelay = barakudaSpecWeaponSetup.shootDelay * shootDelayCoef;
            specWeaponDelay = barakudaSpecWeaponSetup.shootDelay;
            barakudaSpecWeaponName = barakudaSpecWeaponSetup.gameObject.name;
        }
        StartCoroutine(BarakudaShootDelay(1.0f, timeShield));
    }

    /// <summary>
    /// Each second it re-applies the coefficient if the spec weapon's name or delay no longer match
    /// the recorded ones. At the end it restores the main delay from weaponDelayOld and the spec
    /// delay from the weapon table's rechange value.
    /// </summary>
    IEnumerator BarakudaShootDelay(float stepTime, float fullTime)
    {
        yield return new WaitForSeconds(stepTime);
        fullTime -= 1.0f;
        // Relies on barakudaSpecWeapon being set by BarakudaUlt first.
        WeaponSetup barakudaSpecWeaponSetup = barakudaSpecWeapon.GetComponentInChildren<WeaponSetup>();
        if (barakudaSpecWeaponSetup != null)
        {
            if ((barakudaSpecWeaponName != barakudaSpecWeaponSetup.gameObject.name) || (specWeaponDelay != barakudaSpecWeaponSetup.shootDelay))
            {
                barakudaSpecWeaponSetup.shootDelay = barakudaSpecWeaponSetup.shootDelay * shootDelayCoef;
                specWeaponDelay = barakudaSpecWeaponSetup.shootDelay;
                barakudaSpecWeaponName = barakudaSpecWeaponSetup.gameObject.name;
            }
        }
        if (fullTime > 0 && !car.isDead)
        {
            StartCoroutine(BarakudaShootDelay(1.0f, fullTime));
        }
        else
        {
            gameObject.GetComponent<CarShooting>().ShootDelay = weaponDelayOld;
            barakudaSpecWeaponSetup = barakudaSpecWeapon.GetComponentInChildren<WeaponSetup>();
            if (barakudaSpecWeaponSetup != null)
            {
                CsGlobals.Weapon weaponSpec = CsGlobals.specWeaponList.Find(x =>
                    x.name == barakudaSpecWeaponSetup.name.Replace("(Clone)", string.Empty));
                if (weaponSpec != null)
                {
                    barakudaSpecWeaponSetup.shootDelay = weaponSpec.rechange;
                }
            }
            fullTime = 0;
            StopCoroutine(BarakudaShootDelay(0, 0));
        }        
    }


    [PunRPC]
    public void BigTriceUltFx(int viewID)
    {
        rcc = GetComponent<RCCCarControllerV2>();
        if (PhotonView.isMine && !GetComponent<Car>().isBot)
            specButton = GameObject.Find("FireButton").GetComponent<CarSpecShootingButton>();
        StartCoroutine(BigTriceHeal(1.0f, timeShield));
    }

    /// <summary>
    /// The first pass shows the shield, disables the spec button, sets ShieldTimer, broadcasts
    /// OnShield and starts braking. Each pass waits before healing, so timeShield 5 with restoreHP
    /// 50 gives five heals, 250 HP in all.
    /// </summary>
    IEnumerator BigTriceHeal(float stepTime, float fullTime)
    {
        if (!b_TriceTimerStart)
        {
            Transform effect = gameObject.transform.Find("Effects/UltEffect/BigTriceShield");
            if (effect != null)
            {
                effect.gameObject.GetComponent<EffectTime>().StartTimer(timeShield);
            }
            if (specButton != null)
                specButton.enabled = false;
            b_TriceTimerStart = true;
            GetComponent<CarShootingSpecWeapon>().ShieldTimer = timeShield;
            PhotonView.RPC("OnShield", PhotonTargets.All);
            onStop = true;
        }
        yield return new WaitForSeconds(stepTime);
        fullTime -= 1.0f;
        // Healing is negative damage with this car as the dealer.
        gameObject.GetComponent<Car>().DealDamage(-restoreHP, Elements.Prime, car, ClassWeapons.Ult);
        if (fullTime > 0 && !car.isDead)
        {
            StartCoroutine(BigTriceHeal(1.0f, fullTime));
        }
        else
        {
            fullTime = 0;
            StopCoroutine(BigTriceHeal(0, 0));
            if (specButton != null)
                specButton.enabled = true;
            b_TriceTimerStart = false;
            onStop = false;
        }
    }

    /// <summary>
    /// Pulls velocity toward zero each frame, e.g. 8 × 0.016 s removes about 13 percent of what is
    /// left, and zeroes gas and brake input. It needs rcc from BigTriceUltFx.
    /// </summary>
    void StopCar()
    {
        rig = GetComponent<Rigidbody>();
        rig.velocity = Vector3.Lerp(rig.velocity, Vector3.zero, breakSpeed * Time.deltaTime);
        rcc.gasInput = 0.0f;
        rcc.brakeInput = 0.0f;
    }

    [PunRPC]
    void BuffaloCaution()
    {
        transform.Find("Effects/ExplosionRadius").gameObject.SetActive(true);
        // With the default range 20, the indicator is scaled to 35 on X and Z.
        transform.Find("Effects/ExplosionRadius").gameObject.transform.localScale = new Vector3(buffaloRange + 15, 10, buffaloRange + 15);
    }

    /// <summary>
    /// After the delay, unless isAlreadyDead was set, it hits every eligible car within
    /// buffaloRange, destroys this car and plays the blast effects.
    /// </summary>
    IEnumerator BuffaloUlt(float delayToSuicide)
    {
        yield return new WaitForSeconds(delayToSuicide);
        if (isAlreadyDead)//Check if start destroy already by the projectile
        {
            isAlreadyDead = false;
        }
        else
        {
            transform.Find("Effects/ExplosionRadius").gameObject.SetActive(false);
            GameObject myCar = car.gameObject;
            Team myTeam = car.Team;
            GameObject[] gameObjList = GameObject.FindGameObjectsWithTag("Car");
            bool friendlyFire = GameObject.Find("UIRootArea/AutocannonAIM").GetComponent<CarAim>().friendlyFire;
            foreach (GameObject usr in gameObjList)
            {
                // The ternary binds looser than ||, so with friendly fire off the test is "other
                // team or Team.None".
                if (usr != myCar && (friendlyFire ? usr.GetComponent<Car>() != null : usr.GetComponent<Car>().Team != myTeam || (usr.GetComponent<Car>().Team == Team.None)))
                {
                    if (Vector3.Distance(myCar.transform.position, usr.transform.position) <= buffaloRange)
                    {
                        CsGlobals.Car findCar =
                            CsGlobals.carList.Find(x => x.name == usr.name.Replace("(Clone)", string.Empty));
                        // Twice the target's table hp, so the hit exceeds its full health.
                        usr.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, findCar.hp * 2f, (int)element,
                            PhotonView.viewID, (int) ClassWeapons.Ult, string.Empty);
                    }
                }
            }
            // The car destroys itself with twice its current health and no damage dealer.
            gameObject.GetComponent<Car>().DealDamage(gameObject.GetComponent<Car>().Health * 2, Elements.Prime, null, ClassWeapons.Ult);
            if (PhotonNetwork.offlineMode)
            {
                BuffaloUltFx(PhotonView.viewID, transform.position.x, transform.position.y, transform.position.z);
            }
            else
            {
                GameObject inversion = Instantiate(buffaloUltFxInv, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity) as GameObject;
                // The local inversion effect moves at the car's speed at the moment of detonation.
                inversion.gameObject.GetComponentInChildren<DistortionCoreMove>().speed = GetComponent<Rigidbody>().velocity.magnitude;
                GetComponent<PhotonView>().RPC("BuffaloUltFx", PhotonTargets.All, PhotonView.viewID, transform.position.x, transform.position.y, transform.position.z);
            }
        }       
    }

    [PunRPC]
    public void BuffaloUltFx(int viewID, float x, float y, float z)
    {
        Transform effect = PhotonView.Find(viewID).transform.Find("Effects/UltEffect/BuffaloFireShield");
        if (effect != null)
        {
            effect.gameObject.GetComponent<EffectTime>().StartTimer(2);
        }
        if (!PhotonView.isMine && buffaloUltFx != null)
        {
            Instantiate(buffaloUltFx, new Vector3(x, y, z), Quaternion.identity);
        }
        GameObject.Find("UIRootArea/Header/Right/RespawnButton").GetComponent<BoxCollider>().enabled = true;        
    }

    /// <summary>
    /// Fills enemyCarList with cars of another team or Team.None within range. A car is kept only
    /// when a raycast toward it first hits something tagged "Car", and the list stops at maxEnemies
    /// unless that is 0.
    /// </summary>
    void FindEnemies()
    {
        Team myTeam = car.Team;
        GameObject myCar = car.gameObject;
        //FindEnemies
        GameObject[] gameObjList = GameObject.FindGameObjectsWithTag("Car");
        enemyCarList.Clear();
        foreach (GameObject usr in gameObjList)
        {
            //FindEnemies
            if (usr != myCar && (usr.GetComponent<Car>().Team != myTeam || (usr.GetComponent<Car>().Team == Team.None)))
            {
                if (Vector3.Distance(myCar.transform.position, usr.transform.position) <= range)
                {
                    //Raycast check
                    RaycastHit hit;
                    Physics.Raycast(myCar.transform.position, usr.transform.position - myCar.transform.position, out hit, range);
                    if (hit.collider != null)
                    {
                        if (hit.collider.gameObject.tag == "Car")
                        {
                            if (enemyCarList.Count < maxEnemies || maxEnemies == 0)
                            {
                                enemyCarList.Add(usr);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills enemyCarList with every collider carrying a Car inside aoeRadius of the hit point,
    /// skipping this car and its own team.
    /// </summary>
    void FindInAOE(RaycastHit hitCheck, GameObject myCar, Team myTeam)
    {
        enemyCarList.Clear();
        Collider[] colliders = Physics.OverlapSphere(hitCheck.point, aoeRadius);
        foreach (Collider hit in colliders)
        {
            if (hit != null && hit.GetComponent<Car>() != null && hit.gameObject != myCar && hit.GetComponent<Car>().Team != myTeam)
            {
                enemyCarList.Add(hit.gameObject);
            }
        }
    }

    /// <summary>
    /// Each second it rescans with FindEnemies and hits each found car for damageUltPercent of its
    /// table hp. It continues until fullTime runs out, whether or not this car is alive.
    /// </summary>
    IEnumerator CheckAuraCrucifierDamage(float stepTime, float fullTime)
    {
        yield return new WaitForSeconds(stepTime);
        fullTime -= 1.0f;
        FindEnemies();
        int i = 0;
        foreach (GameObject enemy in enemyCarList)
        {
            i += 1;
            CsGlobals.Car findCar =
                CsGlobals.carList.Find(
                    x => x.name == enemy.name.Replace("(Clone)", string.Empty));
            enemy.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, findCar.hp * damageUltPercent /100, (int)element,
                        PhotonView.viewID, (int) ClassWeapons.Ult, string.Empty);
        }

        if (fullTime > 0)
        {
            StartCoroutine(CheckAuraCrucifierDamage(1.0f, fullTime));
        }
        else
        {
            fullTime = 0;
            StopCoroutine(CheckAuraCrucifierDamage(0, 0));
        }
    }

    [PunRPC]
    public void OnLightningLeveler(int index, int targetViewId)
    {
        PhotonView targetView = PhotonView.Find(targetViewId);
        Transform target = targetView != null ? targetView.transform : null;
        if (target != null)
        {
            for (int i = 1; i < 4; i++)
            {
                GameObject Lightning = transform.Find("UltEffect/Lightning" + (3 * index + i).ToString()).gameObject;
                Lightning.GetComponent<homingLightning>().owner = transform;
                Lightning.GetComponent<homingLightning>().target = target;
                Lightning.GetComponent<homingLightning>().StartTimer();
            }
        }
    }

    [PunRPC]
    public void ExplosionFromCar(float xHit, float yHit, float zHit)
    {
        if (shotPrefab != null)
        {
            Instantiate(shotPrefab, Trunk.transform.position, transform.rotation);
            Instantiate(shotPrefab, new Vector3(xHit, yHit, zHit), transform.rotation);
        }
    }

    [PunRPC]
    public void OnFlamethrower()
    {
        GameObject flamethrower = transform.Find("UltEffect/ArsonistUlt").gameObject;
        if (flamethrower != null)
        {
            GameObject myCar = gameObject;
            flamethrower.SetActive(true);
            ArsonistFlamethrower flameThrowerFX = flamethrower.GetComponent<ArsonistFlamethrower>();
            flameThrowerFX.DOTDamage = 37.5f;
            flameThrowerFX.DOTDuration = 5;
            flameThrowerFX.ownerCar = myCar.GetComponent<Car>();
        }
    }

    /// <summary>
    /// Creates the spear over the network at the UltEffect child's pose and records this car as its
    /// owner.
    /// </summary>
    public void ThrowSpear()
    {
        GameObject spear = PhotonNetwork.Instantiate("Ultimates/NimbleUlt", gameObject.transform.Find("UltEffect").position, gameObject.transform.Find("UltEffect").rotation, 0);
        spear.GetComponent<NimbleSpear>().ownerID = PhotonView.viewID;
        spear.GetComponent<NimbleSpear>().owner = gameObject;
    }

    /// <summary>
    /// Sets velocity to speed_phantom_ult along forward. After the timer it restores the old speed
    /// along the current forward. Collisions come back at once unless a trigger is still
    /// overlapped, in which case OnTriggerExit restores them.
    /// </summary>
    IEnumerator UltPhantom(float phantom_ult_timer)
    {
        is_phantom_ult = true;
        var cur_speed_phantom = rig.velocity.magnitude;
        rig.velocity = transform.forward * speed_phantom_ult;
        is_phantom_ult_end = false;
        yield return new WaitForSeconds(phantom_ult_timer);
        is_phantom_ult_end = true;

        rig.velocity = transform.forward * cur_speed_phantom;
        if (!in_trigger)
        {
            is_phantom_ult = false;
            GetComponent<PhotonView>().RPC("IgnoreCollisionPhantom", PhotonTargets.All, PhotonView.viewID, false);
        }
        StopCoroutine(UltPhantom(0));
    }

    [PunRPC]
    void IgnoreCollisionPhantom(int viewID, bool ignore = true)
    {
        if (ignore)
        {
            GameObject ultEffect = PhotonView.Find(viewID).gameObject.transform.Find("UltEffect").gameObject;
            ultEffect.GetComponent<PhantomFireFX>().StartTimer();
        }
        
        Collider curCarCollider = PhotonView.Find(viewID).gameObject.GetComponent<Collider>();
        Team LocalTeam = Car.LocalPlayer.Team;
        GameObject[] gameObjList = GameObject.FindGameObjectsWithTag("Car");
        foreach (GameObject enemy in gameObjList)
        {
            Physics.IgnoreCollision(curCarCollider, enemy.GetComponent<Collider>(), ignore);
        }
    }

    /// <summary>
    /// During the dash, before it ends, it hits each table-listed car not on the local player's
    /// team for damageUltPercent of its hp.
    /// </summary>
    void OnTriggerEnter(Collider enemyCar)
    {
        if (is_phantom_ult)
        {
            if (is_phantom_ult_end == false)
            {
                in_trigger = true;
                Team LocalTeam = Car.LocalPlayer.Team;
                Debug.Log(enemyCar.name);
                CsGlobals.Car findCar = CsGlobals.carList.Find(x => x.name == enemyCar.gameObject.name.Replace("(Clone)", string.Empty));
                if (findCar != null)
                {
                    if (enemyCar.GetComponent<Car>().Team != LocalTeam)
                    {
                        enemyCar.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All,
                            findCar.hp*damageUltPercent/100, (int) element, PhotonView.viewID,
                            (int) ClassWeapons.Ult, string.Empty);
                    }
                }
            }
        }
    }

    /// <summary>
    /// If the dash has already ended, leaving the trigger is what restores collisions.
    /// </summary>
    void OnTriggerExit(Collider enemyCar)
    {
        if (is_phantom_ult)
        {
            in_trigger = false;
            if (is_phantom_ult_end)
            {
                GetComponent<PhotonView>().RPC("IgnoreCollisionPhantom", PhotonTargets.All, PhotonView.viewID, false);
            }
        }
    }

    /// <summary>
    /// Maps the remaining time onto 0.5 to 1, e.g. 10 of 20 s gives 0.75. It only writes while the
    /// cooldown runs.
    /// </summary>
    public void rechargeProgressBar()
    {
        if (!car.isBot)
        {
            if (rechargeTimerStart)
                ultProgressBar.value = UltSliderMaxValue - (rechargeTime / rechargeTimer) * (UltSliderMaxValue - UltSliderMinValue);
        }        
    }

    /// <summary>
    /// 0.3 up plus the forward offset plus ping × 0.1, e.g. 80 ms of ping adds 8 units.
    /// </summary>
    private Vector3 GetProjectileSpawnPosition()
    {
        return transform.position + (new Vector3(0, 0.3f, 0) +
                                     (CarVisuals.VisualParent.forward * (ProjectileSpawnForwardOffset + PhotonNetwork.GetPing() * 100 * 0.001f)));
    }

    /// <summary>
    /// Turns the UltEffect child itself into the projectile: it adds a rotation-locked Rigidbody,
    /// unparents it, prefixes its name with "ZZZ_", enables ProjectileMissile and restarts its
    /// sound.
    /// </summary>
    private void CreateProjectile(TypeSpecWeapon _typeAddWeapon, Vector3 position, Quaternion rotation, double createTime, int projectileId)
    {
        GameObject go = transform.Find("Effects/UltEffect").gameObject;
        go.AddComponent<Rigidbody>();
        go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        go.transform.parent = null;
        go.name = "ZZZ_" + go.name;

        ProjectileMissile pm = go.GetComponent<ProjectileMissile>();
        pm.enabled = true;
        pm.SetCreationTime(createTime);
        pm.SetProjectileId(projectileId);
        pm.Owner = Car;
        Car.SendWeapon(Car.SpecWeapon, -1, PhotonNetwork.time);
        go.GetComponent<AudioSource>().Stop();
        go.GetComponent<AudioSource>().Play();

        // Snake homes on the nearest car outside the owner's team; min ≤ 0 accepts the first
        // candidate, so distances 30, 12 and 50 pick 12.
        if (carName == "Snake")
        {
            GameObject[] gameObjList = GameObject.FindGameObjectsWithTag("Car");

            float min = 0;
            float cur = 0;

            foreach (GameObject usr in gameObjList)
            {
                if (usr != null)
                {
                    if (usr.GetComponent<Car>().Team != pm.Owner.Team)
                    {
                        cur = (usr.transform.position - pm.Owner.transform.position).magnitude;
                        if ((min <= 0 || min > cur))
                        {
                            min = cur;
                            pm.target = usr.transform;
                        }
                    }
                }
            }
        }

        go.GetComponent<TrailRenderer>().enabled = true;
        // Kept in m_Projectiles once it is launched.
        m_Projectiles.Add(pm);
    }
}
