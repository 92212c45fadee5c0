using UnityEngine;

/// <summary>
/// Checks the connection before anything is sent to the game server. ServerManager's coroutines
/// are private, so they are started by name on its instance.
/// </summary>
public class InternetChecker : MonoBehaviour {
    private static InternetChecker instance;

    public static InternetChecker Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<InternetChecker>();
            }

            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    public bool Reachable() {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Also called through Invoke, so it keeps no parameters.
    /// </summary>
    public void CheckInternetAndConnectToServer() {
        if (!Reachable()) {
            if (!ServerManager.Instance.fromLoadingScreen) {
                ScreenPopup.Instance.ShowPopupOk("ConnectionError", "NoConnection");
            }
            return;
        }

        ServerManager.Instance.Connecting = true;
        ServerManager.Instance.successfulSteps = 0;

        if (SaveManager.Instance.loggedOutFacebook) {
            // Server only: the Facebook step counts as done
            ServerManager.Instance.StartCoroutine("GetPlayerData");
            ServerManager.Instance.SetLoadStepSuccessful();
        } else {
            FacebookManager.Instance.Login();
        }
    }

    /// <summary>
    /// When offline the call is skipped; showPopup says whether the player is told.
    /// </summary>
    public void CheckInternetAndExecuteOnServer(string serverMethod, bool showPopup = false) {
        CheckInternetAndExecuteOnServer(serverMethod, null, showPopup);
    }

    /// <summary>
    /// The parameters go whole to the coroutine as its one argument.
    /// </summary>
    public void CheckInternetAndExecuteOnServer(string serverMethod, object[] parameters, bool showPopup) {
        if (Reachable()) {
            ServerManager.Instance.StartCoroutine(serverMethod, parameters);
        } else if (showPopup) {
            ScreenPopup.Instance.ShowPopupOk("ConnectionError", "NoConnection");
        }
    }
}
