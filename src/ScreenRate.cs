/*
 * Asks the player to rate the game, keeping the answer in PlayerPrefs under QtyTryRate: 1 after a
 * first refusal, and 2 after rating or a second refusal, when SaveManager.Rated is also set.
 * Stage-select animations pause on show and resume on hide unless the stage info screen is active.
 */
using UnityEngine;

public class ScreenRate : MonoBehaviour, IScreen {

public UISprite backgroundMask;
		public Transform content;
		private bool clicked;
		public void Show() {
		ScreenManager.Instance.screenStageSelect.PauseAnimations();
		ScreenPopup.AnimateShow(gameObject, this.backgroundMask, this.content, this.EndAnimation);
	}
		public void Hide() {
		ScreenPopup.AnimateHide(gameObject, this.backgroundMask, this.content, this.EndHide);
	}
		public void Back()	{
		this.ButtonRemind();
	}
	private void EndAnimation()	{
		ScreenManager.Instance.animating = false;
	}

    private void EndHide() {
		if (!ScreenManager.Instance.screenStageInfo.gameObject.activeSelf) {
			ScreenManager.Instance.screenStageSelect.PlayAnimations();
		}
		ScreenManager.Instance.animating = false;
		gameObject.SetActive(false);
	}

    /// <summary>
    /// Deactivates the screen at once, skipping the hide animation and EndHide, then opens the
    /// store page.
    /// </summary>
    public void ButtonRate() {
		ScreenManager.Instance.animating = false;
		gameObject.SetActive(false);
		Application.OpenURL(SaveManager.Instance.googlePlayURL);
		PlayerPrefs.SetInt("QtyTryRate", 2);
		SaveManager.Instance.Rated = true;
	}

    public void ButtonNo() {
		// A missing key reads as 0, so the first refusal stores 1 and the next one stores 2 and
		// marks the game as rated.
		if (PlayerPrefs.GetInt("QtyTryRate") == 1) {
			PlayerPrefs.SetInt("QtyTryRate", 2);
			SaveManager.Instance.Rated = true;
		} else {
			PlayerPrefs.SetInt("QtyTryRate", 1);
		}
		ScreenManager.Instance.Hide(ScreenManager.Instance.screenRate);
	}

    public void ButtonRemind() {
		// Hides without touching the counter; Back also ends here.
		ScreenManager.Instance.Hide(ScreenManager.Instance.screenRate);
	}
}
