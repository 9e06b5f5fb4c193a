using UnityEngine;

public class ModeItemSel : MonoBehaviour
{
    /// <summary>
    /// The game mode this button of the mode window picks for the next battle queue.
    /// </summary>
    public CsGlobals.GameMode Mode;

    void OnClick()
    {
        CsGlobals.myCurrentGameMode = Mode;
        transform.parent.GetComponent<ModeWndActivate>().RefreshGameMode();
    }
}
