using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The thrown donut. It waits kinematic at the launcher until GameController launches it, passes
/// its contacts on to targets and obstacles, and leaves play once when it sticks, explodes or
/// times out.
/// </summary>
// Prefab: Hoop (this, Rigidbody) / Donut (Renderer) / Colliders (colliders) / ring colliders, so a collider's parent.parent.parent is the Hoop; ChangeDonutCollider is a child outside Colliders.
public class Hoop : MonoBehaviour
{
    public Transform cachedTransform;
    public Rigidbody cachedRigidbody;
    public ParticleSystem particleAim;
    public GameObject colliders;                            //The ring colliders, off while dragged
    public GameObject changeDonutCollider;                  //The ChangeDonutCollider trigger, on only for the drag power-up

    public int id;                                          //Unique in a game, so obstacles score each hoop once
    public bool launched;
    public bool hitTarget;
    public bool shield;
    public int consecutiveHits;
    public int hitsInBomb;
    public string nameLastObstacledHit;

    private bool leftPlay;
    private Material donutMaterial;
    private Color donutColor;

    void Awake()
    {
        cachedTransform = transform;
        cachedRigidbody = GetComponent<Rigidbody>();
        // ObstacleFire blackens the donut, so the colour is kept for the pooled hoop's next use.
        donutMaterial = cachedTransform.FindChild("Donut").GetComponent<Renderer>().material;
        donutColor = donutMaterial.color;
    }

    public void Initialize(int index)
    {
        id = index;
        launched = false;
        hitTarget = false;
        shield = false;
        consecutiveHits = 0;
        hitsInBomb = 0;
        nameLastObstacledHit = null;
        leftPlay = false;

        // Kinematic until Launch, or the hoop would fall off the launcher.
        cachedRigidbody.isKinematic = true;
        cachedRigidbody.velocity = Vector3.zero;
        cachedRigidbody.angularVelocity = Vector3.zero;
        cachedTransform.localScale = Vector3.one;
        donutMaterial.color = donutColor;
        SetDragMode(false);
        changeDonutCollider.SetActive(false);
        particleAim.Stop();

        // EndStage disables the hoops it finds under hoopsParent.
        cachedTransform.parent = StageManager.Instance.hoopsParent;
    }

    public void LaunchAnimate()
    {
        // A short pop in size shows that the donut can be thrown.
        float size = 0.6f;
        DOTween.To(() => size, x => { size = x; cachedTransform.localScale = Vector3.one * x; }, 1f, 0.2f);
    }

    void OnTriggerEnter(Collider col)
    {
        // Only a hoop in flight hits anything, and a stuck one no longer scores on its target.
        if (!launched)
            return;

        ITarget target = col.gameObject.GetComponent(typeof(ITarget)) as ITarget;
        if (target != null)
        {
            if (!hitTarget)
                target.HitTarget(this);
            return;
        }

        ObstacleSolidCollider obstacle = col.GetComponent<ObstacleSolidCollider>();
        if (obstacle != null)
            obstacle.obstacleScript.HitObstacle(this);
    }

    /// <summary>
    /// An obstacle's hit scores this hoop once (the obstacle keeps hitHoopsIds), with the bomb's
    /// rising combo.
    /// </summary>
    public void ScoreObstacle(List<int> hitHoopsIds, Transform obstacle)
    {
        if (hitHoopsIds.Contains(id))
            return;
        hitHoopsIds.Add(id);
        ScoreObstacleHit(obstacle);
    }

    /// <summary>
    /// Scores pointsHitObstacle[consecutiveHits] at the obstacle, which is clamped to 0..3 next, so
    /// the table needs at least 4 entries; the score sound rises with each hit.
    /// </summary>
    public void ScoreObstacleHit(Transform obstacle)
    {
        ScreenManager.Instance.AnimateScore(GameManager.pointsHitObstacle[consecutiveHits], new Vector3(obstacle.localPosition.x, obstacle.localPosition.y, obstacle.localPosition.z - 2f));
        consecutiveHits = Mathf.Clamp(consecutiveHits + 1, 0, 3);
        SoundManager.PlaySFX("score", false, 0f, float.MaxValue, GameManager.Instance.pitchScore);
        GameManager.Instance.pitchScore += 0.15f;
    }

    public void EnableShield()
    {
        shield = true;
    }

    /// <summary>
    /// The drag uses up this hoop's launch (ReleaseDonutDrag), so the hoop counts as launched and
    /// leaves play like a thrown one when it sticks.
    /// </summary>
    public void EnableDrag()
    {
        launched = true;
        cachedRigidbody.isKinematic = false;
        changeDonutCollider.SetActive(true);
    }

    public void SetDragMode(bool enabled)
    {
        // While dragged the ring passes through objects; ChangeDonutCollider turns it solid again
        // while something is inside the donut.
        colliders.SetActive(!enabled);
    }

    public void SetRigidbody(bool enabled)
    {
        // Held by the finger the donut does not fall; released, it falls again.
        cachedRigidbody.isKinematic = enabled;
    }

    void DisableAfterLaunch()
    {
        LeavePlay();
    }

    IEnumerator DisableHoop()
    {
        // Targets start this before they count the hit, so leaving play waits for the count. The
        // donut stays stuck until EndStage.
        yield return new WaitForSeconds(0.5f);
        LeavePlay();
    }

    IEnumerator ExplodeHoop()
    {
        if (!launched || leftPlay)
            yield break;

        LeavePlay();
        Disable();
    }

    /// <summary>
    /// Runs once per launched hoop. With no launch left, no hoop in play and targets left, the
    /// stage is lost.
    /// </summary>
    void LeavePlay()
    {
        if (!launched || leftPlay)
            return;

        leftPlay = true;
        CancelInvoke("DisableAfterLaunch");
        GameController.Instance.qtyActiveHoops--;

        // The drag power-up ends with its hoop; ReleaseDonutDrag spawned no next hoop.
        if (GameManager.Instance.dragPowerupEnabled && GameController.Instance.currentHoop == this)
        {
            GameManager.Instance.EndDragPowerup();
            if (GameManager.Instance.Launches > 0)
                GameController.Instance.SpawnHoop();
        }

        if (GameManager.Instance.Launches <= 0 && GameController.Instance.qtyActiveHoops <= 0
            && GameManager.Instance.gameState == GameManager.GameState.Playing
            && GameManager.Instance.targetsReached < StageManager.Instance.currentStage.qtyTargets)
        {
            GameManager.Instance.EndGame();
        }
    }

    public void Disable()
    {
        CancelInvoke("DisableAfterLaunch");
        StopAllCoroutines();
        cachedTransform.Recycle();
    }
}
