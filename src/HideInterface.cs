/*
 * On click, hides the Canvas, makes the UIRootArea panel fully transparent and disables its Radar.
 */
using UnityEngine;

public class HideInterface : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick () {
		GameObject.Find ("Canvas").SetActive (false);
		GameObject.Find ("UIRootArea").GetComponent<UIPanel> ().alpha = 0;
		GameObject.Find ("UIRootArea").GetComponent<Radar> ().enabled = false;
	}
}
