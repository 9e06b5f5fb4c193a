/*
 * Runs the training level: child transforms become spawn points, and once a check finds exactly
 * one "Car"-tagged object, Update spawns an opponent. While currentTargetElement is above 0 that
 * is a networked Target accepting that element, with the matching weapon pickup and tutorial
 * message shown; at 0 it is a random bot car chasing the local player. GetNewPosition moves a dead
 * target to a random spawn point, and ActiveTarget re-enables it later, stepping the element down
 * by kill count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TargetControl : MonoBehaviour
{
    public GameObject target;
    GameObject targetInstance;
    public Transform[] spawnPoints;
    public int targetOnLevel = 1;
    public int targetPerElement = 1;
    public int currentTargetElement = 6;
    public float respawnTime;
    public bool needTarget = false;
    public GameObject[] weaponsPickups;

    public GameObject trainingMessageWin;

    List<string> carName = new List<string>();

    void Start()
    {
        spawnPoints = new Transform[transform.childCount];
        int column = 0;
        foreach (Transform child in transform)
        {
            spawnPoints[column] = child;
            column++;
        }
        // weaponsPickups is indexed by element, so it needs an entry at index
        // currentTargetElement.
        weaponsPickups[currentTargetElement].SetActive(true);

        carName.Add("Barakuda");
        carName.Add("Snake");
        carName.Add("BigTrice");
        carName.Add("Buffalo");
        carName.Add("Claw");
        carName.Add("Drako");
        carName.Add("Scorpio");
        carName.Add("Spider");
        carName.Add("WildBoar");

        trainingMessageWin.GetComponent<TrainingMessage>().ShowTutorialMessage(currentTargetElement);
        


        StartCoroutine(CheckPlayer(3f));
    }

    void Update()
    {
        if (needTarget)
        {
            CreateTarget();
        }
    }

    public void GetNewPosition(GameObject deadTarget)
    {
        // The integer Range excludes its upper bound, so any spawn point can be picked, as in
        // CreateTarget.
        int instPoint = Random.Range(0, spawnPoints.Length);
        deadTarget.transform.position = spawnPoints[instPoint].transform.position;
        deadTarget.GetComponent<Rigidbody>().velocity = Vector3.zero;
        deadTarget.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        deadTarget.transform.eulerAngles = Vector3.zero;

        StartCoroutine(ActiveTarget(1f, respawnTime, deadTarget, instPoint));
    }

    IEnumerator CheckPlayer(float stepTime)
    {
        GameObject[] cars;
        cars = GameObject.FindGameObjectsWithTag("Car");
        // The tag search runs before the wait, so each check acts on a count taken stepTime
        // seconds earlier; otherwise it retries until exactly one car is found.
        yield return new WaitForSeconds(stepTime);
        if (cars.Length == 1)
        {
            needTarget = true;
        }
        else
        {
            StartCoroutine(CheckPlayer(stepTime));
        }
    }

    IEnumerator ActiveTarget(float stepTime, float fullTime, GameObject target, int isp)
    {
        if (currentTargetElement > 0)
        {
            yield return new WaitForSeconds(stepTime);
            // Counts respawnTime down one second per chained coroutine: respawnTime 3 waits 1 s
            // three times and reaches 0 after about 3 s; any respawnTime of 1 or less still waits
            // 1 s.
            fullTime--;
            if (fullTime > 0)
            {
                StartCoroutine(ActiveTarget(1f, fullTime, target, isp));
            }
            else
            {
                fullTime = 0;
                target.SetActive(true);
                // With targetPerElement 3, the element changes only when the local player's
                // KillCount is 3, 6 and so on.
                if (Car.LocalPlayer.KillCount % targetPerElement == 0)
                {
                    ChangeTargetElement();
                }
                // Tells the mover which spawn point the target restarts at.
                target.GetComponent<TargetMover>().waypointIndex = isp;
                StopCoroutine(ActiveTarget(0f, 0, target, isp));
            }
        }
        else
        {
            // At element 0 no target respawns; the player check re-runs and switches spawning to
            // bots.
            StartCoroutine(CheckPlayer(3f));
        }
    }

    void CreateTarget()
    {

        if (currentTargetElement > 0)
        {
           GameObject targetInstance = PhotonNetwork.Instantiate("Prefabs/Target", spawnPoints[Random.Range(0, spawnPoints.Length)].position, Quaternion.identity, 0);
            targetInstance.GetComponent<CarTraining>().elementTarget = currentTargetElement;
            
        }
        else
        {
            string prefab = "Prefabs/" + carName[Random.Range(0, carName.Count)];
            GameObject bot = (GameObject)PhotonNetwork.Instantiate(prefab, spawnPoints[Random.Range(0, spawnPoints.Length)].position, Quaternion.identity, 0);
            bot.AddComponent<BotMoveAI>();

            bot.GetComponent<BotMoveAI>().curentTarget = Car.LocalPlayer.gameObject;
            bot.GetComponent<Car>().SendBaseWeapon(BaseWeapons.Cal50);
            bot.GetComponent<Car>().SetTeam(Team.Blue);
            bot.GetComponent<Car>().NickName = "Bot";
            bot.transform.Find("NamePlayer").GetComponent<TextMesh>().text = "Bot";
        }
        needTarget = false;
    }

    void ChangeTargetElement()
    {
        if (currentTargetElement > 0)
        {
            // Elements step 6, 4, 3, 2, 1, 0, skipping 5.
            if (currentTargetElement == 6)
            {
                currentTargetElement -= 2;
            }
            else
            {
                currentTargetElement -= 1;
            }
            // Updates the live target found by its clone name, then shows only the pickup for the
            // new element.
            GameObject.Find("Target(Clone)").GetComponent<CarTraining>().elementTarget = currentTargetElement;
            trainingMessageWin.GetComponent<TrainingMessage>().ShowTutorialMessage(currentTargetElement);
            foreach (GameObject el in weaponsPickups)
            {
                el.SetActive(false);
            }

            weaponsPickups[currentTargetElement].SetActive(true);
        }
    }
}
