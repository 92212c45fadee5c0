// Stand-in for the Unity engine: the player loop (lifecycle, frames, coroutines, invokes), Time, Input, Debug and the host's driver API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour target; public string name; public float due, repeat; public long seq; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static long invokeSeq;
		static List<MonoBehaviour> visible = new List<MonoBehaviour>();

		public static bool Loading;
		public static int Seed = 1;
		public static float FrameTime = 1f / 30f;
		public static string Clipboard;
		public static bool QuitRequested;
		public static int LevelToLoad = -1;
		public static List<string> Log = new List<string>();
		public static event Action SceneReset, FrameUpdate, FixedStep;
		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => !g.destroyed && !g.IsAsset).ToArray(); } }

		// ---- scene ----
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); visible.Clear();
			Input.Clear();
			Clipboard = null; QuitRequested = false; LevelToLoad = -1;
			Time.Reset();
			PlayerPrefs.Load();
			Random.rng = new System.Random(Seed);
			if (SceneReset != null) SceneReset();
		}

		public static void LoadScene()
		{
			Loading = false;
			Activate(behaviours.Where(b => !b.destroyed && !b.gameObject.IsAsset && b.gameObject.activeInHierarchy));
		}

		public static GameObject CreatePrefab(string name) { GameObject g = new GameObject(name); g.isPrefab = true; return g; }

		// ---- frames ----
		public static void Step()
		{
			Time.Advance(FrameTime);
			Input.BeginFrame();
			StartPass();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixed = true;
				try
				{
					foreach (MonoBehaviour mb in Running()) Call(mb, "FixedUpdate");
					if (FixedStep != null) FixedStep();
				}
				finally { Time.inFixed = false; }
			}
			StartPass();
			foreach (MonoBehaviour mb in Running()) Call(mb, "Update");
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.frame != Time.frameCount && c.Ready) c.Advance();
			foreach (Invocation i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ThenBy(i => i.seq).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.repeat > 0 && !i.target.destroyed) i.due += i.repeat; else invokes.Remove(i);
				if (!i.target.destroyed) Call(i.target, i.name);
			}
			if (FrameUpdate != null) FrameUpdate();
			// Every behaviour enabled since the last Step gets OnBecameVisible here once, with no
			// renderer or camera involved; Unity sends it only when a renderer comes into a
			// camera's view.
			foreach (MonoBehaviour mb in visible.ToArray()) if (mb.onEnableCalled) Call(mb, "OnBecameVisible");
			visible.Clear();
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.endOfFrame) c.Advance();
			coroutines.RemoveAll(c => c.done);
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(g => g.destroyed);
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			float end = Time.unscaledTime + seconds - FrameTime / 2;
			while (Time.unscaledTime < end) Step();
		}

		static MonoBehaviour[] Running() { return behaviours.Where(b => b.onEnableCalled && b.started && !b.destroyed).ToArray(); }

		static void StartPass()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.onEnableCalled && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					Call(mb, "OnApplicationPause", false);
					IEnumerator r = Call(mb, "Start") as IEnumerator;
					if (r != null) StartCoroutine(mb, r, null);
				}
		}

		// ---- input ----
		public static void SetMouse(Vector3 screenPos, bool buttonHeld) { Input.mousePosition = screenPos; Input.held = buttonHeld; }
		public static void PressKey(KeyCode key) { Input.pending.Add(key); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void Pinch(float magnitude) { Input.pendingPinch = magnitude; }
		/// <summary>The pinch magnitude given to Pinch(), during the following Step only (read by the IT_Gesture stand-in).</summary>
		public static float PinchThisFrame { get { return Input.pinch; } }

		// ---- physics contacts ----
		public static void Contact(GameObject a, GameObject b, bool begin) { Touch(a, b, begin ? "OnTriggerEnter" : "OnTriggerExit"); }
		public static void Stay(GameObject a, GameObject b) { Touch(a, b, "OnTriggerStay"); }
		/// <summary>
		/// Trigger messages come only from the host's Contact and Stay calls: no physics runs,
		/// unlike Unity, so objects touch only when the host says so.
		/// </summary>
		static void Touch(GameObject a, GameObject b, string message)
		{
			Collider ca = ColliderOf(a), cb = ColliderOf(b);
			foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>()) if (mb.onEnableCalled) Call(mb, message, cb);
			foreach (MonoBehaviour mb in b.GetComponents<MonoBehaviour>()) if (mb.onEnableCalled) Call(mb, message, ca);
		}
		static Collider ColliderOf(GameObject g)
		{
			for (Transform t = g.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Collider>() != null) return t.gameObject.GetComponent<Collider>();
			return null;
		}

		// ---- lifecycle ----
		internal static void Activate(IEnumerable<MonoBehaviour> list)
		{
			MonoBehaviour[] all = list.ToArray();
			foreach (MonoBehaviour mb in all)
				if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
			foreach (MonoBehaviour mb in all)
				if (mb.awoken && !mb.onEnableCalled && !mb.destroyed && mb.enabledField && mb.gameObject.activeInHierarchy)
				{
					mb.onEnableCalled = true;
					visible.Add(mb);
					Call(mb, "OnEnable");
				}
		}

		internal static void Deactivate(MonoBehaviour[] list, bool destroying)
		{
			foreach (MonoBehaviour mb in list)
				if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
			foreach (Coroutine c in coroutines) if (list.Contains(c.owner)) c.done = true;
			if (destroying) foreach (MonoBehaviour mb in list) if (mb.awoken && !mb.destroyed) { mb.destroyed = true; Call(mb, "OnDestroy"); }
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (Loading || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabledField) Activate(new[] { mb });
			else if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (Loading || go.IsAsset) return;
			MonoBehaviour[] list = go.GetComponentsInChildren<MonoBehaviour>(true);
			if (nowActive) Activate(list); else Deactivate(list, false);
		}

		internal static void DestroyTree(GameObject go)
		{
			Deactivate(go.GetComponentsInChildren<MonoBehaviour>(true), true);
			go.transform.Detach();
			MarkDestroyed(go);
		}
		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			go.components.ForEach(c => c.destroyed = true);
			foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
		}

		// ---- coroutines and messages ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, root = routine, name = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// Calls a message by name (private and inherited ones too); exceptions are logged, as Unity does.
		internal static object Call(object target, string name, object arg = null)
		{
			Type type = target.GetType();
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!byName.TryGetValue(name, out m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				byName[name] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
		}

		internal static void LogException(Exception e) { Debug.LogError(e.ToString()); }
	}

	public static class Time
	{
		internal static bool inFixed;
		static float scaledTime, scaledDelta;
		public static float time { get { return inFixed ? fixedTime : scaledTime; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Moves only by FrameTime on each Step, not with the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledDeltaTime = frame; unscaledTime += frame;
			scaledDelta = frame * timeScale; scaledTime += scaledDelta;
		}
		internal static void Reset() { scaledTime = scaledDelta = unscaledTime = unscaledDeltaTime = fixedTime = 0; timeScale = 1; frameCount = 0; }
	}

	public enum KeyCode { None, Escape, Delete, UpArrow, DownArrow, LeftArrow, RightArrow, KeypadPlus, KeypadMinus, A, C, D, S, W }

	public static class Input
	{
		internal static bool held, wasHeld, down, up;
		internal static float pinch, pendingPinch;
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only button 0 ever reads as held, pressed or released; other buttons always give false,
		/// unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && keys.Contains(k); }
		/// <summary>
		/// A key given to PressKey counts as down during the next Step only, so GetKey and
		/// GetKeyDown give the same answer; in Unity GetKey stays true for every frame the key is
		/// held.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return GetKey(key); }
		public static bool GetKeyDown(string name) { return GetKey(name); }
		/// <summary>
		/// Gives the raw value from SetAxis with no smoothing, and 0 for an unknown axis name,
		/// where Unity throws an ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }

		internal static void BeginFrame()
		{
			down = held && !wasHeld; up = !held && wasHeld; wasHeld = held;
			keys = pending; pending = new HashSet<KeyCode>();
			pinch = pendingPinch; pendingPinch = 0;
		}
		internal static void EndFrame() { keys.Clear(); down = up = false; pinch = 0; }
		internal static void Clear() { held = wasHeld = false; axes.Clear(); pending.Clear(); EndFrame(); mousePosition = Vector3.zero; }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message); }
		/// <summary>
		/// Warnings and errors are written just as Log writes them, with no severity kept, unlike
		/// Unity's separate log types.
		/// </summary>
		public static void LogWarning(object message) { Write(message); }
		public static void LogError(object message) { Write(message); }
		static void Write(object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Console.WriteLine(s);
			Engine.Log.Add(s);
		}
	}
}
