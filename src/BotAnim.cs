/*
 * Turns a bot into a one-shot target. The first hit reports the kill, disables the collider and
 * sinks the whole hierarchy every frame. After timeRespawn seconds the bot is moved, unflagged and
 * deactivated, and re-enabling it restores the collider.
 */
using UnityEngine;

public class BotAnim : MonoBehaviour
{
    public bool hit = false;
    public bool dropTarget = false;
    public float timeRespawn = 2.0f;
    public int hideSpeed = 1;
    private Animator anim;
    public bool hideThis = false;

    public void OnEnable()
    {
        this.GetComponent<Collider>().enabled = true;
    }

	void Start () {
	}

	void Update () {
        if (hideThis) {
            transform.root.Translate(Vector3.down*Time.deltaTime*hideSpeed);
        }
    }

    public void OnHit()
    {
		// The hit flag makes repeat hits do nothing until RespawnTarget clears it.
		if (!hit)
		{
			Car.LocalPlayer.Car.OnKilledCar(this.GetComponent<Car>());

			this.GetComponent<Collider>().enabled = false;
			hit = true;
			hideThis = true;
			this.Invoke("RespawnTarget", timeRespawn);
		}
    }

    void RespawnTarget()
    {
        hideThis = false;
        hit = false;
		this.GetComponent<BotMove>().NewPosition();
        this.gameObject.SetActive(false);
    }
}
