/*
 * Highlights which game-mode button matches the current mode in CsGlobals. OnEnable looks up each
 * button's Background sprite and Background/Label label, then calls RefreshGameMode.
 * RefreshGameMode resets all three buttons to the medium_active sprite with white text, then gives
 * the current mode's button the medium_inactive sprite with black text.
 */
using UnityEngine;

public class ModeWndActivate : MonoBehaviour
{
    private const string active = "medium_active";
    private const string inactive = "medium_inactive";

    public GameObject DeathMatchBtn;
    public GameObject CommandBtn;
    public GameObject TrainingBtn;

    private UISprite uiDeathMatchSprite;
    private UISprite uiCommandSprite;
    private UISprite uiTrainingSprite;

    private UILabel uiDeathMatchLabel;
    private UILabel uiCommandLabel;
    private UILabel uiTrainingLabel;

    /// <summary>
    /// Must run after OnEnable has cached the sprites and labels. Because it resets first and then
    /// overrides, at most one button differs from the others, and none differs when the current
    /// mode matches no case below.
    /// </summary>
    public void RefreshGameMode()
    {
        uiDeathMatchSprite.spriteName = ModeWndActivate.active;
        uiCommandSprite.spriteName = ModeWndActivate.active;
        uiTrainingSprite.spriteName = ModeWndActivate.active;

        uiDeathMatchLabel.color = Color.white;
        uiCommandLabel.color = Color.white;
        uiTrainingLabel.color = Color.white;

        switch (CsGlobals.myCurrentGameMode)
        {
            case CsGlobals.GameMode.Deathmatch:
                uiDeathMatchSprite.spriteName = ModeWndActivate.inactive;
                uiDeathMatchLabel.color = Color.black;
                break;
            case CsGlobals.GameMode.TDM:
                uiCommandSprite.spriteName = ModeWndActivate.inactive;
                uiCommandLabel.color = Color.black;
                break;
            case CsGlobals.GameMode.Training:
                uiTrainingSprite.spriteName = ModeWndActivate.inactive;
                uiTrainingLabel.color = Color.black;
                break;
        }
    }

    void OnEnable()
    {
        // These lookups run on every enable, so the cached references follow each button's current
        // children. A missing Background child makes Find return null, and the GetComponent call
        // then throws.
        uiDeathMatchSprite = DeathMatchBtn.transform.Find("Background").GetComponent<UISprite>();
        uiCommandSprite = CommandBtn.transform.Find("Background").GetComponent<UISprite>();
        uiTrainingSprite = TrainingBtn.transform.Find("Background").GetComponent<UISprite>();

        uiDeathMatchLabel = DeathMatchBtn.transform.Find("Background/Label").GetComponent<UILabel>();
        uiCommandLabel = CommandBtn.transform.Find("Background/Label").GetComponent<UILabel>();
        uiTrainingLabel = TrainingBtn.transform.Find("Background/Label").GetComponent<UILabel>();

        RefreshGameMode();
    }
}
