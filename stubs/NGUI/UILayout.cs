// Stand-in for NGUI: UIPanel, UIGrid, UIScrollView and UIFollowTarget, plain: a grid lays its children out in rows, a scroll view keeps its settings, a follower tracks its target on screen.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 1280f, 720f);
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Children per row; 0 puts them all in one row.</summary>
	public int maxPerLine;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) Reposition(); }

	/// <summary>Places the (active) children in child order, left to right and then down, one cell apart.</summary>
	public void Reposition()
	{
		repositionNow = false;
		int i = 0;
		foreach (Transform child in transform)
		{
			if (hideInactive && !child.gameObject.activeSelf) continue;
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
			i++;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public void ResetPosition() { }
	/// <summary>True when the content had to be moved back inside the panel; here it never leaves.</summary>
	public bool RestrictWithinBounds(bool instant) { return false; }
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	/// <summary>Keeps the object over the target's screen point (UI units: pixels from the screen centre); off screen it stays where it was.</summary>
	void Update()
	{
		if (target == null) return;
		if (gameCamera == null) gameCamera = Camera.main;
		if (gameCamera == null) return;
		Vector3 v = gameCamera.WorldToViewportPoint(target.position);
		if (v.z <= 0f || v.x < 0f || v.x > 1f || v.y < 0f || v.y > 1f) return;
		if (uiCamera != null) transform.position = uiCamera.ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
		else transform.localPosition = new Vector3((v.x - 0.5f) * Screen.width, (v.y - 0.5f) * Screen.height, 0f);
	}
}
