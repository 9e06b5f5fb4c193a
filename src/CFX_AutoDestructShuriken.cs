/*
 * Each time the object is enabled, polls its particle system every half second. Once no particle
 * in it or its children is alive, it deactivates the object, hands it to the pool when a
 * PoolController exists, or destroys it.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	private void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	private IEnumerator CheckIfAlive()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		while (ps != null)
		{
			yield return new WaitForSeconds(0.5f);
			if (!ps.IsAlive(true))
			{
				if (OnlyDeactivate)
				{
					gameObject.SetActive(false);
				}
				else if ((bool)PoolController.Instance)
				{
					gameObject.SetActive(false);
					// The pool key is the name without the "(Clone)" suffix Unity adds to
					// instantiated copies.
					PoolController.Instance.SetObjectToPool(gameObject.name.Replace("(Clone)", string.Empty), gameObject);
				}
				else
				{
					Object.Destroy(gameObject);
				}
				break;
			}
		}
	}
}
