/*
 * Credits popup with an animated show and hide; its OK and close buttons both hide it, and both
 * are ignored while a screen animation runs.
 */
using UnityEngine;

public class ScreenCredits : MonoBehaviour,IScreen {
	public UISprite backgroundMask;
	
	public Transform content;
	
	public UILabel labelUserId;
	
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
	
	/// <summary>
	/// The popup is deactivated only once the hide animation has finished and the animating flag
	/// has been cleared.
	/// </summary>
	void EndHide(){
		ScreenManager.Instance.animating = false;
		gameObject.SetActive(false);
	}

	public void ButtonOk(){
		if(ScreenManager.Instance.animating == false){
			ScreenManager.Instance.Hide(this);		
		}
	}
	
	public void ButtonClose(){
		if(ScreenManager.Instance.animating == false){
			ScreenManager.Instance.Hide(this);		
		}
	}
}
