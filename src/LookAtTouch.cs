/*
 * Turns the object about the up axis at speed degrees per second while there is no touch, so speed
 * 10 gives 10 degrees per second. While the first touch moves, it translates by the touch delta
 * times -0.01. It resets localPosition to a fixed point at the end of every frame.
 */
using UnityEngine;

public class LookAtTouch : MonoBehaviour
{
    public float speed = 10.0F;

    void Update()
    {
        if (Input.touchCount == 0)
        {
            transform.Rotate(Vector3.up, Time.deltaTime * speed);
        }
        else if ((Input.touchCount > 0) && (Input.GetTouch(0).phase == TouchPhase.Began))
        {
            transform.Rotate(Vector3.up, 0.0f);
        }
        else if ((Input.touchCount > 0) && (Input.GetTouch(0).phase == TouchPhase.Moved))
        {
            Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
            transform.Translate(-touchDeltaPosition.x * 0.01f, -touchDeltaPosition.y * 0.01f, 0.0f);
        }

        transform.localPosition = new Vector3(0.0f, -0.3f, 4.6f);
    }
}
