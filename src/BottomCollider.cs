/*
 * While the parent rigidbody falls and neither freeze nor drag powerup is on, an entering collider
 * starts ExplodeHoop on the Hoop three parents above it.
 */
using UnityEngine;

public class BottomCollider : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
        if (transform.parent.GetComponent<Rigidbody>().velocity.y < 0.0f && !GameManager.Instance.freezePowerupEnabled && !GameManager.Instance.dragPowerupEnabled)
        {
            col.transform.parent.parent.parent.GetComponent<Hoop>().StartCoroutine("ExplodeHoop");
        }
    }
}
