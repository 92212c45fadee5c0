using UnityEngine;

/// <summary>
/// Pools the target indicator and hit particle that the moving targets spawn in SetTarget.
/// </summary>
public class ParticleManager : MonoBehaviour {

	public static ParticleManager Instance;

	public Transform targetIndicator;
	public ParticleSystem particleTargetHit;

	void Awake() {
		Instance = this;
		targetIndicator.CreatePool(5);
		particleTargetHit.CreatePool(5);
	}
}
