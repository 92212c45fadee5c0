/*
 * Plays the roulette tick sound each time a collider enters this object's trigger.
 */
using UnityEngine;

public class RoulleteAnimation : MonoBehaviour {
	void OnTriggerEnter(Collider col){
		SoundManager.PlaySFX("roulette-tic");
	}
}
