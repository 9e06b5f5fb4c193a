using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Plays Unity's part: registers the scene and prefab builders, runs frames and carries out typed commands.</summary>
public class Host : IDisposable
{
	/// <summary>
	/// Never null after the constructor: a null writer becomes TextWriter.Null, so printed text is
	/// then discarded instead of throwing.
	/// </summary>
	readonly TextWriter output;
	/// <summary>
	/// Set only when Start launched a server itself, so Dispose stops that server and never one
	/// reached through a given URL.
	/// </summary>
	GameServer.Server server;
	/// <summary>
	/// A null URL at construction makes Start launch the local server and store its URL here.
	/// </summary>
	public string ServerUrl { get; private set; }
	/// <summary>
	/// Set by every constructor, so it names the Host created last, even before its Start runs.
	/// </summary>
	public static Host Current { get; private set; }
	/// <summary>The game's developer build (CsGlobals.isDevMode), --dev at the start.</summary>
	public bool DevMode;
	/// <summary>The first scene, "MainMenu" unless --scene names another (as the editor plays any scene).</summary>
	public string StartScene = "MainMenu";

	public Host(string serverUrl, TextWriter output)
	{
		this.output = output ?? TextWriter.Null;
		ServerUrl = serverUrl;
		Current = this;
	}

	/// <summary>
	/// DevMode and StartScene are read here, so they must be set before the call.
	/// </summary>
	public void Start()
	{
		Widgets.Register();
		if (ServerUrl == null)
		{
			// The server reads GameData.json from a Resources folder under the program's base
			// directory.
			server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "Resources", "GameData.json"));
			server.Start();
			ServerUrl = server.Url;
		}
		Engine.Log = (type, text) => output.WriteLine(text);
		Engine.Reset();
		PhotonNetwork.ResetServer();
		PlayerPrefs.DeleteAll();
		FreshStatics(typeof(CsGlobals).Assembly);
		// Copied in only after the clearing pass, which resets this flag along with every other
		// static.
		CsGlobals.isDevMode = DevMode;
		// A fixed seed makes the random sequence start the same way on every Start.
		UnityEngine.Random.InitState(1);
		Scenes.Register();
		Application.LoadLevel(StartScene);
	}

	/// <summary>The game's static state as a new process has it: defaults, then each static constructor run again (called through its pointer, as the runtime runs one only once).</summary>
	static void FreshStatics(Assembly game)
	{
		// DeclaredOnly visits each static field once, on the type that declares it.
		const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// Open generic types are skipped: their static fields cannot be read or set without type
		// arguments.
		Type[] types = game.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToArray();
		// First pass: constants and readonly fields are left alone; every other static becomes its
		// type's default, a new zeroed struct for value types and null otherwise.
		foreach (Type t in types)
			foreach (FieldInfo f in t.GetFields(all).Where(f => !f.IsLiteral && !f.IsInitOnly))
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		// Second pass, only after every type is cleared, so the clearing undoes no static
		// constructor's work; they run in the order GetTypes lists the types, not in first-use
		// order.
		foreach (Type t in types.Where(t => t.TypeInitializer != null))
		{
			// The dynamic method belongs to Host's module and skips visibility checks, so it may
			// call private static constructors.
			var run = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, typeof(Host).Module, true);
			var il = run.GetILGenerator();
			// The constructor's native entry point is pushed as a 64-bit constant, narrowed to a
			// native int and called with calli using a no-argument, no-result signature, which
			// matches every static constructor.
			il.Emit(System.Reflection.Emit.OpCodes.Ldc_I8, (long)t.TypeInitializer.MethodHandle.GetFunctionPointer());
			il.Emit(System.Reflection.Emit.OpCodes.Conv_I);
			il.EmitCalli(System.Reflection.Emit.OpCodes.Calli, CallingConventions.Standard, null, Type.EmptyTypes, null);
			il.Emit(System.Reflection.Emit.OpCodes.Ret);
			((Action)run.CreateDelegate(typeof(Action)))();
		}
	}

	/// <summary>
	/// Stops only a server this Host started; a server named by URL is not touched.
	/// </summary>
	public void Dispose()
	{
		if (server != null) server.Stop();
	}

	/// <summary>
	/// Runs n engine frames in a row; zero or a negative n runs none.
	/// </summary>
	public void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame();
	}

	/// <summary>
	/// Rounds the time up to whole frames, less a thousandth of a frame, so exact multiples are not
	/// pushed one frame over by float error. With a step of 0.02 s, 0.51 s gives ceil(25.5 − 0.001)
	/// = 26 frames, and 0 s gives ceil(−0.001) = 0.
	/// </summary>
	public void Wait(float seconds)
	{
		Frames(Mathf.CeilToInt(seconds / Time.step - 1e-3f));
	}

	/// <summary>Finds an object by its Unity path from a root, inactive ones too.</summary>
	public static GameObject Find(string path)
	{
		// Splits off the first segment as the root's name and keeps the rest whole:
		// "UIRoot/HeaderPanel/UserTitle" gives root "UIRoot" and child path
		// "HeaderPanel/UserTitle". Outer slashes are trimmed first, so "/UIRoot/" finds the root
		// itself.
		string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
		// Every root with that name is tried in turn, so a duplicate root name does not hide a
		// match under a later one.
		foreach (GameObject root in Engine.AllGameObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
		{
			if (parts.Length == 1) return root;
			Transform t = root.transform.Find(parts[1]);
			if (t != null) return t.gameObject;
		}
		// Fallback when no root path matches: the whole string is compared with every object's
		// name, so a bare name such as "BattleButton" finds a nested object. The first in engine
		// order wins, and null means nothing matched.
		return Engine.AllGameObjects().FirstOrDefault(g => g.name == path);
	}

	/// <summary>Runs one typed command; false when it asks to quit.</summary>
	public bool Run(string line)
	{
		// Words are split on any whitespace, so arguments hold no spaces; only send and set join
		// the remaining words back together with single spaces.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped and keep the session running.
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		try
		{
			switch (w[0])
			{
				case "quit": return false;
				case "frames": Frames(int.Parse(w[1])); break;
				case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "scene": Print("scene " + Application.loadedLevelName); break;
				case "show": Show(w.Length > 1 ? w[1] : null); break;
				// Each input command runs one frame afterwards, so the next command sees the state
				// after the receivers have had a frame.
				case "click": Click(Need(w[1])); Frames(1); break;
				case "press": Need(w[1]).SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver); Frames(1); break;
				case "release": Need(w[1]).SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver); Frames(1); break;
				// A tap spread over two frames: the first sees the key down and held, the second
				// sees it released; all three sets are emptied of it afterwards.
				case "key":
					Input.down.Add(w[1]); Input.held.Add(w[1]);
					Frames(1);
					Input.down.Remove(w[1]); Input.held.Remove(w[1]); Input.up.Add(w[1]);
					Frames(1);
					Input.up.Remove(w[1]);
					break;
				// hold leaves the key in the held set across later frames until unhold moves it to
				// up for one frame.
				case "hold": Input.down.Add(w[1]); Input.held.Add(w[1]); Frames(1); Input.down.Remove(w[1]); break;
				case "unhold": Input.held.Remove(w[1]); Input.up.Add(w[1]); Frames(1); Input.up.Remove(w[1]); break;
				// An axis value stays set for every following frame until another axis command
				// changes it.
				case "axis": Input.axes[w[1]] = float.Parse(w[2], CultureInfo.InvariantCulture); Frames(1); break;
				case "touch": Touch(w[1], float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture)); break;
				case "send":
					// Unlike press and release, send requires a receiver; the words after the
					// method name are joined into one string argument, and with none the argument
					// is null.
					Need(w[1]).SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null, SendMessageOptions.RequireReceiver);
					Frames(1);
					break;
				case "set": Set(Need(w[1]), string.Join(" ", w.Skip(2))); Frames(1); break;
				// Prints path Component.member = value, for example "UIRoot/HeaderPanel
				// HeaderActivate.RankImage = Rank".
				case "get": Print(w[1] + " " + w[2] + "." + w[3] + " = " + Format(Get(w[1], w[2], w[3]))); break;
				default: Print("unknown command: " + w[0]); break;
			}
		}
		catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException || ex is ArgumentException)
		{
			// Only a missing word (IndexOutOfRange), an unparsable number (Format) or a missing
			// object, component, member or touch phase (ArgumentException) is reported here; any
			// other exception leaves Run.
			Print("bad command: " + line + " (" + ex.Message + ")");
		}
		return true;
	}

	void Print(string text) { output.WriteLine(text); }

	/// <summary>What a user's drag, typing or pick does: the widget's new value, which runs its onChange.</summary>
	static void Set(GameObject g, string value)
	{
		// The first of slider, input and popup list found on the object decides; a slider value
		// must parse as an invariant-culture float.
		if (g.GetComponent<UISlider>() != null) g.GetComponent<UISlider>().value = float.Parse(value, CultureInfo.InvariantCulture);
		else if (g.GetComponent<UIInput>() != null) g.GetComponent<UIInput>().value = value;
		else if (g.GetComponent<UIPopupList>() != null) g.GetComponent<UIPopupList>().value = value;
		else throw new ArgumentException(g.name + " has no slider, input or popup list");
	}

	/// <summary>
	/// Turns a missing object into an ArgumentException, which Run catches and prints as a bad
	/// command.
	/// </summary>
	GameObject Need(string path)
	{
		GameObject g = Find(path);
		if (g == null) throw new ArgumentException("no object " + path);
		return g;
	}

	/// <summary>A click as NGUI delivers it: OnClick to the object, then the handlers of its button.</summary>
	public static void Click(GameObject g)
	{
		// An inactive object or a disabled button gets nothing; the refusal goes only to the log,
		// and the click command still runs its frame.
		if (!g.activeInHierarchy) { Debug.Log("click: " + g.name + " is not active"); return; }
		UIButton button = g.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) { Debug.Log("click: " + g.name + " is disabled"); return; }
		g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		// Subscribers run after OnClick, each given the clicked object; with none subscribed, the
		// call is skipped.
		ClickHandlers?.Invoke(g);
	}
	/// <summary>
	/// Static, so handlers added once serve every click from any Host.
	/// </summary>
	public static Action<GameObject> ClickHandlers;

	/// <summary>
	/// Simulates finger 0 for one frame at (x, y), with its delta measured from the previous touch,
	/// or zero for the first. Phase names parse case-insensitively: "touch began 100 200" then
	/// "touch moved 150 200" gives a delta of (50, 0). After the frame, a touch that did not end or
	/// cancel is left Stationary at the same spot for later frames.
	/// </summary>
	void Touch(string phase, float x, float y)
	{
		var p = (TouchPhase)Enum.Parse(typeof(TouchPhase), phase, true);
		Vector2 pos = new Vector2(x, y);
		Vector2 last = Input.touchList.Count > 0 ? Input.touchList[0].position : pos;
		Input.touchList.Clear();
		Input.touchList.Add(new UnityEngine.Touch { fingerId = 0, position = pos, deltaPosition = pos - last, phase = p, tapCount = 1, deltaTime = Time.deltaTime });
		Frames(1);
		Input.touchList.Clear();
		if (p != TouchPhase.Ended && p != TouchPhase.Canceled)
			Input.touchList.Add(new UnityEngine.Touch { fingerId = 0, position = pos, phase = TouchPhase.Stationary, tapCount = 1 });
	}

	/// <summary>Reads a field or property of a component, as the inspector shows it.</summary>
	public static object Get(string path, string component, string member)
	{
		GameObject g = Find(path);
		if (g == null) throw new ArgumentException("no object " + path);
		// The name "GameObject" selects the object itself; any other name picks the first
		// component whose type's simple name matches, namespace ignored.
		object target = component == "GameObject" ? g : (object)g.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component);
		if (target == null) throw new ArgumentException("no component " + component + " on " + path);
		// Each dotted step reads a dictionary key when the current value is a dictionary holding
		// it. Otherwise it reads a field or property looked up through the base types, public or
		// not, instance or static; a field wins over a property on the same type.
		foreach (string name in member.Split('.'))
		{
			if (target is IDictionary dict && dict.Contains(name)) { target = dict[name]; continue; }
			Type t = target.GetType();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			FieldInfo f = null; PropertyInfo p = null;
			for (Type b = t; b != null && f == null && p == null; b = b.BaseType)
			{
				f = b.GetField(name, flags);
				if (f == null) p = b.GetProperty(name, flags);
			}
			if (f != null) target = f.GetValue(target);
			else if (p != null) target = p.GetValue(target);
			else throw new ArgumentException("no member " + name + " on " + t.Name);
			// A null along the way ends the walk and returns null instead of failing on the next
			// name.
			if (target == null) break;
		}
		return target;
	}

	/// <summary>
	/// Turns a value into one line. Floats keep up to three decimals (2.5f prints 2.5, 1.23456f
	/// prints 1.235), and destroyed Unity objects print null. Dictionaries print as {key: value,
	/// ...} and other sequences as [a, b]; strings are caught before the sequence case, so they are
	/// not split into characters.
	/// </summary>
	public static string Format(object value)
	{
		if (value == null) return "null";
		if (value is string s) return s;
		if (value is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
		if (value is UnityEngine.Object o) return o ? o.name : "null";
		if (value is IDictionary d)
		{
			var items = new List<string>();
			foreach (DictionaryEntry e in d) items.Add(e.Key + ": " + Format(e.Value));
			return "{" + string.Join(", ", items) + "}";
		}
		if (value is IEnumerable e2) return "[" + string.Join(", ", e2.Cast<object>().Select(Format)) + "]";
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>Lines that describe what a component shows on screen; the widget stand-ins add theirs.</summary>
	public static readonly List<Func<Component, string>> Describers = new List<Func<Component, string>>();

	/// <summary>
	/// Returns the screen as text: a heading with scene and time, then one indented line per active
	/// object, then one line per immediate-mode GUI entry. With a null path the objects come from
	/// every root; otherwise they come from one object's subtree.
	/// </summary>
	public string Screen(string path)
	{
		var sb = new System.Text.StringBuilder();
		sb.AppendLine("scene " + Application.loadedLevelName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
		IEnumerable<GameObject> tops = path == null
			? Engine.AllGameObjects().Where(g => g.transform.parent == null)
			: new[] { Need(path) };
		foreach (GameObject top in tops) Describe(top.transform, 0, sb);
		foreach (string l in GUI.lines) sb.AppendLine("gui: " + l);
		return sb.ToString();
	}

	void Show(string path) { output.Write(Screen(path)); }

	/// <summary>
	/// Skips an inactive object together with its whole subtree. Each line is two spaces per depth,
	/// the name, then the non-null describer texts of all its components, joined by two spaces.
	/// </summary>
	static void Describe(Transform t, int depth, System.Text.StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		var parts = new List<string>();
		foreach (Component c in t.GetComponents<Component>())
			foreach (var d in Describers)
			{
				string text = d(c);
				if (text != null) parts.Add(text);
			}
		sb.Append(new string(' ', depth * 2)).Append(t.name);
		if (parts.Count > 0) sb.Append("  ").Append(string.Join("  ", parts));
		sb.AppendLine();
		// Children follow their parent in transform order, one level deeper.
		foreach (Transform c in t) Describe(c, depth + 1, sb);
	}
}
