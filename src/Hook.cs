/*
 * Pulls a networked car toward another player's car along a drawn line. HookCar finds both cars
 * from their PhotonView ids, sets the target car's oil friction to 3 and squares hookedDist.
 * HookCar must run before the first Update, because that Update would otherwise see a null hookCar
 * and destroy the hook. Each Update then steers the target and redraws the line until the cars are
 * within hookedDist, when the target is stopped and the hook destroyed.
 */
using UnityEngine;

public class Hook : MonoBehaviour
{
    public int speed;
    public int hookedDist;
    float dist;
    Rigidbody rb;
    LineRenderer lr;
    GameObject hookCar;
    GameObject ownerGo;
    bool hooked;
    Transform ownerHook;

	void Update ()
	{
        // The hook ends with the hooked car or its owner, e.g. when a player leaves.
        if (hookCar == null || ownerGo == null)
        {
            Destroy(gameObject);
            return;
        }
        float dist = (ownerGo.transform.position - hookCar.transform.position).sqrMagnitude;
        if(hooked)
        if (dist > hookedDist) {
            lr.SetPosition(0, ownerHook.position);
            lr.SetPosition(1, hookCar.transform.position);
            Vector3 dirVector = ownerGo.transform.position - hookCar.transform.position;
            // Pulls the hooked car toward the owner; the speed grows with distance.
            rb.velocity = dirVector * speed * Time.fixedDeltaTime;
        }
        else
        {
            rb.velocity = Vector3.zero;
            Destroy(gameObject);
        }
	}
    public void HookCar(int targetId, int ownerId)
    {
        hookCar = PhotonView.Find(targetId).gameObject;
        ownerGo = PhotonView.Find(ownerId).gameObject;
        hookCar.GetComponent<Car>().oilFrictionSet(3f);
        rb = hookCar.GetComponent<Rigidbody>();
        lr = GetComponent<LineRenderer>();
        hooked = true;
        // Squared to match sqrMagnitude: a hookedDist of 5 becomes 25, so cars 6 units apart (36)
        // are still pulled.
        hookedDist *= hookedDist;
        ownerHook = ownerGo.transform.Find("Chassis/SpecWeapons").transform;
    }

    void OnDestroy()
    {
        if (rb != null)
            rb.velocity = Vector3.zero;
    }
}
