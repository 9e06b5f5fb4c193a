/*
 * Runs a first-start tutorial around the two turn buttons. Awake records their scales. OnEnable
 * hides the tutorial when isFirstStart is 0, otherwise it shows the first-start background. The
 * first turn-button press while isFirstStart is 1 ends the tutorial: it stops both animations,
 * restores the recorded scales and hides the first-start screen.
 */
using UnityEngine.UI;
using UnityEngine;

public class Tutorial : MonoBehaviour {

	[HideInInspector]
	public static Vector3 btnLeftScale, btnRightScale;
	
	private void Awake() {
		// Recorded here so CheckCarTurnButton can put both buttons back at these scales after
		// stopping their animations.
		btnLeftScale = GameObject.Find("UIRootArea/TurnButtonLeft").gameObject.transform.localScale;
		btnRightScale = GameObject.Find("UIRootArea/TurnButtonRight").gameObject.transform.localScale;
		}
	
	void OnEnable() {
		if (CsGlobals.isFirstStart == 0) {
			GameObject.Find ("UIRootArea/TurnButtonLeft").GetComponent<Animator>().Stop();
			GameObject.Find ("UIRootArea/TurnButtonRight").GetComponent<Animator>().Stop();
			gameObject.SetActive(false);

		}
		else {
			GameObject.Find("UIRootArea/FirstStartScreen/Background").GetComponent<UISprite>().enabled = true;

		}
    }
	
	[HideInInspector]
	public static bool turnButtonLeftTutorOff = true, turnButtonRightTutorOff = true;
	
	public static void CheckCarTurnButton(string turnButtonName) {
		if (CsGlobals.isFirstStart == 1) {
			if (turnButtonName == "TurnButtonLeft") turnButtonLeftTutorOff = false;
			if (turnButtonName == "TurnButtonRight") turnButtonRightTutorOff = false;
			// One false flag is enough, so pressing either button ends the tutorial for both,
			// while any other name changes nothing.
			if (!turnButtonLeftTutorOff || !turnButtonRightTutorOff){
				CsGlobals.isFirstStart = 0;
				GameObject.Find ("UIRootArea/TurnButtonLeft").GetComponent<Animator>().Stop();
				GameObject.Find ("UIRootArea/TurnButtonRight").GetComponent<Animator>().Stop();
                GameObject.Find("UIRootArea/TurnButtonLeft").gameObject.transform.localScale = btnLeftScale;
                GameObject.Find("UIRootArea/TurnButtonRight").gameObject.transform.localScale = btnRightScale;
				if (GameObject.Find ("UIRootArea/FirstStartScreen")) GameObject.Find ("UIRootArea/FirstStartScreen").SetActive(false);
			}
		}
	}
	
	public static void StopBtnAnim(string nameBtn) {
		GameObject.Find ("UIRootArea/" + nameBtn).GetComponent<Animator>().Stop();
	}
	
	void Update () {
	}
}
