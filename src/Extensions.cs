using UnityEngine;

/// <summary>
/// Transform shortcuts that change one part of a position or the whole scale.
/// </summary>
public static class Extensions {

	public static void SetScale(this Transform t, float scale) {
		t.localScale = new Vector3(scale, scale, scale);
	}

	public static void SetLocalPositionX(this Transform t, float x) {
		t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
	}

	public static void SetLocalPositionXY(this Transform t, float x, float y) {
		t.localPosition = new Vector3(x, y, t.localPosition.z);
	}

	public static void SetPositionX(this Transform t, float x) {
		t.position = new Vector3(x, t.position.y, t.position.z);
	}

	/// <summary>
	/// The local position of t moved by x and y.
	/// </summary>
	public static Vector3 GetLocalPositionCustomXY(Transform t, float x, float y) {
		return new Vector3(t.localPosition.x + x, t.localPosition.y + y, t.localPosition.z);
	}
}
