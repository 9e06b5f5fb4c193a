// Stand-in for NGUI: Localization (texts from the CSV TextAsset "Localization": KEY,English,Russian,...) and UILocalize, which puts the text of its key on the UILabel beside it.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] languages;
	static Dictionary<string, string[]> texts;
	static bool missingLogged;

	/// <summary>The languages named in the CSV header, in column order.</summary>
	public static string[] knownLanguages { get { Load(); return languages; } }

	/// <summary>The chosen language, kept in PlayerPrefs "Language" (English by default); setting it re-localizes the scene.</summary>
	public static string language
	{
		get
		{
			string l = PlayerPrefs.GetString("Language", "");
			return knownLanguages.Contains(l) ? l : (languages.Length > 0 ? languages[0] : "English");
		}
		set
		{
			if (!knownLanguages.Contains(value)) { Debug.LogWarning("Localization: unknown language " + value); return; }
			if (language == value) return;
			PlayerPrefs.SetString("Language", value);
			foreach (GameObject g in Engine.AllGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToArray())
				g.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>The text of a key in the chosen language (English when that cell is empty); a missing key returns the key.</summary>
	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		Load();
		string[] row;
		if (texts == null || !texts.TryGetValue(key, out row)) return key;
		int i = System.Array.IndexOf(languages, language);
		string s = i >= 0 && i < row.Length ? row[i] : null;
		return string.IsNullOrEmpty(s) && row.Length > 0 ? row[0] : s;
	}

	static void Load()
	{
		if (texts != null) return;
		languages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null)
		{
			if (!missingLogged) Debug.LogError("Localization: Resources/Localization.csv not found");
			missingLogged = true;
			return;
		}
		texts = new Dictionary<string, string[]>();
		List<List<string>> rows = ReadCsv(asset.text);
		if (rows.Count == 0) return;
		languages = rows[0].Skip(1).Select(s => s.Trim()).ToArray();
		foreach (List<string> r in rows.Skip(1))
			if (r.Count > 0 && r[0].Length > 0) texts[r[0]] = r.Skip(1).Select(s => s.Replace("\\n", "\n")).ToArray();
	}

	/// <summary>Rows of comma-separated fields; a quoted field may hold commas, line breaks and doubled quotes.</summary>
	static List<List<string>> ReadCsv(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') { quoted = true; any = true; }
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
				row = new List<string>(); field.Clear(); any = false;
			}
			else { field.Append(c); any = true; }
		}
		if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;
	[System.NonSerialized] bool mStarted;

	void OnEnable() { if (mStarted) OnLocalize(); }
	void Start() { mStarted = true; OnLocalize(); }

	/// <summary>Sets the UILabel on this object to the text of the key (a label's own text is the key when none is set).</summary>
	public void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (string.IsNullOrEmpty(key) && label != null) key = label.text;
		if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
