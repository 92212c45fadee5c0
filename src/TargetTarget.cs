/*
 * A fixed target that scores once: SetTarget shows it and enables its projectile collider, and the
 * first hit hides it, turns the collider off, plays sparks and adds points.
 */
using UnityEngine;

using DG.Tweening;

using Boomlagoon.JSON;



public class TargetTarget : MonoBehaviour, ITarget {



    public Transform target;

    public Collider colliderForProjectile;

    public ParticleSystem particleSpark;

    private bool hit;



    public void SetTarget(StageObject.TargetInfo targetInfo)

    {

        hit = false;

        target.gameObject.SetActive(true);

        colliderForProjectile.enabled = true;

        transform.position = targetInfo.position;

        transform.localEulerAngles = targetInfo.rotation;

    }

    

    public void HitTarget(Hoop hoop)

    {

        // Repeat hits are ignored and score nothing, unlike the swinging target.
        if(!hit)

        {

            SoundManager.PlaySFX("target-hit");

            hit = true;

            colliderForProjectile.enabled = false;

            particleSpark.Play();

            target.gameObject.SetActive(false);

            GameManager.Instance.HitTarget();

            ScreenManager.Instance.AnimateScore(GameManager.pointsHitTarget, new Vector3(transform.localPosition.x, transform.localPosition.y + 0.35f, transform.localPosition.z - 1.5f));

            SaveManager.Instance.QtyTarget++;

        }

    }

    

    /// <summary>
    /// There are no tweens to control, so pausing and restarting do nothing.
    /// </summary>
    public void PauseAnimation()

    {

        

    }



    public void RestartAnimation()

    {

        

    }

}
