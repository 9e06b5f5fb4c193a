using UnityEngine;

/// <summary>
/// The player's camera settings per car, on the scene object "CameraBalancer": under normal
/// gravity it moves the rig it sits on back by distanceAdd and up by heightAdd plus heightOffsetAdd.
/// </summary>
public class CameraBalancerScript : MonoBehaviour
{
	public float distanceAdd;
	public float heightAdd;
	public float heightOffsetAdd;
	public TypeGravity typeGravity;

	void Start()
	{
		typeGravity = GameObject.Find("gl").GetComponent<InitArea>().typeGravity;
	}

	void LateUpdate()
	{
		if (typeGravity == TypeGravity.Normal)
			transform.localPosition = new Vector3(0f, heightAdd + heightOffsetAdd, -distanceAdd);
	}
}
