/*
 * Handles car contact effects and knockback forces. When this car hits a collider tagged Car, it
 * spawns collisionPrefab at the first contact point, aligned to the contact normal, and removes
 * the effect after half a second. sendForce pushes the rigidbody. For a car owned by another
 * client it also marks underForce until a ping-based timeout, which FixedUpdate checks.
 */
using UnityEngine;

public class CarCollision : CarBase
{
	public GameObject collisionPrefab;
	public bool underForce;
	private float timedOut = 0;
	void OnCollisionEnter(Collision collision)
	{

		if (collision.collider.tag == "Car") {

		
			if ((bool)collisionPrefab) {
				ContactPoint contact = collision.contacts [0];
				Quaternion rot = Quaternion.FromToRotation (Vector3.up, contact.normal);
				Vector3 pos = contact.point;
				GameObject effect = (GameObject)Object.Instantiate (collisionPrefab, pos, rot);
				Destroy (effect, 0.5f);
			}

			GameObject collidedPlayer = collision.collider.gameObject;
			Rigidbody remoteRigidBody = collidedPlayer.GetComponent<Rigidbody> ();
			var collV = remoteRigidBody.velocity.magnitude;
			var force = remoteRigidBody.velocity.normalized * collV;		

		}

		var rigitBody = this.gameObject.GetComponent<Rigidbody> ();		

		Vector3 fwd2 = -this.transform.forward;
		fwd2.y = 0;

		Vector3 normal = collision.contacts [0].normal;
		normal.y = 0;

		float angleDif = Mathf.Abs (Mathf.Cos (Mathf.Deg2Rad * Vector3.Angle (fwd2, normal)));			

		var collV2 = rigitBody.velocity.magnitude;
		var forceV2 = normal * angleDif * collV2;	
	}


	public void sendForce(Vector3 force,Vector3 point){

		Rigidbody rigidBody = this.gameObject.GetComponent<Rigidbody> ();

		// A copy not owned here gets half the force as a velocity change. For example, a ping of
		// 100 ms keeps underForce true for 0.4 s.
		if (!PhotonView.isMine) {
			force *= 0.5f;
			rigidBody.AddForceAtPosition (force, point, ForceMode.VelocityChange);
			underForce = true;
			timedOut = Time.time + PhotonNetwork.GetPing () / 250f;
			return;
		}

		// The owning client applies the full force as an impulse, so the rigidbody's mass scales
		// the result.
		rigidBody.AddForceAtPosition (force, point, ForceMode.Impulse);

	}

	void FixedUpdate()
	{
		if (Time.time > timedOut) {
			underForce = false;
		}
	}
}
