/*
 * Contract for targets that are set up from stage target info, hit by a hoop, and able to pause
 * and restart their animation.
 */
using UnityEngine;

public interface ITarget {
	void SetTarget(StageObject.TargetInfo targetInfo);
	void HitTarget(Hoop hoop);
	void PauseAnimation();
	void RestartAnimation();
}
