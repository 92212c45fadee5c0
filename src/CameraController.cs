using UnityEngine;
using DG.Tweening;

/// <summary>
/// Orthographic camera that follows a launched donut sideways, returns to the start point, and can
/// be dragged or pinched when no shot is being aimed.
/// </summary>
public class CameraController : MonoBehaviour
{
    public Transform target;                    //The object you want to follow
    private Transform _transform;               //The camera's Trasform component
    private Vector2 velocity;                   //The velocity

    public float smoothTime;                    //The smoothing time
    public bool follow;                         //Check if camera should follow
    /// <summary>
    /// Waiting phase set by Follow: tracking starts only once the target is far enough ahead.
    /// </summary>
    private bool checkFollow;
    public float minCameraSize;                 //The minimun size
    public float maxCameraSize;                 //The maximum size

    public float minDistanceX;                 //The distance in which the camera follows horizontally
    public float maxDistanceX;                 //The distance in which the camera follows horizontally
    private float distanceFromTarget;

    public static CameraController Instance;     //Static Instance to call it from everywhere
    public Vector3 startPosition;
    public Vector3[] startPositions;
    public float[] startCameraSizes;

    public Transform backgroundElements;
    public Transform mountainsBack;

    public Transform targetStartPosition;
    public float paralaxValue = 0.01f;

    public Vector3 defaultPosition;

    public Transform mountains;
    private Camera _camera;

    private void Awake()
    {
        Instance = this;                        //Set the singleton
        defaultPosition = this.transform.position;
        _transform = transform;                 //Set the transform for the camera
        _camera = GetComponent<Camera>();
        // Gives BackToStart a valid target before Reset has run.
        targetStartPosition.position = startPosition;
    }

    // Update is called once per frame
    private void Update()
    {
        if (!target)
            return;                             //Return if nothing to follow
        if (checkFollow)                        //When donut passes the starting position set to true follow
        {
            // Targets left of the camera never start tracking. With distanceFromTarget 8 and the
            // camera at x=0, tracking starts when the donut reaches x=8.
            if (target.transform.position.x >= _transform.position.x)
            {
                if (Mathf.Abs(target.transform.position.x - _transform.position.x) >= distanceFromTarget)
                {
                    follow = true;
                    checkFollow = false;
                }
            }
        }
        else if (follow)
        {                                              //If follow is true 
            // Keeps the target distanceFromTarget units ahead, limited to [minDistanceX,
            // maxDistanceX]. Follow stays on until CancelFollow runs.
            float posX = Mathf.Clamp(Mathf.SmoothDamp(_transform.position.x,    //Set the x smooth damping
                        target.transform.position.x - distanceFromTarget, ref velocity.x, smoothTime), minDistanceX, maxDistanceX);

            _transform.position = new Vector3(posX, _transform.position.y, _transform.position.z); //Set the new position
            // Background moves at 1.08 times the camera x. OnDragging and Reset use the same
            // factor so the layers stay aligned.
            backgroundElements.SetPositionX(_transform.position.x * 1.08f);
            mountainsBack.SetLocalPositionX(_transform.position.x * paralaxValue);
        }
    }
    void OnEnable()
    {
        // Because these handlers are tied to enable state, disabling this component (as
        // GameController does while dragging the donut) also stops pan and pinch.
        IT_Gesture.onDraggingE += OnDragging;       //Subscribe the IT_Gesture delegates
        IT_Gesture.onPinchE += OnPinch;
    }

    void OnDisable()
    {
        IT_Gesture.onDraggingE -= OnDragging;       //Unsubscribe the IT_Gesture delegates
        IT_Gesture.onPinchE -= OnPinch;
    }

    void OnDragging(DragInfo dragInfo)
    {
        // Ignored while a shot is being aimed, so aiming never pans. Each unit of drag delta moves
        // the camera 0.05 world units the other way.
        if (!GameController.Instance.touchedHoopArea)
        {
            //Change the position of the camera
            _transform.position = new Vector3(Mathf.Clamp(_transform.position.x - dragInfo.delta.x * .05f, minDistanceX, maxDistanceX),
                _transform.position.y, _transform.position.z);
            backgroundElements.SetPositionX(_transform.position.x * 1.08f);
            mountainsBack.SetLocalPositionX(_transform.position.x * paralaxValue);

            // A manual pan overrides following and drops the pending return to start.
            CancelFollow();
        }
    }

    void OnPinch(PinchInfo pinfo)
    {
        if (!GameController.Instance.touchedHoopArea)
        {
            //Calculate the value to add to the camera
            float valueToAdd = Mathf.Clamp(pinfo.magnitude * 0.1f, -.5f, .5f);

            // At size 10.4 or more, the pinch also moves y by 1.2 times the step, kept within
            // 9.8–12.8. Below that size, only z is pinned to -10.
            if (_camera.orthographicSize >= 10.4f)
            {
                _transform.position = new Vector3(_transform.position.x, Mathf.Clamp(_transform.position.y +
                    valueToAdd * 1.2f, 9.8f, 12.8f), -10f);
            }
            else
            {
                _transform.position = new Vector3(_transform.position.x, _transform.position.y, -10f);
            }

            //Set the camera's orthographic size based on the pinch
            _camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize + valueToAdd, minCameraSize, maxCameraSize);
            // Mountains have scale 1 at camera size 12.96 and scale in proportion to it.
            mountains.SetScale(_camera.orthographicSize / 12.96f);
            CancelFollow();
        }
    }

    public void CancelFollow()
    {
        checkFollow = false;
        follow = false;

        // Name-based; it must match the string passed to Invoke in Follow.
        CancelInvoke("BackToStart");
    }

    /// <summary>
    /// Starts tracking a shot: wait until the hoop is 8 units ahead, then follow with 0.4 s
    /// smoothing. After 2 s it returns to start unless cancelled first.
    /// </summary>
    public void Follow()
    {
        distanceFromTarget = 8;
        smoothTime = 0.4f;
        target = GameController.Instance.currentHoop.cachedTransform;
        follow = false;
        checkFollow = true;

        Invoke("BackToStart", 2f);
    }

    /// <summary>
    /// Tracks the start marker with no lead and faster smoothing. Follow stays on, so the camera
    /// settles there.
    /// </summary>
    public void BackToStart()
    {
        distanceFromTarget = 0;
        smoothTime = 0.25f;
        target = targetStartPosition;
        checkFollow = false;
        follow = true;
    }

    public void Reset()
    {
        // Any other stage size leaves the position and size unchanged. Both arrays need entries in
        // the order small, medium, big.
        switch (StageManager.Instance.currentStage.stageSize)
        {
            case Stage.StageSize.Small:
                startPosition = startPositions[0];
                _camera.orthographicSize = startCameraSizes[0];
                break;
            case Stage.StageSize.Medium:
                startPosition = startPositions[1];
                _camera.orthographicSize = startCameraSizes[1];
                break;
            case Stage.StageSize.Big:
                startPosition = startPositions[2];
                _camera.orthographicSize = startCameraSizes[2];
                break;
        }

        targetStartPosition.position = startPosition;
        _transform.position = startPosition;
        mountains.SetScale(_camera.orthographicSize / 12.96f);
        backgroundElements.position = new Vector3(startPosition.x * 1.08f, 0f, -10f);
        mountainsBack.SetLocalPositionX(_transform.position.x * paralaxValue);

        CancelFollow();
    }
}
