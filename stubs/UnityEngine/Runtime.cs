// Stand-in for Unity's runtime services (UnityEngine): Time, Debug, Application, Screen, Input, PlayerPrefs, Resources with blank art, WWW (a real HTTP GET), yield instructions, GUI text and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Unlike Unity, where deltaTime is the measured frame time, each frame here lasts exactly
		/// this step. deltaTime is step × timeScale, so at timeScale 0.5 one frame adds 0.01 to
		/// time.
		/// </summary>
		public const float step = 0.02f;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = step;
		public static float deltaTime { get { return step * timeScale; } }
		public static float unscaledDeltaTime { get { return step; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get; private set; }
		public static float unscaledTime { get { return realtimeSinceStartup; } }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static void Advance() { frameCount++; time += deltaTime; realtimeSinceStartup += step; }
		internal static void Reset() { time = 0f; realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; levelLoadTime = 0f; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild = true;
		public static void Log(object message) { Engine.Log(LogType.Log, message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		/// <summary>
		/// Unlike Unity, the warning, error and exception texts get a "Warning: ", "Error: " or
		/// "Exception: " prefix. Unity's Debug.Break pauses the Editor; the one below does nothing.
		/// </summary>
		public static void LogWarning(object message) { Engine.Log(LogType.Warning, "Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Log(LogType.Error, "Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception ex) { Engine.Log(LogType.Exception, "Exception: " + ex); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, OSXEditor, OSXPlayer, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// These values are fixed here: Unity reports the real editor state and platform.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate = 50;
		public static bool runInBackground = true;
		public static string version = "1.0";
		public static string persistentDataPath { get { return Path.GetTempPath(); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool quitRequested;
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static void LoadLevel(int index) { Engine.RequestScene(Engine.SceneName(index)); }
		public static void Quit() { quitRequested = true; }
		/// <summary>
		/// Only logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum SystemLanguage { English, Russian, Unknown }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 96f;
		public static bool fullScreen;
		public static int sleepTimeout;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	/// <summary>Input that the host sets: held keys and buttons, one-frame presses, axes and touches.</summary>
	public static class Input
	{
		public static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public static readonly HashSet<string> up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
		public static readonly List<Touch> touchList = new List<Touch>();
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static bool multiTouchEnabled = true;

		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key.ToString()); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetButton(string name) { return held.Contains(name) || Math.Abs(GetAxisRaw(name)) > 0f; }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetButtonUp(string name) { return up.Contains(name); }
		public static bool GetMouseButton(int b) { return held.Contains("Mouse" + b); }
		public static bool GetMouseButtonDown(int b) { return down.Contains("Mouse" + b); }
		public static bool GetMouseButtonUp(int b) { return up.Contains("Mouse" + b); }
		/// <summary>
		/// Unlike Unity, which smooths keyboard axes, GetAxis returns the raw value set by the
		/// host.
		/// </summary>
		public static float GetAxis(string name) { return GetAxisRaw(name); }
		public static float GetAxisRaw(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static void ResetInputAxes() { axes.Clear(); held.Clear(); }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Mouse0, Mouse1, Mouse2, Menu
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		/// <summary>
		/// Values live only in memory: Save writes nothing, unlike Unity, which keeps prefs between
		/// runs.
		/// </summary>
		public static void Save() { }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
	}

	public class Texture : Object
	{
		public int width = 1, height = 1;
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Unlike Unity, which decodes PNG/JPG data and returns false on bad data, any non-empty
		/// array gives true and the texture stays 1×1.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}
	public class Sprite : Object
	{
		public Texture2D texture = new Texture2D();
		public Rect rect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture.name }; }
	}
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public static class Resources
	{
		static readonly Type[] art = { typeof(Texture), typeof(Texture2D), typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Shader) };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			Object prefab = Engine.LoadPrefab(path);
			if (prefab != null && type.IsInstanceOfType(prefab)) return prefab;
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			// Unity gives null for a missing asset; here any path yields a blank, named object of
			// these art types.
			if (art.Contains(type))
			{
				var blank = (Object)Activator.CreateInstance(type);
				blank.name = Path.GetFileName(path);
				return blank;
			}
			return null;
		}
		/// <summary>
		/// Gives at most one object, where Unity returns every asset in the folder.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object { T one = Load<T>(path); return one == null ? new T[0] : new[] { one }; }
		public static void UnloadUnusedAssets() { }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}
	public class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always done at once, unlike Unity's asynchronous loads.
		/// </summary>
		public bool isDone = true;
		public float progress = 1f;
	}

	/// <summary>A real HTTP GET, finished before the constructor returns (the game server runs on this machine).</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		public string url { get; private set; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		/// <summary>As in Unity, a download is never done in the frame it starts: from the next frame on.</summary>
		public bool isDone { get { return Time.frameCount > frame; } }
		readonly int frame = Time.frameCount;
		public float progress { get { return 1f; } }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				using (HttpResponseMessage r = client.GetAsync(url).GetAwaiter().GetResult())
				{
					bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					text = System.Text.Encoding.UTF8.GetString(bytes);
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception ex) { error = ex.GetBaseException().Message; }
		}

		public Texture2D texture { get { var t = new Texture2D(); t.LoadImage(bytes); t.name = url; return t; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
		public void Dispose() { }
	}

	/// <summary>Immediate-mode GUI: the text of each frame's OnGUI calls is kept for the host's screen.</summary>
	public static class GUI
	{
		public static readonly List<string> lines = new List<string>();
		public static Color color = Color.white;
		public static bool enabled = true;
		internal static void BeginFrame() { lines.Clear(); }
		public static void Label(Rect position, string text) { lines.Add(text); }
		/// <summary>
		/// Unity's Button returns true in the frame it is clicked; this one always returns false
		/// and only records the label.
		/// </summary>
		public static bool Button(Rect position, string text) { lines.Add("[" + text + "]"); return false; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
	}
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public class GUILayoutOption { }
	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.lines.Add(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { GUI.lines.Add("[" + text + "]"); return false; }
		public static void Space(float pixels) { }
	}

	public static class RenderSettings
	{
		public static bool fog;
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}
