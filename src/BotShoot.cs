/*
 * Chooses targets for a bot car's weapons and decides when its ultimate is ready. Every frame,
 * findNearestCar picks the closest enemy car within aimDistance, inside the aimAngle cone around
 * the car's forward and reachable by a raycast, and stores it in Car.autocannonAimTarget or clears
 * it. Then, if isUltShoot, ultCharge sets ultReady from per-model rules, some of which read that
 * aim target or count nearby cars with radiusUlt. FindForwardTarget separately stores an enemy
 * straight ahead of Effects/DirectionFire in Car.forwardTarget.
 */
using UnityEngine;

public class BotShoot : MonoBehaviour
{
    public GameObject targetCar;
    public GameObject targetCarSpec;
    public float aimDistance = 150.0f;
    public float aimAngle = 60.0f;
    float forwardTargetRange = 500.0f;
    float searchTimer;
    public float searchDelay = .5f;
    public bool isUltShoot = true;

    Vector3 explosionPosition;
    Vector3 initialForward;

    Car botCar;

    GameObject targetPainter;
    float angle;

    public Gamemode gm;
    public bool ultReady;
    void Start()
    {
        botCar = GetComponent<Car>();
        gm = GamemodeManager.CurrentGamemode.GetGamemodeType();
    }

    void Update()
    {
        initialForward = transform.forward;
        findNearestCar();
        if (isUltShoot)
        {
            ultCharge();
        }
    }

    void ultCharge()
    {
        // Cleared each frame and set only by a matching rule, so models not listed here never get
        // ready. The model is the object name without Unity's "(Clone)" suffix.
        ultReady = false;
        int nomenclatura = 0;
        string name = botCar.transform.name.Replace("(Clone)", string.Empty);
        if (name == "Snake" || name == "Scorpio" || name == "Spider" || name == "Claw" || name == "WildBoar")
        {
            // These models are ready whenever findNearestCar, run earlier in the same Update,
            // found an aim target.
            if (botCar.autocannonAimTarget != null)
            {
                ultReady = true;
            }
        }
        else if (name == "Buffalo")
        {
            if (gm == Gamemode.deathmatch)
            {
                CsGlobals.Car hp = CsGlobals.carList.Find(x => x.name == "Buffalo");
                // In deathmatch: at most 30% of the model's catalog hp (300 of 1000) and at least
                // one car within 20 units; team games instead need two nearby.
                if (botCar.Health <= hp.hp * 0.3 && radiusUlt(nomenclatura) >= 1)
                {
                    ultReady = true;
                }
            }
            else if(gm == Gamemode.CommandGame)
            {
                if (radiusUlt(nomenclatura) >= 2)
                {
                    ultReady = true;
                }
            }
        }
        else if (name == "BigTrice")
        {
            CsGlobals.Car hp = CsGlobals.carList.Find(x => x.name == "BigTrice");
            // Ready at half of the catalog hp or less.
            if (botCar.Health <= hp.hp / 2f)
            {
                ultReady = true;
            }
        }
        else if (name == "Barakuda")
        {
            ultReady = true;
        }
        else if (name == "Drako")
        {
            if (radiusUlt(nomenclatura) >= 1)
            {
                ultReady = true;
            }
        }
    }

    int radiusUlt(int count)
    {
        // Adds other cars within 20 units to the starting count passed in. With friendly fire on,
        // every object with a Car counts; otherwise only cars of another team or with Team.None.
        GameObject _car = transform.gameObject;
        Team team = _car.GetComponent<Car>().Team;
        GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");

        // Friendly fire is read from the CarAim on UIRootArea/AutocannonAIM, which must exist.
        bool friendlyFire = GameObject.Find("UIRootArea/AutocannonAIM").GetComponent<CarAim>().friendlyFire;
        foreach (var item in cars)
        {
            if (item != _car)
            {
                if (friendlyFire ?
                    item.GetComponent<Car>() != null :
                item.GetComponent<Car>().Team != team || item.GetComponent<Car>().Team == Team.None)
                {
                    if (Vector3.Distance(_car.transform.position, item.transform.position) <= 20)
                    {
                        count++;
                    }
                }
            }
        }
        
        return count;
    }
    void findNearestCar()
    {
        float carDistance = float.MaxValue;
        // Both targets are cleared first, so a frame with no valid car leaves autocannonAimTarget
        // null.
        targetCarSpec = null;
        botCar.autocannonAimTarget = null;

        Transform m_thisEffects = transform.Find("Effects");
        foreach (var item in GameObject.FindGameObjectsWithTag("Car"))
        {
            Transform item_Effects = item.transform.Find("Effects");
            // Distances and directions use each car's Effects child; an aimAngle of 60 gives a
            // 120-degree cone.
            if (Vector3.Distance(m_thisEffects.position, item_Effects.position) < aimDistance)
            {
                angle = Vector3.Angle(initialForward, item_Effects.position - m_thisEffects.position);
                if (Vector3.Angle(initialForward, item_Effects.position - m_thisEffects.position) < aimAngle)
                {
                    if (Vector3.Distance(m_thisEffects.position, item_Effects.position) < carDistance)
                    {
                        // && binds before ||: only enemies count in CommandGame, any car in
                        // deathmatch, and none in other modes.
                        if (gm == Gamemode.CommandGame && item.GetComponent<Car>().Team != botCar.Team || gm == Gamemode.deathmatch)
                        {
                            RaycastHit _Hit;
                            // The hit must be the candidate's own rigidbody, or a CameraCloser
                            // collider.
                            Physics.Raycast(m_thisEffects.position, item_Effects.position - m_thisEffects.position, out _Hit, aimDistance);
                            // A miss leaves _Hit empty, so both checks fail. A hit counts only if
                            // it is on the candidate's own rigidbody or on a CameraCloser
                            // collider.
                            if (_Hit.rigidbody != null && _Hit.rigidbody.gameObject == item)
                            {
                                carDistance = Vector3.Distance(m_thisEffects.position, item_Effects.position);
                                targetCarSpec = item;
                            }
                            if (_Hit.collider != null && _Hit.collider.tag == "CameraCloser")
                            {
                                carDistance = Vector3.Distance(m_thisEffects.position, item_Effects.position);
                                targetCarSpec = item;
                            }
                        }
                    }
                }
            }
        }

        if (targetCarSpec != null)
        {
            botCar.autocannonAimTarget = targetCarSpec;
        }
    }

    void FindForwardTarget()
    {
        // Casts up to 500 units along DirectionFire's forward on all layers. Only a Car-tagged
        // object with a rigidbody that passes the team rule is kept; otherwise forwardTarget ends
        // null.
        Transform m_thisFire = transform.Find("Effects/DirectionFire");
        Vector3 direction = m_thisFire.TransformDirection(Vector3.forward);
        botCar.forwardTarget = null;
        targetCar = null;

        RaycastHit hit;

        if (Physics.Raycast(m_thisFire.position, direction, out hit, forwardTargetRange))
        {
            if (hit.rigidbody && hit.transform.gameObject.tag == "Car")
            {
                if (gm == Gamemode.CommandGame && hit.transform.gameObject.GetComponent<Car>().Team != botCar.Team || gm == Gamemode.deathmatch)
                {
                    targetCar = hit.transform.gameObject;
                }
            }
        }

        if (targetCar != null)
        {
            botCar.forwardTarget = targetCar;
        }
    }
}
