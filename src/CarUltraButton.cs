/*
 * Lets the locally owned Dozer grab another car for a few seconds. Each frame, a ray from the
 * Dozer's front picks a Car-tagged target within range. OnClick starts a hold only while a target
 * is picked. During the hold, CatchEnemy switches off the target's control and keeps it at the
 * offset it had from the Dozer when the hold began, then gives control back after five seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarUltraButton : MonoBehaviour
{
    private GameObject carDozer;
    private GameObject carEnemy;

    private Vector3 rangeEnemy;
    private Vector3 directionDozer;

    private bool flagDozer;
    private bool flagCatch;
    private bool flagTimer;
    private bool flagPosEnemy;

    private RaycastHit hitCars;
    private Ray rayDozer;

    private float timer;
    /// <summary>
    /// Maximum length, in world units, of the forward ray that picks a target.
    /// </summary>
    private float rangeDozer = 8f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The search runs every frame until the locally owned Dozer is found; after that only
        // targeting and holding run, and the target is kept while it is held.
        if (!flagDozer)
            FindDozer();
        else
        {
            if (!flagTimer)
                FindEnemy();
            CatchEnemy();
        }
    }

    private void OnClick()
    {
        if (flagCatch)
            flagTimer = true;
    }

    private void FindDozer()
    {
        // The loop does not stop at the first match, so if several objects qualify, the last one
        // wins.
        GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");

        foreach (GameObject car in cars)
            if (car.GetComponent<PhotonView>().isMine && car.name == "Dozer(Clone)")
            {
                carDozer = car;
                flagDozer = true;
            }
    }

    private void FindEnemy()
    {

        directionDozer = carDozer.transform.forward;
        rayDozer = new Ray(carDozer.transform.position, directionDozer);

        // The ray stops at the first collider it hits, so a wall in front of a car blocks the grab
        // and clears flagCatch.
        if (Physics.Raycast(rayDozer, out hitCars, rangeDozer))
        {
            if (hitCars.collider.tag == "Car")
            {
                carEnemy = hitCars.transform.gameObject;
                flagCatch = true;
            }
            else
                flagCatch = false;
        }
        else
            flagCatch = false;
    }

    private void CatchEnemy()
    {
        if (flagTimer)
        {
            if (timer < 5)
            {
                timer += Time.deltaTime;
                // This is set on every held frame, not just the first one.
                carEnemy.GetComponent<Car>().controllOn = false;
                if (!flagPosEnemy)
                {
                    // The offset is captured once per hold in world space. For example, with the
                    // enemy at (3,0,5) and the Dozer at (0,0,0), the offset is (3,0,5); after the
                    // Dozer moves to (10,0,0), the enemy is placed at (13,0,5), and turning the
                    // Dozer does not swing the enemy around.
                    rangeEnemy = carEnemy.transform.position - carDozer.transform.position;
                    flagPosEnemy = true;
                }
                carEnemy.transform.position = carDozer.transform.position + rangeEnemy;
            }
            else
            {
                // The release comes on the first frame the timer reaches 5. Clearing flagPosEnemy
                // makes the next hold capture a fresh offset.
                timer = 0;
                flagTimer = false;
                flagPosEnemy = false;
                carEnemy.GetComponent<Car>().controllOn = true;
            }
        }
    }
}
