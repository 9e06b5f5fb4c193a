// Stand-in for the Unity player loop: the host calls Engine.Frame() to run one fixed step (0.02 s of simulated time) of life-cycle messages, coroutines, invokes, physics and destroys; scenes and prefabs come from builders that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { public string method; public float at; public float repeat; }

		internal static List<GameObject> roots = new List<GameObject>();
		internal static int buildingAsset;
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> prefabBuilders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		internal static bool inFrame;

		/// <summary>Called after each fixed update phase; the physics stand-in hooks itself here.</summary>
		public static Action PhysicsStep;
		/// <summary>Receives every Debug.Log line; the host prints them.</summary>
		public static Action<LogType, string> Log = (t, s) => Console.WriteLine(s);

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes.Keys.ElementAt(index) : index.ToString(); }
		public static void RegisterPrefab(string path, Func<Object> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

		/// <summary>Builds objects that stay out of the scene (a prefab or a scene under construction): no life-cycle messages until they are activated.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			int noted = sceneAssets.Count;
			buildingAsset++;
			try { return build(); }
			finally { buildingAsset--; sceneAssets.RemoveRange(noted, sceneAssets.Count - noted); }
		}

		internal static Object LoadPrefab(string path)
		{
			Object o;
			if (prefabs.TryGetValue(path, out o) && o) return o;
			Func<Object> b;
			if (!prefabBuilders.TryGetValue(path, out b)) return null;
			o = BuildAsset(b);
			if (o is GameObject g) g.name = path.Substring(path.LastIndexOf('/') + 1);
			prefabs[path] = o;
			return o;
		}

		/// <summary>Drops every object, pending destroy and prefab; the scene registry stays.</summary>
		public static void Reset()
		{
			foreach (GameObject g in roots.ToArray()) DestroyNow(g);
			roots.Clear();
			pendingDestroy.Clear();
			prefabs.Clear();
			pendingScene = null;
			Time.Reset();
			Application.loadedLevelName = "";
		}

		public static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (GameObject r in roots.ToArray())
				foreach (Transform t in r.tr.SelfAndDescendants())
					if (!t.go.destroyed) yield return t.go;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in AllGameObjects())
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			return list;
		}

		internal static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in rooted ? (IEnumerable<GameObject>)roots.ToArray() : AllGameObjects())
			{
				if (g.name != parts[0] || !g.activeInHierarchy) continue;
				if (parts.Length == 1) return g;
				Transform t = g.tr.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		internal static void Register(GameObject g) { if (!g.isAsset) roots.Add(g); }

		internal static void SetAsset(GameObject g, bool asset)
		{
			foreach (Transform t in g.tr.SelfAndDescendants()) t.go.isAsset = asset;
			if (asset) roots.Remove(g);
			else
			{
				if (g.tr.parentTr == null && !roots.Contains(g)) roots.Add(g);
				if (g.activeInHierarchy) Activate(g.tr);
			}
		}

		/// <summary>Moves objects built with BuildAsset into the scene and runs their Awake and OnEnable.</summary>
		public static void AddToScene(GameObject g) { SetAsset(g, false); }

		static void Activate(Transform t)
		{
			if (!t.go.activeSelf || t.go.destroyed) return;
			foreach (Component c in t.go.components.ToArray()) Enable(c);
			foreach (Transform child in t.children.ToArray()) Activate(child);
		}

		static void Enable(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.go.isAsset || !mb.go.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.enabledCalled && mb.go.activeInHierarchy) { mb.enabledCalled = true; Call(mb, "OnEnable"); }
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.enabledCalled) return;
			mb.enabledCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void ComponentAdded(Component c) { Enable(c); }

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (g.isAsset) return;
			if (nowActive) { Activate(g.tr); return; }
			foreach (Transform t in g.tr.SelfAndDescendants())
				foreach (Component c in t.go.components.ToArray())
					if (c is MonoBehaviour mb)
					{
						Disable(mb);
						foreach (Coroutine co in mb.coroutines) co.done = true;
					}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.go == null || b.go.isAsset || !b.go.activeInHierarchy) return;
			if (b.enabled) Enable(mb); else Disable(mb);
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
			methodCache[key] = m;
			return m;
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e) StartCoroutine(mb, e, m.Name);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (ArgumentException ex) { Debug.LogException(ex); }
			return null;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m != null) Invoke(mb, m, null);
		}

		/// <summary>SendMessage's dispatch: every behaviour of an active object with a method of that name (any access level) taking no argument or one that fits.</summary>
		internal static bool Dispatch(GameObject g, string name, object value)
		{
			if (g == null || !g.activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo one = FindMethod(mb.GetType(), name, 1);
				if (one != null && (value == null || one.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				{
					found = true;
					Invoke(mb, one, new[] { value ?? Default(one.GetParameters()[0].ParameterType) });
					continue;
				}
				MethodInfo none = FindMethod(mb.GetType(), name, 0);
				if (none != null) { found = true; Invoke(mb, none, null); }
			}
			return found;
		}

		static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb, methodName = name };
			co.stack.Push(routine);
			mb.coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.stepFrame = Time.frameCount;
			while (!co.done && co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
				if (!moved) { co.stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitFor = cur;
				co.waitUntil = cur is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
			co.done = true;
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waitFor;
			if (w is WaitForSeconds) return Time.time >= co.waitUntil;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (w is AsyncOperation op) return op.isDone;
			// Any other yielded value, null included, resumes on the next frame's coroutine pass
			// after Update, while Unity resumes WaitForEndOfFrame later in the same frame and
			// WaitForFixedUpdate after the next fixed step.
			return co.stepFrame < Time.frameCount;
		}

		/// <summary>
		/// A destroy that is already due runs at once when no frame is running, while Unity's
		/// Destroy always waits until after the current update loop; inside a frame it waits for
		/// the flush after OnGUI.
		/// </summary>
		internal static void ScheduleDestroy(Object obj, float at) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, at)); if (!inFrame && at <= Time.time) FlushDestroys(); }

		static void FlushDestroys()
		{
			var due = pendingDestroy.Where(p => p.Value <= Time.time + 1e-4f).ToList();
			pendingDestroy.RemoveAll(p => p.Value <= Time.time + 1e-4f);
			foreach (var p in due) if (p.Key) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject g)
			{
				foreach (Transform t in g.tr.SelfAndDescendants().Reverse())
					foreach (Component c in t.go.components.ToArray()) DestroyComponent(c, false);
				foreach (Transform t in g.tr.SelfAndDescendants()) t.go.destroyed = true;
				if (g.tr.parentTr != null) g.tr.parentTr.children.Remove(g.tr);
				roots.Remove(g);
			}
			else if (obj is Component c) DestroyComponent(c, true);
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool remove)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (!mb.go.isAsset) Disable(mb);
				if (mb.awoken) Call(mb, "OnDestroy");
				foreach (Coroutine co in mb.coroutines) co.done = true;
				mb.invokes.Clear();
			}
			c.destroyed = true;
			if (remove) c.go.components.Remove(c);
		}

		/// <summary>Runs one frame: Start, FixedUpdate, physics, Update, coroutines, invokes, LateUpdate, OnGUI, then destroys and a pending scene load.</summary>
		public static void Frame()
		{
			inFrame = true;
			try
			{
				Time.Advance();
				// Exactly one FixedUpdate phase and one physics step run per frame, while Unity
				// runs as many fixed steps as the elapsed time calls for, which can be none or
				// several.
				Phase("FixedUpdate");
				PhysicsStep?.Invoke();
				Phase("Update");
				foreach (MonoBehaviour mb in Behaviours())
				{
					foreach (Coroutine co in mb.coroutines.ToArray())
						if (!co.done && co.stepFrame < Time.frameCount && Ready(co)) Advance(co);
					mb.coroutines.RemoveAll(co => co.done);
				}
				foreach (MonoBehaviour mb in Behaviours())
					foreach (Invocation inv in mb.invokes.ToArray())
					{
						if (inv.at > Time.time + 1e-4f || !mb.invokes.Contains(inv)) continue;
						if (inv.repeat >= 0f) inv.at += Math.Max(inv.repeat, Time.deltaTime); else mb.invokes.Remove(inv);
						MethodInfo m = FindMethod(mb.GetType(), inv.method, 0);
						if (m != null) Invoke(mb, m, null);
						else Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
					}
				Phase("LateUpdate");
				GUI.BeginFrame();
				// OnGUI is called once per frame here, while Unity calls it at least twice, for
				// layout and for repaint, and again for each input event.
				foreach (MonoBehaviour mb in Behaviours()) if (mb.enabled) Call(mb, "OnGUI");
			}
			finally { inFrame = false; }
			FlushDestroys();
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
		}

		static void Phase(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.enabled || mb.destroyed || !mb.go.activeInHierarchy) continue;
				if (!mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
					if (mb.destroyed || !mb.enabled || !mb.go.activeInHierarchy) continue;
				}
				Call(mb, message);
			}
		}

		internal static void RequestScene(string name)
		{
			if (inFrame) pendingScene = name; else LoadScene(name);
		}

		static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in roots.ToArray()) if (!g.keepOnLoad) DestroyNow(g);
			pendingDestroy.RemoveAll(p => !p.Key);
			Application.loadedLevelName = name;
			Application.loadedLevel = scenes.Keys.ToList().IndexOf(name);
			Time.levelLoadTime = Time.time;
			int before = buildingAsset;
			var built = new List<GameObject>();
			buildingAsset++;
			try { build(); }
			finally { buildingAsset = before; }
			foreach (GameObject g in AllAssetRoots()) built.Add(g);
			foreach (GameObject g in built) AddToScene(g);
			foreach (MonoBehaviour mb in Behaviours())
			{
				MethodInfo m = FindMethod(mb.GetType(), "OnLevelWasLoaded", 1);
				if (m != null) Invoke(mb, m, new object[] { Application.loadedLevel });
			}
		}

		static readonly List<GameObject> sceneAssets = new List<GameObject>();
		internal static void NoteAsset(GameObject g) { if (buildingAsset > 0) sceneAssets.Add(g); }
		static List<GameObject> AllAssetRoots()
		{
			var list = sceneAssets.Where(g => !g.destroyed && g.isAsset && g.tr.parentTr == null).ToList();
			sceneAssets.Clear();
			return list;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return original.ShallowCopy();
			var map = new Dictionary<Object, Object>();
			GameObject root;
			buildingAsset++;
			try { root = CloneTree(srcGo, map); }
			finally { buildingAsset--; }
			sceneAssets.Remove(root);
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
			root.name = srcGo.name + "(Clone)";
			if (parent != null) { root.tr.parentTr = parent; parent.children.Add(root.tr); }
			if (position.HasValue) root.tr.position = position.Value;
			if (rotation.HasValue) root.tr.rotation = rotation.Value;
			bool asset = parent != null ? parent.go.isAsset : buildingAsset > 0;
			if (asset) { if (parent == null) sceneAssets.Add(root); }
			else SetAsset(root, false);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name);
			map[src] = g;
			g.tag = src.tag; g.layer = src.layer;
			if (!src.activeSelf) g.SetActive(false);
			g.tr.localPosition = src.tr.localPosition; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
			map[src.tr] = g.tr;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = g;
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.tr.children)
			{
				if (child.destroyed) continue;
				GameObject cg = CloneTree(child.go, map);
				cg.tr.parentTr = g.tr;
				g.tr.children.Add(cg.tr);
			}
			return g;
		}

		static readonly Assembly stubs = typeof(Engine).Assembly;

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (t.Assembly != stubs && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) { Object m; return !ReferenceEquals(o, null) && map.TryGetValue(o, out m) ? m : value; }
			if (value is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			if (type.IsClass && type != typeof(string) && type.IsSerializable && !(value is Delegate) && type.Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			// Any other value, such as a Dictionary, a delegate or an object of a class without
			// [Serializable], is shared with the original by reference; Unity does not serialize
			// such fields, so its Instantiate leaves them as the new instance's constructor and
			// field initializers set them.
			return value;
		}
	}
}
