using UnityEngine;
using DG.Tweening;

/// <summary>
/// Message popup over every screen. Title and message are localization keys; OK and Yes close it
/// and then call the named method on the target, No only closes it. A loading popup has no buttons
/// and stays until the next popup replaces it. This object stays active so Instance is set at load;
/// only the popup child is shown and hidden.
/// </summary>
public class ScreenPopup : MonoBehaviour {
	public GameObject popup;
	public UILabel labelTitle;
	public UILabel labelMessage;
	public GameObject buttonOk, buttonYes, buttonNo;
	public GameObject spriteLoading;
	GameObject target;
	string methodName;

	public static ScreenPopup Instance;

	void Awake(){
		Instance = this;
	}

	public void ShowPopupOk(string title, string message, string[] args = null){
		ShowPopupOk(null, title, message, null, args);
	}

	public void ShowPopupOk(GameObject target, string title, string message, string methodName, string[] args = null){
		Open(target, title, message, methodName, args);
		buttonOk.SetActive(true);
	}

	public void ShowPopupYesNo(GameObject target, string title, string message, string methodName){
		Open(target, title, message, methodName, null);
		buttonYes.SetActive(true);
		buttonNo.SetActive(true);
	}

	public void ShowPopupLoading(string title, string message){
		Open(null, title, message, null, null);
		spriteLoading.SetActive(true);
	}

	void Open(GameObject target, string title, string message, string methodName, string[] args){
		this.target = target;
		this.methodName = methodName;
		labelTitle.text = Localization.Get(title);
		labelMessage.text = args == null ? Localization.Get(message) : string.Format(Localization.Get(message), args);
		buttonOk.SetActive(false);
		buttonYes.SetActive(false);
		buttonNo.SetActive(false);
		spriteLoading.SetActive(false);
		popup.SetActive(true);
	}

	public void ButtonOk(){
		// Closed first, because the called method may open another popup.
		popup.SetActive(false);
		if(target != null) target.SendMessage(methodName);
	}

	public void ButtonYes(){
		ButtonOk();
	}

	public void ButtonNo(){
		popup.SetActive(false);
	}

	/// <summary>
	/// Show of the popup screens: the mask fades in and the content slides up into place. Tweens run
	/// in real time, as some screens open while the game is paused, and end within 0.3 s, before
	/// StageManager.EndStage kills every tween 0.45 s after a screen is hidden.
	/// </summary>
	public static void AnimateShow(GameObject screen, UISprite mask, Transform content, TweenCallback onComplete){
		screen.SetActive(true);
		ScreenManager.Instance.animating = true;
		mask.alpha = 0;
		mask.DOFade(0.7f, 0.3f).SetUpdate(true).OnComplete(onComplete);
		if(content != null){
			content.localPosition = new Vector3(0, -1300, 0);
			content.DOLocalMove(Vector3.zero, 0.3f).SetUpdate(true);
		}
	}

	/// <summary>
	/// Reverse of AnimateShow; a screen that is already hidden is left alone.
	/// </summary>
	public static void AnimateHide(GameObject screen, UISprite mask, Transform content, TweenCallback onComplete){
		if(!screen.activeSelf) return;
		ScreenManager.Instance.animating = true;
		mask.DOFade(0, 0.3f).SetUpdate(true).OnComplete(onComplete);
		if(content != null) content.DOLocalMove(new Vector3(0, -1300, 0), 0.3f).SetUpdate(true);
	}
}
