/*
 * Contract for components that start all their tween animations through a single call.
 */
using UnityEngine;
using DG.Tweening;

public interface InterfaceTweenAnimation {

	void PlayTweens();
}
