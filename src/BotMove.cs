/*
 * Drives an AI car by writing gas, steer and brake values into the RCCCarControllerV2 on the same
 * object every physics step. Start creates a child NavMeshAgent, sorts the scene's pickups into
 * lists and picks a waypoint container for the car's team. FixedUpdate then moves through that
 * container's waypoints and swaps containers on timers. It turns the agent's desired velocity into
 * steering with neizvestnayaHren and adds avoidance steering from six raycasts in FixedRaycasts.
 * ApplyTorques passes the results to the controller, and Resetting backs the car out when it is
 * stuck. The shared fields steerInput, motorInput, brakeInput, newInputSteer and resetTime carry
 * state between these steps.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 219

public class BotMove : MonoBehaviour
{
    /// <summary>
    /// Looked up by name in Start; NewPosition asks the BotSpawner on this object to place the bot.
    /// </summary>
    public GameObject targetSpawner;
    GameObject[] Players;
    GameObject[] Pickups;
    RCCCarControllerV2 carController;
    Car botCar;
    Rigidbody rigid;
    /// <summary>
    /// Avoidance steering summed from the ray sensors in FixedRaycasts. Sensors on the right add
    /// negative values and sensors on the left add positive ones, so the sum pushes the car away
    /// from the nearer obstacles.
    /// </summary>
    float newInputSteer;
    bool raycasting;
    /// <summary>
    /// Seconds the car has counted as stuck. Resetting starts reversing at 2 and clears both the
    /// flag and this timer at 4.
    /// </summary>
    public float resetTime;

    float steerInput;
    float motorInput;
    float brakeInput;
    public bool limitSpeed;
    float maximumSpeedInBrakeZone;
    bool inBrakeZone;
    /// <summary>
    /// Set by FixedRaycasts when the avoidance sum exceeds 0.5 in magnitude. While it is set,
    /// waypoint steering is dropped in neizvestnayaHren.
    /// </summary>
    public bool ignoreWaypointNow;

    NavMeshAgent navigator;
    GameObject navigatorObject;

    public Transform[] waypoints;
    GameObject centr;
    public Gamemode gm;

    /// <summary>
    /// A value of -1 selects every layer.
    /// </summary>
    public LayerMask obstacleLayers = -1;

    /// <summary>
    /// Each ray length serves both as the raycast's maximum distance and as the divisor that turns
    /// a hit distance into a 0..1 fraction.
    /// </summary>
    public int wideRayLength = 20;
    public int tightRayLength = 20;
    public int sideRayLength = 3;

    public float maximumSpeed = 100f;
    public bool smoothedSteer = true;

    public RCCAIWaypointsContainer currentWaypointsContainer;
    RCCAIWaypointsContainer BlueTeamWaypoints;
    RCCAIWaypointsContainer RedTeamWaypoints;
    RCCAIWaypointsContainer NoneTeamWaypoints;
    RCCAIWaypointsContainer WeaponWaypoints;
    RCCAIWaypointsContainer CircleWaypoints;
    RCCAIWaypointsContainer RandomWaypoints;

    /// <summary>
    /// Index into currentWaypointsContainer.waypoints. It wraps to 0 when it reaches Count, and
    /// each wrap adds one to lap.
    /// </summary>
    public int currentWaypoint = 0;
    public int lap = 0;
    /// <summary>
    /// Only counts waypoints actually reached within the pass radius. The 10 second skip in
    /// FixedUpdate advances currentWaypoint without counting here.
    /// </summary>
    public int totalWaypointPassed = 0;

    /// <summary>
    /// Time spent on the current container. At 10 s with no special weapon it forces the weapon
    /// route, and at 30 s it triggers a random route change.
    /// </summary>
    float WaypointsTimer;
    /// <summary>
    /// Time since the last waypoint advance. After 10 s FixedUpdate skips to the next waypoint, so
    /// the car cannot stay stuck on one that it cannot reach.
    /// </summary>
    float BreakWaypointsTimer;

    /// <summary>
    /// Compared with the magnitude of the waypoint's position in the car's local space.
    /// </summary>
    public int nextWaypointPassRadius = 25;
	public List<GameObject> Targets = new List<GameObject>();


    /// <summary>
    /// Filled in Start from objects tagged PickUp. An object carrying both pickup components ends
    /// up in both lists.
    /// </summary>
    public List<GameObject> WeaponPickups = new List<GameObject>();
    public List<GameObject> HealthPickups = new List<GameObject>();

    /// <summary>
    /// Awake runs before Start, so these controller settings are in place before the first
    /// FixedUpdate.
    /// </summary>
    void Awake()
    {
        // If AI is not enabled, enable it.
        if (!GetComponent<RCCCarControllerV2>().AIController)
            GetComponent<RCCCarControllerV2>().AIController = true;

        // Disabling engine stall.
        // Because if engine stalls, no way for AI. It will be stuck.
        if (GetComponent<RCCCarControllerV2>().canEngineStall)
            GetComponent<RCCCarControllerV2>().canEngineStall = false;

        // Enable auto reverse.
        // Because if AI hits any trees or cliffs or others, it will reverse automatically and go on its way.
        if (!GetComponent<RCCCarControllerV2>().autoReverse)
            GetComponent<RCCCarControllerV2>().autoReverse = true;
    }

    void Start()
    {
        resetTime = 0f;
        gm = GamemodeManager.CurrentGamemode.GetGamemodeType();
     
        targetSpawner = GameObject.Find ("PlayerSpawner");
        Pickups = GameObject.FindGameObjectsWithTag ("PickUp");

        for (int i = 0; i < Pickups.Length; i++) {
            // The IndexOf check keeps a pickup from being added twice to the same list.
            if(Pickups[i].GetComponent<PickupWeapon>() != null && (WeaponPickups.IndexOf(Pickups[i]) < 0)){
                WeaponPickups.Add (Pickups [i]);
            }
            if(Pickups[i].GetComponent<PickupHealth>() != null && (HealthPickups.IndexOf(Pickups[i]) < 0)){
                HealthPickups.Add (Pickups [i]);
            }
        }

        carController = GetComponent<RCCCarControllerV2>();
        botCar = GetComponent<Car>();
        // Requires a child named Effects under the object that holds the PhotonView.
        centr = GetComponent<PhotonView>().gameObject.transform.Find("Effects").gameObject; 
        rigid = GetComponent<Rigidbody>();
        {
            // The agent sits on a child object at the car's origin, and Update moves it to the
            // front wheel each frame. Its low speed keeps it from wandering off by itself; the
            // shown code reads only its desiredVelocity.
            navigatorObject = new GameObject("Navigator");
            navigatorObject.transform.parent = transform;
            navigatorObject.transform.localPosition = Vector3.zero;
            navigatorObject.AddComponent<NavMeshAgent>();

            navigatorObject.GetComponent<NavMeshAgent>().radius = 3f;
            navigatorObject.GetComponent<NavMeshAgent>().speed = 1f;
            navigatorObject.GetComponent<NavMeshAgent>().height = 4f;
            // In Unity's avoidance a lower number means more important, so 99 makes this agent
            // give way to the others.
            navigatorObject.GetComponent<NavMeshAgent>().avoidancePriority = 99;

            navigator = navigatorObject.GetComponent<NavMeshAgent>();

            WaypointsTimer = 0f;
            BreakWaypointsTimer = 0f;

            // Without a Waypoints object every container stays null and FixedUpdate skips all
            // waypoint logic. When it is present, all six child containers must exist.
            if (GameObject.Find("Waypoints") != null) {

 
                BlueTeamWaypoints = GameObject.Find("Waypoints/BlueTeamWaypoints").GetComponent<RCCAIWaypointsContainer>();
                RedTeamWaypoints = GameObject.Find("Waypoints/RedTeamWaypoints").GetComponent<RCCAIWaypointsContainer>();
                NoneTeamWaypoints = GameObject.Find("Waypoints/NoneTeamWaypoints").GetComponent<RCCAIWaypointsContainer>();
                WeaponWaypoints = GameObject.Find("Waypoints/WeaponWaypoints").GetComponent<RCCAIWaypointsContainer>();
                CircleWaypoints = GameObject.Find("Waypoints/CircleWaypoints").GetComponent<RCCAIWaypointsContainer>();
                RandomWaypoints = GameObject.Find("Waypoints/RandomWaypoints").GetComponent<RCCAIWaypointsContainer>();

                 

            
                // The team chooses the starting route, and findNearestWaypoints starts the car at
                // the closest point on it rather than at index 0.
                if (botCar.Team == Team.Blue)
                {
                    currentWaypointsContainer = BlueTeamWaypoints;
                    findNearestWaypoints(currentWaypointsContainer);
                }else if (botCar.Team == Team.Red)
                {
                    currentWaypointsContainer = RedTeamWaypoints;
                    findNearestWaypoints(currentWaypointsContainer);
                }else 
                {
                    currentWaypointsContainer = NoneTeamWaypoints;
                    findNearestWaypoints(currentWaypointsContainer);
                }
            }
        }
    }

    void Update()
    {
        Players = GameObject.FindGameObjectsWithTag("Car");
        // Putting navigator at the front wheels of the AI vehicle.
        navigator.transform.localPosition = new Vector3(0f, carController.FrontLeftWheelCollider.transform.localPosition.y, carController.FrontLeftWheelCollider.transform.localPosition.z);
    }

    void FixedUpdate()
    {      
        // While control is off nothing runs, not even the stuck timer.
        if (!carController.canControl)
            return;

        if (currentWaypointsContainer)
        {
            // Time.deltaTime inside FixedUpdate returns the fixed timestep.
            WaypointsTimer += Time.deltaTime;
            BreakWaypointsTimer += Time.deltaTime;
            // While the car lacks a special weapon, this resets WaypointsTimer every 10 s and
            // re-aims at the nearest weapon waypoint. As a result the 30 s branch below is only
            // reached while a weapon is held.
            if ((WaypointsTimer > 10f)&&(botCar.objSpecWeapon == null))
            {
                WaypointsTimer = 0f;
                currentWaypointsContainer = WeaponWaypoints;
                findNearestWaypoints (currentWaypointsContainer);
           
            }
            // Once a weapon is picked up on the weapon route, selectWay moves the car to another
            // route and clears WaypointsTimer.
            if ((botCar.objSpecWeapon != null) && (currentWaypointsContainer == WeaponWaypoints))
            {
                selectWay(currentWaypointsContainer);      
            }
            if (WaypointsTimer>30f)
            {
                selectWay(currentWaypointsContainer);

            }
            // The skip wraps and counts laps the same way a real pass does.
            if (BreakWaypointsTimer > 10f)
            {
                 currentWaypoint++;
                    BreakWaypointsTimer = 0f;
                    if (currentWaypoint >= currentWaypointsContainer.waypoints.Count)
                    {
                        currentWaypoint = 0;
                        lap++;
                    }
            }

            // Distance is measured in the car's local space. Its magnitude is checked against the
            // pass radius below.
            Vector3 relativeWaypointPosition = transform.InverseTransformPoint(new Vector3(currentWaypointsContainer.waypoints[currentWaypoint].position.x, currentWaypointsContainer.waypoints[currentWaypoint].position.y, currentWaypointsContainer.waypoints[currentWaypoint].position.z));

            navigator.SetDestination(currentWaypointsContainer.waypoints[currentWaypoint].position);
            // Uses newInputSteer and ignoreWaypointNow left by the previous step's FixedRaycasts,
            // because the raycasts run after this call.
            neizvestnayaHren();
            // Example: with radius 25 and the waypoint 20 away, the car advances to the next index
            // and resets the skip timer.
            if (relativeWaypointPosition.magnitude < nextWaypointPassRadius)
            {
                BreakWaypointsTimer = 0f;
                currentWaypoint++;
                totalWaypointPassed++;
                if (currentWaypoint >= currentWaypointsContainer.waypoints.Count)
                {
                    currentWaypoint = 0;
                    lap++;
                }
            }
        }

        // ApplyTorques sends the steer, motor and brake inputs computed earlier in this step.
        // Resetting runs last, so a change to reversing takes effect on the next step.
        FixedRaycasts();
        ApplyTorques();
        Resetting();
    }

    /// <summary>
    /// Linear scan for the closest waypoint; on a tie the first index wins. An empty list leaves
    /// currentWaypoint at 0.
    /// </summary>
    void findNearestWaypoints(RCCAIWaypointsContainer waypoint)
    {
        float dist = Mathf.Infinity;
        int index = 0;
        for (int i = 0; i < waypoint.waypoints.Count; i++)
        {
            if (Vector3.Distance(waypoint.waypoints[i].position, transform.position) < dist)
            {
                dist = Vector3.Distance(waypoint.waypoints[i].position, transform.position);
                index = i;
            }

        }
     
        currentWaypoint = index;
    }

    /// <summary>
    /// Random.Range with integer arguments excludes the upper bound, so cases 0 to 4 are possible.
    /// WeaponWaypoints is never picked here, and the loop draws again until the result differs from
    /// curent.
    /// </summary>
    void selectWay(RCCAIWaypointsContainer curent)
    {

        WaypointsTimer = 0f;
        int waypointWay = 0;
        do
        {
            waypointWay = Random.Range (0, 5);
            switch(waypointWay)
            {
            case 0: currentWaypointsContainer = BlueTeamWaypoints;
                break;
            case 1: currentWaypointsContainer = RedTeamWaypoints;
                break;
            case 2: currentWaypointsContainer = NoneTeamWaypoints;
                break;
            case 3: currentWaypointsContainer = CircleWaypoints;
                break;
            case 4: currentWaypointsContainer = RandomWaypoints;
                break;
            }
        }
        while(curent == currentWaypointsContainer);
        findNearestWaypoints(currentWaypointsContainer);
    }
    /// <summary>
    /// The stuck timer grows only while speed is at most 15, forward local velocity is under 1 and
    /// the car is not reversing. After 2 s it keeps growing on its own while reversing is on.
    /// Example: blocked for 2 s, the car reverses for about 2 more s and then drives forward again
    /// at 4 s.
    /// </summary>
    void Resetting()
    {
        if (carController.speed <= 15)
        {
            if (transform.InverseTransformDirection(rigid.velocity).z < 1f && !carController.reversing)
            {         
                resetTime += Time.deltaTime;
            }
        }
        if (resetTime >= 2f)
        {
            resetTime += Time.deltaTime;
            carController.reversing = true;
        }

        if (resetTime >= 4f)
        {
            carController.reversing = false;
            resetTime = 0f;
        }
    }

    /// <summary>
    /// Steering is the sideways part of the agent's desired velocity in local space times 1.5,
    /// clamped to ±1. For example, a local x of 0.4 gives 0.6. While reversing, the sign is flipped
    /// so that backing up turns the correct way.
    /// </summary>
    void neizvestnayaHren()
    {
        float newSteer = Mathf.Clamp(transform.InverseTransformDirection(navigator.desiredVelocity).x * 1.5f, -1f, 1f);

        if (!carController.reversing)
        {
            if (!ignoreWaypointNow)
                steerInput = Mathf.Clamp(newSteer + newInputSteer, -1f, 1f);
            else
                steerInput = Mathf.Clamp(newInputSteer, -1f, 1f);
        }
        else
            steerInput = Mathf.Clamp(-newSteer - newInputSteer, -1f, 1f);

        if (!inBrakeZone)
        {
            // Outside a brake zone at speed 25 or more, the brake scales with the steer amount. A
            // steer of 0.6 gives 0.15 of brake.
            if (carController.speed >= 25)
                brakeInput = Mathf.Lerp(0f, .25f, Mathf.Abs(steerInput));
            else
                brakeInput = 0f;
        }
        else
            brakeInput = Mathf.Lerp(0f, 1f, (carController.speed - maximumSpeedInBrakeZone) / maximumSpeedInBrakeZone);

        if (!inBrakeZone)
        {
            if (carController.speed >= 10f)
            {

                if (!carController.changingGear)
                {
                    // Throttle drops as waypoint steering increases, with a floor of 0.5, and then
                    // loses half of the avoidance steering. Example: newSteer 0.6 gives 0.5, and
                    // newInputSteer 0.4 brings it to 0.3.
                    motorInput = Mathf.Clamp(1f - Mathf.Abs(newSteer), .5f, 1f) - Mathf.Abs(newInputSteer) / 2f;
                }
                else
                    motorInput = 0f;

            }
            else
            {
                if (!carController.changingGear)
                {
                    // Below speed 10 the car uses full throttle so it can get moving, except
                    // during a gear change.
                    motorInput = 1f;
                }
                else
                    motorInput = 0f;
            }
        }
        else
        {
            if (!carController.changingGear)
                motorInput = Mathf.Lerp(1f, 0f, carController.speed / maximumSpeedInBrakeZone);
            else
                motorInput = 0f;
        }
    }
    /// <summary>
    /// Casts wide rays at ±25°, tight rays at ±7° and side rays at ±90° from the front-wheel
    /// height. A hit counts only if it is not a trigger and its root is not this car's transform.
    /// Each sensor is strongest at zero distance and fades to 0 at full ray length: wide up to 0.5,
    /// tight and side up to 1.
    /// </summary>
    void FixedRaycasts()
    {
        Vector3 forward = transform.TransformDirection(new Vector3(0, 0, 1));
        Vector3 vectorRay = new Vector3(transform.localPosition.x, carController.FrontLeftWheelCollider.transform.position.y, transform.localPosition.z);
        RaycastHit hit;

        bool closeRightWall = false;
        bool farRightWall = false;
        bool reallyFarRightWall = false;
        bool closeLeftWall = false;
        bool farLeftWall = false;
        bool reallyFarLeftWall = false;
        float wideRightSensor = 0;
        float tightRightSensor = 0;
        float wideLeftSensor = 0;
        float tightLeftSensor = 0;
        float rightSensor = 0;
        float leftSensor = 0;

        Debug.DrawRay(vectorRay, Quaternion.AngleAxis(25, transform.up) * forward * wideRayLength, Color.white);
        Debug.DrawRay(vectorRay, Quaternion.AngleAxis(-25, transform.up) * forward * wideRayLength, Color.white);
        Debug.DrawRay(vectorRay, Quaternion.AngleAxis(7, transform.up) * forward * tightRayLength, Color.white);
        Debug.DrawRay(vectorRay, Quaternion.AngleAxis(-7, transform.up) * forward * tightRayLength, Color.white);
        Debug.DrawRay(vectorRay, Quaternion.AngleAxis(90, transform.up) * forward * sideRayLength, Color.white);
        Debug.DrawRay(vectorRay, Quaternion.AngleAxis(-90, transform.up) * forward * sideRayLength, Color.white);

        if (Physics.Raycast(vectorRay, Quaternion.AngleAxis(25, transform.up) * forward, out hit, wideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != transform)
        {
            Debug.DrawRay(vectorRay, Quaternion.AngleAxis(25, transform.up) * forward * wideRayLength, Color.red);
            // Example: with a 20 unit wide ray hitting at 5, the value is Lerp(-0.5, 0, 0.25),
            // which is -0.375.
            wideRightSensor = Mathf.Lerp(-.5f, 0f, hit.distance / wideRayLength);
            closeRightWall = true;
        }
        else
        {
            wideRightSensor = 0;
            closeRightWall = false;
        }

        if (Physics.Raycast(vectorRay, Quaternion.AngleAxis(-25, transform.up) * forward, out hit, wideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != transform)
        {
            Debug.DrawRay(vectorRay, Quaternion.AngleAxis(-25, transform.up) * forward * wideRayLength, Color.red);
            wideLeftSensor = Mathf.Lerp(.5f, 0f, hit.distance / wideRayLength);
            closeLeftWall = true;
        }
        else
        {
            wideLeftSensor = 0;
            closeLeftWall = false;
        }

        if (Physics.Raycast(vectorRay, Quaternion.AngleAxis(7, transform.up) * forward, out hit, tightRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != transform)
        {
            Debug.DrawRay(vectorRay, Quaternion.AngleAxis(7, transform.up) * forward * tightRayLength, Color.red);
            tightRightSensor = Mathf.Lerp(-1f, 0f, hit.distance / tightRayLength);
            farRightWall = true;
        }
        else
        {
            tightRightSensor = 0;
            farRightWall = false;
        }

        if (Physics.Raycast(vectorRay, Quaternion.AngleAxis(-7, transform.up) * forward, out hit, tightRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != transform)
        {
            Debug.DrawRay(vectorRay, Quaternion.AngleAxis(-7, transform.up) * forward * tightRayLength, Color.red);
            tightLeftSensor = Mathf.Lerp(1f, 0f, hit.distance / tightRayLength);
            farLeftWall = true;
        }
        else
        {
            tightLeftSensor = 0;
            farLeftWall = false;
        }

        if (Physics.Raycast(vectorRay, Quaternion.AngleAxis(90, transform.up) * forward, out hit, sideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != transform)
        {
            Debug.DrawRay(vectorRay, Quaternion.AngleAxis(90, transform.up) * forward * sideRayLength, Color.red);
            rightSensor = Mathf.Lerp(-1f, 0f, hit.distance / sideRayLength);
            reallyFarRightWall = true;
        }
        else
        {
            rightSensor = 0;
            reallyFarRightWall = false;
        }

        if (Physics.Raycast(vectorRay, Quaternion.AngleAxis(-90, transform.up) * forward, out hit, sideRayLength, obstacleLayers) && !hit.collider.isTrigger && hit.transform.root != transform)
        {
            Debug.DrawRay(vectorRay, Quaternion.AngleAxis(-90, transform.up) * forward * sideRayLength, Color.red);
            leftSensor = Mathf.Lerp(1f, 0f, hit.distance / sideRayLength);
            reallyFarLeftWall = true;
        }
        else
        {
            leftSensor = 0;
            reallyFarLeftWall = false;
        }

        // Checking for that if anything found
        if (closeRightWall || closeLeftWall || farRightWall || farLeftWall || reallyFarRightWall || reallyFarLeftWall)
            raycasting = true;
        else
            raycasting = false;

        // Opposite sensors cancel, so a corridor with equal walls on both sides adds no steering.
        if (raycasting)
            newInputSteer = (wideRightSensor) + (wideLeftSensor) + (tightRightSensor) + (tightLeftSensor) + (rightSensor) + (leftSensor);
        else
            newInputSteer = 0;

        // Ignoring waypoint steering if any raycast has found. And checking newInputSteer value. 
        if (raycasting && Mathf.Abs(newInputSteer) > .5f)
            ignoreWaypointNow = true;
        else
            ignoreWaypointNow = false;
    }

    /// <summary>
    /// While reversing, the gas is zeroed and motorInput goes into brakeInput instead.
    /// </summary>
    void ApplyTorques()
    {

        if (!carController.reversing)
        {
            // With limitSpeed on, the factor Lerp(10, 0, speed/maximumSpeed) stays clamped at 1
            // until 90% of maximumSpeed. For a maximum of 100 it is 0.5 at speed 95 and 0 at speed
            // 100.
            if (!limitSpeed)
                carController.gasInput = motorInput;
            else
                carController.gasInput = motorInput * Mathf.Clamp01(Mathf.Lerp(10, 0f, carController.speed / maximumSpeed));
        }
        else
            carController.gasInput = 0f;

        // Each step closes a share of the gap equal to deltaTime times 15. With a 0.02 s step that
        // is 30% per step.
        if (smoothedSteer)
            carController.steerInput = Mathf.Lerp(carController.steerInput, steerInput, Time.deltaTime * 15f);
        else
            carController.steerInput = steerInput;

        if (!carController.reversing)
            carController.brakeInput = brakeInput;
        else
            carController.brakeInput = motorInput;


    }
    /// <summary>
    /// Public entry point for relocating the bot through the BotSpawner on the PlayerSpawner object
    /// found in Start.
    /// </summary>
    public void NewPosition()
    {
        targetSpawner.GetComponent<BotSpawner>().GetNewPosition(this.gameObject);
    }
}
