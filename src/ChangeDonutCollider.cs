/*
 * Turns the hoop's drag mode off while any collider is inside this trigger, and back on when one
 * leaves.
 */
using UnityEngine;

public class ChangeDonutCollider : MonoBehaviour
{
    public Hoop hoop;

    void OnTriggerEnter(Collider col)
    {
        hoop.SetDragMode(false);
    }

    void OnTriggerExit(Collider col)
    {
        hoop.SetDragMode(true);
    }
}
