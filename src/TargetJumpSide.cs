/*
 * Makes a target hop sideways between two x positions, changing direction each time, and scores
 * hoop hits on it. Setup fixes a 6-unit range from the placed x and starts a timer tween whose end
 * calls PlayAnimation. JumpRight and JumpLeft each start a hop and schedule the other, so the hops
 * alternate every jumpInterval. JumpTo tweens myPosition.x and myPosition.y separately, and the
 * OnUpdate of the y tween copies both into the Rigidbody and the ground marker.
 */
using UnityEngine;
using DG.Tweening;

public partial class TargetJumpSide : MonoBehaviour, ITarget {

	public bool playOnAwake;
	public Transform targetBase;
	public Transform target;
	[HideInInspector]
	public float delayVar;
	public Vector3 myPosition;
	private float animationDelay;
	private int animationDirection;
	
	// Jump Side
	private float startHeight;
	private float jumpInterval = 2f;
	public float leftPos = -2f;
	public float rightPos = 4f;
	public float jumpHeight = 3f;
	private Rigidbody cachedRigidbody;
	private bool hit;
	public Vector3 originalScale;
	private ParticleSystem particleTargetHit;
	private Transform targetIndicator;
	
	public void SetTarget(StageObject.TargetInfo targetInfo) {	
		hit = false;

		targetIndicator = ParticleManager.Instance.targetIndicator.Spawn(new Vector3(targetInfo.position.x, 0.01f, 0f), Quaternion.Euler(90f, 0f, 0f));
		targetIndicator.parent = StageManager.Instance.stageObjectsParent;
		particleTargetHit = ParticleManager.Instance.particleTargetHit.Spawn();
		transform.position = targetInfo.position;
		myPosition = transform.position;
		target.localScale = new Vector3(target.localScale.x, target.localScale.y, targetInfo.height);
		
		transform.localEulerAngles = targetInfo.rotation;
		
		targetBase.localScale = originalScale;
		
		this.animationDirection = targetInfo.animationDirection;
		// Direction 1 spans from the placed x to 6 units to its right and starts with a right hop,
		// while any other value spans 6 units to the left and starts leftward. For example, x = 2
		// with direction 1 gives leftPos 2 and rightPos 8, so the target hops to 8 and then back
		// to 2.
		if (this.animationDirection == 1) {
			this.rightPos = transform.position.x + 6f;
			this.leftPos = transform.position.x;
		} else {
			this.rightPos = transform.position.x;
			this.leftPos = transform.position.x - 6f;
		}
		jumpHeight = transform.position.y + 5f;
		this.animationDelay = targetInfo.animationDelay;
		
		// Only the duration of this tween matters, so the first hop comes animationDelay + 1 s
		// after setup.
		DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 0.1f, this.animationDelay + 1f).SetId("DelayVar").OnComplete(PlayAnimation);
	}
	
	void Awake() {
		cachedRigidbody = GetComponent<Rigidbody>();
		originalScale = targetBase.localScale;
		
		if (playOnAwake) {
			myPosition = transform.position;
			rightPos = transform.position.x + 6f;
			leftPos = transform.position.x;
			jumpHeight = transform.position.y + 5f;
			// This forces the rightward layout, matching the range set just above.
			animationDirection = 1;
			DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 0.1f, this.animationDelay + 1f).SetId("DelayVar").OnComplete(PlayAnimation);
		}
	}
	
	void PlayAnimation() {
		if (this.animationDirection == 1) {
			JumpRight();
		} else {
			JumpLeft();
		}
	}
	
	void UpdatePosition() {
		cachedRigidbody.MovePosition(new Vector3(myPosition.x, myPosition.y, cachedRigidbody.position.z));
		// This keeps the marker under the target as it moves along x.
		targetIndicator.SetLocalPositionX(myPosition.x);
	}
	
	public void HitTarget(Hoop hoop) {
		hoop.StartCoroutine("DisableHoop");
		hoop.hitTarget = true;
		// Only the first hit plays the effect and recycles the marker, while repeat hits score
		// pointsHitTargetAgain.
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
	
	void JumpRight() {
		JumpTo(rightPos);
		// A hop starts every 2 s, and each hop lasts 1.15 s, counting the 0.15 s squash delay.
		DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 1f, jumpInterval).OnComplete(JumpLeft).SetId("DelayVar");
	}
	
	void JumpLeft() {
		JumpTo(leftPos);
		DOTween.To(()=> delayVar, x=> delayVar = x, delayVar + 1f, jumpInterval).OnComplete(JumpRight).SetId("DelayVar");
	}
	
	/// <summary>
	/// Squashes the base, then arcs to x: up to jumpHeight and back down to the take-off height.
	/// </summary>
	void JumpTo(float x) {
		targetBase.DOScale(new Vector3(originalScale.x * 1.2f, originalScale.y * 0.7f, originalScale.z * 1.2f), 0.15f).SetLoops(2, LoopType.Yoyo);
		// This tween has no OnUpdate, because UpdatePosition, driven by the y tween, also writes
		// this x. Both tweens last 1 s after the same delay, so the move across and the fall end
		// together.
		DOTween.To(()=> myPosition.x, px=> myPosition.x = px, x, 1f).SetDelay(0.15f).SetUpdate(UpdateType.Fixed).SetId("MyPosition");
		DOTween.To(()=> myPosition.y, py=> myPosition.y = py, jumpHeight, 0.5f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo).SetDelay(0.15f).SetUpdate(UpdateType.Fixed).OnUpdate(UpdatePosition).SetId("MyPosition");
	}
	
	public void PauseAnimation() {
		DOTween.Pause("MyPosition");
		DOTween.Pause("DelayVar");
		DOTween.Pause(targetBase);
	}
	
	public void RestartAnimation() {
		DOTween.Play("MyPosition");
		DOTween.Play("DelayVar");
		DOTween.Play(targetBase);
	}
	
}
