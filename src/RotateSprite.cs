using UnityEngine;

/// <summary>
/// Spins its transform about z while enabled (loading spinner, sun rays).
/// </summary>
public class RotateSprite : MonoBehaviour {

	// Degrees per second
	public float speed = 90f;

	void Update() {
		transform.Rotate(Vector3.back * Time.deltaTime * speed);
	}
}
