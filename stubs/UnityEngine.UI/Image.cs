// Stand-in for Unity UI (UnityEngine.UI.Image): keeps its sprite and colour and draws nothing.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
