/*
 * Steers a bot car by choosing a behaviour in Update and turning it into driving inputs in
 * FixedUpdate. Update sets situation. It is 3 (seek a weapon pickup) while the car has no special
 * weapon, and 2 (seek health) below 1000 health when health pickups exist. Otherwise a 60-second
 * timer alternates it between 0 (circle the nearest enemy on an ellipse) and 1 (drive to random
 * points), and a set globalBotTarget forces circling that car. FixedUpdate either dodges obstacles
 * found by sphere casts or lets modelPoved run the matching routine, which plans on a child
 * NavMeshAgent. neizvestnayaHren turns the plan into steer, gas and brake, and ApplyTorques writes
 * them to the car controller.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

public class BotMoveAI : MonoBehaviour
{
    /// <summary>
    /// Enemy candidates; findTarget replaces this with the spawner's Targets list each time it
    /// runs.
    /// </summary>
    public List<GameObject> Targets = new List<GameObject>();
    /// <summary>
    /// Pickups searched by findWeapon and findHealth; Start takes both lists from the BotSpawner on
    /// PlayerSpawner, or, when there is none, adds the TrainingPickups object as a weapon pickup.
    /// </summary>
    public List<GameObject> WeaponPickups = new List<GameObject>();
    public List<GameObject> HealthPickups = new List<GameObject>();
    public GameObject targetSpawner;

    RCCCarControllerV2 carController;
    Car botCar;
    Rigidbody rigid;

    /// <summary>
    /// Avoidance steer written by FixedRaycasts; neizvestnayaHren adds it to the path steer, or
    /// uses it alone while ignoreWaypointNow is set.
    /// </summary>
    private float newInputSteer = 0f;
    private bool raycasting = false;
    /// <summary>
    /// Seconds the car has been stalled; Resetting reverses from 2 to 4 and then clears it.
    /// </summary>
    public float resetTime = 0f;
    /// <summary>
    /// Pending commands that ApplyTorques copies to the controller each physics step; steer is
    /// normally in -1..1, but FixedUpdate's dodge sets it to 2 or -2.
    /// </summary>
    private float steerInput;
    private float motorInput;
    private float brakeInput;
    public bool limitSpeed = false;
    private bool inBrakeZone;
    private float maximumSpeedInBrakeZone;
    public bool ignoreWaypointNow = false;

    public LayerMask obstacleLayers = -1;
    public int wideRayLength = 20;
    public int tightRayLength = 20;
    public int sideRayLength = 3;
    public float maximumSpeed = 100f;
    public bool smoothedSteer = true;

    NavMeshAgent navigator;
    GameObject navigatorObject;
    public Transform[] waypoints;
    public GameObject curentTarget;
    /// <summary>
    /// Straight-line distance to curentTarget as measured by findTarget; 0 means no candidate has
    /// been measured yet in the current pass.
    /// </summary>
    public float distanceToTarget = 0;

    /// <summary>
    /// Used twice: circling starts once the target is within this plus 5, and elipseMove uses it as
    /// the ellipse's x semi-axis, with half of it on z.
    /// </summary>
    public float shootingDistance = 300;
    /// <summary>
    /// Current angle on the ellipse in degrees, moved 30 at a time by plus and minus.
    /// </summary>
    public float alfa;
    /// <summary>
    /// Set while the bot drives toward an ellipse point, so that alfa advances only once per
    /// arrival.
    /// </summary>
    public bool changeAlfa = false;
    /// <summary>
    /// Degrees per radian; dividing alfa by it gives radians for Mathf.Cos and Mathf.Sin.
    /// </summary>
    private float rad;
    NavMeshPath path;
    /// <summary>
    /// Chooses the step in changeNapr: true adds 30 degrees, false subtracts 30.
    /// </summary>
    public bool napr = true; //true: >
    private int number;
    private int rayNapr;
    private GameObject centr;
    public Gamemode gm;
    /// <summary>
    /// Flipped each time the 60-second timer fires, so the next state alternates between 0 and 1;
    /// starting true makes the first switch pick 1.
    /// </summary>
    private bool timerCount = false;
    /// <summary>
    /// Seconds since the last timer switch; it only advances while the car has a special weapon and
    /// no globalBotTarget.
    /// </summary>
    private float PlayerTimer = 0;
    /// <summary>
    /// Behaviour state read by modelPoved: 0 circle the target, 1 wander, 2 health, 3 weapon.
    /// </summary>
    private int situation = 0;
    public LayerMask mask;
    /// <summary>
    /// True until elipseMove runs, so alfa is derived from the car's own position when circling
    /// begins; it is set again when the target leaves range.
    /// </summary>
    public bool first = true;
    /// <summary>
    /// When set, Update makes it the current target and forces state 0 every frame.
    /// </summary>
    public GameObject globalBotTarget;


    /// <summary>
    /// Puts the controller into AI mode with auto-reverse and without engine stalls before Start or
    /// any update runs; each flag is written only if it differs.
    /// </summary>
    void Awake()
    {
        if (!GetComponent<RCCCarControllerV2>().AIController)
        {
            GetComponent<RCCCarControllerV2>().AIController = true;
        }

        if (GetComponent<RCCCarControllerV2>().canEngineStall)
        {
            GetComponent<RCCCarControllerV2>().canEngineStall = false;
        }

        if (!GetComponent<RCCCarControllerV2>().autoReverse)
        {
            GetComponent<RCCCarControllerV2>().autoReverse = true;
        }
    }

    void Start()
    {
        // Layer mask for FixedUpdate's sphere casts; it replaces any value set in the inspector.
        mask = 4096;
        rayNapr = 0;
        rad = 180 / Mathf.PI;
        path = new NavMeshPath();
        PlayerTimer = 0;
        gm = GamemodeManager.CurrentGamemode.GetGamemodeType();

        // A PlayerSpawner object must exist, since this lookup, findTarget and NewPosition all go
        // through it.
        targetSpawner = GameObject.Find("PlayerSpawner");
        if (targetSpawner.GetComponent<BotSpawner>())
        {
            WeaponPickups = targetSpawner.GetComponent<BotSpawner>().WeaponPickups;
            HealthPickups = targetSpawner.GetComponent<BotSpawner>().HealthPickups;
        }
        else
        {
            WeaponPickups.Add(GameObject.Find("TrainingPickups").gameObject);
        }
		// Begins in weapon search; once the car holds a special weapon, state 3 stays until the
		// 60-second timer or low health changes it.
		situation = 3;
        timerCount = true;
        carController = GetComponent<RCCCarControllerV2>();
        botCar = GetComponent<Car>();
        // The Effects child is the origin of the obstacle sphere casts in FixedUpdate.
        centr = GetComponent<PhotonView>().gameObject.transform.Find("Effects").gameObject;
        rigid = GetComponent<Rigidbody>();

        // Instantiating navigator and setting it's properties.
        navigatorObject = new GameObject("Navigator");
        navigatorObject.transform.parent = transform;
        navigatorObject.transform.localPosition = Vector3.zero;
        // Every routine here plans through this agent: CalculatePath and SetPath choose the route,
        // and neizvestnayaHren reads its desiredVelocity. Start must run before Update, which
        // moves this object.
        navigatorObject.AddComponent<NavMeshAgent>();
        navigatorObject.GetComponent<NavMeshAgent>().radius = 3f;
        navigatorObject.GetComponent<NavMeshAgent>().speed = 1f;
        navigatorObject.GetComponent<NavMeshAgent>().height = 4f;
        navigatorObject.GetComponent<NavMeshAgent>().avoidancePriority = 99;
        navigator = navigatorObject.GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        navigatorObject.transform.localPosition = new Vector3(0, carController.FrontLeftWheelCollider.transform.localPosition.y, carController.FrontLeftWheelCollider.transform.localPosition.z);    // Keep the navigator below the vehicle in case of tilting.
        // Without a special weapon, the state is forced to 3 every frame, ahead of health and the
        // timer.
        if (botCar.objSpecWeapon == null)
        {
            situation = 3;
        }
        else if (globalBotTarget == null)
        {
            if (curentTarget == null)
                findTarget();
            // Every 60 seconds the nearest enemy is picked again and the state flips between
            // circling (0) and wandering (1); ResetPath drops the circling route before wandering
            // starts.
            if (PlayerTimer > 60)
            {
                if (!timerCount)
                {
                    findTarget();
                    situation = 0;
                    timerCount = true;
                }
                else
                {
                    timerCount = false;
                    findTarget();
                    situation = 1;
                    navigator.ResetPath();
                }
                PlayerTimer = 0;
            }

            // Health under 1000 overrides the timer state with 2; recovering health does not clear
            // it, so it lasts until the next timer switch.
            if (botCar.Health < 1000 && HealthPickups.Count > 0)
            {
                situation = 2;
            }

            PlayerTimer += Time.deltaTime;
        }
        else
        {
            curentTarget = globalBotTarget;
            situation = 0;
        }
    }

    void FixedUpdate()
    {
        // With control disabled, no inputs are computed or applied, so the controller keeps its
        // last values.
        if (!carController.canControl)
        {
            return;
        }

        // Checking if any obstacles faced and calculating input steer. Otherwise, take the input steer from navigation.
        RaycastHit hit;
        Vector3 originPos = centr.transform.position;
        // Forward sphere cast of radius 2 and range 25; only a hit on layer 12 counts, and it is
        // ignored while reversing. Right and left are then probed: a free right side gets steer
        // +2, a free left side -2, and if all three are blocked every client runs InPlaceRevers
        // with 10. This branch leaves motorInput and brakeInput at the previous step's values.
        if (Physics.SphereCast(originPos, 2, transform.forward, out hit, 25, mask) && hit.transform.gameObject.layer == 12 && !carController.reversing)
        {
            if (Physics.SphereCast(originPos, 2, transform.right, out hit, 25, mask) && hit.transform.gameObject.layer == 12)
            {
                if (Physics.SphereCast(originPos, 2, -transform.right, out hit, 25, mask) && hit.transform.gameObject.layer == 12)
                {
                    botCar.PhotonView.RPC("InPlaceRevers", PhotonTargets.All, 10);
                }
                else
                {
                    steerInput = -2;
                }
            }
            else
            {
                steerInput = 2;
            }
        }
        else
            modelPoved();

        // Calculating gas/brake input to apply.
        ApplyTorques();

        //Checking if we need to reset the vehicle. (It's experimental.)
        Resetting();
    }

    void modelPoved()
    {
        // Unlisted situation values do nothing, so the previous inputs stay.
        switch (situation)
        {
            case 0:
                modelPovedeniya();
                break;
            case 1:
                randomPoint();
                break;
            case 2:
                findHealth();
                break;
            case 3:
                findWeapon();
                break;
        }
    }
    void Resetting()
    {
        // Stall time accumulates while speed is at most 15 and forward local velocity is under 1.
        // From 2 the car reverses and the counter keeps running until 4, when reversing stops and
        // it clears. Inside FixedUpdate, Time.deltaTime is the fixed step, so this is about 2 s
        // stuck, then 2 s backing up.
        if (carController.speed <= 15)
        {
            if (transform.InverseTransformDirection(rigid.velocity).z < 1f && !carController.reversing)
            {
                resetTime += Time.deltaTime;
            }
        }
        if (resetTime >= 2)
        {
            carController.reversing = true;
            resetTime += Time.deltaTime;
        }
        if (resetTime >= 4)
        {
            carController.reversing = false;
            resetTime = 0;
        }
    }
    /// <summary>
    /// distanceToTarget is reset on each call, so the nearest enemy now is taken; the first
    /// candidate is taken while it is still 0.
    /// </summary>
    void findTarget()
    {
        // Nothing happens without a BotSpawner; if no car qualifies, curentTarget keeps its
        // previous value.
        if (targetSpawner.GetComponent<BotSpawner>())
        {
            distanceToTarget = 0;
            Targets = targetSpawner.GetComponent<BotSpawner>().Targets;
            foreach (var item in Targets)
            {
                // Skips this car itself by comparing Photon view IDs.
                if (item.GetComponent<PhotonView>().viewID != GetComponent<PhotonView>().viewID)
                {
                    // && binds tighter than ||: in CommandGame only cars of another team qualify,
                    // in deathmatch every other car does, and in any other mode none do.
                    if (gm == Gamemode.CommandGame && item.GetComponent<Car>().Team != GetComponent<Car>().Team || gm == Gamemode.deathmatch)
                    {
                        float distance = Vector3.Distance(item.transform.position, transform.position);
                        if (distance < distanceToTarget || distanceToTarget == 0)
                        {
                            distanceToTarget = distance;
                            curentTarget = item;
                        }
                    }
                }
            }
        }
    }
    void findWeapon()
    {
        // Ends on the nearest pickup that has a NavMesh path, because minDistance only shrinks
        // after a path succeeds. Pickups at 10 (reachable), 5 (not) and 7 (reachable) end on the
        // one at 7. Each success steers at once and later ones overwrite the inputs; an empty list
        // leaves them unchanged.
        float minDistance = float.MaxValue;
        foreach (var item in WeaponPickups)
        {
            if (Vector3.Distance(item.transform.position, transform.position) < minDistance)
            {
                // Aims at the pickup's x and z at the car's own height.
                if (navigator.CalculatePath(new Vector3(item.transform.position.x, transform.position.y, item.transform.position.z), path))
                {
                    minDistance = Vector3.Distance(item.transform.position, transform.position);
                    navigator.SetPath(path);
                    neizvestnayaHren();
                }
            }
        }
    }
    void findHealth()
    {
        // Same selection as findWeapon, over HealthPickups.
        float minDistance = float.MaxValue;
        foreach (var item in HealthPickups)
        {
            if (Vector3.Distance(item.transform.position, transform.position) < minDistance)
            {
                if (navigator.CalculatePath(new Vector3(item.transform.position.x, transform.position.y, item.transform.position.z), path))
                {
                    minDistance = Vector3.Distance(item.transform.position, transform.position);
                    navigator.SetPath(path);
                    neizvestnayaHren();
                }
            }
        }
    }
    void randomPoint()
    {
        // The point is kept until the agent is within 5 of it; then a new one is picked.
        if (navigator.remainingDistance >= 5)
        {
            neizvestnayaHren();
            return;
        }
        // Random point up to twice shootingDistance away (600 with the default 300), snapped to
        // the NavMesh within 20 units. If no NavMesh point is found, this step's inputs stay as
        // they were; an unreachable point falls back to driving at curentTarget.
        Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * (shootingDistance * 2);
        randomDirection += transform.position;
        NavMeshHit hit;
        if (NavMesh.SamplePosition(randomDirection, out hit, 20, 1))
        {
            Vector3 finalPosition = hit.position;
            if (navigator.CalculatePath(finalPosition, path))
            {
                navigator.SetPath(path);
                neizvestnayaHren();
            }
            else
                moveToTarget();
        }
    }

    void modelPovedeniya()
    {
        // Circling needs a target; without one, this step's inputs are left unchanged.
        if (!curentTarget)
            return;
        // Within shootingDistance + 5 (305 by default) the bot circles. Farther away it drives
        // straight at the target and sets first, so alfa is recomputed on the next approach.
        if (Vector3.Distance(curentTarget.transform.position, transform.position) < shootingDistance + 5)
        {
            if (first)
            {
                // Angle of the car around the target from the x offset: 150 east of the target
                // with shootingDistance 300 gives acos(0.5) = 60 degrees. Acos covers only 0 to
                // 180, so the z side is not used. When the x offset exceeds shootingDistance, acos
                // is NaN and asin of the z offset is used instead.
                alfa = (Mathf.Acos((transform.position.x - curentTarget.transform.position.x) / shootingDistance)) * rad;
                if (Single.IsNaN(alfa))
                {
                    alfa = (Mathf.Asin((transform.position.z - curentTarget.transform.position.z) / shootingDistance)) * rad;
                }
                // Starts one 30-degree step ahead of the car's own angle.
                changeNapr();

            }

            elipseMove();
            // Checks the path elipseMove just chose. Within 5 of the point it stops, and alfa
            // steps once (guarded by changeAlfa), so the next call aims at the following point.
            if (navigator.remainingDistance < 5)
            {
                navigator.ResetPath();
                if (changeAlfa)
                {
                    changeNapr();
                    changeAlfa = false;
                }
            }
            else
            {
                changeAlfa = true;
                neizvestnayaHren();
            }
        }
        else
        {
            first = true;
            moveToTarget();
        }
    }
    void moveToTarget()
    {
        // Paths straight to the target's position, so curentTarget must be set.
        if (navigator.CalculatePath(curentTarget.transform.position, path))
        {
            navigator.SetPath(path);
        }
        else
        {            
            // On path failure the destination is a point just ahead of the car.
            Vector3 tmp = transform.TransformPoint(Vector3.forward * Time.deltaTime);
            // With a Time.deltaTime of 0.02, the point is only 0.02 units ahead of the car.
            navigator.SetDestination(tmp);
        }
        neizvestnayaHren();
    }

    /// <summary>
    /// Метод точки назначения
    /// </summary>
    void selectDestination(float x_t, float z_t, float dist_1, float dist_2)
    {
        // The point uses the target's height. If it is unreachable, the direction flips, alfa
        // moves the other way, and a point offset from the failed one by half the semi-axes is
        // tried: with 300, 150 and a new alfa of 0 the offset is (150, 0).
        if (navigator.CalculatePath(new Vector3(x_t, curentTarget.transform.position.y, z_t), path))
        {
            navigator.SetPath(path);
        }
        else
        {
            navigator.ResetPath();
            // Flip, then two steps, so alfa moves 60 degrees in the new direction: 90 with napr
            // true becomes 30.
            napr = !napr;
            changeNapr();
            changeNapr();
            {
                float x_tmp = x_t + (dist_1 / 2) * Mathf.Cos(alfa / rad);
                float z_tmp = z_t + (dist_2 / 2) * Mathf.Sin(alfa / rad);
                if (navigator.CalculatePath(new Vector3(x_tmp, curentTarget.transform.position.y, z_tmp), path))
                {
                    // A reachable fallback makes every client run InPlaceRevers with 10 before the
                    // bot follows it.
                    botCar.PhotonView.RPC("InPlaceRevers", PhotonTargets.All, 10);
                    navigator.SetPath(path);
                    
                }
                else
                {
                    // Otherwise alfa takes one more step (90 degrees from the start) and the bot
                    // heads straight for the target.
                    changeNapr();
                    moveToTarget();
                }
            }

        }
        // Runs for every outcome, so the moveToTarget branch computes the inputs twice.
        neizvestnayaHren();
    }

    void elipseMove()
    {
        first = false;
        // Ellipse around the target with semi-axes shootingDistance on x and half of it on z. With
        // 300, alfa 90 puts the point 150 along +z from the target, and alfa 0 puts it 300 along
        // +x.
        float a = shootingDistance;
        float b = shootingDistance / 2;
        float x_t = curentTarget.transform.position.x + a * Mathf.Cos(alfa / rad); ;
        float z_t = curentTarget.transform.position.z + b * Mathf.Sin(alfa / rad);
        selectDestination(x_t, z_t, a, b);
    }
    void plus()
    {
        // Wraps past 360 to 1, not 0: 330 goes to 1, and later steps land on 31, 61 and so on.
        alfa += 30;
        if (alfa >= 360)
            alfa = 1;
    }

    void minus()
    {
        // Wraps at 0 to 360: 30 becomes 360, then 330.
        alfa -= 30;
        if (alfa <= 0)
            alfa = 360;
    }

    void changeNapr()
    {
        if (napr)
            plus();
        else
            minus();
    }

    /// <summary>
    /// Steer is the sideways local part of the agent's desiredVelocity times 1.5, clamped to -1..1,
    /// so a local x of 0.4 gives 0.6; the avoidance steer is then added. While reversing, both are
    /// negated. The results are left in fields for ApplyTorques.
    /// </summary>
    void neizvestnayaHren()
    {
        //Finding correct input steer.
        float desiredSteerAngle = Mathf.Clamp(transform.InverseTransformDirection(navigator.desiredVelocity).x * 1.5f, -1f, 1f);

        // If we are going forward.
        if (!carController.reversing)
        {
            if (!ignoreWaypointNow)
            {
                steerInput = Mathf.Clamp((desiredSteerAngle * 1f) + newInputSteer, -1f, 1f);
            }
            else
            {
                steerInput = Mathf.Clamp(newInputSteer, -1f, 1f);
            }
        }
        else
        {
            steerInput = Mathf.Clamp((-desiredSteerAngle * 1f) - newInputSteer, -1f, 1f);
        }

        // Calculating Brake input.
        if (!inBrakeZone)
        {
            if (carController.speed >= 25f)
            {
                // At 25 and above, braking grows with steering up to 0.25: a steer of 0.6 gives
                // 0.15.
                brakeInput = Mathf.Lerp(0f, 0.25f, Mathf.Abs(steerInput));
            }
            else
            {
                brakeInput = 0f;
            }
        }
        else
        {
            // Lerp clamps its factor, so braking is 0 at or below maximumSpeedInBrakeZone and full
            // at twice it.
            brakeInput = Mathf.Lerp(0f, 1f, (carController.speed - maximumSpeedInBrakeZone) / (maximumSpeedInBrakeZone));
        }

        // Calculating Gas input.
        if (!inBrakeZone)
        {
            if (carController.speed >= 10f)
            {
                if (!carController.changingGear)      // If we are NOT changing gear, keep the accelerator on 50% in turns for not losing speed.
                {
                    // From 10 up, gas falls as the path bends but not below 0.5, minus half the
                    // avoidance steer: a desired steer of 0.6 gives 0.5, and an avoidance steer of
                    // 0.4 lowers it to 0.3.
                    motorInput = Mathf.Clamp(1f - Mathf.Abs(desiredSteerAngle), .5f, 1f) - (Mathf.Abs(newInputSteer) / 2f);
                }
                else
                {
                    motorInput = 0f;
                }
            }
            else
            {
                if (!carController.changingGear)
                {
                    // Below 10, full gas to get the car moving.
                    motorInput = 1f;
                }
                else
                {
                    motorInput = 0f;
                }
            }
        }
        else
        {
            if (!carController.changingGear)      // If we are NOT changing gear, keep the accelerator on 50% in turns for not losing speed.
            {
                // Gas falls from 1 at standstill to 0 at maximumSpeedInBrakeZone.
                motorInput = Mathf.Lerp(1f, 0f, carController.speed / (maximumSpeedInBrakeZone));
            }
            else
            {
                motorInput = 0f;
            }
        }
    }
    void FixedRaycasts()
    {
        // Six rays: ±25 degrees with wideRayLength, ±7 with tightRayLength and ±90 with
        // sideRayLength, where positive angles point right. A hit that is not a trigger and not
        // part of this car adds steer away from it, strongest at distance 0 and zero at the ray's
        // length. The sum becomes newInputSteer.
        Vector3 direction = transform.TransformDirection(new Vector3(0, 0, 1));      // We are creating direction as local, because we need to also rotate to direction while steering. 
        // x and z come from localPosition, and y from the front-left wheel's world height.
        Vector3 origin = new Vector3(transform.localPosition.x, carController.FrontLeftWheelCollider.transform.position.y, transform.localPosition.z);      // We are creating origin point of raycasts as local again.

        RaycastHit hit;
        bool hittingLeftwardWide = false;
        bool hittingRightsideWide = false;
        bool hittingLeftwardTight = false;
        bool hittingRightsideTight = false;
        bool hittingLeftwardSide = false;
        bool hittingRightsideSide = false;

        float wideFrontSteerVector = 0f;
        float wideRightSteerVector = 0f;
        float tightFrontSteerVector = 0f;
        float tightRightSteerVector = 0f;
        float sideRightSteerVector = 0f;
        float sideLeftSteerVector = 0f;

        // Debug rays.
        Debug.DrawRay(origin, Quaternion.AngleAxis(25f, transform.up) * direction * wideRayLength, Color.white);        // Debugging wide front-right ray.
        Debug.DrawRay(origin, Quaternion.AngleAxis(-25f, transform.up) * direction * wideRayLength, Color.white);       // Debugging wide front-left ray.
        Debug.DrawRay(origin, Quaternion.AngleAxis(7f, transform.up) * direction * tightRayLength, Color.white);        // Debugging tight right ray.
        Debug.DrawRay(origin, Quaternion.AngleAxis(-7f, transform.up) * direction * tightRayLength, Color.white);       // Debugging tight left ray.
        Debug.DrawRay(origin, Quaternion.AngleAxis(90f, transform.up) * direction * sideRayLength, Color.white);            // Debugging right ray.
        Debug.DrawRay(origin, Quaternion.AngleAxis(-90f, transform.up) * direction * sideRayLength, Color.white);           // Debugging left ray.

        if (Physics.Raycast(origin, Quaternion.AngleAxis(25f, transform.up) * direction, out hit, wideRayLength, obstacleLayers))      // Wide front-right avoidance ray.
        {
            if (!hit.collider.isTrigger && hit.transform.root != transform) {
                Debug.DrawRay(origin, Quaternion.AngleAxis(25f, transform.up) * direction * wideRayLength, Color.red);   //Debugging.
                // A hit at 10 of 20 gives Lerp(-0.5, 0, 0.5) = -0.25, a steer to the left.
                wideFrontSteerVector = Mathf.Lerp(-.5f, 0f, hit.distance / wideRayLength);
                hittingLeftwardWide = true;
            } else {
                wideFrontSteerVector = 0f;
                hittingLeftwardWide = false;
            }
        }
        else 
        {
            wideFrontSteerVector = 0f;
            hittingLeftwardWide = false;
        }
        if (Physics.Raycast(origin, Quaternion.AngleAxis(-25f, transform.up) * direction, out hit, wideRayLength, obstacleLayers))
        {
            if (!hit.collider.isTrigger && hit.transform.root != transform) {
                Debug.DrawRay(origin, Quaternion.AngleAxis(-25f, transform.up) * direction * wideRayLength, Color.red);    //Debugging.
                wideRightSteerVector = Mathf.Lerp(.5f, 0f, hit.distance / wideRayLength);
                hittingRightsideWide = true;
            } else {
                wideRightSteerVector = 0f;
                hittingRightsideWide = false;
            }
        }
        else 
        {
            wideRightSteerVector = 0f;
            hittingRightsideWide = false;
        }
        if (Physics.Raycast(origin, Quaternion.AngleAxis(7f, transform.up) * direction, out hit, tightRayLength, obstacleLayers))
        {
            if (!hit.collider.isTrigger && hit.transform.root != transform) {
                Debug.DrawRay(origin, Quaternion.AngleAxis(7f, transform.up) * direction * tightRayLength, Color.red);   //Debugging.
                // Tight rays weigh twice the wide ones, up to ±1.
                tightFrontSteerVector = Mathf.Lerp(-1f, 0f, hit.distance / tightRayLength);
                hittingLeftwardTight = true;
            } else {
                tightFrontSteerVector = 0f;
                hittingLeftwardTight = false;
            }
        }
        else 
        {
            tightFrontSteerVector = 0f;
            hittingLeftwardTight = false;
        }
        if (Physics.Raycast(origin, Quaternion.AngleAxis(-7f, transform.up) * direction, out hit, tightRayLength, obstacleLayers))
        {
            if (!hit.collider.isTrigger && hit.transform.root != transform) {
                Debug.DrawRay(origin, Quaternion.AngleAxis(-7f, transform.up) * direction * tightRayLength, Color.red);   //Debugging.
                tightRightSteerVector = Mathf.Lerp(1f, 0f, hit.distance / tightRayLength);
                hittingRightsideTight = true;
            } else {
                tightRightSteerVector = 0f;
                hittingRightsideTight = false;
            }
        }
        else 
        {
            tightRightSteerVector = 0f;
            hittingRightsideTight = false;
        }
        if (Physics.Raycast(origin, Quaternion.AngleAxis(90f, transform.up) * direction, out hit, sideRayLength, obstacleLayers))      // Side right avoidance ray.
        {
            if (!hit.collider.isTrigger && hit.transform.root != transform) {
                Debug.DrawRay(origin, Quaternion.AngleAxis(90f, transform.up) * direction * sideRayLength, Color.red);   //Debugging.
                // The +90 ray pushes steer left, down to -1 at contact.
                sideLeftSteerVector = Mathf.Lerp(-1f, 0f, hit.distance / sideRayLength);
                hittingLeftwardSide = true;
            } else {
                sideLeftSteerVector = 0f;
                hittingLeftwardSide = false;
            }
        }
        else 
        {
            sideLeftSteerVector = 0f;
            hittingLeftwardSide = false;
        }
        if (Physics.Raycast(origin, Quaternion.AngleAxis(-90f, transform.up) * direction, out hit, sideRayLength, obstacleLayers))      // Side left avoidance ray.
        {
            if (!hit.collider.isTrigger && hit.transform.root != transform) {
                Debug.DrawRay(origin, Quaternion.AngleAxis(-90f, transform.up) * direction * sideRayLength, Color.red);    //Debugging.
                sideRightSteerVector = Mathf.Lerp(1f, 0f, hit.distance / sideRayLength);
                hittingRightsideSide = true;
            } else {
                sideRightSteerVector = 0f;
                hittingRightsideSide = false;
            }
        }
        else 
        {
            sideRightSteerVector = 0f;
            hittingRightsideSide = false;
        }

        if (hittingLeftwardWide || hittingRightsideWide || hittingLeftwardTight || hittingRightsideTight || hittingLeftwardSide || hittingRightsideSide)
        {
            raycasting = true;
        }
        else
        {
            raycasting = false;
        }

        if (raycasting)
        {
            // The sum reaches -2.5 when all three right-side rays hit at contact; neizvestnayaHren
            // clamps steer to -1..1.
            newInputSteer = wideFrontSteerVector + wideRightSteerVector + tightFrontSteerVector + tightRightSteerVector + sideRightSteerVector + sideLeftSteerVector;
        }
        else
        {
            newInputSteer = 0f;
        }

        // We are ignoring waypoints while AI is trying to avoid something in front of it.
        if (raycasting && Mathf.Abs(newInputSteer) > .5f)
        {
            ignoreWaypointNow = true;
        }
        else
        {
            ignoreWaypointNow = false;
        }
    }

    /// <summary>
    /// Special method for applying torques to the vehicle.
    /// </summary>
    void ApplyTorques()
    {
        if (!carController.reversing)
        {
            // If limit speed parameter is true, use maximum speeds as parameter, otherwise use curve as parameter.
            if (!limitSpeed)
            {
                carController.gasInput = motorInput;
            }
            else
            {
                // Lerp(10, 0, t) clamped to 1 keeps full gas until speed reaches 90% of
                // maximumSpeed, then drops to 0 at it: with 100, a speed of 95 halves the gas.
                carController.gasInput = motorInput * Mathf.Clamp01(Mathf.Lerp(10, 0, carController.speed / maximumSpeed));
            }
        }
        else
        {
            carController.gasInput = 0f;
        }
        // If smoothed steer parameter is true, smoothen the steering while reaching to the point it aims.
        if (smoothedSteer)
        {
            // Closes a fraction deltaTime*15 of the gap each step, which is 0.3 with a 0.02 s
            // step.
            carController.steerInput = Mathf.Lerp(carController.steerInput, steerInput, Time.deltaTime * 15f);
        }
        else
        {
            carController.steerInput = steerInput;
        }

        if (!carController.reversing)
        {
            carController.brakeInput = brakeInput;
        }

        else
        {
            // While reversing, the gas value is sent as brake input instead, and gas was zeroed
            // above.
            carController.brakeInput = motorInput;
        }

    }

    /// <summary>
    /// Asks the BotSpawner to move this car to a new position.
    /// </summary>
    public void NewPosition()
    {
        targetSpawner.GetComponent<BotSpawner>().GetNewPosition(gameObject);
    }
}
