using UnityEngine;
using System.Collections;

/// <summary>
/// Shares the score layout that ScreenManager.SetScreenshotAndShare has put on screen, then
/// brings the game back with EndScreenshot.
/// </summary>
public class GeneralSharing : MonoBehaviour {
    private static GeneralSharing instance;

    public static GeneralSharing Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<GeneralSharing>();
            }

            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    public void OnMediaSharingClick() {
        StartCoroutine(Share());
    }

    // Waits for the frame that shows the share layout; time is stopped, so no WaitForSeconds
    IEnumerator Share() {
        yield return new WaitForEndOfFrame();

        print("SHARE SCORE: " + GameManager.Instance.Score);
        ScreenManager.Instance.EndScreenshot();
    }
}
