/*
 * Registers SetItemData as the item-initialisation callback of the UIWrapContent that must sit on
 * the same GameObject.
 */
using UnityEngine;

public class MyCustomWrapper : MonoBehaviour {
	private UIWrapContent wrapContent;
	public UIScrollView scrollView;

	void Awake () {
		wrapContent = GetComponent<UIWrapContent>();
		wrapContent.onInitializeItem = SetItemData;
	}

	void Set(){
	}

	void SetItemData (GameObject go, int wrapIndex, int realIndex) {
	}
}
