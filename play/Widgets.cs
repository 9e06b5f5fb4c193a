/*
 * Gives the host a one-line text for each widget component and a click action for buttons.
 * Describe returns null when the component has nothing visible to report, and Register hooks both
 * into Host.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>Hooks the NGUI stand-in into the host: what each widget shows on screen, and a click running an enabled button's onClick.</summary>
public static class Widgets
{
	public static void Register()
	{
		// Removing first keeps Describe listed once if Register runs again.
		Host.Describers.Remove(Describe);
		Host.Describers.Add(Describe);
		Host.ClickHandlers = g =>
		{
			UIButton button = g.GetComponent<UIButton>();
			if (button != null && button.isEnabled) EventDelegate.Execute(button.onClick);
		};
	}

	/// <summary>
	/// The invariant culture keeps a dot as the decimal mark on any locale, so 0.5 always reads
	/// "0.50".
	/// </summary>
	static string F(float v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }
	/// <summary>
	/// Newlines become a literal \n so a description stays on one line, and a null text shows as
	/// "".
	/// </summary>
	static string Q(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }
	static string N(UnityEngine.Object o) { return o ? o.name : "none"; }

	static string Describe(Component c)
	{
		// Cases are tested in order, so a component matching several patterns takes the first.
		switch (c)
		{
			case UILabel l: return l.enabled ? "label " + Q(l.text) : null;
			// A half-filled sprite "bar" reads "sprite bar fill 0.50", and a full fill adds
			// nothing.
			case UISprite s: return s.enabled ? "sprite " + (string.IsNullOrEmpty(s.spriteName) ? "none" : s.spriteName) + (s.fillAmount < 1f ? " fill " + F(s.fillAmount) : "") : null;
			case UI2DSprite s2: return s2.enabled ? "sprite2d " + N(s2.sprite2D) : null;
			case UITexture t: return t.enabled ? "texture " + N(t.mainTexture) : null;
			case UISlider sl: return "slider " + F(sl.value);
			case UIToggle tg: return "toggle " + (tg.value ? "on" : "off");
			case UIButton b: return "button" + (b.isEnabled ? "" : " disabled");
			case UIInput i: return "input " + Q(i.value);
			case UIPopupList p: return "popup " + (p.value ?? "none");
			case UIPanel pn: return pn.alpha < 1f ? "panel alpha " + F(pn.alpha) : null;
			case HUDText h:
				string[] texts = h.shown.Select(e => Q(e.text)).ToArray();
				return texts.Length > 0 ? "hud " + string.Join(" ", texts) : null;
			case UnityEngine.UI.Image im: return im.enabled ? "image " + N(im.sprite) : null;
		}
		return null;
	}
}
