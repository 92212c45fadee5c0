/*
 * Loads, creates and syncs a player's saved progress with a web server through Unity's WWW
 * requests. The synced progress covers gold bars, power-ups, current stage, per-stage scores and
 * the like, rate and purchase flags. It also fetches friends' progress and the store schedule. A
 * login runs GetPlayerData, which either merges the server record into SaveManager and uploads any
 * higher local scores through UpdateScores, or creates a missing record with SetPlayerData; each
 * of those paths reports one step to SetLoadStepSuccessful, which finishes the connection after
 * two steps. Later edits are pushed by the Sync coroutines, and PlayerPrefs flags prefixed with
 * LastFacebookID mark which local values the server has not yet accepted. Private coroutines are
 * started by name, as Connected and the InternetChecker calls do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using DG.Tweening;

/// <summary>
/// Keeps the server-facing state for the scene: request handles, the server clock offset and the
/// load-step counter.
/// </summary>
public class ServerManager : MonoBehaviour {
    /// <summary>
    /// Server clock as parsed at the moment of receipt; GetUpdatedServerTime adds the time elapsed
    /// since then.
    /// </summary>
    public DateTime serverTime;
    public bool receivedServerTime = false;

    /// <summary>
    /// Time.realtimeSinceStartup captured when serverTime was set, so elapsed real time can be
    /// added to it later.
    /// </summary>
    private float timeDifferenceSinceStartup = 0f;

    /// <summary>
    /// Set true by Connected; nothing in this class sets it back to false.
    /// </summary>
    public bool connected = false;
    private bool connecting = false;
    /// <summary>
    /// Going through the property also toggles the main menu's loading sprite, while TimeoutCheck
    /// reads the backing field directly.
    /// </summary>
    public bool Connecting {
        get {
            return connecting;
        }
        set {
            connecting = value;
            ScreenManager.Instance.screenMainMenu.SetSpriteLoading(connecting);
        }
    }

    /// <summary>
    /// Assigned in Awake; the Instance getter searches the scene only if Awake has not run yet.
    /// </summary>
    private static ServerManager instance; 

    /// <summary>
    /// Appended to every hash input below, so the server must append the same value for its check
    /// to match.
    /// </summary>
    string secretKey = "YOUR_SECRET_KEY";

    /// <summary>
    /// Each endpoint answers in plain text; the coroutines treat the literal reply "1" as success
    /// for writes and split other replies on '|', '/', ',' or ':'.
    /// </summary>
    string setPlayerDataURL = "http://gameserver.example/server_cwq/SetPlayerDataV2.php";
    string getPlayerDataURL = "http://gameserver.example/server_cwq/GetPlayerDataV2.php";
    string setCurrentStageURL = "http://gameserver.example/server_cwq/SetCurrentStage.php";
    string setStageScoreURL = "http://gameserver.example/server_cwq/SetStageScoreV2.php";
    string useGoldbarsURL = "http://gameserver.example/server_cwq/UseGoldbars.php";
    string addGoldbarsURL = "http://gameserver.example/server_cwq/AddGoldbars.php";
    string addGoldbarsLikeURL = "http://gameserver.example/server_cwq/AddGoldbarsLike.php";
    string addGoldbarsRateURL = "http://gameserver.example/server_cwq/AddGoldbarsRate.php";
    string getFriendsCurrentStageURL = "http://gameserver.example/server_cwq/GetFriendsCurrentStage.php";
    string getFriendsScoresURL = "http://gameserver.example/server_cwq/GetFriendsScores.php";
    string updateScoresURL = "http://gameserver.example/server_cwq/UpdateScoresV2.php";
    string syncGoldbarsURL = "http://gameserver.example/server_cwq/SyncGoldbars.php";
    string syncPowerupsURL = "http://gameserver.example/server_cwq/SyncPowerups.php";
    string syncPowerupsAndGoldbarsURL = "http://gameserver.example/server_cwq/SyncPowerupsAndGoldbars.php";
    string syncPurchaseGoldbarsURL = "http://gameserver.example/server_cwq/PurchaseGoldbars.php";
    string syncGoldbarsAndLikeURL = "http://gameserver.example/server_cwq/SyncGoldbarsAndLike.php";
    string getServerTimeUrl = "http://gameserver.example/server_cwq/GetServerTime.php";
    string getStoreInfoUrl = "http://gameserver.example/server_cwq/GetStoreInfo.php";

    /// <summary>
    /// Seconds handed to Invoke in GetPlayerData before TimeoutCheck runs.
    /// </summary>
    float timeout = 40;

    /// <summary>
    /// Kept as a field rather than a local so TimeoutCheck can tell that a player-data request was
    /// actually started.
    /// </summary>
    WWW wwwGetPlayerData;

    /// <summary>
    /// Kept as a field so GetStoreInfo can see whether an earlier store request is still pending.
    /// </summary>
    WWW wwwStoreInfo;

    public bool showScreenOnStageSelect;

    public static ServerManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<ServerManager>();
            }

            return instance;
        }       
    }

    /// <summary>
    /// Starts the store request at once, which also seeds the server clock if GetServerTime has not
    /// done so.
    /// </summary>
    void Awake() {
        instance = this;

        StartCoroutine(GetStoreInfo());
    }

    /// <summary>
    /// Runs timeout seconds after the latest GetPlayerData start and only reports a timeout if the
    /// login is still in progress. It clears Connecting and shows a popup but leaves the request
    /// running, so a late reply is still handled by GetPlayerData.
    /// </summary>
    void TimeoutCheck() {
        if (!connected && connecting && wwwGetPlayerData != null) {
            print("CONNECTION TIMEOUT!");
            ServerManager.Instance.Connecting = false;
            ScreenPopup.Instance.ShowPopupOk("Notice", "ConnectionTimeout");
        }
    }

    /// <summary>
    /// Example: serverTime 12:00:00 captured at realtime 30 s, called at realtime 95 s, returns
    /// 12:01:05. Before any server time arrives it counts from default(DateTime).
    /// </summary>
    public System.DateTime GetUpdatedServerTime() {
        return serverTime.AddSeconds(Time.realtimeSinceStartup - timeDifferenceSinceStartup);
    }

    /// <summary>
    /// The reply text is parsed with Convert.ToDateTime in the current culture; an unparsable reply
    /// throws and ends the coroutine before receivedServerTime is set. Unlike GetStoreInfo, this
    /// always overwrites an earlier server time.
    /// </summary>
    private IEnumerator GetServerTime() {
        WWW www = new WWW(getServerTimeUrl);
        yield return www;

        if (www != null && string.IsNullOrEmpty(www.error)) {
            timeDifferenceSinceStartup = Time.realtimeSinceStartup;    
            serverTime = System.Convert.ToDateTime(www.text);
            receivedServerTime = true;
        }
    }

    /// <summary>
    /// Reads the player record as '|' fields: [0] user id, [1] four comma-separated power-up
    /// counts, [2] gold bars, [3] current stage, [4] rated, [5] liked, [6] purchased, then from [7]
    /// one comma list of scores per block of 25 stages. An empty reply means the server has no
    /// record, so SetPlayerData creates one.
    /// </summary>
    private IEnumerator GetPlayerData() {
        // Cancelling first keeps a repeated call from stacking two pending timeouts; only the
        // newest start is timed.
        CancelInvoke("TimeoutCheck");
        Invoke("TimeoutCheck", timeout);

        Debug.Log("LOADING DATA");

        WWWForm form = new WWWForm();
        // With no Facebook ID the literal "1" is sent as the user id; every request in this class
        // does the same.
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        wwwGetPlayerData = new WWW(getPlayerDataURL, form);

        yield return wwwGetPlayerData;

        if (wwwGetPlayerData != null) {
            // On a network error the ID held before this login is restored, so the failed account
            // does not stay selected.
            if (wwwGetPlayerData.error != null) {
                print("Error getting the player data: " + wwwGetPlayerData.error);
                SaveManager.Instance.LastFacebookID = SaveManager.Instance.lastFacebookIDBeforeLogin;
                ScreenManager.Instance.ConnectionFail();
                ServerManager.Instance.Connecting = false;
            } else {
                if (wwwGetPlayerData.text != string.Empty) {
                    string[] data = wwwGetPlayerData.text.Split('|');

                    Stage lastCurrentStage = StageManager.Instance.currentStage;

                    // When login switched to another ID, SaveManager.Load runs before the server
                    // values below are applied over the loaded save.
                    if (SaveManager.Instance.LastFacebookID != SaveManager.Instance.lastFacebookIDBeforeLogin) {
                        SaveManager.Instance.Load();
                        print("LOAD AGAIN");
                    } 

                    SaveManager.Instance.SetDeviceSynced();

                    ScreenManager.Instance.screenCredits.labelUserId.text = string.Format("ID: #{0}", data[0]);

                    // Server power-ups are taken only when no local power-up change is waiting to
                    // be synced; PlayerPrefs.GetInt returns 0 for a missing key, so a never-set
                    // flag counts as synced. Fewer than four counts in data[1] throws.
                    if (PlayerPrefs.GetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup") == 0 && !string.IsNullOrEmpty(data[1])) {
                        string[] powerupsStr = data[1].Split(',');

                        for (int i = 0; i < 4; i++) {
                            SaveManager.Instance.qtyPowerups[i] = 0;
                            SaveManager.Instance.UpdatePowerupQty(int.Parse(powerupsStr[i]), i);
                        }
                    }

                    // Local gold wins while either a purchase or an ordinary gold change is still
                    // unsynced.
                    if (PlayerPrefs.GetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPurchasedGoldbar") == 0 && PlayerPrefs.GetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar") == 0) {
                        SaveManager.Instance.Goldbars = int.Parse(data[2]);
                    }


                    int currentStageServer = int.Parse(data[3]);
                    // Rated can only be switched on by the server, never off, while Liked and
                    // Purchased take the server value as is.
                    if (!SaveManager.Instance.Rated) {
                        SaveManager.Instance.Rated = data[4] == "1";
                    }
                    SaveManager.Instance.Liked = data[5] == "1";
                    SaveManager.Instance.Purchased = data[6] == "1";

                    bool currentStageChanged = false;

                    // The higher stage wins: local 12 and server 9 keep 12, local 9 and server 12
                    // move to 12. The index is clamped, so stage 0 maps to stages[0] and a stage
                    // past the list maps to the last entry.
                    if (SaveManager.Instance.CurrentStage != currentStageServer) {
                        SaveManager.Instance.CurrentStage = Math.Max(currentStageServer, SaveManager.Instance.CurrentStage);
                        SaveManager.Instance.lastUnlockedStage = SaveManager.Instance.CurrentStage;
                        StageManager.Instance.currentStage = StageManager.Instance.stages[Mathf.Clamp(SaveManager.Instance.CurrentStage, 1, StageManager.Instance.stages.Count) - 1];

                        ScreenManager.Instance.screenStageSelect.SetSpriteGates();
                        ScreenManager.Instance.screenStageSelect.SetCurrentStage();
                        currentStageChanged = true;
                    }

                    // While the level-completed screen is open it keeps showing the stage just
                    // played, not the stage picked above.
                    if (ScreenManager.Instance.screenLevelCompleted.gameObject.activeSelf) {
                        print("LAST CURRENT: " + lastCurrentStage.number);
                        StageManager.Instance.currentStage = lastCurrentStage;
                        print("CURRENT" + StageManager.Instance.currentStage.number);
                    }

                    // Example: server stage 30 gives ceil(30/25) = 2 blocks, data[7] and data[8],
                    // concatenated so scoresServer[i] belongs to stage i+1. A missing or empty
                    // block is skipped.
                    scoresServer = new List<int>();
                    for (int i = 0; i < Mathf.Ceil(currentStageServer / 25f); i++) {
                        if (data.Length > 7 + i && data[7 + i] != string.Empty) {
                            int[] scoresTemp = Array.ConvertAll(data[7 + i].Split(','), int.Parse);
                            scoresServer.AddRange(scoresTemp);
                        }
                    }
                    
                    List<string> listScoreFieldsToUpdate = new List<string>();
                    List<int[]> listLevels = new List<int[]>();

                    int qtyStages = StageManager.Instance.stages.Count;
                    int qtyScoresGreater = 0;
                    // For each stage up to the local current stage, a higher server score is
                    // copied into the stage and counted. A higher local score marks its 25-stage
                    // block for upload. Example: i = 30 is stage 31, which gives block 1, so the
                    // field is "scores_26to50" and the range is {26, 50}, added only once per
                    // block.
                    for (int i = 0; i < SaveManager.Instance.CurrentStage; i++) {
                        int currentScoreServer = 0;
                        if (scoresServer.Count > i) {
                            currentScoreServer = scoresServer[i];
                        }

                        if (currentScoreServer > SaveManager.Instance.GetStageScore(i + 1)) {
                            if (qtyStages > i) {
                                StageManager.Instance.stages[i].Score = currentScoreServer;
                            }

                            qtyScoresGreater++;
                        } else if (SaveManager.Instance.GetStageScore(i + 1) > currentScoreServer) {
                            int valueToAdd = Mathf.FloorToInt(i / 25f);
                            string scoreField = string.Format("scores_{0}to{1}", 1 + (valueToAdd * 25), 25 + (valueToAdd * 25));
                            if (!listScoreFieldsToUpdate.Contains(scoreField)) {
                                listScoreFieldsToUpdate.Add(scoreField);
                                listLevels.Add(new int[2] { 1 + (valueToAdd * 25), 25 + (valueToAdd * 25) });
                            }
                        }
                    }

                    // Local scores are saved only when the server raised at least one of them.
                    if (qtyScoresGreater > 0) {
                        SaveManager.Instance.SaveStageScores();
                    }

                    if (currentStageChanged || qtyScoresGreater > 0) {
                        ScreenManager.Instance.screenStageSelect.SetScreen();
                        SaveManager.Instance.SetQtyStarsTotal();
                    }
                    
                    
                    // Fields and score strings are joined with "/" in the same order, so the
                    // server pairs them by position. The upload counts as this pass's load step;
                    // with nothing to upload the step is counted directly.
                    if (listScoreFieldsToUpdate.Count > 0) {
                        List<string> listScoresToUpdate = new List<string>();
                        for (int i = 0; i < listLevels.Count; i++) {
                            listScoresToUpdate.Add(SaveManager.Instance.GetScoreStringAndAddFromServer(listLevels[i][0], listLevels[i][1], scoresServer));
                        }

                        StartCoroutine(UpdateScores(SaveManager.Instance.CurrentStage, string.Join("/", listScoreFieldsToUpdate.ToArray()), string.Join("/", listScoresToUpdate.ToArray())));
                    } else {
                        SetLoadStepSuccessful();
                    }
                } else {
                    // With syncedWithFacebook the new record starts fresh: 0 gold bars, initial
                    // power-ups, stage 1, not liked. Otherwise the current local progress is
                    // uploaded, with gold read straight from the "GoldBars" PlayerPrefs key.
                    if (SaveManager.Instance.syncedWithFacebook) {
                        StartCoroutine(SetPlayerData(0, 5, StoreManager.initialPowerups, 1, false, SaveManager.Instance.Rated, SaveManager.Instance.Purchased));
                    } else {
                        StartCoroutine(SetPlayerData(PlayerPrefs.GetInt("GoldBars"), 5, SaveManager.Instance.qtyPowerups, SaveManager.Instance.CurrentStage, SaveManager.Instance.Liked, SaveManager.Instance.Rated, SaveManager.Instance.Purchased));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-stage scores from the latest GetPlayerData, where index 0 is stage 1; passed to
    /// GetScoreStringAndAddFromServer.
    /// </summary>
    public List<int> scoresServer;

    /// <summary>
    /// Creates or replaces the server record; the hash covers ID + gold bars + key. Scores go as
    /// three 25-stage blocks covering stages 1 to 75, all empty when syncedWithFacebook. On reply
    /// "1" the save is reloaded and overwritten with exactly the values sent, the stage screens are
    /// refreshed and one load step is reported.
    /// </summary>
    private IEnumerator SetPlayerData(int goldbars, int lives, int[] powerups, int currentStage, bool liked, bool rated, bool purchased) {
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + goldbars.ToString() + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        form.AddField("name", FacebookManager.Instance.playerName);
        form.AddField("email", FacebookManager.Instance.playerEmail);
        form.AddField("goldbars", goldbars);
        form.AddField("current_stage", currentStage);
        form.AddField("liked", liked ? 1 : 0);
        form.AddField("rated", rated ? 1 : 0);
        form.AddField("purchased", purchased ? 1 : 0);
        form.AddField("powerups", string.Join(",", Array.ConvertAll(powerups, item => item.ToString())));
        if (SaveManager.Instance.syncedWithFacebook) {
            form.AddField("scores_1to25", string.Empty);
            form.AddField("scores_26to50", string.Empty);
            form.AddField("scores_51to75", string.Empty);
        } else {
            form.AddField("scores_1to25", SaveManager.Instance.GetScoreString(1, 25));
            form.AddField("scores_26to50", SaveManager.Instance.GetScoreString(26, 50));
            form.AddField("scores_51to75", SaveManager.Instance.GetScoreString(51, 75));
        }
        form.AddField("hash", hash);
        WWW www = new WWW(setPlayerDataURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                // Any reply text other than "1" is treated as a server-side refusal and goes to
                // ConnectionFailQuery rather than ConnectionFail.
                if (www.text == "1") {
                    Stage lastCurrentStage = StageManager.Instance.currentStage;
                    
                    SaveManager.Instance.SetDeviceSynced();
                    SaveManager.Instance.Load();
                    SaveManager.Instance.Goldbars = goldbars;
                    SaveManager.Instance.Liked = liked;
                    SaveManager.Instance.Rated = rated;
                    SaveManager.Instance.Purchased = purchased;
                    SaveManager.Instance.ResetPowerups(powerups);
                    SaveManager.Instance.CurrentStage = currentStage;
                    // Same clamp as in GetPlayerData, so an out-of-range stage still selects an
                    // existing Stage.
                    StageManager.Instance.currentStage = StageManager.Instance.stages[Mathf.Clamp(SaveManager.Instance.CurrentStage, 1, StageManager.Instance.stages.Count) - 1];
                    SaveManager.Instance.lastUnlockedStage = SaveManager.Instance.CurrentStage;
                    
                    ScreenManager.Instance.screenStageSelect.SetSpriteGates();
                    ScreenManager.Instance.screenStageSelect.SetCurrentStage();
                    ScreenManager.Instance.screenStageSelect.SetScreen();
                    SaveManager.Instance.SetQtyStarsTotal();

                    // Restores the stage shown on an open level-completed screen, as GetPlayerData
                    // does.
                    if (ScreenManager.Instance.screenLevelCompleted.gameObject.activeSelf) {
                        StageManager.Instance.currentStage = lastCurrentStage;
                    }

                    SetLoadStepSuccessful();
                } else {
                    print("OCORREU UM ERRO(SetPlayerData): " + www.text);
                    // Both failure paths restore the pre-login ID and clear Connecting, so the
                    // login can be retried.
                    SaveManager.Instance.LastFacebookID = SaveManager.Instance.lastFacebookIDBeforeLogin;
                    ScreenManager.Instance.ConnectionFailQuery();
                    ServerManager.Instance.Connecting = false;
                }
            } else {
                print("Error(SetPlayerData): " + www.error);
                SaveManager.Instance.LastFacebookID = SaveManager.Instance.lastFacebookIDBeforeLogin;
                ScreenManager.Instance.ConnectionFail();
                ServerManager.Instance.Connecting = false;
            }
        }
    }

    /// <summary>
    /// Uploads the '/'-joined score blocks built in GetPlayerData; the hash covers ID + current
    /// stage + key. Unlike the player-data failures, a failure here leaves LastFacebookID
    /// unchanged.
    /// </summary>
    private IEnumerator UpdateScores(int currentStage, string scoreFields, string scores) {
        print("UPDATE SCORES");
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + currentStage.ToString() + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        form.AddField("current_stage", currentStage);
        form.AddField("score_fields", scoreFields);
        form.AddField("scores", scores);
        form.AddField("hash", hash);
        WWW www = new WWW(updateScoresURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                // Success is the second half of the GetPlayerData pass, so this is where its load
                // step is reported.
                if (www.text == "1") {
                    SetLoadStepSuccessful();
                } else {
                    print("OCORREU UM ERRO(UpdateScores): " + www.text);
                    ScreenManager.Instance.ConnectionFailQuery();
                    ServerManager.Instance.Connecting = false;
                }
            } else {
                print("Error(UpdateScores): " + www.error);
                ScreenManager.Instance.ConnectionFail();
                ServerManager.Instance.Connecting = false;
            }
        }
    }

    /// <summary>
    /// Sends the local current stage and only logs the result; no sync flag is set, so a failed
    /// send is not retried by Connected.
    /// </summary>
    private IEnumerator SetCurrentStage() {
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + SaveManager.Instance.CurrentStage.ToString() + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        form.AddField("current_stage", SaveManager.Instance.CurrentStage);
        form.AddField("hash", hash);
        WWW www = new WWW(setCurrentStageURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                if (www.text == "1") {
                    print("SALVO COM SUCESSO(SetCurrentStage): " + www.text);
                } else {
                    print("OCORREU UM ERRO(SetCurrentStage): " + www.text);
                }
            } else {
                print("Error(SetCurrentStage): " + www.error);
            }
        }
    }

    /// <summary>
    /// scoresAndStage[0] must be the score string and [1] the stage number as a boxed int; other
    /// types throw on the casts. Only a network error is logged, and the reply text is not checked.
    /// </summary>
    private IEnumerator SetStageScore(object[] scoresAndStage) {
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + SaveManager.Instance.CurrentStage.ToString() + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        form.AddField("current_stage", SaveManager.Instance.CurrentStage);
        form.AddField("scores", (string)scoresAndStage[0]);
        // Subtracting 1 keeps block edges right: stage 25 gives 24/25, which floors to 0, so the
        // field is "scores_1to25", while stage 26 gives 1, so the field is "scores_26to50".
        int valueToAdd = Mathf.FloorToInt((((int)scoresAndStage[1]) - 1) / 25f);
        string scoreField = string.Format("scores_{0}to{1}", 1 + (valueToAdd * 25), 25 + (valueToAdd * 25));
        form.AddField("score_field", scoreField);
        form.AddField("hash", hash);
        WWW www = new WWW(setStageScoreURL, form);

        yield return www;

        if (www != null) {
            if (!string.IsNullOrEmpty(www.error)) {
                print("Error(SetStageScore): " + www.error);
            }
        }
    }

    /// <summary>
    /// Pushes the local gold balance and clears NeedSyncGoldbar only on reply "1".
    /// </summary>
    private IEnumerator SyncGoldbars() {
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + SaveManager.Instance.Goldbars.ToString() + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        form.AddField("goldbars", SaveManager.Instance.Goldbars);
        form.AddField("hash", hash);
        WWW www = new WWW(syncGoldbarsURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                Debug.Log(www.text);

                if (www.text == "1") {
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 0);
                    print("SINCRONIZOU GOLDBARS");
                } else {
                    print("ERRO AO SINCRONIZAR BARRAS");
                }
                // A pending power-up sync is chained whatever the gold result was, but only when
                // the request itself got through.
                if (PlayerPrefs.GetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup") == 1) {
                    InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerups", false);
                }
            } else {
                print("Error(SyncGoldbars): " + www.error);
                ScreenPopup.Instance.ShowPopupOk("ConnectionError", "ConnectionFail");
            }
        }
    }

    /// <summary>
    /// The comma list follows qtyPowerups order, the same order GetPlayerData reads from data[1];
    /// the hash covers ID + list + key.
    /// </summary>
    private IEnumerator SyncPowerups() {
        string powerups = string.Join(",", Array.ConvertAll(SaveManager.Instance.qtyPowerups, item => item.ToString()));
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + powerups + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        form.AddField("powerups", powerups);
        form.AddField("hash", hash);
        WWW www = new WWW(syncPowerupsURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                // Any reply other than "1" leaves NeedSyncPowerup set, so Connected or
                // SyncGoldbars will try again later.
                if (www.text == "1") {
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup", 0);
                    print("SINCRONIZOU POWERUPS");
                } else {
                    print("ERRO AO SINCRONIZAR POWERUPS");
                }
            } else {
                print("Error(SyncPowerups): " + www.error);
                ScreenPopup.Instance.ShowPopupOk("ConnectionError", "ConnectionFail");
            }
        }
    }

    /// <summary>
    /// Sends gold and power-ups together and clears both flags only on reply "1"; any other reply
    /// is dropped silently and both flags stay set.
    /// </summary>
    private IEnumerator SyncPowerupsAndGoldbars() {
        string powerups = string.Join(",", Array.ConvertAll(SaveManager.Instance.qtyPowerups, item => item.ToString()));
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + powerups + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        form.AddField("goldbars", SaveManager.Instance.Goldbars);
        form.AddField("powerups", powerups);
        form.AddField("hash", hash);
        WWW www = new WWW(syncPowerupsAndGoldbarsURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {

                if (www.text == "1") {
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup", 0);
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar", 0);
                }
            } else {
                print("Error(SyncPowerupsAndGoldbars): " + www.error);
                ScreenPopup.Instance.ShowPopupOk("ConnectionError", "ConnectionFail");
            }
        }
    }

    /// <summary>
    /// Purchased gold has its own endpoint and flag; Connected checks this flag before the ordinary
    /// gold flag.
    /// </summary>
    private IEnumerator SyncPurchasedGoldbars() {
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + SaveManager.Instance.Goldbars.ToString() + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        print("VAI ADICIONAR XABLAU: " + SaveManager.Instance.Goldbars);
        form.AddField("goldbars", SaveManager.Instance.Goldbars);
        form.AddField("hash", hash);
        WWW www = new WWW(syncPurchaseGoldbarsURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                if (www.text == "1") {
                    print("Goldbars Synced!");
                    PlayerPrefs.SetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPurchasedGoldbar", 0);
                } else {
                    print("Error PurchaseGoldbars:" + www.text);
                }
            } else {
                print("Error(SyncPurchasedGoldbars): " + www.error);
            }
            // Sits outside the error check, so the power-up follow-up runs even after a network
            // error.
            if (PlayerPrefs.GetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup") == 1) {
                InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerups", false);
            }
        }
    }

    /// <summary>
    /// Sends the balance plus the like reward (qtyGoldLike) without changing the local balance;
    /// ConfirmLike runs only after the server accepts. The network-error popup depends on
    /// FacebookManager.showPopup.
    /// </summary>
    private IEnumerator SyncGoldbarsAndLike() {
        String hash = MD5Test.Md5Sum(SaveManager.Instance.LastFacebookID + (SaveManager.Instance.Goldbars + StoreManager.qtyGoldLike).ToString() + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("fb_uid", (SaveManager.Instance.LastFacebookID != string.Empty) ? SaveManager.Instance.LastFacebookID : "1");
        form.AddField("goldbars", SaveManager.Instance.Goldbars + StoreManager.qtyGoldLike);
        form.AddField("hash", hash);
        WWW www = new WWW(syncGoldbarsAndLikeURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                if (www.text == "1") {
                    ScreenManager.Instance.screenBuyGoldBar.ConfirmLike();
                } else {
                    ScreenPopup.Instance.ShowPopupOk("ConnectionError", "ConnectionFailQuery");
                    print("Error AddGoldbarsLike:" + www.text);
                }
            } else {
                if (FacebookManager.Instance.showPopup) {
                    ScreenPopup.Instance.ShowPopupOk("ConnectionError", "ConnectionFail");
                }
            }
        }
    }

    /// <summary>
    /// Sends the comma-joined friend IDs and reads '/'-separated "id,stage" entries. Each match
    /// updates that friend's currentStage, and the stage-select list keeps only the first friend
    /// per stage, so two friends on stage 7 show as one. An empty reply ends the chain without
    /// fetching scores.
    /// </summary>
    private IEnumerator GetFriendsCurrentStage() {
        print("GetFriendsCurrentStage");
        string friendsString = string.Empty;

        friendsString = string.Join(",", FacebookManager.Instance.friendsList.Select(x => x.id.ToString()).ToArray());

        String hash = MD5Test.Md5Sum(friendsString.ToString() + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("friends_fb_uids", friendsString);
        form.AddField("hash", hash);
        WWW www = new WWW(getFriendsCurrentStageURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                if (www.text != string.Empty) {

                    string[] friendsAndStages = www.text.Split('/');
                    List<FriendCurrentStage> friendsCurrentStage = new List<FriendCurrentStage>();

                    for (int i = 0; i < friendsAndStages.Length; i++) {
                        // An entry without a comma or with a non-numeric stage throws and ends the
                        // coroutine before SetFriends runs.
                        string[] data = friendsAndStages[i].Split(',');
                        friendsCurrentStage.Add(new FriendCurrentStage(data[0], int.Parse(data[1])));
                        FBFriend friend = FacebookManager.Instance.friendsList.Find(p => p.id == data[0]);
                        if (friend != null) {
                            friend.currentStage = int.Parse(data[1]);
                        }
                    }

                    friendsCurrentStage = friendsCurrentStage.GroupBy(x => x.currentStage).Select(x => x.First()).ToList();
                    ScreenManager.Instance.screenStageSelect.SetFriends(friendsCurrentStage);

                    // Scores are fetched only after stages arrive, so rankings use the same
                    // friends list.
                    StartCoroutine(GetFriendsScores());
                }
            } else {
                print("Error(GetFriendsCurrentStage): " + www.error);
            }
        }
    }

    /// <summary>
    /// Asks for one 25-stage score block per block the local player has reached, for all friends,
    /// and stores the parsed lists on each FBFriend.
    /// </summary>
    private IEnumerator GetFriendsScores() {
        string friendsString = string.Empty;
        friendsString = string.Join(",", FacebookManager.Instance.friendsList.Select(x => x.id.ToString()).ToArray());
        StringBuilder fieldsStringBuilder = new StringBuilder(string.Empty);

        // Example: CurrentStage 51 gives ceil(2.04) = 3, so the fields are
        // "scores_1to25,scores_26to50,scores_51to75".
        for (int i = 0; i < Mathf.Ceil(SaveManager.Instance.CurrentStage / 25f); i++) {
            string scoreField = string.Format("scores_{0}to{1}", 1 + (i * 25), 25 + (i * 25));
            fieldsStringBuilder.Append(string.Format("{0},", scoreField));
        }

        // Drops the trailing comma; at CurrentStage 0 no fields are appended and the string stays
        // empty.
        if (fieldsStringBuilder.Length > 0) {
            fieldsStringBuilder.Length--;
        }

        String hash = MD5Test.Md5Sum(friendsString + secretKey);
        WWWForm form = new WWWForm();
        form.AddField("friends_fb_uids", friendsString);
        form.AddField("fields", fieldsStringBuilder.ToString());
        form.AddField("hash", hash);
        WWW www = new WWW(getFriendsScoresURL, form);

        yield return www;

        if (www != null) {
            if (string.IsNullOrEmpty(www.error)) {
                if (www.text != string.Empty) {

                    string[] friendsAndScores = www.text.Split('/');
                    List<string[]> idAndScore = new List<string[]>();

                    for (int i = 0; i < friendsAndScores.Length; i++) {
                        // Entries are "id:scores"; an entry without ':' throws when data[1] is
                        // read.
                        string[] data = friendsAndScores[i].Split(':');
                        idAndScore.Add(new string[2] { data[0], data[1] });
                    }

                    foreach (string[] str in idAndScore) {
                        FBFriend friend = FacebookManager.Instance.friendsList.Find(p => p.id == str[0]);
                        // An empty score list leaves the friend's earlier scores untouched.
                        if (friend != null && str[1] != string.Empty) {
                            friend.scores = Array.ConvertAll(str[1].Split(','), sco => int.Parse(sco));
                        }
                    }

                    // Only rankings on screens that are currently visible are redrawn; others are
                    // assumed to read the new scores when opened.
                    if (ScreenManager.Instance.screenStageInfo.gameObject.activeSelf) {
                        ScreenManager.Instance.screenStageInfo.RefreshRanking();
                    }
                    if (ScreenManager.Instance.screenLevelCompleted.gameObject.activeSelf) {
                        ScreenManager.Instance.screenLevelCompleted.RefreshRanking();
                    }
                }
            } else {
                print("Error(GetFriendsScores): " + www.error);
            }
        }

    }

    /// <summary>
    /// When given, parameters holds a bool at index 0. The reply is '|' fields: [0] offer pack
    /// index, clamped to 0..offerPacks.Count, [1] an int, [2] a string, [3] a date, [4] an int, and
    /// [5] the server time.
    /// </summary>
    private IEnumerator GetStoreInfo(object[] parameters = null) {
        bool openScreenAfterGet = parameters != null ? (bool)parameters[0] : false;

        // Returns while an earlier store request is still pending, so two requests never overlap.
        if (wwwStoreInfo != null && !wwwStoreInfo.isDone) {
            yield break;
        }

        wwwStoreInfo = new WWW(getStoreInfoUrl);
        yield return wwwStoreInfo;

        if (wwwStoreInfo != null && string.IsNullOrEmpty(wwwStoreInfo.error)) {
            string infoString = wwwStoreInfo.text;
            
            string[] infoSplit = infoString.Split('|');

            // The server time here is only a fallback; an earlier value from GetServerTime or a
            // previous store reply is kept.
            if (!receivedServerTime) {
                timeDifferenceSinceStartup = Time.realtimeSinceStartup;    
                serverTime = System.Convert.ToDateTime(infoSplit[5]);
                receivedServerTime = true;
            }

            StoreManager.Instance.SetStoreSchedule(Mathf.Clamp(int.Parse(infoSplit[0]), 0, StoreManager.Instance.offerPacks.Count), int.Parse(infoSplit[1]), infoSplit[2], Convert.ToDateTime(infoSplit[3]), int.Parse(infoSplit[4]));

            // The offers button appears only after a successful store reply.
            ScreenManager.Instance.screenStageSelect.buttonOffers.SetActive(true);
        }
    }

    /// <summary>
    /// Ends a login: marks the player connected, checks achievements and leaderboards, then either
    /// loads friend data or starts one pending sync.
    /// </summary>
    public void Connected() {
        connected = true;
        print("CONECTADO");

        // CHECK ACHIEVEMENTS AND LEADERBOARDS
        SaveManager.Instance.CheckAchievAndLeads();
        // With friends present this call starts no pending sync.
        if (FacebookManager.Instance.friendsList.Count > 0) {
            Instance.StartCoroutine("GetFriendsCurrentStage");
        } else {
            // Only one sync starts, in order purchased gold, then gold, then power-ups;
            // SyncPurchasedGoldbars and SyncGoldbars chain the power-up sync when its flag is
            // still set.
            if (PlayerPrefs.GetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPurchasedGoldbar") == 1) {
                InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPurchasedGoldbars", false);

            } else if (PlayerPrefs.GetInt(SaveManager.Instance.LastFacebookID + "NeedSyncGoldbar") == 1) {
                InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncGoldbars", false);
            } else if (PlayerPrefs.GetInt(SaveManager.Instance.LastFacebookID + "NeedSyncPowerup") == 1) {
                InternetChecker.Instance.CheckInternetAndExecuteOnServer("SyncPowerups", false);
            }
        }

    }

    /// <summary>
    /// Set by callers; when true, SetLoadStepSuccessful skips its own success popup.
    /// </summary>
    public bool fromLoadingScreen = false;

    /// <summary>
    /// Each GetPlayerData pass reports one step, directly, through UpdateScores or through
    /// SetPlayerData, so a single pass does not reach the threshold of two.
    /// </summary>
    public int successfulSteps = 0;
    public void SetLoadStepSuccessful() {
        successfulSteps++;

        if (successfulSteps >= 2) {
            ServerManager.Instance.Connecting = false;
            Connected();

            // Facebook users get the invite button and a disabled Facebook button; logged-out
            // users only see the server-load popup.
            if (!SaveManager.Instance.loggedOutFacebook) {
                ScreenManager.Instance.screenStageSelect.buttonInviteFriends.SetActive(true);
                ScreenManager.Instance.screenMainMenu.DisableButtonFacebook();

                if (!fromLoadingScreen) { // Se vem de loading, tela Connected já vem na sequencia
                    ScreenPopup.Instance.ShowPopupOk("Connected", "LoadSuccesful");
                    if (ScreenManager.Instance.screenStageInfo.gameObject.activeSelf) {
                        ScreenManager.Instance.screenStageInfo.SetScreen();
                    }
                }
            } else {
                if (!fromLoadingScreen) {
                    ScreenPopup.Instance.ShowPopupOk("Connected", "LoadSuccesfulServer");
                }
            }

            // Resetting after completion makes the next login count its two steps from zero.
            successfulSteps = 0;
        }
    }
}
