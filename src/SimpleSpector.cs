using UnityEngine;
public class SimpleSpector : MonoBehaviour {
	public GameObject target;
	public float distance = 10f;
	public float step = 1f;
	private Vector3 vel = Vector3.zero;
    // Use this for initialization
    void Start ()
	{
	}
	
	// LateUpdate is called once per frame, after Update has finished
	void LateUpdate () {
        // vel is kept from frame to frame, so SmoothDamp carries its speed on.
		Vector3 destFOV = target.transform.forward * distance;
		Vector3 camPos = target.transform.position - destFOV;
		transform.position = Vector3.SmoothDamp(transform.position, camPos, ref vel, Time.deltaTime*step);
        transform.LookAt(target.transform);

        // This replaces the LookAt rotation above, so the camera takes the target's rotation.
        transform.rotation= target.transform.rotation;
    }
}
