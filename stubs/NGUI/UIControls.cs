// Stand-in for NGUI: the input widgets (UISlider, UIToggle, UIButton, UIPopupList, UIInput); they keep their values and run their onChange lists when a value changes.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();
	public int group;
	public bool optionCanBeNone;
	[SerializeField] bool mIsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>Setting one toggle of a group on turns the others of that group off.</summary>
	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			if (value && group != 0)
				foreach (UIToggle t in list.ToArray())
					if (t != this && t != null && t.group == group && t.mIsActive) t.value = false;
			EventDelegate.Execute(onChange);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void OnClick() { if (enabled && (!mIsActive || group == 0 || optionCanBeNone)) value = !mIsActive; }
}

public class UIButton : MonoBehaviour
{
	/// <summary>
	/// Nothing in this stub runs onClick, since it has no click handler, unlike NGUI's UIButton,
	/// whose OnClick executes this list.
	/// </summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public GameObject tweenTarget;
	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite, mHoverSprite, mPressedSprite, mDisabledSprite;

	/// <summary>A disabled button neither runs onClick nor shows its normal sprite.</summary>
	public bool isEnabled { get { return enabled && mIsEnabled; } set { mIsEnabled = value; if (value) enabled = true; ShowSprite(); } }
	public string normalSprite { get { return mNormalSprite; } set { mNormalSprite = value; ShowSprite(); } }
	/// <summary>
	/// The hover and pressed sprites are only stored and never shown, unlike NGUI, which switches
	/// to them when the button is hovered or pressed.
	/// </summary>
	public string hoverSprite { get { return mHoverSprite; } set { mHoverSprite = value; } }
	public string pressedSprite { get { return mPressedSprite; } set { mPressedSprite = value; } }
	public string disabledSprite { get { return mDisabledSprite; } set { mDisabledSprite = value; ShowSprite(); } }

	void ShowSprite()
	{
		UISprite sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
		if (sprite == null) return;
		string name = isEnabled || string.IsNullOrEmpty(mDisabledSprite) ? mNormalSprite : mDisabledSprite;
		if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	[SerializeField] string mSelectedItem;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
	/// <summary>What pressing Enter in the field does.</summary>
	public void Submit() { EventDelegate.Execute(onSubmit); }
}
