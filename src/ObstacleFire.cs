/*
 * Runs a fire obstacle that burns and rests in turns, and slows and disables any unshielded hoop
 * that touches the flame. After SetObstacle's first delay, StartFire, EnableCol, StopParticle and
 * DisableCol call each other through timer tweens, so the cycle repeats until those tweens are
 * killed. The trigger child is flattened to zero height while resting and grown back when lit.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class ObstacleFire : MonoBehaviour, IObstacle {
	public bool playOnAwake;
	public ParticleSystem particleFire;
	public Transform pepperCandy;
	private float animationDelay;

	public float fireInterval = 2f;

	public Vector3 originalScale;

	public BoxCollider colliderFire;

	[HideInInspector]
	public float delayVar;

	private bool particlePlaying;

	public Transform objects;

	/// <summary>
	/// Recreated empty on each SetObstacle and handed to Hoop.ScoreObstacle.
	/// </summary>
	private List<int> hitHoopsIds;

	public void SetObstacle(StageObject.ObstacletInfo obstacleInfo) {
		hitHoopsIds = new List<int>();
		particleFire.Stop();
		transform.position = obstacleInfo.position;
		transform.localScale = obstacleInfo.size;
		colliderFire.transform.localScale = new Vector3(1f, 0f, 1f);
		colliderFire.enabled = false;
		pepperCandy.localScale = originalScale;
		animationDelay = obstacleInfo.animationDelay;
		DOTween.To(() => delayVar, x => delayVar = x, delayVar + 0.1f, animationDelay + 1f).OnComplete(PlayAnimation).SetId("DelayVar");
	}

	void Awake() {
		originalScale = pepperCandy.localScale;
		if (playOnAwake) {
			// animationDelay is still 0 during Awake, so this first wait is 1 s.
			DOTween.To(() => delayVar, x => delayVar = x, delayVar + 0.1f, animationDelay + 1f).OnComplete(PlayAnimation).SetId("DelayVar");
		}
	}

	void PlayAnimation() {
		StartFire();
	}

	/// <summary>
	/// Lights the fire and grows its trigger to full height; EnableCol times the burn.
	/// </summary>
	void StartFire() {
		particleFire.Play();
		particlePlaying = true;
		colliderFire.enabled = true;
		colliderFire.transform.DOScale(Vector3.one, 0.3f);
		// Two yoyo loops grow the candy to 1.2 times its size and back, 0.15 s each way.
		pepperCandy.DOScale(originalScale * 1.2f, 0.15f).SetLoops(2, LoopType.Yoyo);
		EnableCol();
	}

	void StopParticle() {
		particleFire.Stop();
		particlePlaying = false;
		DisableCol();
	}

	void EnableCol() {
		// With fireInterval 2, the flame burns for 2 s, then DisableCol waits another 2 s before
		// relighting.
		DOTween.To(() => delayVar, x => delayVar = x, delayVar + 0.1f, fireInterval).OnComplete(StopParticle).SetId("DelayVar");
	}

	void DisableCol() {
		colliderFire.enabled = false;
		colliderFire.transform.localScale = new Vector3(1f, 0f, 1f);
		DOTween.To(() => delayVar, x => delayVar = x, delayVar + 0.1f, fireInterval).OnComplete(StartFire).SetId("DelayVar");
	}

	void OnTriggerEnter(Collider col) {
		Hoop hoop = col.transform.parent.parent.parent.GetComponent<Hoop>();
		if (!hoop.shield) {
			// Divides the velocity by 6: for example, (12, 6, 0) becomes (2, 1, 0).
			hoop.cachedRigidbody.velocity = hoop.cachedRigidbody.velocity / 6;
			hoop.transform.FindChild("Donut").GetComponent<Renderer>().material.color = new Color(0.1f, 0.1f, 0.1f);
			// DisableHoop is started by name, so the Hoop component must have a coroutine with
			// exactly that name.
			hoop.StartCoroutine("DisableHoop");
		}
	}

	/// <summary>
	/// Scores each hoop once per setup, with the same rising combo as the bomb.
	/// </summary>
	public void HitObstacle(Hoop hoop) {
		hoop.ScoreObstacle(hitHoopsIds, transform);
	}

	public void PauseAnimation() {
		particleFire.Pause();
		// Pausing by id also pauses every other tween tagged "DelayVar", in any obstacle.
		DOTween.Pause("DelayVar");
		DOTween.Pause(colliderFire.transform);
		DOTween.Pause(pepperCandy);
	}

	public void RestartAnimation() {
		// Only a fire that was burning resumes its particle.
		if (particlePlaying) {
			particleFire.Play();
		}
		DOTween.Play("DelayVar");
		DOTween.Play(colliderFire.transform);
		DOTween.Play(pepperCandy);
	}
}
