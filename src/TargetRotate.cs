/*
 * A swinging target that rocks about its z axis between two angles and scores when a hoop hits it.
 * Setup (SetTarget, or Awake when playOnAwake is set) fixes the two angles and starts a timer
 * tween whose completion calls PlayAnimation. RotateRight and RotateLeft then call each other
 * through timer tweens, while a second tween drives myRotation and pushes it into the rigidbody on
 * each fixed step. Tween ids "MyPosition" and "DelayVar" let PauseAnimation and RestartAnimation
 * control the motion.
 */
using UnityEngine;

using DG.Tweening;

using Boomlagoon.JSON;



public class TargetRotate : MonoBehaviour, ITarget {



    public bool playOnAwake;

    public Transform target;

    private float leftRotation;

    private float rightRotation;

    /// <summary>
    /// Rotation being tweened; UpdateRotation copies it to the rigidbody.
    /// </summary>
    public Quaternion myRotation;

    private float animationDelay;

    private float rotateInterval = 2f;

    private float rotateDuration = 2f;

    private int animationDirection;

    private ParticleSystem particleTargetHit;

    private Transform targetIndicator;

    private Rigidbody cachedRigibody;

    /// <summary>
    /// Used only as a timer: tweening it by a small amount for a set duration just delays an
    /// OnComplete callback.
    /// </summary>
    [HideInInspector]public float delayVar;

    private bool hit;



    public void SetTarget(StageObject.TargetInfo targetInfo)

    {

        hit = false;

        // The indicator sits flat on the ground (y 0.01, turned 90 degrees about x) below the
        // target's x position.
        targetIndicator = ParticleManager.Instance.targetIndicator.Spawn(new Vector3(targetInfo.position.x, 0.01f, 0), Quaternion.Euler(90, 0, 0));

        targetIndicator.parent = StageManager.Instance.stageObjectsParent;

        particleTargetHit = ParticleManager.Instance.particleTargetHit.Spawn();

        

        transform.position = targetInfo.position;

        // Only the z scale changes, so height stretches the target along local z.
        target.localScale = new Vector3(target.localScale.x, target.localScale.y, targetInfo.height);



        animationDelay = targetInfo.animationDelay;

        animationDirection = targetInfo.animationDirection;



        // The start tilt is the side the first swing moves away from: a direction of 1 starts at
        // 30 degrees and swings to -30; 0 starts at 0; other values start at 30 times the
        // direction and swing to 30.
        transform.localEulerAngles = new Vector3(targetInfo.rotation.x, targetInfo.rotation.y, (30 * animationDirection));



        leftRotation = 30;

        rightRotation = -30;

        myRotation = cachedRigibody.rotation;



        // Waits animationDelay plus 1 second before the first swing.
        DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 0.1f, animationDelay + 1).OnComplete(PlayAnimation).SetId("DelayVar");

    }



    void Awake()

    {

        cachedRigibody = GetComponent<Rigidbody>();



        if(playOnAwake)

        {

            // The swing spans 60 degrees below the current tilt, e.g. z of 30 gives left 30 and
            // right -30. With animationDirection still 0 and animationDelay 0, the first swing is
            // RotateLeft after 1 second.
            leftRotation = transform.localEulerAngles.z;

            rightRotation = transform.localEulerAngles.z - 60;

            myRotation = cachedRigibody.rotation;

            DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 0.1f, animationDelay + 1).OnComplete(PlayAnimation).SetId("DelayVar");

        }



    }



    void PlayAnimation()

    {

        if(animationDirection == 1)

        {

            RotateRight();

        }

        else

        {

            RotateLeft();

        }

    }



    private void UpdateRotation()

    {

        // Keeps only the z and w parts so the body turns about z alone.
        cachedRigibody.MoveRotation(new Quaternion(0, 0, myRotation.z, myRotation.w));

    }



    void RotateRight() {

        DOTween.To(()=> myRotation, x => myRotation = x, new Vector3(0, 0, rightRotation), rotateDuration).SetEase(Ease.InOutCubic).SetUpdate(UpdateType.Fixed).OnUpdate(UpdateRotation).SetId("MyPosition");

        // The interval equals the swing duration (2s each), so the next swing starts as this one
        // ends, giving an endless ping-pong.
        DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 1, rotateInterval).OnComplete(RotateLeft).SetId("DelayVar");

    }



    void RotateLeft()

    {

        DOTween.To(()=> myRotation, x => myRotation = x, new Vector3(0, 0, leftRotation), rotateDuration).SetEase(Ease.InOutCubic).SetUpdate(UpdateType.Fixed).OnUpdate(UpdateRotation).SetId("MyPosition");

        DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 1, rotateInterval).OnComplete(RotateRight).SetId("DelayVar");

    }



    public void HitTarget(Hoop hoop)

    {

        // The hoop is disabled and marked on every hit, first or repeated.
        hoop.StartCoroutine("DisableHoop");

        hoop.hitTarget = true;

        

        if(!hit)

        {

            hit = true;

            SoundManager.PlaySFX("target-hit-explosion");

            particleTargetHit.transform.position = targetIndicator.position;

            particleTargetHit.transform.localEulerAngles = new Vector3(-90, 0, 0);

            particleTargetHit.Play();

            // The indicator is recycled on the first hit only.
            targetIndicator.Recycle();

            GameManager.Instance.HitTarget();

            ScreenManager.Instance.AnimateScore(GameManager.pointsHitTarget, new Vector3(transform.localPosition.x, transform.localPosition.y + 2.5f, transform.localPosition.z - 1.5f));

        }

        else

        {

            GameManager.Instance.HitTargetAgain();

            ScreenManager.Instance.AnimateScore(GameManager.pointsHitTargetAgain, new Vector3(transform.localPosition.x, transform.localPosition.y + 2.5f, transform.localPosition.z - 1.5f));

        }

        

        // Counted on every hit, including repeats.
        SaveManager.Instance.QtySticks++;

    }



    public void PauseAnimation()

    {

        // DOTween pauses every tween with this id, so every swinging target in the scene is paused
        // together.
        DOTween.Pause("MyPosition");

        DOTween.Pause("DelayVar");

    }



    public void RestartAnimation()

    {

        DOTween.Play("MyPosition");

        DOTween.Play("DelayVar");

    }

}
