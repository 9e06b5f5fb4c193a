using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a pool of burningTrigger objects. While the trail particles emit, it drops one on terrain
/// under generateTrigger each time the generator has moved more than betweenTriggers from the last
/// drop. Each dropped trigger stays active for timeToOff seconds, then returns to the pool.
/// </summary>
public class TriggerManager : MonoBehaviour
{
    public GameObject deadlyPath;
    public GameObject burningTrigger;
    public GameObject generateTrigger;
    //count the number of stats enabled
    public int triggerCount;
    //the number of seconds to disable,the minimum value is 1  => life time of trigger
    public float timeToOff;
    //the distance between each trigger(0.4m recommended) => space betweeen triggers
    public float betweenTriggers;
    //to store the position of the last trigger
    Vector3 temporaryVector;
    /// <summary>
    /// Holds the most recently instantiated trigger, so the grow path can find its index in the
    /// list.
    /// </summary>
    GameObject temp;
    /// <summary>
    /// This is shared: LaunchListTrigger stores the point from Update's last raycast before it
    /// casts again.
    /// </summary>
    RaycastHit hit;
    //All triggers created
    List<GameObject> listTrigger = new List<GameObject>();
    
    //used to select the layer to get the GounY

    int layerMask = 1 << 10;
    //create triggers
    void Awake()
    {
        // Pre-fills triggerCount inactive triggers; the pool grows later only when all of them are
        // in use.
        for (int i = 0; i < triggerCount; i++)
        {
            pullTriggers();
        }
    }
    void Update()
    {
        //recies y = 0 for the rotation
        generateTrigger.transform.eulerAngles = new Vector3(0, generateTrigger.transform.eulerAngles.y, 0);
        //get target
        if (GetComponent<PhotonView>().isMine && deadlyPath.GetComponent<ParticleSystem>().enableEmission && Physics.Raycast(generateTrigger.transform.position, -generateTrigger.transform.up, out hit, Mathf.Infinity, layerMask) && hit.collider.tag=="terrain")
        {
            //to treat the problem of alignment between each trigger
            if (temporaryVector==Vector3.zero)
            {
				// Vector3.zero stands for "no drop yet", so the first valid hit always places a
				// trigger. Only the owner sends the RPC; it runs on every client, and each uses its
				// own raycast.
				GetComponent<PhotonView>().RPC("LaunchListTrigger", PhotonTargets.All);
            }
            //verify the space between each trigger
            if ((temporaryVector!=Vector3.zero)&&(Vector3.Distance(temporaryVector,hit.point)>betweenTriggers))
            {
				// Example: betweenTriggers 0.4, last drop at (5,0,5), new hit at (5,0,5.5). The
				// distance is 0.5, which is more than 0.4, so a trigger is placed.
				GetComponent<PhotonView>().RPC("LaunchListTrigger", PhotonTargets.All);
            }
        }

    }
    #region main methods
    //create and recies some parameters
	[PunRPC]
    void LaunchListTrigger()
    {
        //to store the position of the last trigger
        temporaryVector = hit.point;
        //to verify if existing triggers
        if (listTrigger != null)
        {
            //number of triggers to run
            int i;
            //to Update the list triggers
            bool b = false;

            // The first inactive pooled trigger is reused. Breaking out keeps i below Count, so
            // the grow branch below is skipped.
            for (i = 0; i < listTrigger.Count; i++)
            {
                //to verify if any trigger disabled
                if (!listTrigger[i].activeInHierarchy)
                {
                    //to verify if any trigger on terrain
                    if (Physics.Raycast(generateTrigger.transform.position, -generateTrigger.transform.up, out hit, Mathf.Infinity, layerMask) && hit.collider.tag != "Fire" && hit.collider.tag == "terrain")
                    {
                        //put the Trigger out of the father
                        listTrigger[i].transform.SetParent(null);
                        //invoke Trigger
                        listTrigger[i].SetActive(true);
                        //put the new rotation of the trigger
                        listTrigger[i].transform.eulerAngles = generateTrigger.transform.eulerAngles;
                        //put the new position of the trigger
                        listTrigger[i].transform.position = hit.point;
                        //the lifeTime of the trigger
                        StartCoroutine(LifeTime(i));
                        //to update the list triggers
                        b = true;
                        break;
                    }
                }
            }
            //in case of ther not triggers availables
            if (i >= listTrigger.Count && !b)
            {
                //to pull other Trigger
                pullTriggers();
                //take the last trigger created
      
                addTrigger(listTrigger.LastIndexOf(temp));
            }
        }
    }
	 
    //take the triggers
    IEnumerator LifeTime(int i)
    {
        //to wait a timeToOff seconds
        yield return new WaitForSeconds(timeToOff);
        //disable Trigger
        listTrigger[i].SetActive(false);
        //to put the Trigger again to the father
        listTrigger[i].transform.parent = generateTrigger.transform;
    }
    #endregion
    #region secundary methods
    //to create a new Trigger
    void pullTriggers()
    {
        //pull a trigger
        temp = Instantiate(burningTrigger) as GameObject;
        //to put the Trigger the father  
        temp.transform.parent = generateTrigger.transform;
        //desable Trigger
        temp.SetActive(false);
        //add the new trigger to the list triggers
        listTrigger.Add(temp);
    }
    //to place a trigger
    void addTrigger(int i)
    {
        //to verify if any trigger disabled
        if (!listTrigger[i].activeInHierarchy)
        {
            //to verify if any trigger on terrain
            if (Physics.Raycast(generateTrigger.transform.position, -generateTrigger.transform.up, out hit, Mathf.Infinity, layerMask) && hit.collider.tag != "Fire" && hit.collider.tag == "terrain")
            {
                //put the Trigger out of the father
                listTrigger[i].transform.SetParent(null);
                //invoke Trigger
                listTrigger[i].SetActive(true);
                //put the new rotation of the trigger
                listTrigger[i].transform.eulerAngles = generateTrigger.transform.eulerAngles;
                //put the new position of the trigger
                listTrigger[i].transform.position = hit.point;
                //the lifeTime of the trigger
                StartCoroutine(LifeTime(i));
            }

        }
    }
    #endregion
}
