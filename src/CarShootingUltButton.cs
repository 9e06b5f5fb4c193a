/*
 * Triggers the local player's ultimate ability from either a released "u" key or a click on this
 * button. Update finds the CarUlt once a local player exists and keeps it. Until then, both
 * triggers do nothing.
 */
using UnityEngine;

public class CarShootingUltButton : MonoBehaviour {

    private CarUlt carUlt;
    private GameObject timerLabel;    
    public bool isFireKeyboard;
    // Use this for initialization
    void Start()
    {
        // The "Timer" child starts hidden. Each trigger passes it to CarUlt as its button label.
        timerLabel = transform.FindChild("Timer").gameObject;
        timerLabel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The lookup runs only while carUlt is null, so the first reference found is kept and
        // never refreshed.
        if ((Car.LocalPlayer != null) && (carUlt == null))
        {
            carUlt = Car.LocalPlayer.GetComponent<CarUlt>();            
        }

        // GetKeyUp is true only in the frame the key is released, so holding "u" triggers once.
        if (Input.GetKeyUp("u") && (carUlt != null))
        {
            carUlt.IsShooting = true;
            carUlt.timerUltButtonLabel = timerLabel;            
        }        
    }

    public void OnClick()
    {
        if (carUlt != null)
        {
            carUlt.IsShooting = true;
            carUlt.timerUltButtonLabel = timerLabel;            
        }
    }
}
