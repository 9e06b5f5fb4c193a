/*
 * While none of the four wheels of the root's RCCCarControllerV2 touches the ground, the listed
 * effect objects are active; otherwise they are off. SetState runs only on frames where that
 * airborne state changes.
 */
using UnityEngine;

public class RocketJumpOnOff : MonoBehaviour
{
    public GameObject[] effects;
    public bool state;
    private bool stateSav;
    private RCCCarControllerV2 rcc;

	void Start ()
    {
        stateSav = state;
        rcc = transform.root.gameObject.GetComponent<RCCCarControllerV2>();

	}

	void Update ()
    {
        state = !rcc.FrontRightWheelCollider.isGrounded && !rcc.FrontLeftWheelCollider.isGrounded && !rcc.RearRightWheelCollider.isGrounded && !rcc.RearLeftWheelCollider.isGrounded;

        if (stateSav!=state)
        {
            SetState(state);
            stateSav = state;
       }
	}

    private void SetState(bool _state)
    {
        foreach (GameObject go in effects)
        {
            go.SetActive(_state);
        }
    }
}
