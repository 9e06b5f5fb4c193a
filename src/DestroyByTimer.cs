/*
 * Destroys its own GameObject delay seconds after Start.
 */
using UnityEngine;

public class DestroyByTimer : MonoBehaviour {

    public float delay = 2.0f;

	void Start () {
        Destroy(gameObject, delay);
	}
}
