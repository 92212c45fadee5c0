/*
 * Reads every stage definition from an XML text asset in Awake into the stages list, then builds a
 * chosen stage by spawning pooled target and obstacle prefabs and setting the floor preset,
 * time-of-day colours, sun or moon, power-up buttons and tutorial. EndStage undoes a build by
 * killing tweens, stopping both controllers and recycling everything parented under
 * stageObjectsParent. Load calls EndStage first when the stageLoaded flag shows a stage is still
 * up. The freeze power-up pauses and resumes the sun tween, clouds and the currentTargets and
 * currentObstacles lists that Load fills. Gate checks compare SaveManager's saved stage and star
 * total with positionLevelsBlocked and qtyStarsToUnlockGate, matched by index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using DG.Tweening;

public partial class StageManager : MonoBehaviour
{
	public bool autoLoadFirstStage;
	
  public TextAsset xmlStages;
  /// <summary>
  /// In test mode, Awake parses this asset instead of xmlStages.
  /// </summary>
  public TextAsset xmlStagesPrototype;
  public GameObject[] targets;
	/// <summary>
	/// Indexed by each stage's floor attribute. Only the current preset is switched on, by
	/// EnableCurrentFloor, and EndStage switches it off again.
	/// </summary>
	public GameObject[] floorPresets;
	/// <summary>
	/// Indexed by the id attribute of each target node. Awake gives each prefab a pool of 2, and
	/// every Spawn for that id draws from the pool.
	/// </summary>
	public GameObject[] targetsPrefabs;
  public GameObject[] obstaclesPrefabs;
	
	public GameObject allBackgroundElements;
	
	
	/// <summary>
	/// Set by Load and read again by EndStage to switch off the same preset. Changing it while a
	/// stage is loaded would leave the old floor active.
	/// </summary>
	public int currentFloorPreset;
  /// <summary>
  /// Everything spawned by Load is parented here, and that is how EndStage finds the objects to
  /// recycle.
  /// </summary>
  public Transform stageObjectsParent;
  /// <summary>
  /// Holds the copies made by LoadObjectsShareScene. It is active only between that call and
  /// EndShare.
  /// </summary>
  public Transform stageObjectsParentShareScene;
  public Transform hoopsParent;

  /// <summary>
  /// Stage n sits at index n-1, because Awake numbers stages by their order in the XML. Every
  /// one-based lookup below depends on this.
  /// </summary>
  public List<Stage> stages = new List<Stage>();
  XmlDocument xmlText = new XmlDocument();

  /// <summary>
  /// Null until the first Load. The freeze methods iterate it, so they need a stage to have been
  /// loaded.
  /// </summary>
  List<ITarget> currentTargets;
  List<IObstacle> currentObstacles;

  // Singleton
  private static StageManager instance;
  /// <summary>
  /// Found with FindObjectOfType on first access and cached after that. Before any StageManager
  /// exists in the scene, this returns null.
  /// </summary>
  public static StageManager Instance
  {
    get {
      if (instance == null) instance = GameObject.FindObjectOfType<StageManager>();
      return instance;
    }
  }

  public Stage currentStage;
	
	public GameObject colliderDrag;
	
	public ParticleSystem particleCloud;
	
	public Transform sunAndMoon;
	public RotateSprite sunRays;
	public GameObject sun;
	public GameObject moon;
	public Light directionalLight;
	public Material floorMaterial;
	
	public Color lightColorEvening;
	public Color lightColorNight;
	public Color floorColorEvening;
	public Color floorColorNight;
	
	public Material cloudDay;
	public Material cloudNight;

	public GameObject particleStars;
						
	/// <summary>
	/// 0 means day, 1 evening and 2 night. Load uses it to index the background names and to choose
	/// sun or moon.
	/// </summary>
	int dayCounter = 1;
	
	/// <summary>
	/// Gate stage numbers. Index i pairs with qtyStarsToUnlockGate[i]. Awake overwrites whatever
	/// the inspector holds for these three arrays.
	/// </summary>
	[HideInInspector]
	public int[] positionLevelsBlocked;
	public int[] positionsChangeWorld;
	public int[] qtyStarsToUnlockGate;
	
	public Color cameraColor;
	public Color cameraColorEvening;
	public Color cameraColorNight;
	public Color mountainColorDay;
	public Color mountainDarkColorDay;
	public Color mountainColorEvening;
	public Color mountainDarkColorEvening;
	public Color mountainColorNight;
	public Color mountainDarkColorNight;
	public Color degradeSkyDay;
	public Color degradeSkyEvening;
	public Color degradeSkyNight;
	
	public Material mountain1;
	public Material mountain1Dark;
	public Material mountain2;
	public Material mountain2Dark;
	public Material degradeSky;
	
	/// <summary>
	/// Every attribute read below must be present. A missing attribute gives a null from Attributes
	/// and throws on InnerText, and a non-numeric value throws in Parse. With no stage node at all,
	/// the stages[0] assignment at the end throws.
	/// </summary>
	void Awake() {
		allBackgroundElements.SetActive (false);

		positionLevelsBlocked = new int [] { 27, 46 };
		positionsChangeWorld = new int [] {15, 28, 46, 59};
		qtyStarsToUnlockGate = new int [] {70, 120};
	
		if (GameManager.Instance.testMode) {
			xmlStages = xmlStagesPrototype;
		}
	  for (int i = 0; i < targetsPrefabs.Length; i++) {
	    targetsPrefabs[i].transform.CreatePool(2);
	  }
	  for (int i = 0; i < obstaclesPrefabs.Length; i++) {
	    obstaclesPrefabs[i].transform.CreatePool(3);
	  }

	  // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the text.
	  xmlText.XmlResolver = null;
	  xmlText.LoadXml(xmlStages.text);
    // Stages come back in document order, and that order sets each stage's number.
    XmlNodeList nodes = xmlText.SelectNodes("/stages/stage");
    int stageNumber = 0;
    foreach (XmlNode node in nodes)
    {
      stages.Add(new Stage());

      stages[stageNumber].number = stageNumber + 1;
      XmlNode info = node.SelectSingleNode("info");
      stages[stageNumber].stageType = int.Parse(info.Attributes["type"].InnerText);
      stages[stageNumber].launches = int.Parse(info.Attributes["launches"].InnerText);
			stages[stageNumber].floorPreset = int.Parse(info.Attributes["floor"].InnerText);
			// A value such as "100/200/300" becomes {100, 200, 300}. Any part that is not an
			// integer throws.
			stages[stageNumber].scoreStars = System.Array.ConvertAll(info.Attributes["scoreStars"].InnerText.Split('/'), int.Parse);
			stages[stageNumber].powerupHint = int.Parse(info.Attributes["powerup"].InnerText);
      stages[stageNumber].SetStageSize();
      XmlNodeList targets = node.SelectNodes("target");
			
      foreach(XmlNode target in targets)
      {
				
        string positionString = target.Attributes["position"].InnerText;
        string[] positionNumbers = positionString.Split(',');
        // Positions are "x,y,z" strings, parsed with the invariant culture whatever the locale.
        Vector3 position = new Vector3(float.Parse(positionNumbers[0], CultureInfo.InvariantCulture), float.Parse(positionNumbers[1], CultureInfo.InvariantCulture), float.Parse(positionNumbers[2], CultureInfo.InvariantCulture));

        StageObject.TargetInfo targetInfo = new StageObject.TargetInfo();
        targetInfo.id = int.Parse(target.Attributes["id"].InnerText);
        targetInfo.type = target.Attributes["type"].InnerText;
        targetInfo.position = position;
        targetInfo.height = float.Parse(target.Attributes["height"].InnerText, CultureInfo.InvariantCulture);
        targetInfo.animationDelay = float.Parse(target.Attributes["animDelay"].InnerText, CultureInfo.InvariantCulture);
        targetInfo.animationDirection = int.Parse(target.Attributes["animDirection"].InnerText);
        stages[stageNumber].targets.Add(targetInfo);
      }

      // The targets variable is reused here for the obstacle nodes, and the loop variable keeps
      // the name target.
      targets = node.SelectNodes("obstacle");

      foreach(XmlNode target in targets)
      {
        string positionString = target.Attributes["position"].InnerText;
        string[] positionNumbers = positionString.Split(',');
        Vector3 position = new Vector3(float.Parse(positionNumbers[0], CultureInfo.InvariantCulture), float.Parse(positionNumbers[1], CultureInfo.InvariantCulture), float.Parse(positionNumbers[2], CultureInfo.InvariantCulture));

        // Size uses the same comma-separated "x,y,z" format as position.
        string sizeString = target.Attributes["size"].InnerText;
        string[] sizeNumbers = sizeString.Split(',');
        Vector3 size = new Vector3(float.Parse(sizeNumbers[0], CultureInfo.InvariantCulture), float.Parse(sizeNumbers[1], CultureInfo.InvariantCulture), float.Parse(sizeNumbers[2], CultureInfo.InvariantCulture));

        StageObject.ObstacletInfo targetInfo = new StageObject.ObstacletInfo();
        targetInfo.id = int.Parse(target.Attributes["id"].InnerText);
        targetInfo.type = target.Attributes["type"].InnerText;
        targetInfo.position = position;
        targetInfo.size =  size;
				targetInfo.animationDelay = float.Parse(target.Attributes["animDelay"].InnerText, CultureInfo.InvariantCulture);
				targetInfo.animationDistance = float.Parse(target.Attributes["animDistance"].InnerText, CultureInfo.InvariantCulture);
				targetInfo.animationSpeed = float.Parse(target.Attributes["animSpeed"].InnerText, CultureInfo.InvariantCulture);
				targetInfo.animationDirection = int.Parse(target.Attributes["animDirection"].InnerText);
        stages[stageNumber].obstacles.Add(targetInfo);
      }

      stageNumber++;
    }
	
		
		// Gives currentStage a value before anything is loaded, so one-based lookups such as
		// LoadObjectsShareScene do not meet null.
		currentStage = stages [0];
	}
	
  /// <summary>
  /// The argument is one-based: LoadStage(1) loads stages[0]. Zero or a number above the count
  /// throws.
  /// </summary>
  public void LoadStage(int stage)
  {
    Stage stageToLoad = stages[stage - 1];
    Load(stageToLoad);
  }

  public void LoadStage(Stage stage)
  {
    Load(stage);
  }

  void Load(Stage stage)
  {
    // A stage still on screen (restart) is cleared first.
    if (stageLoaded) EndStage();
    stageLoaded = true;

    currentStage = stage;
    // These counters are reset from the definition on every load, so a restart begins fresh.
    stage.qtyTargets = stage.targets.Count;
    stage.qtyStars = stage.stars;
    currentFloorPreset = stage.floorPreset;
    EnableCurrentFloor();

    currentTargets = new List<ITarget>();
    foreach (StageObject.TargetInfo x in stage.targets)
    {
      // Spawn takes an instance from the pool made in Awake. Parenting it under stageObjectsParent
      // lets EndStage recycle it.
      var go = targetsPrefabs[x.id].transform.Spawn (x.position).gameObject;
      go.transform.parent = stageObjectsParent;
      // Each prefab must carry an ITarget component. Without one, target is null and SetTarget
      // throws.
      ITarget target = go.GetComponent (typeof(ITarget)) as ITarget;
      target.SetTarget(x);
      currentTargets.Add(target);
    }

    currentObstacles = new List<IObstacle>();
    foreach (StageObject.ObstacletInfo x in stage.obstacles)
    {
      var go = obstaclesPrefabs[x.id].transform.Spawn (x.position).gameObject;
      go.transform.parent = stageObjectsParent;
      IObstacle obstacle = go.GetComponent (typeof(IObstacle)) as IObstacle;
      obstacle.SetObstacle(x);
      currentObstacles.Add(obstacle);
    }

    allBackgroundElements.SetActive(true);
    particleCloud.Play();
    // Each world (a new one starts at each stage in positionsChangeWorld) takes the next time of
    // day: day, evening, night, then day again.
    dayCounter = positionsChangeWorld.Count(x => stage.number >= x) % 3;
    SetBackground(new string[] { "day", "evening", "night" }[dayCounter]);
    sun.SetActive(dayCounter != 2);
    moon.SetActive(dayCounter == 2);
    particleStars.SetActive(dayCounter == 2);
    // The sun or moon crosses the sky during the stage; freeze pauses it through sunAndMoon.
    sunAndMoon.DOLocalMove(new Vector3(80, sunAndMoon.localPosition.y, sunAndMoon.localPosition.z), 120f);

    // Each power-up is shown from the stage that introduces it: Aim 2, Shield 28, Freeze 5, Magic 7.
    enabledPowerups = new bool[] { stage.number >= 2, stage.number >= 28, stage.number >= 5, stage.number >= 7 };
    // The screen receives the flags in the same order, so the freeze button is index 2, as
    // DisableFreezePowerup relies on.
    ScreenManager.Instance.screenPlaying.SetActivePowerups(enabledPowerups);

    GameManager.Instance.StartGame();

    // Tutorial i is shown on stage i of this list; 2 and 3 are help pages only. Test mode's
    // prototype stage plays at once: the loading screen and the menu would cover its tutorial.
    int tutorial = System.Array.IndexOf(new int[] { 1, 2, -1, -1, 28, 5, 7 }, stage.number);
    if (tutorial != -1 && !GameManager.Instance.testMode)
    {
      // These flags are set before the tutorial opens, so they are already in place when its OK
      // re-enables the controllers.
      GameController.Instance.tutorialGameplay = tutorial == 0;
      GameController.Instance.tutorialPowerupMagic = tutorial == 6;
      // The tutorial stops both controllers and its OK starts them again.
      ScreenManager.Instance.screenTutorial.ShowTutorial(tutorial);
    }
    else
    {
      // Invoke calls the controller-enabling methods by name after one second. That gives the
      // stage a short pause before input starts.
      ScreenManager.Instance.screenTutorial.tutorialIndex = -1;
      GameManager.Instance.Invoke("EnableGameController", 1f);
      GameManager.Instance.Invoke("EnableCameraController", 1f);
    }
  }
	
  /// <summary>
  /// Builds an XML stage element in the shape Awake reads, copies its text to the clipboard, then
  /// plays the stage. Vector3.ToString gives "(x, y, z)", and stripping the brackets leaves
  /// comma-separated numbers.
  /// </summary>
  public void TestStage(Stage stage)
  {
    XElement xEle = 
      new XElement("stage",
                   new XElement("info", "",
                     new XAttribute("type", stage.stageType),
                     new XAttribute("launches", stage.launches),
										 new XAttribute("floor", stage.floorPreset)),
                   from target in stage.targets 
                   select new XElement("target","", 
                                       new XAttribute("id", target.id),
                                       new XAttribute("type", target.type),
                                       new XAttribute("position", target.position.ToString().Replace(")","").Replace("(","")),
                                       new XAttribute("height", target.height),
                                       new XAttribute("animDelay", target.animationDelay),
                                       new XAttribute("animDirection", target.animationDirection)),
                   from obstacle in stage.obstacles
                   select new XElement("obstacle", "",
                                       new XAttribute("id", obstacle.id),
                                       new XAttribute("type", obstacle.type),
                                       new XAttribute("position", obstacle.position.ToString().Replace(")","").Replace("(","")),
                                       new XAttribute("size", obstacle.size.ToString().Replace(")","").Replace("(","")),
                                       new XAttribute("animDelay", obstacle.animationDelay),
                                       new XAttribute("animDistance", obstacle.animationDistance),
                                       new XAttribute("animSpeed", obstacle.animationSpeed),
                                       new XAttribute("animDirection", obstacle.animationDirection))
                  );
		
    CopyXmlStageToClipboard(xEle.ToString());
    Load(stage);
  }
	
	/// <summary>
	/// Uses Unity's TextEditor as a carrier: it selects the whole text and copies it to the system
	/// clipboard.
	/// </summary>
	void CopyXmlStageToClipboard(string xmlStage) {
		
		// copy the xmlstring
    TextEditor te = new TextEditor();
    te.content = new GUIContent(xmlStage);
    te.SelectAll();
    te.Copy();

	}

  /// <summary>
  /// Rebuilds the current stage's objects under the share parent and hides the live parent. The
  /// copies get only their position, with no SetTarget or SetObstacle call. The one-based lookup
  /// relies on currentStage.number matching the stage's index plus one.
  /// </summary>
  public void LoadObjectsShareScene()
  {
    CameraController.Instance.Reset();
    
    foreach (StageObject.TargetInfo x in stages[currentStage.number - 1].targets)
    {
      var go = targetsPrefabs[x.id].transform.Spawn (x.position).gameObject;
      ITarget target = go.GetComponent (typeof(ITarget)) as ITarget;
			go.transform.position = x.position;
			go.transform.parent = stageObjectsParentShareScene;
    }
    
    foreach (StageObject.ObstacletInfo x in stages[currentStage.number - 1].obstacles)
    {
      var go = obstaclesPrefabs[x.id].transform.Spawn (x.position).gameObject;
      IObstacle obstacle = go.GetComponent (typeof(IObstacle)) as IObstacle;
			go.transform.position = x.position;			
			go.transform.parent = stageObjectsParentShareScene;
    }
    
		stageObjectsParent.gameObject.SetActive(false);
    stageObjectsParentShareScene.gameObject.SetActive(true);
	}
  
  /// <summary>
  /// The children are copied into a list before recycling, because recycling can take them out of
  /// the parent while it is being enumerated. The live objects are shown again afterwards.
  /// </summary>
  public void EndShare()
  {
    var poolObjects = new List<GameObject>();
    foreach (Transform x in stageObjectsParentShareScene)
    {
      poolObjects.Add(x.gameObject);
    }
    for(int i = 0; i < poolObjects.Count; i ++)
    {
      poolObjects[i].transform.Recycle();
    }
		
		stageObjectsParentShareScene.gameObject.SetActive(false);
		stageObjectsParent.gameObject.SetActive(true);
  }
  
  /// <summary>
  /// Also called by Load when a stage is still up. It leaves both controllers disabled until Load
  /// or the tutorial re-enables them.
  /// </summary>
  public void EndStage()
  {
		stageLoaded = false;
		allBackgroundElements.SetActive (false);
		
    // KillAll(false) stops every DOTween tween in the game without completing it, not only the sun
    // tween.
    DOTween.KillAll(false);
    GameController.Instance.enabled = false;
    CameraController.Instance.enabled = false;


		// Puts the sun and moon back at the starting x that the next Load tweens from.
		sunAndMoon.SetLocalPositionX(-80);
		particleStars.SetActive(false);
		particleCloud.Stop();
		particleCloud.Clear();
		floorPresets[currentFloorPreset].SetActive(false);

    var poolObjects = new List<GameObject>();
    foreach (Transform x in stageObjectsParent)
    {
      poolObjects.Add(x.gameObject);
    }
    for(int i = 0; i < poolObjects.Count; i ++)
    {
      poolObjects[i].transform.Recycle();
    }

    // disable hoops
    var hoopList = new List<GameObject>();
    foreach (Transform x in hoopsParent)
    {
      hoopList.Add(x.gameObject);
    }
    for(int i = 0; i < hoopList.Count; i ++)
    {
      // Hoops are disabled, not recycled, so every child of hoopsParent must carry a Hoop
      // component.
      hoopList[i].GetComponent<Hoop>().Disable();
    }

    ScreenManager.Instance.RecycleUsingLabels();
  }

  public void NextStage()
  {
    // currentStage.number is one-based, so used as an index it points at the next stage: stage 5
    // moves to stages[5], which is stage 6. With 60 stages, stage 60 clamps to index 59 and stays
    // on stage 60. lastUnlockedStage is written in every case.
    currentStage = stages[Mathf.Clamp(currentStage.number, 1, stages.Count - 1)];
    SaveManager.Instance.lastUnlockedStage = currentStage.number;
  }
	
	public bool PlayingLastUnlockedStage()
	{
		return currentStage.number == SaveManager.Instance.lastUnlockedStage;
	}
	
	public bool PlayingLastAvailableStage()
	{
		// Uses >= on the one-based number, so it is true on the final stage.
		return currentStage.number >= stages.Count;
	}

  /// <summary>
  /// One-based, like LoadStage(int).
  /// </summary>
  public Stage GetStage(int stage)
  {
    return stages[stage-1];
  }
	
	public void EnableCurrentFloor()
	{
		floorPresets[currentFloorPreset].SetActive(true);
	}
	
	/// <summary>
	/// Set by Load and cleared by EndStage. It decides whether Load must clean up first.
	/// </summary>
	bool stageLoaded;
	bool[] enabledPowerups;
	
	/// <summary>
	/// Pauses the sun tween, sun rays, clouds and the animation of every object built by the
	/// current Load.
	/// </summary>
	public void EnableFreezePowerup() {
		sunAndMoon.DOPause();
		sunRays.enabled = false;
		particleCloud.Pause();
		foreach (ITarget target in currentTargets)  {
		  target.PauseAnimation();
	  	}
		foreach (IObstacle obstacle in currentObstacles)  {
	    	obstacle.PauseAnimation();
    	}
	}
  
	/// <summary>
	/// Button 2 is freeze, in the order used for enabledPowerups. Everything paused is resumed, the
	/// flag is cleared, and the freeze overlay fades out over 0.2 seconds.
	/// </summary>
	public void DisableFreezePowerup() {
		ScreenManager.Instance.screenPlaying.powerupsButtons[2].isEnabled = true;
		sunAndMoon.DOPlay();
		sunRays.enabled = true;
		particleCloud.Play();
		foreach (ITarget target in currentTargets)  {
		  target.RestartAnimation();
  		  }
		foreach (IObstacle obstacle in currentObstacles)  {
		    obstacle.RestartAnimation();
	    }
		GameManager.Instance.freezePowerupEnabled = false;
		ScreenManager.Instance.screenPlaying.freezeEffect.DOFade(0,0.2f);
	}
	
  /// <summary>
  /// True only while the current stage is a gate and saved progress has not passed it. Example: on
  /// stage 27 with a saved stage of 27 it is blocked, and with a saved stage of 28 it is not.
  /// </summary>
  public bool CheckNextStageBlocked ()
  {
    bool  blocked = false;
    for (int i =0; i < positionLevelsBlocked.Length; i++)
    {
      if  (currentStage.number == positionLevelsBlocked[i] && SaveManager.Instance.CurrentStage <= currentStage.number)
      {

        blocked = true;
        break;
      }
    }

    return blocked;
  }
	
	/// <summary>
	/// Applies the same test as CheckNextStageBlocked.
	/// </summary>
	public bool NextPlayingStageIsBlocked(){
		bool  blocked = false;

		for (int i =0; i < positionLevelsBlocked.Length; i++)
		{
			if  (currentStage.number == positionLevelsBlocked[i] && SaveManager.Instance.CurrentStage <= currentStage.number)
			{
				
				blocked = true;
				break;
			}
		}


		return blocked;
		
	}
	/// <summary>
	/// Checks the saved stage, not currentStage. Example: a saved stage of 46 matches gate 1, which
	/// needs 120 stars, so 130 stars unlocks it and 100 does not.
	/// </summary>
	public bool GateUnlocked ()
	{
		bool  unlocked = false;
		for (int i =0; i < positionLevelsBlocked.Length; i++)
		{
			if  (SaveManager.Instance.CurrentStage == positionLevelsBlocked[i] && SaveManager.Instance.totalStars >= qtyStarsToUnlockGate [i])
			{
				
				unlocked = true;
				break;
			}
		}
		
		return unlocked;
	}
	
  /// <summary>
  /// True when the saved stage sits on any gate, whatever the star total.
  /// </summary>
  public bool CheckNextStageAfterCurrentBlocked ()
  {
    bool  blocked = false;
    for (int i =0; i < positionLevelsBlocked.Length; i++)
    {
      if  (SaveManager.Instance.CurrentStage == positionLevelsBlocked[i])
      {
        blocked = true;
        break;
      }
    }
    
    return blocked;
  }
	
	/// <summary>
	/// Returns 0 both for the first gate and when no gate matches. A result of 0 alone does not
	/// show that a gate was hit.
	/// </summary>
	public int  GetGateIndex ()
	{
		int  gateIndex = 0;
		for (int i =0; i < positionLevelsBlocked.Length; i++)
		{
			if  (SaveManager.Instance.CurrentStage == positionLevelsBlocked[i])
			{
				gateIndex = i;
				break;
			}
		}
		
		return gateIndex;
	}
	
	/// <summary>
	/// Colours are written to the Material assets themselves, so every renderer sharing them
	/// changes at once. Any string other than the three names leaves everything unchanged.
	/// </summary>
	public void SetBackground (string dayTime){
		switch (dayTime) {
			case "day":
				Camera.main.backgroundColor = cameraColor;
				mountain1.color = mountainColorDay;
				mountain1Dark.color = mountainDarkColorDay;
				mountain2.color = mountainColorDay;
				mountain2Dark.color = mountainDarkColorDay;
				degradeSky.color = degradeSkyDay;
			break;
			
			case "evening":
				Camera.main.backgroundColor = cameraColorEvening;
				mountain1.color = mountainColorEvening;
				mountain1Dark.color = mountainDarkColorEvening;
				mountain2.color = mountainColorEvening;
				mountain2Dark.color = mountainDarkColorEvening;
				degradeSky.color = degradeSkyEvening;
			break;
			
			case "night":
				Camera.main.backgroundColor = cameraColorNight;
				mountain1.color = mountainColorNight;
				mountain1Dark.color = mountainDarkColorNight;
				mountain2.color = mountainColorNight;
				mountain2Dark.color = mountainDarkColorNight;
				degradeSky.color = degradeSkyNight;
			break;
		}
	}
	
}
