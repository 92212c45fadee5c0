// The console host: does Unity's part for the scripts. It builds the scene (Scene.cs), runs the frames, turns
// commands into taps, drags, keys and contacts, and prints what the screen would show, as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class Host
{
	/// <summary>
	/// Both flags are read once from the arguments. Build hands them to GameManager, and Print
	/// shows the play line when either is set, even if the playing screen is hidden.
	/// </summary>
	readonly bool testMode, creatingStage;
	/// <summary>
	/// Collects printout lines until Print joins them into Output, adds them to the transcript and
	/// clears them.
	/// </summary>
	readonly List<string> lines = new List<string>();
	readonly StringBuilder transcript = new StringBuilder();
	/// <summary>
	/// Maps a screen name to whether it was open at the last Print, so only openings (+) and
	/// closings (-) are printed. Load clears it, so after a reload every open screen is reported
	/// again.
	/// </summary>
	readonly Dictionary<string, bool> screens = new Dictionary<string, bool>();
	/// <summary>
	/// Maps a widget's path under the UI root to the value printed last time, so Print writes only
	/// differences.
	/// </summary>
	readonly Dictionary<string, string> widgets = new Dictionary<string, string>();
	/// <summary>
	/// Holds the screens whose button list has been printed. It is never cleared, so each screen's
	/// buttons are listed once per Host, even across reloads.
	/// </summary>
	readonly HashSet<string> listed = new HashSet<string>();
	string play, stageObjects, clipboard;
	/// <summary>
	/// Index of the next Engine.Log entry to print.
	/// </summary>
	int logCount;
	GameController controller;
	/// <summary>
	/// The controller's current hoop as of the previous frame; Frame compares it with the new one
	/// to find a hoop that was replaced after its launch.
	/// </summary>
	Hoop lastHoop;
	GameObject thrown;

	/// <summary>The printout of the last command (or of the start).</summary>
	public string Output { get; private set; }
	/// <summary>Every printout so far.</summary>
	public string Transcript { get { return transcript.ToString(); } }
	/// <summary>True after quit or when the game asked to quit.</summary>
	public bool Done { get; private set; }

	/// <summary>Builds the scene and runs its first frames. Options: --test-mode, --creating-stage.</summary>
	public Host(params string[] args)
	{
		testMode = args.Contains("--test-mode");
		creatingStage = args.Contains("--creating-stage");
		// Engine.Reset runs first, and logCount is read after it, so only log entries written
		// while building and running this scene are printed.
		Engine.Reset();
		logCount = Engine.Log.Count;
		Load();
		// The first frames run before the first printout, so the initial state shown is the one
		// after the scripts have started.
		Frames(0.1f);
		Print();
	}

	/// <summary>
	/// Builds a fresh scene and forgets everything remembered about the old one. It is called at
	/// construction and whenever the game asks for a level load.
	/// </summary>
	void Load()
	{
		Build();
		controller = UnityEngine.Object.FindObjectOfType<GameController>();
		// With this memory cleared, the next Print reports every open screen and every visible
		// widget of the new scene as a change.
		screens.Clear(); widgets.Clear(); play = stageObjects = null; lastHoop = null; thrown = null;
	}

	/// <summary>Runs one command line: click, drag, contact, leave, key, wait or quit.</summary>
	public void Execute(string commandLine)
	{
		string line = commandLine.Trim();
		// A blank or # line prints nothing: Print is not called, so nothing reaches the transcript
		// and pending log entries wait for the next command.
		if (line.Length == 0 || line.StartsWith("#")) { Output = ""; return; }
		Line("> " + line);
		// Empty entries are dropped, and the line is known to be non-empty here, so t[0] always
		// exists.
		string[] t = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (t[0])
			{
				// Each input command is followed by 0.1 s of frames so its effects appear in this
				// command's printout.
				case "click": Click(t); Frames(0.1f); break;
				// Drag needs exactly four numbers; a wrong count or an unparsable number throws
				// FormatException, which is reported below.
				case "drag": Drag(t.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray()); Frames(0.1f); break;
				case "contact": case "leave": Contact(t, t[0] == "contact"); Frames(0.1f); break;
				// The key name is matched case-insensitively against KeyCode; an unknown name
				// throws ArgumentException.
				case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), t[1], true)); Frames(0.1f); break;
				// Wait only runs frames. Because Frames runs at least one frame, "wait 0" still
				// advances one.
				case "wait": Frames(float.Parse(t[1], CultureInfo.InvariantCulture)); break;
				case "quit": Done = true; break;
				default: Line("error: unknown command " + t[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException
			|| e is InvalidCastException)
		{
			// Only these exception types, which come from parsing the tokens or converting values,
			// become error lines. Any other exception propagates to the caller, and Print is
			// skipped.
			Line("error: malformed command (" + e.Message + ")");
		}
		// Print runs after errors too, so their lines and any new log entries still appear.
		Print();
	}

	void Frames(float seconds)
	{
		// The frame count is the time divided by Engine.FrameTime, rounded, with at least one. For
		// example, with a frame time of 0.02, 0.1 s gives 5 frames.
		int n = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
		// Stops early once a quit is seen.
		for (int i = 0; i < n && !Done; i++) Frame();
	}

	void Frame()
	{
		Engine.Step();
		// The thrown hoop: the one that was current when it was launched.
		Hoop current = controller ? controller.currentHoop : null;
		// When the controller has moved on to a new hoop and the previous one was launched, the
		// previous one is the thrown hoop. A launched current hoop then takes over on the next
		// line.
		if (lastHoop && lastHoop != current && lastHoop.launched) thrown = lastHoop.gameObject;
		if (current && current.launched) thrown = current.gameObject;
		lastHoop = current;
		// Any level-load request rebuilds the whole scene from scratch, whatever level number was
		// asked for.
		if (Engine.LevelToLoad >= 0)
		{
			Line("scene reloaded");
			Engine.Reset();
			Load();
		}
		// Ending here stops the Frames loop at this frame.
		if (Engine.QuitRequested) { Line("the game quit"); Done = true; }
	}

	// ---- commands ----

	void Click(string[] t)
	{
		// Finds the first token from index 2 shaped like Component.Method, so at least one path
		// token comes before it. For "click" alone, the start index passes the array's end and
		// FindIndex throws ArgumentOutOfRangeException, which is reported as malformed.
		int k = Array.FindIndex(t, 2, s => Regex.IsMatch(s, @"^[A-Za-z_]\w*\.[A-Za-z_]\w*$"));
		if (k < 0) { Line("error: usage: click <object path> <Component>.<Method> [value]"); return; }
		// Path tokens are rejoined with single spaces, so paths with spaces work, and everything
		// after the method token is the value. For "click UI Root/ScreenMainMenu
		// ScreenMainMenu.ButtonPlay", k is 3, the path is "UI Root/ScreenMainMenu" and the value
		// is null.
		string path = string.Join(" ", t, 1, k - 1), value = k + 1 < t.Length ? string.Join(" ", t, k + 1, t.Length - k - 1) : null;
		string[] cm = t[k].Split('.');
		GameObject go = Resolve(path);
		if (go == null) { Line("error: no object " + path); return; }
		Component comp = null;
		// The component is found by type name on the object, then on each parent in turn; the
		// nearest match wins.
		for (Transform x = go.transform; x != null && comp == null; x = x.parent) comp = x.gameObject.GetComponent(cm[0]);
		// Takes the first public instance method with that name that is not a property or event
		// accessor and has at most one parameter.
		MethodInfo m = comp == null ? null : comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(x => x.Name == cm[1] && !x.IsSpecialName && x.GetParameters().Length <= 1);
		if (m == null) { Line("error: no " + t[k] + " on " + path + " or its parents"); return; }
		// loading is null when the UI has no ScreenLoading, and then the blocking check below is
		// skipped.
		ScreenLoading loading = uiRoot.GetComponentInChildren<ScreenLoading>();
		if (!go.activeInHierarchy) { Line("error: " + path + " is not shown"); return; }
		// An enabled loading-screen collider blocks every tap except taps on objects inside the
		// loading screen itself.
		if (loading && loading.col.enabled && !Under(go.transform, loading.transform)) { Line("error: the loading screen blocks taps"); return; }
		Collider col = go.GetComponent<Collider>();
		// A UIButton is added if the object lacks one, so it can be checked for isEnabled and set
		// as UIButton.current during the call. The added component stays on the object.
		UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		if ((col != null && !col.enabled) || !button.isEnabled) { Line("error: " + path + " is disabled"); return; }
		UIButton.current = button;
		// A parameter of a scene type is an object given by its path, as an EventDelegate's parameter set in the scene.
		Type pt = m.GetParameters().Select(x => x.ParameterType).FirstOrDefault();
		// When the parameter is an interface or a Component type, the value is read as an object
		// path instead of being converted from text.
		bool sceneArg = pt != null && (pt.IsInterface || typeof(Component).IsAssignableFrom(pt));
		if (value != null && !sceneArg)
		{
			// A text value is also written into the object's popup list, input or toggle, which
			// becomes .current for the handler. A toggle value must parse as a bool; otherwise
			// FormatException leaves Click and is reported as malformed.
			if (go.GetComponent<UIPopupList>()) (UIPopupList.current = go.GetComponent<UIPopupList>()).value = value;
			else if (go.GetComponent<UIInput>()) (UIInput.current = go.GetComponent<UIInput>()).value = value;
			else (UIToggle.current = go.GetComponent<UIToggle>() ?? go.AddComponent<UIToggle>()).value = bool.Parse(value);
		}
		try
		{
			ParameterInfo[] p = m.GetParameters();
			// An object argument is the named object's component of the parameter type, falling
			// back to the clicked object when the path resolves to nothing. A text argument is
			// converted; a missing value for a value-type parameter throws InvalidCastException,
			// reported as malformed.
			m.Invoke(comp, p.Length == 0 ? null : new[] { sceneArg ? (Resolve(value) ?? go).GetComponent(pt)
				: Convert.ChangeType(value, p[0].ParameterType, CultureInfo.InvariantCulture) });
		}
		catch (TargetInvocationException e) { Line("exception: " + Short(e.InnerException.ToString())); }
		finally { UIButton.current = null; UIToggle.current = null; UIPopupList.current = null; UIInput.current = null; }
	}

	// Touch down at the start, move over ten frames, release at the end (screen pixels).
	void Drag(float[] v)
	{
		// Any count other than four is reported through Execute's handler.
		if (v.Length != 4) throw new FormatException("drag needs x1 y1 x2 y2");
		// Eleven pressed positions, one frame each, from start to end inclusive. For "drag 0 0 100
		// 50", step 5 presses at (50, 25); the release follows at the end point.
		for (int i = 0; i <= 10; i++)
		{
			Engine.SetMouse(new Vector3(v[0] + (v[2] - v[0]) * i / 10, v[1] + (v[3] - v[1]) * i / 10, 0), true);
			Frame();
		}
		Engine.SetMouse(new Vector3(v[2], v[3], 0), false);
		Frame();
	}

	void Contact(string[] t, bool begin)
	{
		// Starts at 2 so the first path has at least one token.
		for (int s = 2; s < t.Length; s++)
		{
			GameObject a = Resolve(string.Join(" ", t, 1, s - 1)), b = Resolve(string.Join(" ", t, s, t.Length - s));
			if (a != null && b != null) { Engine.Contact(a, b, begin); return; }
		}
		Line("error: usage: " + t[0] + " <object path> <object path> (both must exist)");
	}

	// A path from the scene roots ("UI Root/ScreenMainMenu"); "name#2" is the third sibling of that name; @hoop is the
	// waiting donut, @thrown the last thrown one. A path that does not start at a root may be the end of one.
	GameObject Resolve(string path)
	{
		string[] parts = path.Split('/');
		// The first segment is @hoop, @thrown or the name of a root object; the remaining segments
		// walk down through children.
		GameObject go = parts[0] == "@hoop" ? (controller && controller.currentHoop ? controller.currentHoop.gameObject : null)
			: parts[0] == "@thrown" ? thrown
			: Child(Engine.SceneObjects.Where(g => g.transform.parent == null).Select(g => g.transform), parts[0]);
		for (int i = 1; go != null && i < parts.Length; i++) go = Child(go.transform.Cast<Transform>(), parts[i]);
		// Fallback for paths without @: the first object whose full path ends with "/" plus the
		// given path. Active objects are tried first, because false sorts before true.
		if (go == null && !path.StartsWith("@"))
			go = Engine.SceneObjects.OrderBy(g => !g.activeInHierarchy).FirstOrDefault(g => PathOf(g.transform).EndsWith("/" + path));
		return go;
	}

	/// <summary>
	/// Counts t itself as under top.
	/// </summary>
	static bool Under(Transform t, Transform top)
	{
		for (; t != null; t = t.parent) if (t == top) return true;
		return false;
	}

	static GameObject Child(IEnumerable<Transform> level, string name)
	{
		// A "#k" suffix picks the k-th (zero-based) sibling with that name. "Label#2" skips two
		// "Label" siblings. A leading # or a non-numeric suffix leaves the name as it is.
		int k = 0, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
		Transform t = level.Where(x => x.name == name).Skip(k).FirstOrDefault();
		return t == null ? null : t.gameObject;
	}

	static string NameOf(Transform t)
	{
		// The inverse of Child: counts earlier siblings that share the name, so the first of them
		// carries no suffix.
		int k = t.parent == null ? 0 : t.parent.Cast<Transform>().TakeWhile(x => x != t).Count(x => x.name == t.name);
		return k == 0 ? t.name : t.name + "#" + k;
	}

	static string PathOf(Transform t, Transform top = null)
	{
		// Names from t upward, stopping before top; with top null, the path starts at a scene
		// root.
		string p = NameOf(t);
		for (t = t.parent; t != null && t != top; t = t.parent) p = NameOf(t) + "/" + p;
		return p;
	}

	// ---- the printout ----

	void Line(string s) { lines.Add(s); }

	/// <summary>
	/// Shrinks a multi-line text, such as an exception with its stack, to its first line plus the
	/// first line containing ".cs:". When no such line exists, that part is null and only the first
	/// line and a space remain.
	/// </summary>
	static string Short(string s)
	{
		string[] l = s.Split('\n');
		return l.Length == 1 ? s : l[0].TrimEnd() + " " + l.Skip(1).Select(x => x.Trim()).FirstOrDefault(x => x.Contains(".cs:")) ;
	}

	/// <summary>
	/// A popup screen counts as open only while its inner popup is active, and the loading screen
	/// only while its collider is enabled.
	/// </summary>
	static bool IsOpen(GameObject screen)
	{
		ScreenPopup popup = screen.GetComponent<ScreenPopup>();
		ScreenLoading loading = screen.GetComponent<ScreenLoading>();
		return screen.activeInHierarchy && (popup == null || popup.popup.activeSelf) && (loading == null || loading.col.enabled);
	}

	void Print()
	{
		// The log shrinking means the engine was reset by a reload, so reading starts again from
		// the top.
		if (Engine.Log.Count < logCount) logCount = 0;
		for (; logCount < Engine.Log.Count; logCount++) Line("  | " + Short(Engine.Log[logCount]));

		var changed = new List<string>();
		var open = new List<Transform>();
		foreach (Transform s in uiRoot.transform)
		{
			// Only children carrying a screen script are screens, which is the same rule Build
			// uses to create them.
			if (!s.GetComponents<MonoBehaviour>().Any(m => m is IScreen || m.GetType().Name.StartsWith("Screen"))) continue;
			bool isOpen = IsOpen(s.gameObject), was;
			// An unseen screen reads as closed, so its first opening is reported as "+".
			screens.TryGetValue(s.name, out was);
			if (isOpen != was) changed.Add((isOpen ? "+" : "-") + s.name);
			screens[s.name] = isOpen;
			if (isOpen) open.Add(s);
		}
		if (changed.Count > 0) Line("screens: " + string.Join(" ", changed));
		// listed.Add is true only the first time, so each screen's button list is printed once.
		foreach (Transform s in open.Where(s => listed.Add(s.name)))
		{
			// Public no-argument methods whose names start with Button are listed as targets for
			// click.
			var buttons = s.GetComponents<MonoBehaviour>().SelectMany(m => m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public
				| BindingFlags.DeclaredOnly)).Where(m => m.Name.StartsWith("Button") && m.GetParameters().Length == 0).Select(m => m.Name);
			if (buttons.Any()) Line("  " + s.name + " buttons: " + string.Join(" ", buttons.Distinct()));
		}

		// Labels (text) and sprites (sprite name) shown on the open screens and the HUD; only the changes.
		var now = new Dictionary<string, string>();
		// GetComponentsInChildren skips inactive objects, so only widgets under active objects are
		// read.
		foreach (UIWidget w in uiRoot.GetComponentsInChildren<UIWidget>())
		{
			Transform screen = w.transform;
			while (screen.parent != uiRoot.transform && screen != uiRoot.transform) screen = screen.parent;
			// Disabled, near-transparent, zero-width or closed-screen widgets count as not shown.
			if (!w.enabled || w.alpha <= 0.01f || w.transform.lossyScale.x == 0 || (screens.ContainsKey(screen.name) && !screens[screen.name])) continue;
			// Labels are shown as quoted text and sprites by sprite name; other widgets and empty
			// text are skipped.
			string value = w is UILabel ? "\"" + ((UILabel)w).text + "\"" : w is UISprite ? ((UISprite)w).spriteName : null;
			if (!string.IsNullOrEmpty(value) && value != "\"\"") now[PathOf(w.transform, uiRoot.transform)] = value.Replace("\n", "\\n");
		}
		// Disabled buttons are listed even when they have no visible widget of their own.
		foreach (UIButton b in uiRoot.GetComponentsInChildren<UIButton>().Where(b => !b.isEnabled))
		{
			string k = PathOf(b.transform, uiRoot.transform);
			now[k] = now.ContainsKey(k) ? now[k] + " (disabled)" : "(disabled)";
		}
		// New or changed values, then vanished ones as "-". A vanished entry is left out when its
		// screen is now closed, because the screens line already reports the closing.
		var changes = now.Where(p => !widgets.ContainsKey(p.Key) || widgets[p.Key] != p.Value).ToList();
		changes.AddRange(widgets.Where(p => !now.ContainsKey(p.Key) && (!screens.ContainsKey(p.Key.Split('/')[0]) || screens[p.Key.Split('/')[0]]))
			.Select(p => new KeyValuePair<string, string>(p.Key, "-")));
		// Entries under closed screens drop out here, so reopening a screen prints its widgets
		// again.
		widgets.Clear();
		foreach (var p in now) widgets[p.Key] = p.Value;
		// One line per screen (HUD: the rest of the UI root); siblings with the same value are written parent/{a,b}=value.
		foreach (var g in changes.GroupBy(p => screens.ContainsKey(p.Key.Split('/')[0]) ? p.Key.Split('/')[0] : "HUD"))
		{
			// The group key is the screen name, or HUD for widgets that sit outside a tracked
			// screen.
			var sb = new StringBuilder("  " + g.Key + ":");
			// Siblings with equal values merge. "ScreenX/Stars/a=star" and "ScreenX/Stars/b=star"
			// print as "Stars/{a,b}=star".
			foreach (var e in g.GroupBy(p => Parent(p.Key, g.Key) + "\n" + p.Value).Select(x => x.Count() == 1 ? Tail(x.First().Key, g.Key) + "=" + x.First().Value
				: Parent(x.First().Key, g.Key) + "{" + string.Join(",", x.Select(y => y.Key.Substring(y.Key.LastIndexOf('/') + 1))) + "}=" + x.First().Value))
			{
				// Wraps once a line passes 120 characters and indents the continuation.
				if (sb.Length > 120) { Line(sb.ToString()); sb = new StringBuilder("     "); }
				sb.Append(" " + e);
			}
			Line(sb.ToString());
		}

		// Play: score, launches and targets; the stage's objects (contact paths) and where the donut is on screen.
		GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager>();
		StageManager sm = UnityEngine.Object.FindObjectOfType<StageManager>();
		string p2 = null, objects = null;
		if (gm && sm && sm.currentStage != null && controller && controller.currentHoop && (testMode || creatingStage
			|| ScreenManager.Instance.screenPlaying.gameObject.activeInHierarchy))
		{
			p2 = string.Format("play: stage {0}  score {1}  launches {2}  targets {3}/{4}", sm.currentStage.number, gm.Score, gm.Launches,
				gm.targetsReached, sm.currentStage.qtyTargets) + (Time.timeScale == 0 ? "  (paused)" : "");
			// Paths of the active stage objects, ready for use in contact commands.
			objects = string.Join("  ", sm.stageObjectsParent.Cast<Transform>().Where(x => x.gameObject.activeSelf).Select(x => PathOf(x)));
		}
		// The play line is printed only when its text changes.
		if (p2 != null && p2 != play) Line(p2);
		if (objects != null && objects != stageObjects)
		{
			Camera cam = Camera.main;
			// Converts the launch point to pixels for an orthographic camera, using only the x and
			// y of the offset. The offset is divided by the half-width (size times aspect) or the
			// half-height (size), then mapped from -1..1 to 0..1 and scaled. An offset x of 0
			// gives Screen.width / 2.
			Vector3 d = controller.launchPosition.position - cam.transform.position;
			Line(string.Format(CultureInfo.InvariantCulture, "  donut at screen {0:0} {1:0}; stage objects: {2}",
				(d.x / (cam.orthographicSize * cam.aspect) + 1) / 2 * Screen.width, (d.y / cam.orthographicSize + 1) / 2 * Screen.height, objects));
		}
		play = p2;
		stageObjects = objects;

		// The assignment inside the line remembers the new clipboard, so each change is printed
		// once.
		if (Engine.Clipboard != clipboard) Line("clipboard: " + (clipboard = Engine.Clipboard));
		// Output ends with a newline only when it has lines.
		Output = string.Join("\n", lines) + (lines.Count > 0 ? "\n" : "");
		transcript.Append(Output);
		lines.Clear();
	}

	/// <summary>
	/// Screen groups drop the screen-name prefix; HUD keys stay whole.
	/// </summary>
	static string Tail(string key, string group) { return group == "HUD" ? key : key.Substring(key.IndexOf('/') + 1); }
	/// <summary>
	/// The tail up to and including its last '/', or empty when it has none.
	/// </summary>
	static string Parent(string key, string group) { string t = Tail(key, group); return t.Substring(0, t.LastIndexOf('/') + 1); }
}
