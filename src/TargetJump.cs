/*
 * Makes a target hop straight up and down in place and scores hoop hits on it. SetTarget, or Awake
 * when playOnAwake is set, starts a timer tween on delayVar that calls PlayAnimation when it ends,
 * and Jump reschedules itself the same way, so the hops repeat. The height tween writes
 * myPosition.y, and UpdatePosition copies it into the Rigidbody.
 */
using UnityEngine;
using DG.Tweening;

public partial class TargetJump : MonoBehaviour, ITarget {
	
	public bool playOnAwake;
	public Transform targetBase;
	public Transform target;
	[HideInInspector]
	public float delayVar;
	public Vector3 myPosition;
	private float animationDelay;
	
	// Jump
	private float jumpInterval = 3f;
	public float jumpHeight = 3f;
	private bool hit;
	public Vector3 originalScale;
	private Rigidbody cachedRigidbody;
	private ParticleSystem particleTargetHit;
	private Transform targetIndicator;
	
	public void SetTarget(StageObject.TargetInfo targetInfo) {
		delayVar = 0f;
		
		hit = false;
		
		// The ground marker lies flat, just above y = 0, under the target's x, and HitTarget puts
		// the hit particle there.
		targetIndicator = ParticleManager.Instance.targetIndicator.Spawn(new Vector3(targetInfo.position.x, 0.01f, 0f), Quaternion.Euler(90f, 0f, 0f));
		targetIndicator.parent = StageManager.Instance.stageObjectsParent;
		particleTargetHit = ParticleManager.Instance.particleTargetHit.Spawn();
		transform.position = targetInfo.position;
		transform.localEulerAngles = targetInfo.rotation;
		
		myPosition = transform.position;
		// The peak is 5 units above the placed height, so y = 1 peaks at 6.
		jumpHeight = transform.position.y + 5f;
		
		target.localScale = new Vector3(target.localScale.x, target.localScale.y, targetInfo.height);
		
		targetBase.localScale = originalScale;
		
		this.animationDelay = targetInfo.animationDelay;
		
		// The value of delayVar does not matter here, because the tween only serves as a timer:
		// with animationDelay 0.5, the first hop comes 1.5 s after setup.
		DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 0.1f, this.animationDelay + 1f).SetId("DelayVar").OnComplete(PlayAnimation);
	}
	
	void Awake() {
		cachedRigidbody = GetComponent<Rigidbody>();
		originalScale = targetBase.localScale;
		
		if (playOnAwake) {
			myPosition = transform.position;
			jumpHeight = transform.position.y + 5f;
			// Jump
			DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 0.1f, this.animationDelay + 1f).SetId("DelayVar").OnComplete(PlayAnimation);
		}
	}
	
	void PlayAnimation() {
		Jump();
			
	}
	
	void UpdatePosition() {
		cachedRigidbody.MovePosition(new Vector3(cachedRigidbody.position.x, myPosition.y, cachedRigidbody.position.z));
	}
	
	public void HitTarget(Hoop hoop) {
		hoop.StartCoroutine("DisableHoop");
		hoop.hitTarget = true;
		// Only the first hit plays the effect, recycles the marker and scores pointsHitTarget,
		// while every hit disables the hoop and counts a stick.
		if (!this.hit) {
			this.hit = true;
			SoundManager.PlaySFX("target-hit-explosion");
			this.particleTargetHit.transform.position = targetIndicator.position;
			this.particleTargetHit.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
			this.particleTargetHit.Play();
			targetIndicator.Recycle();
			GameManager.Instance.HitTarget();
			ScreenManager.Instance.AnimateScore(GameManager.pointsHitTarget, new Vector3(transform.localPosition.x, transform.localPosition.y + 2f, transform.localPosition.z - 1.5f));
		} else {
			GameManager.Instance.HitTargetAgain();
			ScreenManager.Instance.AnimateScore(GameManager.pointsHitTargetAgain, new Vector3(transform.localPosition.x, transform.localPosition.y + 2f, transform.localPosition.z - 1.5f));	
		}
		SaveManager.Instance.QtySticks++;
	}
	
	/// <summary>
	/// Squashes the base, then rises to jumpHeight and falls back; the next jump comes jumpInterval
	/// seconds later.
	/// </summary>
	void Jump() {
		targetBase.DOScale(new Vector3(originalScale.x * 1.2f, originalScale.y * 0.7f, originalScale.z * 1.2f), 0.15f).SetLoops(2, LoopType.Yoyo);
		// The fixed update matches the physics steps of MovePosition. The rise takes 0.5 s and the
		// yoyo loop brings the target back down, so it lands 1.15 s after the call.
		DOTween.To(()=> myPosition.y, y=> myPosition.y = y, jumpHeight, 0.5f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo).SetDelay(0.15f).SetUpdate(UpdateType.Fixed).OnUpdate(UpdatePosition).SetId("MyPosition");
		// This timer is counted from the call, so a hop starts every 3 s.
		DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 1f, jumpInterval).OnComplete(Jump).SetId("DelayVar");
	}
	
	public void PauseAnimation() {
		DOTween.Pause("MyPosition");
		// Pausing by id also pauses tweens with that id on other targets.
		DOTween.Pause("DelayVar");
		DOTween.Pause(targetBase);
	}
	
	public void RestartAnimation() {
		DOTween.Play("MyPosition");
		DOTween.Play("DelayVar");
		DOTween.Play(targetBase);
	}
	
}
