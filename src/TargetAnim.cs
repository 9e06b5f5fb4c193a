/*
 * Knocks the target down when hit: credits the kill to the local player, plays the down animation,
 * disables the parent collider and sinks the root until, timeRespawn seconds later, RespawnTarget
 * moves the parent to a new position and deactivates it. OnEnable raises it and re-enables the
 * collider.
 */
using UnityEngine;

public class TargetAnim : MonoBehaviour
{
    public bool hit = false;
    public bool dropTarget = false;
    Animator anim;
    public bool hideThis = false;
    public float timeRespawn = 2f;
    public int hideSpeed = 1;

    public void OnEnable()
    {
        anim = GetComponent<Animator>();
        anim.SetBool("bDownTarget", false);
        transform.parent.GetComponent<Collider>().enabled = true;
    }

    void Start()
    {
        anim = GetComponent<Animator>();
        anim.SetBool("bDownTarget", false);
    }

    void Update()
    {
        transform.LookAt(Car.LocalPlayer.gameObject.transform);
        if(hideThis)
        {
            transform.root.Translate(Vector3.down * Time.deltaTime * hideSpeed);
        }
    }

    public void OnHit()
    {
        if (!hit)
        {
            Car.LocalPlayer.Car.OnKilledCar(transform.parent.GetComponent<Car>());
            anim.SetBool("bDownTarget", true);
            transform.parent.GetComponent<Collider>().enabled = false;
            hit = true;
            hideThis = true;
            Invoke("RespawnTarget", timeRespawn);
        }
    }

    void RespawnTarget()
    {
        // Flags reset before deactivation so the next OnHit after reactivation is accepted.
        hideThis = false;
        hit = false;
        transform.parent.GetComponent<TargetMover>().NewPosition();
        transform.parent.gameObject.SetActive(false);
    }
}
