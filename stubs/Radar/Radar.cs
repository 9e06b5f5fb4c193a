// Stand-in for the Radar minimap script: it keeps the object it is centred on and draws nothing.
using UnityEngine;

public class Radar : MonoBehaviour
{
	public Transform centerObject;
}
