using UnityEngine;

/// <summary>
/// Reloads the game's tables from the data file when getUpdate is set.
/// </summary>
public class GoogleSheetImportManager : MonoBehaviour
{
	public bool getUpdate;

	void Update()
	{
		if (getUpdate)
		{
			CsGlobals.LoadTables();
			getUpdate = false;
		}
	}
}
