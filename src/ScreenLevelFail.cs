/*
 * Level-failed popup shown and hidden with ScreenPopup's animations; each button acts only while
 * ScreenManager is not animating, and the animation-end callbacks clear that flag.
 */
using UnityEngine;

/// <summary>
/// Shown when a stage ends with targets left: retry the stage or go back to the map.
/// </summary>
public class ScreenLevelFail : MonoBehaviour, IScreen {
	public UISprite backgroundMask;
	public Transform content;

	public void Show(){
		ScreenPopup.AnimateShow(gameObject, backgroundMask, content, EndAnimation);
	}

	public void Hide(){
		ScreenPopup.AnimateHide(gameObject, backgroundMask, content, EndHide);
	}

	public void Back(){
		ButtonClose();
	}

	void EndAnimation(){
		ScreenManager.Instance.animating = false;
	}

	void EndHide(){
		ScreenManager.Instance.animating = false;
		gameObject.SetActive(false);
	}

	public void ButtonRetry(){
		if(!ScreenManager.Instance.animating){
			ScreenManager.Instance.Hide(this);
			ScreenManager.Instance.screenPlaying.ButtonRestart();
		}
	}

	public void ButtonClose(){
		if(!ScreenManager.Instance.animating){
			ScreenManager.Instance.Hide(this);
			// EndStage is delayed by 0.45 s, so it runs after this popup has started hiding and
			// the stage-select screen has been asked for.
			StageManager.Instance.Invoke("EndStage",0.45f);
			ScreenManager.Instance.ShowWithLoading(ScreenManager.Instance.screenStageSelect,0);
		}
	}
}
