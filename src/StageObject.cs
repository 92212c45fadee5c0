/*
 * Keeps the editor data of one placed stage object in the struct that matches its type string,
 * "Obstacle" or "Target", and keeps that struct in step with the transform. Initialize must run
 * first because it sets type, and every setter and getter branches on it. With any other type,
 * setters do nothing and getters return defaults. StageCreator copies the structs into a Stage
 * when testing.
 */
using UnityEngine;

public class StageObject : MonoBehaviour {
	public string type;

	/// <summary>
	/// A value type, so assigning it elsewhere copies all of its fields.
	/// </summary>
	public struct ObstacletInfo {
		public int id;
		public string type;
		public Vector3 position;
		public Vector3 size;
		public float animationDelay;
		public float animationDistance;
		public float animationSpeed;
		public int animationDirection;
	}

	public ObstacletInfo obstacleInfo;

	public struct TargetInfo {
		public int id;
		public string type;
		public Vector3 position;
		public Vector3 rotation;
		public float height;
		public float animationDelay;
		public int animationDirection;
	}

	public TargetInfo targetInfo;

	public void Initialize(int id, string type) {
		this.type = type;
		if (type == "Obstacle") {
			obstacleInfo.id = id;
			obstacleInfo.type = type;
			obstacleInfo.size = Vector3.one;
			obstacleInfo.animationSpeed = 1f;
			obstacleInfo.position = transform.position;
			obstacleInfo.animationDirection = 1;
		} else if (type == "Target") {
			targetInfo.id = id;
			targetInfo.type = type;
			// Target height is the z scale of a child named "Target", which must exist.
			targetInfo.height = transform.FindChild("Target").localScale.z;
			targetInfo.rotation = transform.localEulerAngles;
			targetInfo.position = transform.position;
			targetInfo.animationDirection = 1;
		}
	}

	public void SetPosition() {
		if (type == "Obstacle") {
			obstacleInfo.position = transform.position;
		} else if (type == "Target") {
			targetInfo.position = transform.position;
		}
	}
		
	public void SetHeight(float amount) {
		if (type == "Target") {
			Transform target = transform.FindChild("Target");
			// Height grows along z: for example, 1.0 plus 0.05 gives 1.05.
			target.localScale = new Vector3(target.localScale.x, target.localScale.y, target.localScale.z + amount);
			targetInfo.height = target.localScale.z;
		}
	}

	public void SetRotation(float amount) {
		if (type == "Target") {
			// Keeps only the z rotation; x and y are reset to 0.
			transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z + amount);
			targetInfo.rotation = transform.localEulerAngles;
		}
	}

	public void SetSize(float amount) {
		if (type == "Obstacle") {
			// Uniform step: a scale of (1, 1, 1) plus 0.1 becomes (1.1, 1.1, 1.1).
			transform.localScale += new Vector3(amount, amount, amount);
			obstacleInfo.size = transform.localScale;
		}
	}

	public void SetAnimationDelay(float delay) {
		if (type == "Obstacle") {
			obstacleInfo.animationDelay = delay;
		} else if (type == "Target") {
			targetInfo.animationDelay = delay;
		}
	}

	public float GetAnimationDelay() {
		if (type == "Obstacle") {
			return obstacleInfo.animationDelay;
		} else if (type == "Target") {
			return targetInfo.animationDelay;
		}
		// An unknown type falls back to no delay.
		return 0f;
	}

	public void SetAnimationDirection(int direction) {
		if (type == "Obstacle") {
			obstacleInfo.animationDirection = direction;
		} else if (type == "Target") {
			targetInfo.animationDirection = direction;
		}
	}

	public int GetAnimationDirection() {
		if (type == "Obstacle") {
			return obstacleInfo.animationDirection;
		} else if (type == "Target") {
			return targetInfo.animationDirection;
		}
		// An unknown type falls back to direction 1, the value Initialize gives both types.
		return 1;
	}

	public void SetAnimationDistance(float distance) {
		if (type == "Obstacle") {
			// Distance and speed exist only for obstacles; targets ignore them.
			obstacleInfo.animationDistance = distance;
		}
	}

	public float GetAnimationDistance() {
		if (type == "Obstacle") {
			return obstacleInfo.animationDistance;
		}
		return 0f;
	}

	public void SetAnimationSpeed(float speed) {
		if (type == "Obstacle") {
			obstacleInfo.animationSpeed = speed;
		}
	}

	public float GetAnimationSpeed() {
		if (type == "Obstacle") {
			return obstacleInfo.animationSpeed;
		}
		return 0f;
	}
}
