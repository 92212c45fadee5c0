/*
 * Places a winged bomb obstacle from the stage data, waits a per-obstacle delay, then starts its
 * endless flight animation. SetObstacle undoes what an explosion changed, because OnTriggerEnter
 * hides the model and disables the collider. Pause and restart act on the shared "DelayVar" id and
 * on the tweens of the wings and model.
 */
using UnityEngine;
using DG.Tweening;

public partial class ObstacleBomb : MonoBehaviour, IObstacle {
	public GameObject objects;
	public Transform bombModel;
	public Transform wingLeft;
	public Transform wingRight;

	public ParticleSystem particleExplosion;

	private float animationDelay;

	[HideInInspector]
	public float delayVar;

	public void SetObstacle(StageObject.ObstacletInfo obstacleInfo) {
		transform.position = obstacleInfo.position;
		transform.localScale = obstacleInfo.size;
		GetComponent<Collider>().enabled = true;
		objects.SetActive(true);
		wingLeft.localEulerAngles = Vector3.zero;
		wingRight.localEulerAngles = new Vector3(0, 180, 0);
		animationDelay = obstacleInfo.animationDelay;
		// delayVar is only a timer: tweening it by 0.1 over animationDelay + 1 seconds, after a
		// random 0 to 0.5 s start, calls PlayAnimation, so with a delay of 2 the flight starts 3
		// to 3.5 s later.
		DOTween.To(() => delayVar, x => delayVar = x, delayVar + 0.1f, animationDelay + 1f).OnComplete(PlayAnimation).SetDelay(Random.Range(0f, 0.5f)).SetId("DelayVar");
	}

	public void HitObstacle(Hoop hoop) {

	}

	void PlayAnimation() {
		Fly();
	}

	/// <summary>
	/// Decoration only: the wings flap and the model bobs up to y 0.3 and back, endlessly.
	/// </summary>
	void Fly() {
		wingLeft.DOLocalRotate(new Vector3(0, 0, 40), 0.1f).SetLoops(-1, LoopType.Yoyo);
		wingRight.DOLocalRotate(new Vector3(0, 180, 40), 0.1f).SetLoops(-1, LoopType.Yoyo);
		bombModel.DOLocalMove(new Vector3(bombModel.localPosition.x, 0.3f, bombModel.localPosition.z), 0.6f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
	}

	public void PauseAnimation() {
		DOTween.Pause("DelayVar");
		DOTween.Pause(wingLeft);
		DOTween.Pause(wingRight);
		DOTween.Pause(bombModel);
	}

	public void RestartAnimation() {
		DOTween.Play("DelayVar");
		DOTween.Play(wingLeft);
		DOTween.Play(wingRight);
		DOTween.Play(bombModel);
	}

	void OnTriggerEnter(Collider col) {
		if (!GameManager.Instance.dragPowerupEnabled) {
			// The trigger collider must sit exactly three levels below the object that holds Hoop,
			// or this lookup finds nothing.
			Hoop hoop = col.transform.parent.parent.parent.GetComponent<Hoop>();
			if (!hoop.shield) {
				CameraController.Instance.CancelFollow();
				hoop.nameLastObstacledHit = name;
				hoop.cachedRigidbody.AddExplosionForce(30000f, transform.position, 3f);
			}
			hoop.ScoreObstacleHit(transform);
			hoop.hitsInBomb++;
			// The equality check fires the achievement once, on exactly the fourth bomb hit.
			if (hoop.hitsInBomb == 4) {
				SaveManager.Instance.AchievementBombs();
			}
		}
		SoundManager.PlaySFX("bomb");
		particleExplosion.Play();
		objects.SetActive(false);
		GetComponent<Collider>().enabled = false;
	}
}
