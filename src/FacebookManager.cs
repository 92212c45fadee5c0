/*
 * Drives the Facebook sign-in: Login asks for read permissions, AuthCallback either aborts through
 * ServerManager and ScreenManager or queries /me, and MeCallback stores name and email, hands the
 * id to SaveManager, starts GetPlayerData, then requests the picture and friends. Every answer
 * arrives through a callback, so these fields fill in as the answers come; friend pictures are
 * fetched one by one on demand.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook login, the player's profile and the friends list. A login is two load steps of
/// ServerManager: the player data from the server and the friends list from Facebook.
/// </summary>
public class FacebookManager : MonoBehaviour {
    private static FacebookManager instance;

    /// <summary>
    /// Falls back to a scene search when read before any Awake has set instance; gives null when no
    /// FacebookManager is in the scene.
    /// </summary>
    public static FacebookManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<FacebookManager>();
            }

            return instance;
        }
    }

    public static string objectKeyID = "YOUR_OBJECT_KEY_ID";

    public string playerName = string.Empty;
    public string playerEmail = string.Empty;
    public Texture playerPicture;
    public bool showPopup = true;

    public List<FBFriend> friendsList = new List<FBFriend>();

    void Awake() {
        instance = this;

        if (!FB.IsInitialized) {
            FB.Init();
        }
    }

    public void Login() {
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, AuthCallback);
    }

    void AuthCallback(ILoginResult result) {
        // Clearing Connecting ends the attempt for ServerManager; neither GetPlayerData nor the
        // friends load step runs after this.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
            ServerManager.Instance.Connecting = false;
            ScreenManager.Instance.LoginCanceled();
            return;
        }

        FB.API("/me?fields=id,name,email", HttpMethod.GET, MeCallback);
    }

    void MeCallback(IGraphResult result) {
        playerName = (string)result.ResultDictionary["name"];
        playerEmail = (string)result.ResultDictionary["email"];

        // Must be set before GetPlayerData, which sends it and reloads that account's save
        SaveManager.Instance.LastFacebookID = (string)result.ResultDictionary["id"];
        ServerManager.Instance.StartCoroutine("GetPlayerData");

        // The picture and friends requests go out after GetPlayerData has started; the picture
        // lambda replaces playerPicture whenever its answer comes.
        FB.API("/me/picture?type=square", HttpMethod.GET, (IGraphResult picture) => playerPicture = picture.Texture);
        FB.API("/me/friends?fields=id,first_name", HttpMethod.GET, FriendsCallback);
    }

    void FriendsCallback(IGraphResult result) {
        FBFriend.indexStatic = 0;
        friendsList.Clear();

        foreach (object data in (List<object>)result.ResultDictionary["data"]) {
            Dictionary<string, object> friend = (Dictionary<string, object>)data;
            friendsList.Add(new FBFriend((string)friend["id"], (string)friend["first_name"]));
        }

        // Reported only once the list has been fully rebuilt.
        ServerManager.Instance.SetLoadStepSuccessful();
    }

    public void LoadFriendPicture(FBFriend friend) {
        // The lambda captures this friend, so the texture lands on it whenever the answer arrives,
        // even if friendsList has been rebuilt meanwhile.
        FB.API("/" + friend.id + "/picture?type=square", HttpMethod.GET, (IGraphResult result) => friend.pictureTexture = result.Texture);
    }

    /// <summary>
    /// Only logs. Error is checked first, so a result with an error is never also reported as
    /// cancelled.
    /// </summary>
    public void HandleResult(IResult result) {
        if (result == null) {
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error)) {
            print("RESULT: " + result.Error);
        } else if (result.Cancelled) {
            print("RESULT: CANCELED");
        } else if (!string.IsNullOrEmpty(result.RawResult)) {
            print("RESULT: " + result.RawResult);
        }
    }
}
