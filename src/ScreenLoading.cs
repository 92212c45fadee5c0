using UnityEngine;
using DG.Tweening;

/// <summary>
/// Logo shown at start and between screens; while it shows, its collider blocks taps.
/// </summary>
public class ScreenLoading : MonoBehaviour {
	public UITexture textureLogo;
	public Collider col;

	public static ScreenLoading Instance;

	void Awake(){
		Instance = this;
	}

	public void Show(){
		col.enabled = true;
		// Fully shown before ScreenManager swaps the screens 0.6 s later.
		textureLogo.DOFade(1, 0.4f).SetUpdate(true);
	}

	public void Hide(){
		textureLogo.DOFade(0, 0.5f).SetUpdate(true);
		col.enabled = false;
	}
}
