/*
 * Weapon pickup that shows one prefab from weaponList as a child and hands its weapon to a car.
 * The PhotonView owner chooses the index: random at start, the next one after each respawn, or
 * curNum unchanged when freezeArray is set. The owner broadcasts newPickup buffered via the
 * server, so clients joining later build the same weapon. newPickup copies type, charges and
 * respawn time from the spawned prefab's WeaponPickupController. OnPickup hides the renderers and
 * starts a timer, which Update counts down before the next weapon is broadcast.
 */
using UnityEngine;

public class PickupWeapon : PickupBase
{
    public TypeSpecWeapon typeSpecWeapon;

    public int numberCharges;

    public float RespawnTime;

    /// <summary>
    /// -1 means no respawn is pending, because Update counts down only while the value is 0 or
    /// above.
    /// </summary>
    private float m_RespawnTimer = -1f;

    public GameObject[] weaponList;
    private GameObject setupedPickup;
    private bool m_IsPickedUp;

    public int curNum;
    public bool freezeArray;

    public TypeGravity typeGravity;

    public float scaleDefTypeGravity = 1;
    public float scaleOtherTypeGravity = 3;

    private void Start()
    {
        if (this.PhotonView.isMine)
        {
            if (!freezeArray)
                curNum = Random.Range(0, weaponList.Length);
            this.PhotonView.RPC("newPickup", PhotonTargets.AllBufferedViaServer, curNum);
        }

        InitArea initArea = GameObject.Find("gl").GetComponent<InitArea>();
        // Pickup size depends on the gravity type of the scene's InitArea on the object named gl.
        typeGravity = initArea.typeGravity;

        if(typeGravity == TypeGravity.Normal)
        {
            transform.localScale = new Vector3(scaleDefTypeGravity, scaleDefTypeGravity, scaleDefTypeGravity);
            // The radius is divided by the same factor so the world-size trigger stays as
            // authored. For example, scale 3 turns radius 1.5 into 0.5, which is still 1.5 in
            // world space.
            GetComponent<SphereCollider>().radius = GetComponent<SphereCollider>().radius / scaleDefTypeGravity;
        }
        else
        {
            transform.localScale = new Vector3(scaleOtherTypeGravity, scaleOtherTypeGravity, scaleOtherTypeGravity);
            GetComponent<SphereCollider>().radius = GetComponent<SphereCollider>().radius / scaleOtherTypeGravity;
        }

    }

    private void Update()
    {
        
        if (m_RespawnTimer >= 0f)
        {
            m_RespawnTimer -= Time.deltaTime;

            if (m_RespawnTimer <= 0f)
            {
                m_RespawnTimer = -1f;

                if (this.PhotonView.isMine)
                {
                    if (!freezeArray)
                        curNum = (curNum + 1) % weaponList.Length;
                    this.PhotonView.RPC("newPickup", PhotonTargets.AllBufferedViaServer, curNum);
                }
                // Cleared on each client whether or not it owns the view, so the pickup is
                // available again locally.
                m_IsPickedUp = false;
            }
        }
    }

    [PunRPC]
    void newPickup(int weaponNum)
    {
        Destroy(setupedPickup);
        setupedPickup = Instantiate(weaponList[weaponNum], transform.position, Quaternion.identity) as GameObject;
        //Setup the parameters of the new created weapon.
        typeSpecWeapon = setupedPickup.GetComponent<WeaponPickupController>().typeSpecWeapon;
        numberCharges =  setupedPickup.GetComponent<WeaponPickupController>().numberCharges;
        RespawnTime =  setupedPickup.GetComponent<WeaponPickupController>().RespawnTime;
        setupedPickup.transform.parent = transform;
        setupedPickup.transform.localEulerAngles = Vector3.zero;
        // Reset so the model takes the pickup's rotation and scale.
        setupedPickup.transform.localScale = Vector3.one;
        // Re-enables every renderer under this object, including ones OnPickup hid.
        SetVisibility(true);
    }
    private void SetVisibility(bool visible)
    {
        Renderer[] Renderers = GetComponentsInChildren<Renderer>();

        foreach (Renderer renderer in Renderers)
        {
            renderer.enabled = visible;
        }
    }

    public override bool CanBePickedUpBy(Car Car)
    {
        // Which car asks is ignored; only the picked-up state matters.
        return !m_IsPickedUp;
    }

    public override void OnPickup(Car Car)
    {
        
        // A NONE weapon type gives nothing, so the pickup stays visible and available.
        if (!m_IsPickedUp && typeSpecWeapon != TypeSpecWeapon.NONE)
        {
            Car.SendWeapon(typeSpecWeapon, numberCharges, PhotonNetwork.time);
            SetVisibility(false);
            m_IsPickedUp = true;
            m_RespawnTimer = RespawnTime;
        }
    }
}
