/*
 * Drives the stage editor: it places target and obstacle prefabs, lets the mouse select and drag
 * them and the keyboard move the camera, then builds a Stage from them for a test run. Each placed
 * prefab gets a StageObject whose info struct records its edits, and targetsList and obstaclesList
 * hold those objects. Selection works through the "EditObject" tag, and dragging works through
 * raycasts on layer 9. TestStage hides the editor objects and hands a new Stage to StageManager,
 * and EndTest reverses that.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageCreator : MonoBehaviour {
	public List<StageObject> targetsList = new List<StageObject>();
	public List<StageObject> obstaclesList = new List<StageObject>();

	private GameObject selectedFloor;

	public StageObject currentObject;
	public Transform stageCretorObjectsParent;
	public GameObject playingObjects;

	/// <summary>
	/// Only bit 9 is set (value 512), so the drag raycast hits layer 9 alone.
	/// </summary>
	int layerMask = 1 << 9;

	private Stage currentStage;

	public bool testing;

	/// <summary>
	/// Stays false for 0.5 s after each new object is added, until EnableMove sets it back.
	/// </summary>
	private bool canMove;

	public static StageCreator Instance;

	void Awake() {
		Instance = this;
		currentStage = new Stage();
	}
	// Use this for initialization
	void Start () {
		if (GameManager.Instance.creatingStage) {
			for (int i = 0; i < StageManager.Instance.floorPresets.Length; i++) {
				// Each item reads "index-name"; the Select and Test methods parse the id back from
				// the first character.
				ScreenStageCreator.Instance.popupListFloor.items.Add(i + "-" + StageManager.Instance.floorPresets [i].name);
			}
			for (int i = 0; i < StageManager.Instance.targetsPrefabs.Length; i++) {
				ScreenStageCreator.Instance.popupListTargets.items.Add(i + "-" + StageManager.Instance.targetsPrefabs[i].name);
			}
			for (int i = 0; i < StageManager.Instance.obstaclesPrefabs.Length; i++) {
				ScreenStageCreator.Instance.popupListObtacles.items.Add(i + "-" + StageManager.Instance.obstaclesPrefabs[i].name);
			}
		}
	}


	void SetCurrentObject() {
		ScreenStageCreator.Instance.ChangeCurrentObject(currentObject);
	}

	void Update() {
		var ray = Camera.main.ScreenPointToRay(Input.mousePosition); 
		// Mouse picking, dragging and scroll zoom work only in the middle band of the screen: with
		// a screen height of 1000, that is y from 200 to 800.
		if (Input.mousePosition.y <= Screen.height * 0.8f) {
		if (Input.mousePosition.y >= Screen.height * 0.2f) {
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 1000f)) {
			// Either mouse button selects any hit object tagged EditObject, on any layer.
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
				if (hit.transform.tag == "EditObject") {
					currentObject = hit.transform.gameObject.GetComponent<StageObject>();
					SetCurrentObject();
				}
			}
		}
		if (Physics.Raycast (ray, out hit, 1000f, layerMask)) {
			if (Input.GetMouseButton(0) && !Instance.testing) {
				if (currentObject != null && canMove) {
					// z is forced to 0, so every dragged object stays on the z = 0 plane.
					currentObject.transform.position = new Vector3(hit.point.x, hit.point.y, 0f);
					currentObject.SetPosition();
				}
			}
		}
		if (Input.mousePosition.x <= Screen.width) {
		// Each scroll-wheel unit moves the camera 8 along z.
		Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + (Input.GetAxis("Mouse ScrollWheel") * 8f));
		}
		}
		}
		// WASD pans the camera 16 units per second, wherever the cursor is.
		if (Input.GetKey("a")) {
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x - (Time.deltaTime * 16f), Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
		if (Input.GetKey("d")) {
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x + (Time.deltaTime * 16f), Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
		if (Input.GetKey("w")) {
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y + (Time.deltaTime * 16f), Camera.main.transform.position.z);
		}
		if (Input.GetKey("s")) {
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - (Time.deltaTime * 16f), Camera.main.transform.position.z);
		}

		// The background follows the camera's x at 1.08 times: a camera x of 10 puts it at 10.8.
		CameraController.Instance.backgroundElements.SetPositionX(Camera.main.transform.position.x * 1.08f);

		if (Input.GetKey(KeyCode.KeypadPlus)) {
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + (Time.deltaTime * 10f));
		}
		if (Input.GetKey(KeyCode.KeypadMinus)) {
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z - (Time.deltaTime * 10f));
		}
		// GetKey is true on every frame the key is held, so this runs each frame.
		if (Input.GetKey(KeyCode.Delete)) {
			DeleteObject();
		}
		if (Input.GetKeyDown("c")) {
			AdjustPosition();
		}

		if (Input.GetKeyDown(KeyCode.UpArrow) && currentObject != null) {
			// Both calls run, but StageObject applies height only to targets and size only to
			// obstacles.
			currentObject.SetHeight(0.05f);
			currentObject.SetSize(0.1f);
		}
		if (Input.GetKeyDown(KeyCode.DownArrow) && currentObject != null) {
			currentObject.SetHeight(-0.05f);
			currentObject.SetSize(-0.1f);
		}

		if (Input.GetKeyDown(KeyCode.LeftArrow) && currentObject != null) {
			currentObject.SetRotation(5f);
		}
		if (Input.GetKeyDown(KeyCode.RightArrow) && currentObject != null) {
			currentObject.SetRotation(-5f);
		}
	}

	void AdjustPosition() {
		if (currentObject != null) {
			float y = 0f;
				// Snaps y down to a multiple of 2.75: 6.0 gives 5.5, and -1 gives -2.75.
				y += Mathf.Floor(currentObject.transform.position.y / 2.75f) * 2.75f;
			currentObject.transform.position = new Vector2(currentObject.transform.position.x, y);
			currentObject.SetPosition();
		}
	}

	public void SelectStageType() {
		print(UIPopupList.current);
		// Only the first character of the selected item is read as the type.
		currentStage.stageType = int.Parse(UIPopupList.current.value[0].ToString());
	}

	public void SelectFloor() {
		int id = int.Parse(UIPopupList.current.value[0].ToString());

		// Hides the previous floor so that only one preset stays active.
		if (selectedFloor != null) {
			selectedFloor.SetActive(false);
		}
		StageManager.Instance.floorPresets[id].SetActive(true);
		selectedFloor = StageManager.Instance.floorPresets[id];
	}

	public void AddTarget(int id) {
		// Spawned at the origin, so Initialize records a zero position until the object is moved.
		GameObject newObj = Instantiate(StageManager.Instance.targetsPrefabs[id], Vector3.zero, Quaternion.identity) as GameObject;
		StageObject so = newObj.AddComponent<StageObject>();
		so.Initialize(id, "Target");
		currentObject = newObj.GetComponent<StageObject>();
		targetsList.Add(currentObject);
		AddObject();
	}

	public void AddObstacle(int id) {
		GameObject newObj = Instantiate(StageManager.Instance.obstaclesPrefabs[id], Vector3.zero, Quaternion.identity) as GameObject;
		StageObject so = newObj.AddComponent<StageObject>();
		so.Initialize(id, "Obstacle");
		currentObject = newObj.GetComponent<StageObject>();
		obstaclesList.Add(currentObject);
		AddObject();
	}

	/// <summary>
	/// Prepares a new object for editing: it parents the object under the editor root that
	/// TestStage hides, tags it for selection, and gives it one box collider on the root for
	/// raycasts.
	/// </summary>
	void AddObject() {
		canMove = false;
		currentObject.transform.parent = stageCretorObjectsParent;
		SetCurrentObject();
		currentObject.tag = "EditObject";
		// Stops coroutines only on the first MonoBehaviour found on the object.
		currentObject.GetComponent<MonoBehaviour>().StopAllCoroutines();
		if (currentObject.GetComponent<BoxCollider>() == null) {
			currentObject.gameObject.AddComponent<BoxCollider>();
		}
		BoxCollider col = currentObject.GetComponent<BoxCollider>();
		// Targets get a 2 by 2 by 3 box raised 1 unit, and obstacles keep the box centred.
		col.size = new Vector3(2f, 2f, 3f);
		if (currentObject.type == "Target") {
			col.center = new Vector3(0f, 1f, 0f);
		} else {
			col.center = Vector3.zero;
		}
		currentObject.GetComponent<Collider>().enabled = true;
		Transform[] childrens = currentObject.GetComponentsInChildren<Transform>();
		// The loop starts at 1 because GetComponentsInChildren returns the root first. Child
		// colliders are turned off so that clicks and drags land on the root box.
		for (int i = 1; i < childrens.Length; i++) {
			if (childrens[i].GetComponent<Collider>()) {
				childrens[i].GetComponent<Collider>().enabled = false;
			}
		}
		// Delaying EnableMove keeps a mouse button that is still held from dragging the new object
		// at once.
		Invoke("EnableMove", 0.5f);
	}

	void EnableMove() {
		canMove = true;
	}

	//Change animation properties
	public void ChangeAnimationDelay(float delay) {
		if (currentObject != null) {
			currentObject.SetAnimationDelay(delay);
		}
	}

	public void ChangeAnimationDistance(float distance) {
		if (currentObject != null) {
			currentObject.SetAnimationDistance(distance);
		}
	}

	public void ChangeAnimationSpeed(float speed) {
		if (currentObject != null) {
			currentObject.SetAnimationSpeed(speed);
		}
	}

	public void ChangeAnimationDirection(int direction) {
		if (currentObject != null) {
			currentObject.SetAnimationDirection(direction);
		}
	}

	//Editing
	public void DeleteObject() {
		if (currentObject != null) {
			// The type string decides which list loses the object; currentObject still points at
			// it afterwards.
			switch (currentObject.type) {
			case "Target":
				targetsList.Remove(currentObject);
				break;
			case "Obstacle":
				obstaclesList.Remove(currentObject);
				break;
			}
			currentObject.transform.Recycle();
		}
	}

	public void DuplicateObject() {
		if (currentObject != null) {
			// Saved before the add, because AddTarget and AddObstacle replace currentObject with
			// the copy.
			Vector3 position = currentObject.transform.position;
			switch (currentObject.type) {
			case "Target":
				AddTarget(currentObject.targetInfo.id);
				break;
			case "Obstacle":
				AddObstacle(currentObject.obstacleInfo.id);
				break;
			}
			// Only the prefab id and the position carry over, 3 units to the right of the
			// original; other settings start from Initialize's defaults. Vector2 sets z to 0.
			currentObject.transform.position = new Vector2(position.x + 3f, position.y);
			if (currentObject.type == "Obstacle") {
				currentObject.obstacleInfo.position = currentObject.transform.position;
			} else if (currentObject.type == "Target") {
				currentObject.targetInfo.position = currentObject.transform.position;
			}
		}
	}

	public void TestStage() {
		testing = true;
		// The Stage is rebuilt from the two lists on every test.
		currentStage = new Stage();
		currentStage.stageType = int.Parse(ScreenStageCreator.Instance.popupListStageType.value[0].ToString());
		// TryParse leaves launches at 0 when the field does not hold a number.
		int.TryParse(ScreenStageCreator.Instance.inputAvailableLaunches.value, out currentStage.launches);
		currentStage.floorPreset = int.Parse(ScreenStageCreator.Instance.popupListFloor.value[0].ToString());
		foreach(StageObject target in targetsList) {
			// The info structs are copied by value, so later edits do not reach the running test.
			currentStage.targets.Add(target.targetInfo);
		}
		foreach(StageObject obstacle in obstaclesList) {
			currentStage.obstacles.Add(obstacle.obstacleInfo);
		}
		StageManager.Instance.stageObjectsParent.gameObject.SetActive(true);
		stageCretorObjectsParent.gameObject.SetActive(false);
		StageManager.Instance.TestStage(currentStage);
	}

	public void EndTest() {
		// Cancels any pending EnableCameraController invoke on GameManager before disabling the
		// camera controller.
		GameManager.Instance.CancelInvoke("EnableCameraController");
		CameraController.Instance.CancelFollow();
		CameraController.Instance.enabled = false;
		testing = false;
		StageManager.Instance.stageObjectsParent.gameObject.SetActive(false);
		stageCretorObjectsParent.gameObject.SetActive(true);
		GameController.Instance.enabled = false;
		StageManager.Instance.EndStage();
		StageManager.Instance.EnableCurrentFloor();
	}
}
