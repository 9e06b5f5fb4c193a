/*
 * Holds an inspector list of effect objects; Start and Update do nothing.
 */
using UnityEngine;

public class EffectsPack : MonoBehaviour
{
	public GameObject[] EffecttsFX;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
