// The engine stand-in's own host API (not part of Unity): the scene's objects, the frame loop that sends
// Unity's messages, Invoke and coroutines, scene loads through a builder, and the host's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static List<GameObject> scene = new List<GameObject>();
		static long nextOrder;
		static List<Invocation> invokes = new List<Invocation>();
		static List<Coroutine> routines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static string pendingLevel;
		static AsyncOperation pendingOp;
		static int pendingFrame;
		static HashSet<Renderer> seen = new HashSet<Renderer>();
		internal static Vector2? click;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>Builds a scene's root objects; Application.LoadLevel calls it after clearing the old scene.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>The build's scene list, for LoadLevel by index and OnLevelWasLoaded's argument.</summary>
		public static string[] SceneNames = new string[0];
		public static string LoadedLevel;
		public static bool QuitRequested;
		/// <summary>The exceptions scripts threw since the last Reset (each also logged, as Unity does).</summary>
		public static List<Exception> Exceptions = new List<Exception>();

		class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

		/// <summary>Destroys every object and clears the clock, input and prefs cache: a fresh player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			scene.Clear(); invokes.Clear(); Exceptions.Clear(); routines.Clear(); doomed.Clear(); seen.Clear();
			pendingLevel = null; pendingOp = null; click = null; LoadedLevel = null; QuitRequested = false;
			keys.Clear(); keysBefore.Clear(); axes.Clear();
			Time.time = 0f; Time.deltaTime = 0f; Time.frameCount = 0; Time.timeScale = 1f;
			Screen.width = 960; Screen.height = 640;
			Input.mousePosition = Vector3.zero; Input.touches = new Touch[0];
			Application.systemLanguage = SystemLanguage.English;
			PlayerPrefs.Reload();
			Resources.cache.Clear();
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		/// <summary>A click at a GUI position (top left origin) that GUI.Button sees during the next frame.</summary>
		public static void Click(Vector2 guiPosition)
		{
			click = guiPosition;
			Input.mousePosition = new Vector3(guiPosition.x, Screen.height - guiPosition.y, 0f);
		}
		public static bool ClickIn(Rect r) { return click.HasValue && r.Contains(click.Value); }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetAxis(string name, float value) { axes[name] = value; }

		/// <summary>Loads the first scene now: clears what is not kept and builds it (Unity sends no OnLevelWasLoaded for it).</summary>
		public static void LoadScene(string name) { Load(name, false); }
		static void Load(string name, bool notify)
		{
			foreach (GameObject go in scene.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			LoadedLevel = name;
			if (SceneBuilder != null) Build(() => SceneBuilder(name));
			int index = Array.IndexOf(SceneNames, name);
			if (notify)
				foreach (GameObject go in scene.ToArray())
					if (go.activeInHierarchy) SendToObject(go, "OnLevelWasLoaded", index);
		}

		/// <summary>Makes objects as a scene file would: fields are set before any Awake, which all come when make returns.</summary>
		public static void Build(Action make)
		{
			building = true;
			try { make(); }
			finally { building = false; }
			foreach (GameObject go in scene.ToArray())
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) if (!c.awoken && !c.destroyed) Wake(c);
		}
		static bool building;

		/// <summary>LoadLevel loads at the end of this frame; as Unity, an asynchronous load at the end of the next.</summary>
		internal static AsyncOperation RequestLoad(string name, bool async)
		{
			pendingLevel = name;
			pendingOp = new AsyncOperation();
			pendingFrame = Time.frameCount + (async ? 1 : 0);
			return pendingOp;
		}

		/// <summary>The player closing: every object gets OnApplicationQuit.</summary>
		public static void Quit()
		{
			foreach (GameObject go in scene.ToArray()) SendToObject(go, "OnApplicationQuit", null);
		}

		/// <summary>Runs frames with a fixed deltaTime.</summary>
		public static void Frames(int count, float deltaTime) { for (int i = 0; i < count; i++) Step(deltaTime); }

		/// <summary>One frame: Start, FixedUpdate, triggers, Update, Invoke, coroutines, Start of what they made, LateUpdate,
		/// visibility, OnGUI, end of frame, destroys, scene load.</summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.frameCount++;
			StartNew();
			// FixedUpdate runs exactly once per Step whatever deltaTime is; Unity calls it zero or
			// more times per frame, in steps of Time.fixedDeltaTime.
			foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "FixedUpdate", null);
			Physics.SendTriggers();
			foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "Update", null);
			RunInvokes();
			Resume(r => !(r.wait is WaitForEndOfFrame));
			// As Unity, a behaviour made during the frame starts before the frame's LateUpdate and render.
			StartNew();
			foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "LateUpdate", null);
			SendVisibility();
			// OnGUI gets one call per frame here, while Unity calls it once per GUI event, which
			// means at least a layout and a repaint call each frame.
			foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "OnGUI", null);
			Resume(r => r.wait is WaitForEndOfFrame);
			click = null;
			keysBefore = new HashSet<KeyCode>(keys);
			// Delayed destroys happen after OnGUI and the end-of-frame coroutines; Unity completes
			// them after the Update loop and before rendering.
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null && Time.frameCount >= pendingFrame)
			{
				string name = pendingLevel; AsyncOperation op = pendingOp;
				pendingLevel = null; pendingOp = null;
				Load(name, true);
				op.isDone = true; op.progress = 1f;
			}
		}

		/// <summary>OnBecameVisible/OnBecameInvisible where a renderer's "enabled and in the main camera's view" changed.</summary>
		static void SendVisibility()
		{
			Camera cam = Camera.main;
			seen.RemoveWhere(r => r.destroyed);
			foreach (GameObject go in scene.ToArray())
				foreach (Renderer r in go.components.OfType<Renderer>().ToArray())
				{
					Vector3 p = cam != null ? cam.WorldToScreenPoint(r.transform.position) : Vector3.zero;
					// Visibility tests only the transform's position against Camera.main's view;
					// Unity uses the renderer's bounds and counts any camera, the editor's Scene
					// view included.
					bool now = cam != null && r.enabled && go.activeInHierarchy && p.z >= cam.nearClipPlane && p.z <= cam.farClipPlane && cam.pixelRect.Contains(p);
					if (now == seen.Contains(r)) continue;
					if (now) seen.Add(r); else seen.Remove(r);
					foreach (Component c in go.components.ToArray()) Send(c, now ? "OnBecameVisible" : "OnBecameInvisible", null);
				}
		}

		static void StartNew()
		{
			foreach (MonoBehaviour b in Live()) if (!b.started && b.awoken) { b.started = true; Send(b, "Start", null); }
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>()
				.Where(b => b.enabled).OrderBy(b => b.order).ToList();
		}
		internal static IEnumerable<GameObject> SceneObjects() { return scene.Where(go => !go.destroyed).ToList(); }

		// ---- objects and components ----
		internal static void Register(GameObject go) { scene.Add(go); }

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			c.order = nextOrder++;
			go.components.Add(c);
			return c;
		}
		internal static Component Add(GameObject go, Type type)
		{
			Component c = Attach(go, type);
			if (go.activeInHierarchy && !go.isAsset && !building) Wake(c);
			return c;
		}
		static void Wake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			Send(c, "Awake", null);
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.destroyed) Send(c, "OnEnable", null);
		}
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (nowActive) { if (!c.awoken) { if (!building) Wake(c); } else if (c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnEnable", null); }
				else if (c.awoken && c is Behaviour && ((Behaviour)c).enabled) { Send(c, "OnDisable", null); StopCoroutines(c as MonoBehaviour, null); }
			}
			foreach (Transform t in go.transform)
				if (t.gameObject.activeSelf) ActiveChanged(t.gameObject, nowActive);
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (!obj) return;
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform) DestroyNow(t.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) Remove(c, active);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				scene.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null) { Remove(comp, comp.gameObject.activeInHierarchy); comp.gameObject.components.Remove(comp); return; }
			obj.destroyed = true;
		}
		static void Remove(Component c, bool active)
		{
			if (c.awoken && active && c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable", null);
			if (c.awoken) Send(c, "OnDestroy", null);
			StopCoroutines(c as MonoBehaviour, null);
			invokes.RemoveAll(i => i.target == c);
			c.destroyed = true;
		}

		/// <summary>Instantiate: copies a GameObject tree with its components' fields, references inside the tree pointing at the copies.</summary>
		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) { Object copy = original.ShallowCopy(); copy.destroyed = false; return copy; }
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CopyTree(go, null, map);
			clone.name = go.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			foreach (Object o in map.Values.ToList())
			{
				GameObject g = o as GameObject;
				if (g != null && g.activeInHierarchy) foreach (Component c in g.components.ToArray()) Wake(c);
			}
			return original is GameObject ? clone : map[original];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.tag = src.tag; dst.layer = src.layer;
			dst.SetActive(src.activeSelf);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.SetParent(parent, false);
			scene.Add(dst);
			map[src] = dst; map[src.transform] = dst.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = Attach(dst, c.GetType());
				map[c] = copy;
				if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
			}
			foreach (Transform t in src.transform) CopyTree(t.gameObject, dst.transform, map);
			return dst;
		}
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public fields of any type are copied, and private fields only for this
					// assembly's types, with no [SerializeField] check. Unity copies serialized
					// fields, including private ones marked [SerializeField], and deep-copies
					// plain serializable objects and lists. Here those objects and lists stay
					// shared unless they are Object arrays.
					if (!f.IsPublic && t.Assembly != typeof(Host).Assembly) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array arr = value as Array;
			if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		// ---- messages ----
		/// <summary>Calls a message on one component by name, private ones too; returns false when it has no such method.</summary>
		internal static bool Send(Component c, string method, object arg)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return false;
			MethodInfo m = Find(c.GetType(), method, arg);
			if (m == null) return false;
			object result = Invoke(c, m, arg);
			IEnumerator routine = result as IEnumerator;
			if (routine != null) StartCoroutine((MonoBehaviour)c, routine, method);
			return true;
		}
		internal static bool SendToObject(GameObject go, string method, object arg)
		{
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray()) received |= Send(c, method, arg);
			return received;
		}
		internal static object Call(Component c, string method, object arg, bool require)
		{
			MethodInfo m = Find(c.GetType(), method, arg);
			if (m == null) { if (require) Debug.LogError("Method " + method + " not found on " + c.GetType().Name); return null; }
			return Invoke(c, m, arg);
		}
		static object Invoke(Component c, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e)
			{
				// As in Unity, a script's exception is logged and the frame goes on.
				Exceptions.Add(e.InnerException);
				Debug.LogError(e.InnerException);
				return null;
			}
		}
		static MethodInfo Find(Type type, string name, object arg)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
				MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
				MethodInfo none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
				MethodInfo pick = arg != null ? (one ?? none) : (none ?? one);
				if (pick != null) return pick;
			}
			return null;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = b, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method) { invokes.RemoveAll(i => i.target == b && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour b, string method) { return invokes.Any(i => i.target == b && (method == null || i.method == method)); }
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.time > Time.time || !invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.time += i.repeat; else invokes.Remove(i);
				if (i.target && i.target.gameObject.activeInHierarchy) Call(i.target, i.method, null, true);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, name = name };
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			if (owner == null) return;
			foreach (Coroutine co in routines.Where(r => r.owner == owner && (name == null || r.name == name)).ToList()) Finish(co);
		}
		static void Finish(Coroutine co) { co.done = true; co.stack.Clear(); routines.Remove(co); }
		static void Resume(Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done || !which(co)) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co.wait) && (co.wait != null || co.frame < Time.frameCount)) Advance(co);
			}
		}
		static bool Ready(object wait)
		{
			if (wait is WaitForSeconds) return Time.time >= ((WaitForSeconds)wait).until;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			if (wait is WWW) return ((WWW)wait).isDone;
			return true;
		}
		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Exceptions.Add(e); Debug.LogError(e); break; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) ((WaitForSeconds)y).until = Time.time + ((WaitForSeconds)y).seconds;
				co.wait = y;
				co.frame = Time.frameCount;
				if (Ready(y) && (y is Coroutine || y is AsyncOperation || y is WWW)) continue;
				return;
			}
			Finish(co);
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds, until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// progress stays 0 until the load finishes and then jumps to 1; Unity's value rises while
		/// the load runs.
		/// </summary>
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
