/*
 * Holds inspector references to an info window and its parts.
 */
using UnityEngine;

public class InfoWndActivate : MonoBehaviour
{
    public GameObject InfoWnd;
    public GameObject OkButton;
    public GameObject Caption;
    public GameObject Text;
}
