/*
 * Makes a flying obstacle that hovers in place with flapping wings once its start delay ends.
 * Awake records the wings' starting angles, which SetObstacle restores and PlayAnimation flaps
 * around. The hover tweens the base height held in myPosition and pushes it into the rigidbody on
 * each fixed step, changing only y.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class ObstacleFly : MonoBehaviour, IObstacle {
	public Transform wingLeft;
	public Transform wingRight;
	private Vector3 wingLeftStartRotation;
	private Vector3 wingRightStartRotation;

	public bool playOnAwake;
	public Vector3 myPosition;
	private float animationDelay;
	private Rigidbody cachedRigidbody;

	[HideInInspector]
	public float delayVar;

	public Transform objects;

	private List<int> hitHoopsIds;

	public void SetObstacle(StageObject.ObstacletInfo obstacleInfo) {
		hitHoopsIds = new List<int>();
		transform.position = obstacleInfo.position;
		myPosition = transform.position;
		animationDelay = obstacleInfo.animationDelay;
		transform.localEulerAngles = new Vector3(-20f, 0f, 0f);
		wingLeft.localEulerAngles = wingLeftStartRotation;
		wingRight.localEulerAngles = wingRightStartRotation;
		DOTween.To(() => delayVar, x => delayVar = x, delayVar + 0.1f, animationDelay + 1f).OnComplete(PlayAnimation);
	}

	void Awake() {
		cachedRigidbody = GetComponent<Rigidbody>();
		wingLeftStartRotation = wingLeft.localEulerAngles;
		wingRightStartRotation = wingRight.localEulerAngles;
		if (playOnAwake) {
			myPosition = transform.position;
			transform.localEulerAngles = new Vector3(-20f, 0f, 0f);
			// animationDelay is still 0 here, so the hover begins 1 s after Awake.
			DOTween.To(() => delayVar, x => delayVar = x, delayVar + 0.1f, animationDelay + 1f).OnComplete(PlayAnimation);
		}
	}

	/// <summary>
	/// Flaps the wings and hovers half a unit up and down from its height, endlessly.
	/// </summary>
	void PlayAnimation() {
		wingLeft.DOLocalRotate(wingLeftStartRotation + new Vector3(0f, 0f, 40f), 0.1f).SetLoops(-1, LoopType.Yoyo);
		wingRight.DOLocalRotate(wingRightStartRotation + new Vector3(0f, 0f, 40f), 0.1f).SetLoops(-1, LoopType.Yoyo);
		// From a base y of 4, the body rises to 4.5 over 1 s and sinks back. The tween runs in the
		// fixed update, so the rigidbody moves on physics steps.
		DOTween.To(() => myPosition.y, y => myPosition.y = y, myPosition.y + 0.5f, 1f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetUpdate(UpdateType.Fixed).OnUpdate(UpdatePosition).SetId("MyPosition");
	}

	void UpdatePosition() {
		// MovePosition moves the rigidbody through the physics step instead of setting the
		// transform directly.
		cachedRigidbody.MovePosition(new Vector3(cachedRigidbody.position.x, myPosition.y, cachedRigidbody.position.z));
	}

	/// <summary>
	/// Scores each hoop once per setup, with the same rising combo as the bomb.
	/// </summary>
	public void HitObstacle(Hoop hoop) {
		hoop.ScoreObstacle(hitHoopsIds, transform);
	}

	public void PauseAnimation() {
		// DOTween ids are global, so this pauses the hover of every fly obstacle.
		DOTween.Pause("MyPosition");
		DOTween.Pause("DelayVar");
		DOTween.Pause(wingLeft);
		DOTween.Pause(wingRight);
	}

	public void RestartAnimation() {
		DOTween.Play("MyPosition");
		DOTween.Play("DelayVar");
		DOTween.Play(wingLeft);
		DOTween.Play(wingRight);
	}
}
