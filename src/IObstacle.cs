/*
 * Contract for obstacles that are set up from stage data, react to hoop hits, and can pause and
 * restart their animation.
 */
using UnityEngine;

public interface IObstacle {
	void SetObstacle (StageObject.ObstacletInfo obstacletInfo);
	void HitObstacle (Hoop hoop);
	void PauseAnimation ();
	void RestartAnimation ();

}
