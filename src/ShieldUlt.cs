/*
 * Deals damage to cars entering the shield's trigger. Start copies the damage and element from the
 * CsGlobals.carList entry whose name matches the root object's name, with "(Clone)" removed.
 */
using UnityEngine;

public class ShieldUlt : MonoBehaviour
{
    public float shieldDamage;
	public Elements element;

	// Use this for initialization
	void Start ()
    {
        var car = CsGlobals.carList.Find(x => x.name == gameObject.transform.root.gameObject.name.Replace("(Clone)", string.Empty));

        shieldDamage = car.shieldUltDamage;
		element = car.carElement;
	}

    void OnTriggerEnter(Collider enemyCar) 
    {
        Team team = transform.root.GetComponent<Car>().Team;

        // Only the shield owner's client sends the hit, so it counts once.
        if (transform.root.GetComponent<PhotonView>().isMine && enemyCar.CompareTag("Car") && enemyCar.gameObject.GetComponent<Car>() != null)
        {

           // Team.None hits any car; otherwise only cars on a different team are hit.
           if (team == Team.None || enemyCar.gameObject.GetComponent<Car>().Team != team)
            {
                enemyCar.gameObject.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, shieldDamage, (int)element, transform.root.GetComponent<PhotonView>().viewID, 3, string.Empty);
            }
        }
    }
}
