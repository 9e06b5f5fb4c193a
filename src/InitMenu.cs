/*
 * Sets up the menu scene. Without a Photon connection it loads MainMenu; otherwise it shows only
 * the main window.
 */
using UnityEngine;

public class InitMenu : MonoBehaviour
{

    public GameObject MainWindow;
    public GameObject ShopWindow;
    public GameObject LocationWindow;
    public GameObject ModeWindow;
    public GameObject OptionsWindow;
    public GameObject NoMoneyWindow;

    // Use this for initialization
    void Start()
    {
        if (!PhotonNetwork.connected)
        {
            Debug.Log("  LoadLevel MainMenu");
            Application.LoadLevel("MainMenu");
        }
        else
        {
            // Each of the other windows is turned off here, so the menu opens on MainWindow
            // whatever state the scene saved.
            MainWindow.SetActive(true);
            ShopWindow.SetActive(false);
            LocationWindow.SetActive(false);
            ModeWindow.SetActive(false);
            OptionsWindow.SetActive(false);
            NoMoneyWindow.SetActive(false);
        }
    }
}
