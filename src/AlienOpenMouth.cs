/*
 * Opens the alien's mouth when anything enters this trigger, and closes it on exit only while the
 * drag powerup is on.
 */
using UnityEngine;

public class AlienOpenMouth : MonoBehaviour {

    public TargetAlien targetAlien;

    void OnTriggerEnter(Collider col) {
        if (!targetAlien.mouthOpened) targetAlien.OpenMouth();
    }

    void OnTriggerExit(Collider col) {
        if (GameManager.Instance.dragPowerupEnabled && targetAlien.mouthOpened) targetAlien.CloseMouth();
    }
}
