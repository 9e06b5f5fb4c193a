// Stand-in for Unity Standard Assets' CameraMotionBlur image effect: a behaviour that is switched on or off and blurs nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class CameraMotionBlur : MonoBehaviour { }
}
