// Stand-in for NGUI's HUDText add-on: floating texts that stay for their stay time and then fade out (over 3 s here), kept as a list the host can show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float time;
		public float stay;
	}

	public const float fadeTime = 3f;
	[System.NonSerialized] public readonly List<Entry> entries = new List<Entry>();

	/// <summary>The entries still on screen, newest first.</summary>
	public IEnumerable<Entry> shown { get { return entries.Where(e => Time.time < e.time + e.stay + fadeTime).Reverse(); } }

	public void Add(object obj, Color c, float stayDuration)
	{
		if (obj == null) return;
		entries.Add(new Entry { text = obj.ToString(), color = c, time = Time.time, stay = stayDuration });
	}

	void Update() { entries.RemoveAll(e => Time.time >= e.time + e.stay + fadeTime); }
	void OnDisable() { entries.Clear(); }
}
