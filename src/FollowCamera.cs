/*
 * Orbits the camera around a target, easing its yaw toward the target's yaw each frame while
 * keeping the starting offset.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {

	public GameObject target ;
	public Vector3 offset; 
	public float damping = 1f;

	void Start()
	{
	offset = target.transform.position - transform.position;
	}

	void LateUpdate() {

		//종속 오브젝트의 y축 회전값을 구함

		float currYAngle = transform.eulerAngles.y ;
		float targetYAngle = target.transform.eulerAngles.y ;
		// LerpAngle takes the shorter way around 360, so a yaw of 350 eases toward 10 through 0.
		currYAngle = Mathf.LerpAngle (currYAngle, targetYAngle, Time.deltaTime * damping);
		
		Quaternion rot = Quaternion.Euler (0, currYAngle, 0);
		transform.position = target.transform.position - (rot * offset);
		//보정된 y축 회전값을 쿼터니언 타입으로 산출

		transform.LookAt(target.transform);
	
	}
}
