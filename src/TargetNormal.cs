/*
 * Keeps a target still: it is placed and scored but never moves, so its pause and restart hooks do
 * nothing. Its ground marker and hit particle are fixed references that are shown, hidden or
 * played in place rather than spawned at each setup.
 */
using UnityEngine;

public class TargetNormal : MonoBehaviour, ITarget {

	public Transform target;
	public ParticleSystem particleTargetHit;
	public GameObject targetIndicator;
	private bool hit;

	public void SetTarget(StageObject.TargetInfo targetInfo) {		
		hit = false;
		
		// This shows again the marker that the first hit hides.
		targetIndicator.SetActive(true);

		transform.position = targetInfo.position;
		target.localScale = new Vector3(target.localScale.x, target.localScale.y, targetInfo.height);
		
		transform.localEulerAngles = targetInfo.rotation;
	}
	
	public void HitTarget(Hoop hoop) {
		hoop.StartCoroutine("DisableHoop");
		hoop.hitTarget = true;
		// Repeat hits still score, with pointsHitTargetAgain, but skip the effect.
		if (!this.hit) {
			this.hit = true;
			SoundManager.PlaySFX("target-hit-explosion");
			this.particleTargetHit.Play();
			targetIndicator.SetActive(false);
			GameManager.Instance.HitTarget();	
			ScreenManager.Instance.AnimateScore(GameManager.pointsHitTarget, new Vector3(transform.localPosition.x, transform.localPosition.y + 2f, transform.localPosition.z - 1.5f));
		} else {
			GameManager.Instance.HitTargetAgain();
			ScreenManager.Instance.AnimateScore(GameManager.pointsHitTargetAgain, new Vector3(transform.localPosition.x, transform.localPosition.y + 2f, transform.localPosition.z - 1.5f));	
		}
		SaveManager.Instance.QtySticks++;
	}
	
	
	public void PauseAnimation() {
		
	}
	
	public void RestartAnimation() {
		
	}
	
	
}
