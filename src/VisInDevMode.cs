/*
 * Deactivates its GameObject at start unless dev mode is on.
 */
using UnityEngine;

public class VisInDevMode : MonoBehaviour 
{

	void Start () 
	{
		if (!CsGlobals.isDevMode)
			gameObject.SetActive (false);
	}

	void Update () 
	{
	
	}
}
