// The scene that Unity would load, built as code: managers, the UI root with every screen, the prefabs,
// and a generic filler for the scripts' serialized fields ("missing art": blank placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public partial class Host
{
	/// <summary>
	/// Each name that resolves to a MonoBehaviour type becomes a root object of that name carrying
	/// the script; names with no such type are skipped.
	/// </summary>
	static readonly string[] Managers = { "GameManager", "GameController", "CameraController", "StageManager", "SaveManager",
		"ServerManager", "StoreManager", "NotificationManager", "InternetChecker", "FacebookManager", "DailySpinManager",
		"ParticleManager", "MusicFiles", "SoundManager", "CrossAdsManager", "AdsManager", "GeneralSharing", "GoogleAnalyticsV4",
		"ShaderTest", "PushNotificationTest", "StageCreator" };
	/// <summary>
	/// Each id names a script type that goes on its own prefab, in this order.
	/// </summary>
	static readonly string[] TargetIds = { "TargetNormal", "TargetRotate", "TargetJump", "TargetJumpSide", "TargetTarget", "TargetAlien" };
	static readonly string[] ObstacleIds = { "ObstacleBomb", "ObstacleFire", "ObstacleFly", "ObstacleFlyHorizontal",
		"ObstacleFlyVertical", "ObstacleJump", "ObstacleWindDown", "ObstacleWindUp" };

	// Array and list lengths the scripts index (Type.field); other arrays keep Unity's default (empty).
	static readonly Dictionary<string, int> Lengths = new Dictionary<string, int> {
		{ "ScreenPlaying.labelQtyPowerups", 4 }, { "ScreenPlaying.qtysPowerups", 4 }, { "ScreenPlaying.addPowerups", 4 },
		{ "ScreenPlaying.spritesProgress", 3 }, { "ScreenPlaying.tutorialHandsPowerup", 4 }, { "ScreenPlaying.powerupsButtons", 4 },
		{ "ScreenPlaying.powerupsQtyAndAdd", 4 }, { "ScreenPlaying.optionsButtons", 5 }, { "ScreenPlaying.scoreStarsTransform", 3 },
		{ "ScreenPlaying.scoreStarsSprites", 3 }, { "ScreenMainMenu.optionsButtons", 5 },
		{ "ScreenStageSelect.gates", 2 }, { "ButtonSelectStage.stars", 3 },
		{ "ScreenLevelCompleted.stars", 3 }, { "ScreenLevelCompleted.particlesStars", 3 }, { "ScreenStageInfo.stars", 3 },
		{ "ScreenTutorial.texturesTutorial", 7 }, { "ScreenHelp.texturesTutorial", 7 }, { "ScreenBuyPowerup.parentPowerups", 4 },
		{ "ScreenBuyPowerup.labelsPrice", 3 }, { "ScreenBuyGoldBar.labelsPrices", 4 }, { "ScreenOffers.offers", 9 },
		{ "ScreenOffers.labelsPowerupsInfo", 4 }, { "ScreenOffers.powerupsInfo", 4 }, { "ScreenRoullete.spritesLightOn", 28 },
		{ "StageManager.floorPresets", 9 },
		{ "StoreManager.idsPowerupsOffer", 2 }, { "StoreManager.qtyPowerupsOffer", 2 }, { "StoreManager.pricesPowerupsWithDiscount", 2 },
		{ "ScreenManager.poolLabels", 8 } };
	// Components a placeholder needs besides the field's own type.
	static readonly Dictionary<string, Type[]> Extras = new Dictionary<string, Type[]> {
		{ "ScreenPlaying.spriteDonut", new[] { typeof(UILabel) } }, { "ScreenPlaying.tutorialHandsPowerup", new[] { typeof(Disable) } },
		{ "ScreenStageSelect.gates", new[] { typeof(BoxCollider) } }, { "StageManager.colliderDrag", new[] { typeof(BoxCollider) } },
		{ "ScreenManager.poolLabels", new[] { typeof(UILabel) } }, { "ScreenLevelCompleted.stars", new[] { typeof(UISprite) } },
		{ "ButtonSelectStage.stars", new[] { typeof(UISprite) } } };
	// Sprites the printout should name (the rest of the art stays blank).
	static readonly Dictionary<string, string> Art = new Dictionary<string, string> { { "ScreenLevelCompleted.stars", "star" },
		{ "ButtonSelectStage.stars", "star" }, { "ScreenStageInfo.stars", "star" }, { "ScreenPlaying.scoreStarsSprites", "star" },
		{ "ScreenMainMenu.spriteSoundOff", "sound-off" }, { "ScreenMainMenu.spriteMusicOff", "music-off" },
		{ "ScreenPlaying.spriteSoundOff", "sound-off" }, { "ScreenPlaying.spriteMusicOff", "music-off" } };
	// Placeholders that start inactive, as the scene has them.
	static readonly string[] Inactive = { "ScreenPopup.popup", "ScreenRoullete.prize", "ScreenManager.shareScoreInterface",
		"ScreenManager.notificationOffer", "ScreenStageSelect.notificationOffer", "ScreenStageSelect.notificationRoullete",
		"StageManager.colliderDrag", "StageManager.floorPresets", "StageManager.stageObjectsParentShareScene", "ScreenManager.poolLabels",
		"ScreenMainMenu.popupCrossAd", "ScreenPlaying.buttonUnpause", "ScreenPlaying.textVictory", "ScreenPlaying.buttonSkipAnimationDonuts",
		"GameManager.particleFireworks", "GameController.powerbarGameObject", "ScreenMainMenu.optionsButtons", "ScreenPlaying.optionsButtons",
		"ScreenPlaying.labelScoreDonuts", "ScreenPlaying.spriteDonut", "ScreenStageSelect.buttonOffers" };
	// Set at run time by the scripts, so left empty in the scene.
	static readonly string[] Runtime = { "GameController.currentHoop", "StageCreator.currentObject", "CameraController.target",
		"ScreenRoullete.currentPrize", "Hoop.cachedTransform" };

	/// <summary>
	/// The scripts' assembly. Screens are taken from it, and Fill only fills scripts from it.
	/// </summary>
	static readonly Assembly Game = typeof(GameManager).Assembly;
	/// <summary>
	/// Values keyed "Type.field" that Fill assigns ahead of its own choice, even over non-null
	/// values. Build clears it each time.
	/// </summary>
	readonly Dictionary<string, object> fixedValues = new Dictionary<string, object>();
	GameObject uiRoot;

	/// <summary>
	/// Returns the first type with that full name in any loaded assembly, or null.
	/// </summary>
	static Type FindType(string name)
	{
		return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
	}

	/// <summary>
	/// SetParent with false keeps the new object's local transform values.
	/// </summary>
	static GameObject New(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// The named object must exist, or GetComponent is called on null.
	/// </summary>
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	void Build()
	{
		Engine.Loading = true;
		fixedValues.Clear();
		var roots = new List<GameObject>();
		foreach (string n in Managers)
		{
			Type t = FindType(n);
			if (t == null || !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
			GameObject go = New(n, null, t);
			roots.Add(go);
			// StageCreator exists in every build but is active only when creating a stage.
			if (n == "StageCreator") go.SetActive(creatingStage);
		}
		// Camera: orthographic, looking along +z at the stage plane z = 0.
		GameObject camera = GameObject.Find("CameraController");
		// The camera sits on the CameraController object, tagged so Camera.main finds it. Print's
		// donut position reads its orthographicSize, and the same 12.96 is given as the start
		// sizes below.
		camera.tag = "MainCamera";
		Camera cam = camera.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 12.96f;
		GameObject.Find("ShaderTest").AddComponent<Renderer>();

		uiRoot = New("UI Root", null, typeof(ScreenManager));
		roots.Add(uiRoot);
		// Every screen script type except ScreenManager gets its own child of the UI root, named
		// after the type and ordered by name. Only the loading, main-menu and popup screens start
		// active, plus the stage creator when creating a stage.
		foreach (Type t in Game.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && t != typeof(ScreenManager)
			&& (typeof(IScreen).IsAssignableFrom(t) || t.Name.StartsWith("Screen"))).OrderBy(t => t.Name))
			New(t.Name, uiRoot, t).SetActive(t == typeof(ScreenLoading) || t == typeof(ScreenMainMenu) || t == typeof(ScreenPopup)
				|| (t == typeof(ScreenStageCreator) && creatingStage));

		GameObject stageTest = New("Stage Test", null, typeof(Prototype));
		New("Objects", stageTest).SetActive(false);
		roots.Add(stageTest);

		// Stage pins 1..59 on the map (their names are the stage numbers).
		ScreenStageSelect select = uiRoot.GetComponentInChildren<ScreenStageSelect>(true);
		// Pins are named by stage number and alternate sides, 250 apart. Pin 3 sits at (-150,
		// 750).
		select.selectStageButtons = New("selectStageButtons", select.gameObject).transform;
		for (int i = 1; i <= 59; i++)
			New(i.ToString(), select.selectStageButtons.gameObject, typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(ButtonSelectStage))
				.transform.localPosition = new Vector3(i % 2 == 0 ? 150 : -150, i * 250, 0);

		// Prefabs: the hoop, one per target and obstacle id, the friend and ranking rows.
		var prefabs = new List<GameObject>();
		// The hoop prefab has the Donut/Colliders/Ring trigger and a ChangeDonutCollider trigger;
		// the fixed values below point the Hoop and GameController fields at these parts.
		GameObject hoop = Engine.CreatePrefab("Hoop");
		hoop.AddComponent<Hoop>(); hoop.AddComponent<Rigidbody>();
		GameObject donut = New("Donut", hoop, typeof(Renderer));
		GameObject colliders = New("Colliders", donut);
		New("Ring", colliders, typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
		GameObject change = New("ChangeDonutCollider", hoop, typeof(ChangeDonutCollider), typeof(BoxCollider));
		change.GetComponent<BoxCollider>().isTrigger = true;
		fixedValues["Hoop.colliders"] = colliders;
		fixedValues["Hoop.changeDonutCollider"] = change;
		fixedValues["GameController.hoopPrefab"] = hoop;
		prefabs.Add(hoop);
		// Prefab arrays follow the order of TargetIds and ObstacleIds.
		fixedValues["StageManager.targetsPrefabs"] = TargetIds.Select(n => StageObjectPrefab(n, true, prefabs)).ToArray();
		fixedValues["StageManager.obstaclesPrefabs"] = ObstacleIds.Select(n => StageObjectPrefab(n, false, prefabs)).ToArray();
		GameObject friendRow = Prefab("FriendRow", prefabs, typeof(FriendCheckboxPrefab), typeof(UIToggle), typeof(BoxCollider));
		// The three friend-list screens share one row prefab.
		foreach (string s in new[] { "ScreenAskForKeys", "ScreenAskForLives", "ScreenSendLives" }) fixedValues[s + ".friendPrefab"] = friendRow.transform;
		fixedValues["ScreenStageSelect.friendPrefab"] = Prefab("FriendMap", prefabs, typeof(FriendMap), typeof(UITexture));
		fixedValues["Ranking.playerRankingPrefab"] = Prefab("RankingRow", prefabs, typeof(PlayerRanking), typeof(BoxCollider));

		// The stage XML files are read from Resources next to the executable; a missing file
		// throws here.
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
		fixedValues["StageManager.xmlStages"] = new TextAsset(File.ReadAllText(Path.Combine(dir, "Stages.xml"))) { name = "Stages" };
		fixedValues["StageManager.xmlStagesPrototype"] = new TextAsset(File.ReadAllText(Path.Combine(dir, "StagesPrototype.xml"))) { name = "StagesPrototype" };

		// Scene roots are filled together with one shared index. Each prefab is filled on its own,
		// so a prefab's fields never pick scene objects.
		Fill(roots);
		foreach (GameObject p in prefabs) Fill(new List<GameObject> { p });

		// Objects the scripts look up by name, index or position.
		GameController gc = Get<GameController>("GameController");
		Vector3 launch = new Vector3(0, 2, 0), camPos = new Vector3(8, 11, -10);
		// launchPosition was created by Fill; Print's donut position is computed from it.
		gc.launchPosition.position = launch;
		gc.powerMultiplier = 4;
		// A 14 by 14 box on layer 9, centered on the launch point.
		GameObject touch = New("HoopTouchArea", gc.gameObject, typeof(BoxCollider));
		touch.layer = 9;
		touch.transform.position = launch;
		touch.GetComponent<BoxCollider>().size = new Vector3(14, 14, 1);
		StageManager sm = Get<StageManager>("StageManager");
		sm.colliderDrag.layer = 21;
		sm.colliderDrag.GetComponent<BoxCollider>().size = new Vector3(400, 200, 1);
		sm.sunAndMoon.SetLocalPositionX(-80);
		if (creatingStage)
		{
			// An edit plane like the drag collider, on layer 9 at z = 1, exists only when creating
			// a stage.
			GameObject plane = New("EditPlane", GameObject.Find("StageCreator"), typeof(BoxCollider));
			plane.layer = 9;
			plane.transform.position = new Vector3(0, 0, 1);
			plane.GetComponent<BoxCollider>().size = new Vector3(400, 200, 1);
		}
		CameraController cc = camera.GetComponent<CameraController>();
		// The camera starts where CameraController's start position says, and all three start
		// positions are that same point.
		camera.transform.position = cc.startPosition = camPos;
		cc.startPositions = new[] { camPos, camPos, camPos };
		cc.startCameraSizes = new[] { 12.96f, 12.96f, 12.96f };
		cc.minCameraSize = 8; cc.maxCameraSize = 16; cc.minDistanceX = -10; cc.maxDistanceX = 60;
		cc.enabled = false;
		Get<SaveManager>("SaveManager").googlePlayURL = "https://play.google.com/store/apps/details?id=com.fennotix.donuts";

		// Gold bars: four boxes, each with quantity and bonus labels, and four buy buttons, each
		// holding the matching price label. Lengths gives labelsPrices four entries, so the index
		// is in range.
		ScreenBuyGoldBar gold = uiRoot.GetComponentInChildren<ScreenBuyGoldBar>(true);
		GameObject info = New("Info", gold.content.gameObject);
		for (int i = 0; i < 4; i++)
		{
			GameObject box = New("Sprite Box " + i, info);
			New("Label Quantity", box, typeof(UILabel)); New("Label Bonus", box, typeof(UILabel));
			ButtonWithLabel(gold.gameObject, "Button Buy " + i, gold.labelsPrices[i]);
		}
		ScreenBuyPowerup buyPowerup = uiRoot.GetComponentInChildren<ScreenBuyPowerup>(true);
		for (int i = 0; i < 3; i++)
		{
			// Three labels under each powerup parent, and three buy buttons holding labelsPrice,
			// which has three entries.
			foreach (GameObject p in buyPowerup.parentPowerups) New("Label Powerup " + i, p, typeof(UILabel));
			ButtonWithLabel(buyPowerup.gameObject, "Button Buy " + i, buyPowerup.labelsPrice[i]);
		}
		ScreenRoullete roulette = uiRoot.GetComponentInChildren<ScreenRoullete>(true);
		// Eight hidden prize sprites under the prize object.
		for (int i = 0; i < 8; i++) New("Prize" + i, roulette.prize.gameObject, typeof(UISprite)).SetActive(false);
		// A linear curve from 0 at 0 to 1 at 1.
		roulette.curveRoullete = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		// Each pin's stars move under its stars parent.
		foreach (ButtonSelectStage pin in select.GetComponentsInChildren<ButtonSelectStage>(true))
			foreach (GameObject star in pin.stars) star.transform.SetParent(pin.starsParent.transform, false);
		foreach (Ranking r in uiRoot.GetComponentsInChildren<Ranking>(true)) r.firstPositionGameObject = r.firstPosition.gameObject;
		ScreenPopup popup = uiRoot.GetComponentInChildren<ScreenPopup>(true);
		// The popup's title, message, buttons and spinner move under popup.popup, which starts
		// inactive, so they are hidden and shown with it.
		foreach (Component c in new Component[] { popup.labelTitle, popup.labelMessage, popup.buttonOk.transform, popup.buttonYes.transform,
			popup.buttonNo.transform, popup.spriteLoading.transform })
			c.transform.SetParent(popup.popup.transform, false);
		ScreenGraphicsQuality quality = uiRoot.GetComponentInChildren<ScreenGraphicsQuality>(true);
		quality.popupListQuality.items = new List<string> { "VeryLow", "Low", "Medium", "High", "VeryHigh" };
		quality.popupListQuality.textLabel = quality.labelPopupQuality;
		ScreenStageCreator creator = uiRoot.GetComponentInChildren<ScreenStageCreator>(true);
		creator.popupListStageType.items = new List<string> { "0-Donut", "1-Target", "2-Purppy" };
		creator.popupListStageType.value = "0-Donut";
		// Uses the first floor preset, one of the nine that Lengths gives.
		creator.popupListFloor.value = "0-" + sm.floorPresets[0].name;
		creator.popupListAnimationDirection.items = new List<string> { ">", "<" };
		creator.inputAvailableLaunches.value = "5";

		GameManager gm = Get<GameManager>("GameManager");
		gm.testMode = testMode;
		gm.creatingStage = creatingStage;
		// The flags are set before Engine.LoadScene ends the build.
		Engine.LoadScene();
	}

	/// <summary>
	/// Creates a clickable button under the screen, moves the given price label into it and adds a
	/// loading sprite.
	/// </summary>
	static void ButtonWithLabel(GameObject screen, string name, UILabel label)
	{
		GameObject button = New(name, screen, typeof(UIButton), typeof(BoxCollider));
		label.transform.SetParent(button.transform, false);
		New("Sprite Loading", button, typeof(UISprite));
	}

	/// <summary>
	/// Every prefab is recorded in prefabs so that Build fills it separately.
	/// </summary>
	static GameObject Prefab(string name, List<GameObject> prefabs, params Type[] components)
	{
		GameObject p = Engine.CreatePrefab(name);
		foreach (Type t in components) p.AddComponent(t);
		prefabs.Add(p);
		return p;
	}

	// A target or obstacle: the script, a kinematic body and a trigger on the root; targets have the "Target" child
	// (StageObject reads its scale), solid obstacles a part that passes the hoop's contact on (ObstacleSolidCollider).
	GameObject StageObjectPrefab(string name, bool target, List<GameObject> prefabs)
	{
		// The script type is found by the prefab's name; the root gets a kinematic body and a
		// trigger box.
		GameObject p = Prefab(name, prefabs, FindType(name), typeof(Rigidbody), typeof(BoxCollider));
		p.GetComponent<Rigidbody>().isKinematic = true;
		p.GetComponent<BoxCollider>().isTrigger = true;
		if (target)
		{
			GameObject child = New("Target", p);
			// A public field named target, when present, gets the child's transform; being
			// non-null, Fill leaves it.
			FieldInfo f = FindType(name).GetField("target");
			if (f != null) f.SetValue(p.GetComponent(FindType(name)), child.transform);
			if (name == "TargetAlien") New("Mouth", p, typeof(AlienOpenMouth), typeof(BoxCollider));
		}
		else if (name != "ObstacleBomb")
			New("Solid", p, typeof(ObstacleSolidCollider), typeof(BoxCollider)).GetComponent<ObstacleSolidCollider>().gameObjectWithScript = p;
		return p;
	}

	// The generic filler: each null serialized field of a Unity object type gets the object's own component of that type,
	// else the hierarchy's single object of that type, else a new blank placeholder child named after the field.
	void Fill(List<GameObject> roots)
	{
		// Every component under the roots, inactive ones included. It is built once, so
		// placeholders made during the fill never count in Pick's single-instance lookup.
		List<Component> index = roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).ToList();
		// Scripts on new placeholders are queued as well, so their fields are filled in turn.
		var queue = new Queue<MonoBehaviour>(index.OfType<MonoBehaviour>());
		while (queue.Count > 0)
		{
			MonoBehaviour mb = queue.Dequeue();
			// Scripts from other assemblies (engine and UI library components) are left as they
			// are.
			if (mb.GetType().Assembly != Game) continue;
			foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				string key = mb.GetType().Name + "." + f.Name;
				Type ft = f.FieldType;
				object v = f.GetValue(mb), fixedValue;
				// Read-only, hidden and run-time fields are never touched.
				if (f.IsInitOnly || f.IsDefined(typeof(HideInInspector), false) || Runtime.Contains(key)) continue;
				if (fixedValues.TryGetValue(key, out fixedValue)) f.SetValue(mb, fixedValue);
				else if (IsUnity(ft)) { if (IsNull(v)) f.SetValue(mb, Pick(mb, f.Name, ft, key, index, queue)); }
				else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
				{
					Type e = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					IList list = (IList)v;
					int n;
					// The length comes from Lengths, else the current count, or 0 for null.
					if (!Lengths.TryGetValue(key, out n)) n = list == null ? 0 : list.Count;
					// A short array is replaced by a longer copy; arrays never shrink. With 2
					// existing elements and a length of 4, the first two are kept and two new
					// slots follow.
					if (ft.IsArray && (list == null || list.Count < n))
					{
						Array a = Array.CreateInstance(e, n);
						if (list != null) ((Array)list).CopyTo(a, 0);
						list = a;
					}
					// Only a null List reaches this point, since null arrays were created above;
					// it grows by one null per missing index below.
					if (list == null) list = (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < n; i++)
					{
						if (i == list.Count) list.Add(null);
						// Plain class elements that have a parameterless constructor get new
						// instances.
						if (!IsUnity(e) && list[i] == null && e.IsClass && e.GetConstructor(Type.EmptyTypes) != null) list[i] = Activator.CreateInstance(e);
						// Unity-object elements get placeholders named after the field and index,
						// such as "spritesProgress 0"; powerupsButtons elements are named
						// "Powerup0" to "Powerup3" instead.
						if (IsUnity(e) && IsNull(list[i]))
							list[i] = Placeholder(mb, key == "ScreenPlaying.powerupsButtons" ? "Powerup" + i : f.Name + " " + i, e, key, queue);
					}
					// Written back so that a new array or list takes effect.
					f.SetValue(mb, list);
				}
				else if (v == null && ft == typeof(string)) f.SetValue(mb, "");
				else if (v == null && ft.IsClass && (ft.IsDefined(typeof(SerializableAttribute), false) || ft.Namespace == "UnityEngine") && ft.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(mb, Activator.CreateInstance(ft));
				else if (v == null && ft == typeof(AnimationCurve)) f.SetValue(mb, new AnimationCurve());
			}
		}
	}

	static bool IsUnity(Type t) { return typeof(UnityEngine.Object).IsAssignableFrom(t); }
	/// <summary>
	/// Also treats a destroyed Unity object as null, through its overloaded bool conversion.
	/// </summary>
	static bool IsNull(object v) { return v == null || (v is UnityEngine.Object && !(UnityEngine.Object)v); }

	/// <summary>
	/// For Behaviour types: the single other component of that type on the same object, else the
	/// single one in the index, else a placeholder. Collider, Renderer, Transform and GameObject
	/// fields always get placeholders.
	/// </summary>
	static object Pick(MonoBehaviour mb, string name, Type type, string key, List<Component> index, Queue<MonoBehaviour> queue)
	{
		if (typeof(Behaviour).IsAssignableFrom(type))
		{
			// The script itself is excluded, so a field of its own type never points back at it.
			Component[] own = mb.GetComponents<Component>().Where(c => c != mb && type.IsInstanceOfType(c)).ToArray();
			if (own.Length == 1) return own[0];
			Component[] all = index.Where(c => type.IsInstanceOfType(c)).ToArray();
			if (all.Length == 1) return all[0];
		}
		return Placeholder(mb, name, type, key, queue);
	}

	static object Placeholder(MonoBehaviour mb, string name, Type type, string key, Queue<MonoBehaviour> queue)
	{
		// Assets such as textures and materials are created directly and named after the field; a
		// texture is 1 by 1.
		if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
		{
			UnityEngine.Object asset = type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(1, 1)
				: (UnityEngine.Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
		var types = new List<Type>();
		// A Collider field gets a BoxCollider; GameObject and Transform fields add no component.
		if (type == typeof(Collider)) types.Add(typeof(BoxCollider));
		else if (type == typeof(Renderer)) types.Add(typeof(Renderer));
		else if (type != typeof(GameObject) && type != typeof(Transform)) types.Add(type);
		Type[] extra;
		if (Extras.TryGetValue(key, out extra)) types.AddRange(extra);
		// The placeholder becomes a child of the script's object.
		GameObject go = New(name, mb.gameObject, types.ToArray());
		if (Inactive.Contains(key)) go.SetActive(false);
		string art;
		// Named art requires a UISprite on the placeholder, given by the field's own type or by
		// Extras.
		if (Art.TryGetValue(key, out art)) go.GetComponent<UISprite>().spriteName = art;
		foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) queue.Enqueue(m);
		// Returns the object, its transform or the first added component, matching the field's
		// type.
		return type == typeof(GameObject) ? go : type == typeof(Transform) ? (object)go.transform : go.GetComponent(types[0]);
	}
}
