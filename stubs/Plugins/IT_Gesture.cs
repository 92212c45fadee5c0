// Stand-in for the IT_Gesture touch plug-in: drag events from the held mouse, pinch events from the host's Engine.Pinch.
using UnityEngine;

public class DragInfo
{
	public Vector2 delta;
	public DragInfo(Vector2 delta) { this.delta = delta; }
}

public class PinchInfo
{
	public float magnitude;
	public PinchInfo(float magnitude) { this.magnitude = magnitude; }
}

public class IT_Gesture : MonoBehaviour
{
	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void PinchHandler(PinchInfo pinchInfo);
	public static event DraggingHandler onDraggingE;
	public static event PinchHandler onPinchE;
	static Vector3 lastMouse;
	static bool wasHeld;

	static IT_Gesture()
	{
		Engine.FrameUpdate += Poll;
		Engine.SceneReset += () => { onDraggingE = null; onPinchE = null; wasHeld = false; };
	}

	// Each frame: the mouse delta while the button stays held and moves, and the host's pinch.
	static void Poll()
	{
		Vector3 mouse = Input.mousePosition;
		bool held = Input.GetMouseButton(0);
		if (held && wasHeld && mouse != lastMouse && onDraggingE != null) onDraggingE(new DragInfo(new Vector2(mouse.x - lastMouse.x, mouse.y - lastMouse.y)));
		wasHeld = held;
		lastMouse = mouse;
		if (Engine.PinchThisFrame != 0f && onPinchE != null) onPinchE(new PinchInfo(Engine.PinchThisFrame));
	}
}
