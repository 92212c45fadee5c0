// Stand-in for NGUI: scroll view, grid, wrap content, center-on-child and spring panel, which lay out and move their objects.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();
	public OnDragNotification onDragStarted, onStoppedMoving;

	// Nothing scrolls the lists here (only SpringPanel moves a view), so there is nothing to reset.
	public void ResetPosition() { }
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength;

	// The panel object arrives at once; its scroll view, if any, then reports that it stopped moving.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		go.transform.localPosition = pos;
		UIScrollView sv = go.GetComponent<UIScrollView>();
		if (sv != null && sv.onStoppedMoving != null) sv.onStoppedMoving();
		return sp;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;
	public void CenterOn(Transform target) { centeredObject = target.gameObject; }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement;
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform)
		{
			if (hideInactive && !t.gameObject.activeSelf) continue;
			int a = maxPerLine > 0 ? i % maxPerLine : i, b = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * a, -cellHeight * b, t.localPosition.z)
				: new Vector3(cellWidth * b, -cellHeight * a, t.localPosition.z);
			i++;
		}
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
	public int itemSize = 100;
	public int minIndex, maxIndex;
	public OnInitializeItem onInitializeItem;

	// Sorts the children by name and stacks them downwards; as in a vertical NGUI list, the item at
	// place i gets the real index -i.
	public void SortAlphabetically()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform) list.Add(t);
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < list.Count; i++)
		{
			list[i].localPosition = new Vector3(0f, -i * itemSize, 0f);
			if (onInitializeItem != null) onInitializeItem(list[i].gameObject, i, -i);
		}
	}
}
