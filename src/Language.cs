/*
 * A language toggle. On enable it turns on only if its index equals the saved languageInt (default
 * 0). On click it sets Localization to knownLanguages at that index and saves the index.
 */
using UnityEngine;

public class Language : MonoBehaviour
{
    public int language;

    void OnEnable()
    {
        int inte = PlayerPrefs.GetInt("languageInt", 0);

        if (inte == language)
        {
            GetComponent<UIToggle>().value = true;
        }
        else
        {
            GetComponent<UIToggle>().value = false;
        }
    }

    void Update()
    {

    }

    void OnClick()
    {
        Localization.language = Localization.knownLanguages[language];
        PlayerPrefs.SetInt("languageInt", language);
    }
}
