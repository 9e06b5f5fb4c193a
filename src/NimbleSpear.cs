/*
 * Drives a networked spear that only its owning client steers. FixedUpdate moves it forward. Once
 * it is more than 2 units from its owner, FixedUpdate enables the collider on all clients and
 * looks ahead with a ray. A Car hit, found by the ray or by OnCollisionEnter, sends OnGunHit2, and
 * the spear sticks to that car through setParent. Any other hit, or a flight longer than
 * flyDuration, calls createExplosion on all clients, which removes the spear everywhere. A stuck
 * spear detonates after explosionDelay seconds and sends a second OnGunHit2.
 */
using UnityEngine;

public class NimbleSpear : MonoBehaviour
{
    public GameObject ExplosionFX;
    public int ownerID;
    public GameObject owner;

    public float hitDamage = 10.0f;
    public float explosionDamage = 10.0f;
    public float explosionDelay = 50.0f;
    public float Speed = 150.0f;

    private bool isHit;
    private float flyDuration = 5.0f;
    private Vector3 position;
    private float explosionTimer;
    private float timer = 0;
    private GameObject hitedTarget;
    private bool colliderEnabled = false;

    void Start()
    {
        // Kinematic with no gravity, so only the transform code moves the spear.
        gameObject.AddComponent(typeof(Rigidbody));
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    void Update()
    {

        if (GetComponent<PhotonView>().isMine)
        {
            if (isHit)
            {
                // explosionTimer only runs after a Car hit.
                explosionTimer += Time.deltaTime;
                if (explosionTimer >= explosionDelay)
                    explode();
            }
            else
            {
                // Flight time counts only while the spear is not stuck.
                timer += Time.deltaTime;
                if (timer >= flyDuration)
                {
                    GetComponent<PhotonView>().RPC("createExplosion", PhotonTargets.All, transform.position.x, transform.position.y, transform.position.z);
                }
            }
        }
    }

    private void explode()
    {
        // A stuck spear hits its car twice: once on impact and once here on detonation.
        hitedTarget.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, 75.0f, 0, ownerID, 3, string.Empty);
        GetComponent<PhotonView>().RPC("createExplosion", PhotonTargets.All, transform.position.x, transform.position.y, transform.position.z);
    }

    private void stick()
    {
        // Pushes the spear 1.5 units further along its heading so it sits inside the car it
        // touched.
        transform.position += transform.forward * 1.5f;
    }

    void FixedUpdate()
    {

        {
            if (GetComponent<PhotonView>().isMine && !isHit)
            {
                transform.position += transform.forward * Speed * Time.fixedDeltaTime;

                Vector3 toOwner = transform.position - owner.transform.position;
                float d = toOwner.magnitude;

                // The collider and the hit checks wait until the spear is more than 2 units from
                // its owner.
                if (d > 2)
                {
                    if (!colliderEnabled)
                    {
                        GetComponent<PhotonView>().RPC("EnableCollider", PhotonTargets.All);
                        // The flag makes the EnableCollider RPC go out only once.
                        colliderEnabled = true;
                    }

                    RaycastHit hit;

                    Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity);
                    if (hit.collider != null)
                    {
                        float dx = (transform.position - hit.point).magnitude;
                        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so this is the
                        // length of the next move. With Speed 150 and a 0.02 s step, that is 3
                        // units: a hit 2.5 units away is handled now, while one 4 units away waits
                        // for a later step.
                        if (dx <= Speed * Time.deltaTime)
                        {
                            GetComponent<PhotonView>().RPC("DisableCollider", PhotonTargets.All);
                            PhotonView photonView = GetComponent<PhotonView>();
                            if (photonView.isMine)
                            {
                                if (hit.collider.tag == "Car")
                                {
                                    isHit = true;
                                    // This path snaps to the exact ray hit point instead of
                                    // calling stick().
                                    transform.position = hit.point;
                                    Car carScript = hit.collider.gameObject.GetComponent<Car>();
                                    carScript.gameObject.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, 75.0f, 0, ownerID, 3, string.Empty);
                                    hitedTarget = carScript.gameObject;
                                    GetComponent<PhotonView>().RPC("setParent", PhotonTargets.All, carScript.gameObject.GetComponent<PhotonView>().viewID);
                                }
                                else
                                {
                                    GetComponent<PhotonView>().RPC("createExplosion", PhotonTargets.All, hit.point.x, hit.point.y, hit.point.z);
                                }
                            }
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Second hit path, for contacts the look-ahead ray did not catch. It has no ray point, so it
    /// uses stick().
    /// </summary>
    public void OnCollisionEnter(Collision other)
    {
        if (GetComponent<PhotonView>().isMine)
        {
            GetComponent<PhotonView>().RPC("DisableCollider", PhotonTargets.All);
            // The position is saved before anything else changes, so a non-Car hit explodes where
            // the contact happened.
            position = transform.position;

            if (other.collider.tag == "Car")
            {
                isHit = true;
                stick();
                other.gameObject.GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, 75.0f, 0, ownerID, 3, string.Empty);
                hitedTarget = other.gameObject;
                GetComponent<PhotonView>().RPC("setParent", PhotonTargets.All, other.gameObject.GetComponent<PhotonView>().viewID);
            }
            else
            {
                GetComponent<PhotonView>().RPC("createExplosion", PhotonTargets.All, position.x, position.y, position.z);
            }
        }
    }

    [PunRPC]
    public void createExplosion(float posX, float posY, float posZ)
    {
        // The effect removes itself after 3 seconds; the spear is destroyed at once on each client
        // that runs this.
        Destroy(Instantiate(ExplosionFX, new Vector3(posX, posY, posZ), Quaternion.identity), 3.0f);
        Destroy(gameObject);
    }

    [PunRPC]
    private void EnableCollider()
    {
        // Spears without a CapsuleCollider ignore this RPC.
        if (GetComponent<CapsuleCollider>())
        {
            GetComponent<CapsuleCollider>().enabled = true;
        }
    }

    [PunRPC]
    private void DisableCollider()
    {
        if (GetComponent<CapsuleCollider>())
        {
            GetComponent<CapsuleCollider>().enabled = false;
        }
    }


    [PunRPC]
    private void setParent(int viewId)
    {
        // Each client looks up the car by its view id, so the spear rides along with the car on
        // every client. NetworkVehicle is turned off even when the view is not found.
        PhotonView x = PhotonView.Find(viewId);
        if (x != null)
        {
            transform.SetParent(x.gameObject.transform);
        }
        GetComponent<NetworkVehicle>().enabled = false;
    }
}
