using UnityEngine;

public class Gate : MonoBehaviour
{
    public ParticleSystem particleUnlockGate;
    public UISprite spriteGate;               //Reference to goal sprite script
    public Transform star;
    public UILabel labelQtyStars;
    public bool closed;

    /// <summary>
    /// Locks the gate: closed sprite, collider on, closed set.
    /// </summary>
    public void Initialize()
    {
        spriteGate.spriteName = "fence";
        GetComponent<Collider>().enabled = true;

        closed = true;
    }

    /// <summary>
    /// Invoked by name once the gate's stars are reached: opens the gate and hides its star.
    /// </summary>
    void AnimateUnlock()
    {
        Explode();
        star.gameObject.SetActive(false);
    }

    /// <summary>
    /// Changes only the sprite, sound and particles. closed and the collider stay as they were.
    /// </summary>
    void Explode()
    {
        spriteGate.spriteName = "fence-unlocked";
        SoundManager.PlaySFX("target-hit-explosion", false, 0.0f);
        particleUnlockGate.Play();
    }
}
