/*
 * On click, sets getUpdate on the GoogleSheetImportManager component, which does the import
 * itself.
 */
using UnityEngine;

public class ImportGoogleSheetsClick : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        GameObject.Find("GoogleSheetImportManager").GetComponent<GoogleSheetImportManager>().getUpdate = true;
    }
}
