// Stand-in for the FS_ShadowSimple blob-shadow script: a behaviour that is switched on or off and draws nothing.
using UnityEngine;

public class FS_ShadowSimple : MonoBehaviour { }
