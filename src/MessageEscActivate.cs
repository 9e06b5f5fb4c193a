/*
 * Registers this message object as messageWnd on the EscapeGame of whichever of three windows is
 * active, and clears that reference again when the message is disabled.
 */
using UnityEngine;

public class MessageEscActivate : MonoBehaviour {
    public GameObject mainWnd, storeWnd, wikiWnd;
    void OnEnable () {
      // Windows are checked in the order main, store, wiki, and only the first active one gets the
      // reference.
      if (mainWnd != null && mainWnd.activeSelf)
            mainWnd.GetComponent<EscapeGame>().messageWnd = gameObject;
      else if (storeWnd != null && storeWnd.activeSelf)
          storeWnd.GetComponent<EscapeGame>().messageWnd = gameObject;
      else if (wikiWnd != null && wikiWnd.activeSelf)
          wikiWnd.GetComponent<EscapeGame>().messageWnd = gameObject;
  }

  void OnDisable()
  {
      // Clears the reference on the window that OnEnable registered, even if another window is
      // active now.
      if (mainWnd != null && mainWnd.GetComponent<EscapeGame>().messageWnd == gameObject)
          mainWnd.GetComponent<EscapeGame>().messageWnd = null;
      else if (storeWnd != null && storeWnd.GetComponent<EscapeGame>().messageWnd == gameObject)
          storeWnd.GetComponent<EscapeGame>().messageWnd = null;
      else if (wikiWnd != null && wikiWnd.GetComponent<EscapeGame>().messageWnd == gameObject)
          wikiWnd.GetComponent<EscapeGame>().messageWnd = null;
  }
}
