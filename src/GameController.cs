/*
 * Turns pointer input into launches of the current hoop. Each frame Update casts a ray from the
 * mouse and picks one of two modes. While the drag powerup is allowed, the hoop is pulled toward
 * the pointer; otherwise a press on the hoop touch area starts a slingshot swipe whose pull sets
 * power and direction, and the release calls Launch. Launch gives the hoop its velocity, spends a
 * launch, tells the camera to follow and starts ActivateNextHoop, which spawns the next hoop and
 * reopens canLaunch after its delay. CameraController reads touchedHoopArea to ignore its own
 * drags and pinches during a swipe.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    public Hoop currentHoop;                                //Current hoop
    public GameObject hoopPrefab;                           //The prefab for the hoop
    private float power;                                    //The power to launch the ring
    private float rangeToMaxPower = 1f;                     //The range in which the powerbar will be charged until he's full
    private float fingerDistance = 1.5f;                    //The distance to calculate the direction of the ring
    private float maxPower = 5;                             //The maximum power
    private float minPower = 3;                             //The minimum power
    public float powerMultiplier = 2000f;                   //The power multiplier
    /// <summary>
    /// Layer masks for the two raycasts in Update: layerMask for the swipe and layerMaskDragHoop
    /// for the drag powerup.
    /// </summary>
    private int layerMask = 512;
    private int layerMaskDragHoop = 2097152;
    private Vector3 direction;                              //The direction of the ring
    public Transform donutLauncher;
    public Transform launcher;                              //The launcher transform 
    public Transform launchPosition;                        //The position in which the donut is launched
    public Transform spawnPosition;
    public List<GameObject> hoopsPool = new List<GameObject>();
    private Vector3 launchPoint;                            //The point in which the player swipe to set the direction
    public int qtyActiveHoops;                                 //The amount of hoops active in the stage
    public Aim aim;                                         //The aim script
    private Vector3 velocityAim = Vector3.zero;              //The velocity to set the aim
    private float smoothAim = 0.05f;                        //The smooth time to set the aim 
    /// <summary>
    /// Copy of launchPosition taken in Awake; every power, direction and side test in Update
    /// measures from it.
    /// </summary>
    private Vector3 positionLaunchRef;
    public Powebar powerbar;                                //The powerbar script
    public GameObject powerbarGameObject;                   //The powerbar gameobject
    public bool tutorialGameplay = false;
    private static GameController instance;

    public int hoopIndex = 0;

    public float movementSpeed = 10f;

    public bool launched;

    /// <summary>
    /// Set when a press lands on the object named HoopTouchArea. A swipe only charges and launches
    /// while it stays true, and CameraController ignores drags and pinches while it is set.
    /// </summary>
    public bool touchedHoopArea = false;
    public float maxDistance = 2f;

    public bool startedDragDonut = false;
    public bool tutorialPowerupMagic = false;

    /// <summary>
    /// Cleared by a launch or a drag release, and set again only when ActivateNextHoop finishes its
    /// delay, so each hoop can be launched once.
    /// </summary>
    private bool canLaunch = true;
    /// <summary>
    /// Set by EnableDragDonut and cleared by StartDragDonut. While it, the powerup flag and an
    /// unhit hoop all hold, Update skips the swipe branch entirely.
    /// </summary>
    private bool canDragDonut = false;

    void Awake()
    {
        this.positionLaunchRef = new Vector3(this.launchPosition.position.x, this.launchPosition.position.y,
            this.launchPosition.position.z);
        // The launch point starts one unit left of the reference, so LookAt has a point to face
        // before the first swipe.
        this.launchPoint = new Vector3(this.launchPosition.position.x - 1f, this.launchPosition.position.y, this.launchPosition.position.z);

        hoopPrefab.transform.CreatePool(3);
    }

    /// <summary>
    /// Returns the cached instance, or looks one up in the scene on first use; it stays null if no
    /// GameController exists.
    /// </summary>
    public static GameController Instance
    {
        get
        {
            if (instance == null)
            {
                //If there is no instance try to find it
                instance = FindObjectOfType<GameController>();
            }
            return instance;                  //Return the instance
        }
    }

    /// <summary>
    /// Uses the same named coroutine and half-second delay as Launch, to spawn a hoop outside a
    /// launch.
    /// </summary>
    public void SpawnHoop()
    {
        //Start the coroutine to activate next ring
        this.StartCoroutine("ActivateNextHoop", 0.5f);
    }

    public void RestartScene()
    {
        // Loads the first scene in the build settings.
        Application.LoadLevel(0);
    }

    void Update()
    {
        //Get the ray
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rayHit;

        // Drag mode needs the powerup on, dragging allowed and a current hoop that has not hit its
        // target. When these hold, the swipe branch below does not run that frame, even if the ray
        // misses.
        if (GameManager.Instance.dragPowerupEnabled && canDragDonut && !currentHoop.hitTarget)
        {
            if (Physics.Raycast(ray, out rayHit, 1000f, layerMaskDragHoop))
            {
                // The target point sits 3.5 units above the pointer hit, so the hoop is held above
                // the finger.
                Vector3 rayPoint = new Vector3(rayHit.point.x, rayHit.point.y + 3.5f, rayHit.point.z);

                // A drag only starts or stops on a press or release within maxDistance of the
                // hoop.
                if (Vector3.Distance(currentHoop.cachedTransform.position, rayHit.point) < maxDistance)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        currentHoop.SetDragMode(true);
                        currentHoop.SetRigidbody(true);
                        startedDragDonut = true;

                        if (tutorialPowerupMagic)
                        {
                            ScreenManager.Instance.screenPlaying.spriteTutorialMagic.gameObject.SetActive(false);
                            tutorialPowerupMagic = false;
                        }
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        currentHoop.SetDragMode(false);
                        currentHoop.SetRigidbody(false);
                        startedDragDonut = false;
                    }
                }

                if (startedDragDonut)
                {
                    // While the button is held, the camera is disabled and the hoop's velocities
                    // are zeroed each frame so physics does not move it.
                    if (Input.GetMouseButton(0))
                    {
                        CameraController.Instance.enabled = false;
                        currentHoop.cachedRigidbody.velocity = Vector3.zero;
                        currentHoop.cachedRigidbody.angularVelocity = Vector3.zero;

                        // Step length is the gap to the target clamped to 1..3, times speed and
                        // frame time. For example, a gap of 5 at speed 10 and 0.02 s gives 3 * 10
                        // * 0.02 = 0.6 units, and MoveTowards never passes the target.
                        float distance = Mathf.Clamp(Vector3.Distance(currentHoop.cachedTransform.position, rayPoint), 1f, 3f) * movementSpeed * Time.deltaTime;

                        currentHoop.cachedRigidbody.position = Vector3.MoveTowards(
                            currentHoop.cachedRigidbody.position, rayPoint, distance);
                    }
                    else
                    {
                        // Releasing anywhere, not just near the hoop, ends the drag.
                        currentHoop.SetDragMode(false);
                        currentHoop.SetRigidbody(false);
                        startedDragDonut = false;
                    }
                }
            }
        }
        else if (Physics.Raycast(ray, out rayHit, 1000f, layerMask))
        {
            //Get the hitpoint
            if (Input.GetMouseButton(0) && this.touchedHoopArea)
            {
                // Charging runs only while the button is held after a press on the touch area, and
                // the powerbar is shown unless the aim powerup is active.
                if (!powerbarGameObject.activeSelf && !GameManager.Instance.Aim)
                {
                    this.powerbarGameObject.SetActive(true);
                }

                // Only pulls to the left of, or level with, the reference point charge the shot.
                if (rayHit.point.x <= positionLaunchRef.x)
                {
                    //Calculate power
                    float distanceToLaunchPosition = Vector3.Distance(positionLaunchRef, rayHit.point);

                    // Pulls within fingerDistance give no power and hide the powerbar.
                    if (distanceToLaunchPosition > this.fingerDistance)
                    {
                        float powerCalculate = distanceToLaunchPosition - this.fingerDistance;
                        // Example: a pull of 3.0 gives 1.5 / 1 + 2 = 3.5, inside the 3..8 clamp,
                        // while a pull of 9 gives 9.5, which is clamped to 8. Power only rises
                        // above its minimum of 3 beyond a pull of 2.5.
                        this.power = Mathf.Clamp((powerCalculate / rangeToMaxPower) + (minPower - 1), minPower, maxPower + minPower);

                        // Powerbar fill runs from 0 to 1: power 3.5 gives (3.5 - 3) / 5 = 0.1, and
                        // power 8 gives 1.
                        this.powerbar.UpdatePowerbar((this.power - minPower) / maxPower);
                        if (!powerbarGameObject.activeSelf && !GameManager.Instance.Aim)
                        {
                            this.powerbarGameObject.SetActive(true);
                        }

                        // In the tutorial, the first charged swipe fades out the hand sprite and
                        // turns the camera back on.
                        if (tutorialGameplay)
                        {
                            ScreenManager.Instance.screenPlaying.spriteTutorialHand.DOFade(0f, .15f).OnComplete(() =>
                            {
                                ScreenManager.Instance.screenPlaying.spriteTutorialHand.gameObject.SetActive(false);
                            });
                            tutorialGameplay = false;
                            CameraController.Instance.enabled = true;
                        }
                    }
                    else
                    {
                        if (this.powerbarGameObject.activeSelf)
                        {
                            this.powerbarGameObject.SetActive(false);
                        }
                    }

                    this.launchPoint = new Vector3(rayHit.point.x, rayHit.point.y, 0);
                    // The direction points from the touch back to the reference, slingshot style,
                    // so pulling down and left launches up and right. The touch's z is dropped,
                    // and the hoop is turned to face the touch.
                    this.direction = positionLaunchRef - new Vector3(rayHit.point.x, rayHit.point.y);
                    this.currentHoop.cachedTransform.LookAt(launchPoint);
                }
                else
                {
                    // A pointer more than one unit right of the reference abandons the swipe.
                    // Between zero and one unit the swipe is kept but the powerbar is hidden, and
                    // the last power and direction remain.
                    if (rayHit.point.x > positionLaunchRef.x + 1f)
                    {
                        this.touchedHoopArea = false;
                    }

                    if (this.powerbarGameObject.activeSelf)
                    {
                        this.powerbarGameObject.SetActive(false);
                    }
                }

                // With the aim powerup, the aim's velocity is eased over 0.05 s toward the same
                // velocity Launch would give.
                if (GameManager.Instance.Aim)
                {
                    aim.velocity = Vector3.SmoothDamp(aim.velocity, direction.normalized
                        * power * this.powerMultiplier, ref this.velocityAim, this.smoothAim);
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                // A press counts only if the ray hits an object named exactly HoopTouchArea, and
                // it also stops the camera from following.
                if (rayHit.transform.name == "HoopTouchArea")
                {
                    CameraController.Instance.CancelFollow();
                    this.touchedHoopArea = true;
                    if (GameManager.Instance.Aim)
                    {
                        this.aim.gameObject.SetActive(true);
                    }
                }
                else
                {
                    this.touchedHoopArea = false;
                }
            }

            if (Input.GetMouseButtonUp(0) && this.touchedHoopArea)
            {
                // A release launches only under the same distance and side rules used for
                // charging, using the power and direction left from the held frames; otherwise it
                // launches nothing.
                if (Vector3.Distance(positionLaunchRef, rayHit.point) > this.fingerDistance)
                {
                    if (rayHit.point.x <= positionLaunchRef.x)
                    {
                        //Call Launch()
                        this.Launch(this.direction, this.power);
                    }
                }
            }
        }
    }

    void Launch(Vector3 direction, float power)
    {
        // The touch is cleared even when canLaunch blocks the launch, so a blocked release still
        // ends the swipe.
        this.touchedHoopArea = false;

        if (canLaunch)
        {
            ScreenManager.Instance.screenPlaying.ResetPowerupButtons();

            GameManager.Instance.pitchScore = 1f;

            SoundManager.PlaySFX("donut-launch", false, 0.0f);

            if (GameManager.Instance.Aim)
            {
                this.aim.gameObject.SetActive(false);
            }
            this.powerbarGameObject.SetActive(false);
            // Spends one launch and schedules the hoop's DisableAfterLaunch seven seconds later;
            // canLaunch stays false until the next hoop is ready.
            this.qtyActiveHoops++;
            this.currentHoop.cachedRigidbody.isKinematic = false;
            GameManager.Instance.Launches--;
            GameManager.Instance.qtyUsedLaunches++;
            this.currentHoop.Invoke("DisableAfterLaunch", 7f);
            canLaunch = false;

            //Launch the donut
            this.currentHoop.cachedRigidbody.velocity = direction.normalized * (power * this.powerMultiplier);
            // The velocity set above is the normalized direction times power times
            // powerMultiplier, so power 3.5 gives a speed of 7000.
            this.currentHoop.launched = true;
            
            // The camera waits for the hoop to pass it, then follows, and goes back to its start
            // target after two seconds.
            CameraController.Instance.Follow();

            // Power is reset, and a new hoop is spawned only if launches remain after the
            // decrement. The aim powerup is then cleared, so it covers a single launch.
            power = 0;

            //If launches are higher than 0 continue
            if (GameManager.Instance.Launches > 0)
            {
                //Start ring activation coroutine
                this.StartCoroutine("ActivateNextHoop", 0.5f);
            }

            GameManager.Instance.Aim = false;
        }
    }

    public void EnableDragDonut()
    {
        canDragDonut = true;
    }

    public void StartDragDonut()
    {
        // Ends the drag powerup for this hoop and counts the hoop as used through
        // ReleaseDonutDrag.
        canDragDonut = false;
        touchedHoopArea = false;

        ReleaseDonutDrag();
    }
    
    public void ReleaseDonutDrag()
    {
        // Spends a launch the same way Launch does, but sets no velocity and does not start the
        // next hoop.
        if (canLaunch)
        {
            if (GameManager.Instance.Aim)
            {
                this.aim.gameObject.SetActive(false);
            }
            this.qtyActiveHoops++;
            GameManager.Instance.Launches--;
            GameManager.Instance.qtyUsedLaunches++;
            canLaunch = false;
        }
    }

    //Coroutine to activate next ring
    public IEnumerator ActivateNextHoop(float delay = 0.5f)
    {
        // The new hoop replaces currentHoop at once, before the delay, so Update already points at
        // it during the wait.
        currentHoop = hoopPrefab.transform.Spawn(launchPosition.position, Quaternion.Euler(0f, -90f, 0f)).GetComponent<Hoop>();

        currentHoop.Initialize(hoopIndex);
        hoopIndex++;
        
        //Put the launched ring as a parent of the powerbar so that it follows the ring
        this.powerbar.transform.parent = this.currentHoop.transform;
        // The powerbar is parented to the new hoop with a fixed offset and rotation, so it moves
        // with the hoop.
        this.powerbar.transform.localPosition = new Vector3(0f, 0f, -3.3f);
        this.powerbar.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        //Wait the delay
        yield return new WaitForSeconds(delay);

        // If the game left the Playing state during the wait, canLaunch stays false and the hoop
        // is neither animated nor activated.
        if (GameManager.Instance.gameState != GameManager.GameState.Playing)
            yield break;

        currentHoop.LaunchAnimate();

        canLaunch = true;

        //Activate the ring
        this.currentHoop.gameObject.SetActive(true);
    }

    //Method to call when Play is pressed
    public void StartGame()
    {
        // Resets the drag flag and hoop counters and hides the powerbar and aim; canLaunch is not
        // changed here.
        this.startedDragDonut = false;

        hoopIndex = 0;
        this.qtyActiveHoops = 0; //Reset the number of active rings

        this.powerbar.gameObject.SetActive(false);
        this.aim.gameObject.SetActive(false);
    }
}
