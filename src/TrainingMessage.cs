using UnityEngine;

/// <summary>
/// The training map's message window: it shows which element the next targets need, or at 0
/// (Elements.None) that a bot comes.
/// </summary>
public class TrainingMessage : MonoBehaviour
{
	public void ShowTutorialMessage(int element)
	{
		gameObject.SetActive(true);
		GetComponentInChildren<UILabel>().text = Localization.Get("training_" + (Elements)element);
	}
}
