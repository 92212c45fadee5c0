/*
 * Start clones aimPoint into 30 shrinking child markers and then hides this object. Each
 * FixedUpdate steps a projectile from the launch position, using the externally set velocity and
 * fixed gravity, and places one marker per step. Initialize stacks every marker on the launch
 * point and zeroes velocity.
 */
using UnityEngine;

public class Aim : MonoBehaviour {
    public Transform aimPoint;
    Transform[] aimPoints;
    int numSteps = 30;

    bool aiming = false;

    public Vector3 position;
    public Vector3 velocity;

    void Start () {
        aimPoints = new Transform[numSteps];

        float ctrl = 1.0f;

        for (int i = 0; i < numSteps; i++) {
            aimPoints[i] = Instantiate(aimPoint, Vector3.zero, Quaternion.identity) as Transform;
            aimPoints[i].gameObject.SetActive(true);
            aimPoints[i].parent = this.transform;
            aimPoints[i].localScale = new Vector3(ctrl * 0.6f, ctrl * 0.6f, 1.0f);
            // This sets the scale for the next marker: i=0 gives 1.0, and i=1 gives 30/31≈0.97, so
            // marker 1 is about 0.58 wide.
            ctrl = 30.0f / (Mathf.Pow(i, 1.2f) + 30.0f);
        }

        this.gameObject.SetActive(false);
    }

    public void Initialize() {
        for (int i = 0; i < numSteps; i++) aimPoints[i].position = GameController.Instance.launchPosition.position;
        velocity = Vector3.zero;
        position = GameController.Instance.launchPosition.position;
    }

    void FixedUpdate () {
        position = GameController.Instance.launchPosition.position;

        UpdateTrajectory(position, velocity, new Vector3(0.0f, -35.0f, 0.0f));
    }

    void UpdateTrajectory (Vector3 initialPosition, Vector3 initialVelocity, Vector3 gravity) {
        // Step time is the inverse of launch speed, so the first step spans about one unit. Zero
        // velocity makes it infinite and the positions NaN, which the check below skips.
        float deltaTime = 1.0f / initialVelocity.magnitude;

        Vector3 pos = initialPosition;
        Vector3 vel = initialVelocity;

        for (int i = 0; i < numSteps; i++) {
            if (!float.IsNaN(pos.x)) {
                aimPoints[i].position = pos;
            }

            pos += vel * deltaTime + 0.5f * gravity * deltaTime * deltaTime;
            vel += gravity * deltaTime;
        }

    }
}
