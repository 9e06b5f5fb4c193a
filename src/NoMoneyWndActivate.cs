/*
 * Holds references to the no-money window's add-funds button, OK button and text object.
 */
using UnityEngine;
public class NoMoneyWndActivate : MonoBehaviour {

	public GameObject AddFundsBtn;
	public GameObject OkBtn;
	public GameObject Text;
	

}
