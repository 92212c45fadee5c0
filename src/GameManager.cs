using UnityEngine;
using System.Collections;
using DG.Tweening;
#if FACEBOOK_SDK
using Facebook.Unity;
#endif

public class GameManager : MonoBehaviour {

	public const int pointsRemainingHoops = 5000;
	public const int pointsHitTarget = 10000;
	public const int pointsHitTargetAgain = 2000;
	public static int[] pointsHitObstacle = {800, 1000, 1300, 2000};

	public bool testMode = false;
	public bool creatingStage = false;
	
	public int targetsReached;
	public int targetsReachedTotal;
	private int score;

	public int stars;

	public bool lastLaunch;
	private int launches;
	public int qtyUsedLaunches;

	public bool playingOnline;
	public bool animationStopped;
	public bool freezePowerupEnabled;
	public bool dragPowerupEnabled;

	public bool stageCompleted;
	public bool restartedStage;
	public int qtyPlays;
	public int qtyRestart;

	public ParticleSystem particleUsePowerup;
	public GameObject particleFireworks;

	public enum GameState{
		Playing,
		Ending,
		End
	}
	
	public GameState gameState = GameState.Playing;
	
	private static GameManager instance;

	public static GameManager Instance 
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<GameManager>();
			}
			return instance;
		}
	}

	public int Score {
		get {
			return score;
		}
		set {
			score = value;
			ScreenManager.Instance.screenPlaying.UpdateScore (score);
		}
	}

	bool paused = false;
	
	public bool canCheckApplicationPause = false;

	public bool newRecord;

	void OnApplicationPause(bool pauseStatus)
	{	
		paused = pauseStatus;
		
		if (canCheckApplicationPause && paused){}
	}

	float time = 1f;
	public float pitchScore = 1f;

	void Awake(){	
		instance = this;

		Application.targetFrameRate = 60;
	}
	
	void Start(){
		if (testMode) {
			GameObject.Find("Stage Test").transform.FindChild("Objects").gameObject.SetActive(true);
			StageManager.Instance.autoLoadFirstStage = true;
			CameraController.Instance.enabled = true;
			Launches = 999;
			StageManager.Instance.LoadStage(1);
			gameState = GameState.Playing;
		}

		// Do not erase this, for Production Build!
		if (creatingStage) {
			ScreenStageCreator.Instance.Show();
		}
	}

	public void StartGame(){
		GameController.Instance.StartGame ();
		qtyUsedLaunches = 0;
		Score = 0;
		stars = 0;
		targetsReached = 0;
		targetsReachedTotal = 0;
		gameState = GameState.Playing;
		Launches = StageManager.Instance.currentStage.launches;
		CameraController.Instance.Reset();

		// Do not erase this, for Production Build!
		if(creatingStage)
			Launches = 999;

		GameController.Instance.Invoke("SpawnHoop", 0.5f);
	}
	
	private void EnableGameController(){
		GameController.Instance.enabled = true;
	}
	
	private void EnableCameraController(){
		CameraController.Instance.enabled = true;
	}

	public void PlayStage(int stage){
		StageManager.Instance.LoadStage(stage);
	}

	public int Launches {
		get {
			return launches;
		}
		set {
			launches = value;
			ScreenManager.Instance.screenPlaying.labelAvailableLaunches.text = launches.ToString();

			if (launches <= 0 && !dragPowerupEnabled)
				OutOfLaunches ();
		}
	}

	public void Shield(){
		SoundManager.PlaySFX ("metal");
		GameController.Instance.currentHoop.EnableShield();
	}

	public bool Aim{
		get{return aim;}
		set{
			aim = value;
			if(aim)
			{
				GameController.Instance.aim.gameObject.SetActive(true);
				GameController.Instance.aim.Initialize();
				GameController.Instance.currentHoop.particleAim.Play();
			}
		}
	}
	bool aim = false;

	public void Freeze(){
		SoundManager.PlaySFXLoop(this.gameObject, "time-countdown", false, float.MaxValue, float.MaxValue,7f);
		freezePowerupEnabled = true;
		StageManager.Instance.EnableFreezePowerup();
		StageManager.Instance.Invoke("DisableFreezePowerup", 7f);
		ScreenManager.Instance.screenPlaying.EnableFreeze();
	}

	public void DragPowerup(){

		dragPowerupEnabled = true;
		GameController.Instance.Invoke ("EnableDragDonut", 0.6f);
		GameController.Instance.currentHoop.EnableDrag ();
		StageManager.Instance.colliderDrag.SetActive (true);
		CameraController.Instance.enabled = false;
		GameController.Instance.StartDragDonut ();
	}

	public void EndDragPowerup(){
		ScreenManager.Instance.screenPlaying.ResetPowerupButtons ();
		dragPowerupEnabled = false;
		StageManager.Instance.colliderDrag.SetActive (false);
		CameraController.Instance.enabled = true;
	}

	void DescreaseGameSpeed(){
		time -= 0.05f;
		if (time >= 0) {
			Time.timeScale = time;
		} else {
			CancelInvoke("DescreaseGameSpeed");
			Time.timeScale = 0f;
		}
	}

	public void HitTarget(){
		if (creatingStage || testMode) {
			return;
		}
		targetsReached++;
		targetsReachedTotal++;
		ScreenManager.Instance.screenPlaying.UpdateProgress ();
		if (gameState == GameState.Playing && 
		    targetsReached >= StageManager.Instance.currentStage.qtyTargets){
			StartCoroutine(DelayEndGame());
		}
	}

	public void HitTargetAgain(){
		targetsReachedTotal++;
	}

	private void OutOfLaunches(){
		GameController.Instance.enabled = false;
	}

	IEnumerator DelayEndGame(){

		ScreenManager.Instance.screenPlaying.colliderEndGame.enabled = true;
		GameController.Instance.enabled = false;
		CameraController.Instance.enabled = false;

		yield return new WaitForSeconds(2f);
		EndGame ();
	}

	public void EndGame(){
		Instance.qtyPlays++;

		if(freezePowerupEnabled){
			SoundManager.StopSFXObject(this.gameObject);
			StageManager.Instance.CancelInvoke("DisableFreezePowerup");
			StageManager.Instance.DisableFreezePowerup();
		}

		if (dragPowerupEnabled) {
			ScreenManager.Instance.screenPlaying.ResetPowerupButtons ();
			dragPowerupEnabled = false;
			StageManager.Instance.colliderDrag.SetActive (false);
		}

		if (gameState != GameState.End) {

			SoundManager.Instance.volumeSFX /= 2;

			if (targetsReached >= StageManager.Instance.currentStage.qtyTargets) {
				Instance.stageCompleted = true;
				CalculateScore ();
				ScreenManager.Instance.screenStageSelect.UnlockNextStageAndUpdatePlayerPosition ();
				StartCoroutine ("AnimateStageComplete");

			} else {
				ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenLevelFail);
				if(SaveManager.Instance.music){
					if(SoundManager.GetCurrentAudioSource() != null)
						MusicFiles.Instance.musicPlayingTime = SoundManager.GetCurrentAudioSource().time;

					SoundManager.SetCrossDuration(1f);
					SoundManager.Play(MusicFiles.Instance.musicLose, true);
					SoundManager.SetCrossDuration(0.1f);
				}
			}
			gameState = GameState.End;
		}
	}

	IEnumerator AnimateStageComplete(){
		yield return new WaitForSeconds(0.25f);
		SoundManager.SetCrossDuration(0.5f);
		SoundManager.StopMusic ();
		SoundManager.PlaySFX ("level_complete");
		ScreenManager.Instance.screenPlaying.StartCoroutine(ScreenManager.Instance.screenPlaying.AnimateEndStage());
	}

	public void ShowScreenLevelComplete(){
		ScreenManager.Instance.ShowUpon (ScreenManager.Instance.screenLevelCompleted);
		if(SaveManager.Instance.music){
			if(SoundManager.GetCurrentAudioSource() != null)
				MusicFiles.Instance.musicPlayingTime = SoundManager.GetCurrentAudioSource().time;

			SoundManager.SetCrossDuration(0.5f);
			SoundManager.Play(MusicFiles.Instance.musicVictory, true);
			SoundManager.SetCrossDuration(0.1f);
		}
	}

	private void CalculateScore(){

		#region Score
		int totalScore = score + (Launches * pointsRemainingHoops);
		stars = 0;

		for(int i = 2; i >= 0; i--)
		{
			if(totalScore >= StageManager.Instance.currentStage.scoreStars[i])
			{
				stars = i+1;
				break;
			}
		}

		if (totalScore > StageManager.Instance.currentStage.Score) {
			SaveManager.Instance.totalScore += totalScore - StageManager.Instance.currentStage.Score;
			SaveManager.Instance.ReportTotalScore();
		}
		
		if (stars == 3 && StageManager.Instance.currentStage.stars != 3) {
			SaveManager.Instance.qtyStages3Star++;
			SaveManager.Instance.ReportTotalStages3Stars();
			SaveManager.Instance.UpdateAchievement3Stars();
		}
		#endregion Score

		newRecord = totalScore > StageManager.Instance.currentStage.Score && StageManager.Instance.currentStage.Score != 0;

		#region Star
		if (stars > StageManager.Instance.currentStage.stars) {
			SaveManager.Instance.totalStars += stars - StageManager.Instance.currentStage.stars;
			ScreenManager.Instance.screenStageSelect.labelQtyStars.text = SaveManager.Instance.totalStars.ToString();
			ScreenManager.Instance.screenStageSelect.SetSelectStageButtonStars(StageManager.Instance.currentStage, stars);
		}
		#endregion Star

		#region Save
		SaveManager.Instance.SaveStage (StageManager.Instance.currentStage.number, totalScore);
		SaveManager.Instance.SetStageStar (StageManager.Instance.currentStage.number, stars);
		#endregion Save
	}

	// Stars this play adds to those the stage held when it was loaded.
	public int CalculateStarsGained(){
		return Mathf.Clamp(stars - StageManager.Instance.currentStage.qtyStars, 0, 3);
	}

	public void PlayParticleUsePowerup(){
		particleUsePowerup.Play();
	}

	public void ContinueToNextStage(){

		ScreenManager.Instance.Hide ();
		ScreenManager.Instance.ShowWithLoading (ScreenManager.Instance.screenStageSelect, 0f);

		if (StageManager.Instance.CheckNextStageBlocked ()) {
			if (StageManager.Instance.GateUnlocked ()) {
				Instance.ExecuteUnlockGate ();
			} else {
				ScreenManager.Instance.screenStageSelect.GoToBlockedGate ();
			}
		} else {
			ScreenManager.Instance.screenStageSelect.GoToNextStage (true);
			StageManager.Instance.NextStage ();
		}
	}

	public void UsePowerup(int powerupNumber){
		SaveManager.Instance.UpdatePowerupQty (-1, powerupNumber);
		switch (powerupNumber) {
		case 0:
			this.Aim = true;
			break;
		case 1:
			Shield ();
			break;
		case 2:
			Freeze ();
			break;
		case 3:
			DragPowerup ();
			break;
		}
	}

	public void ExecuteUnlockGate(){
		ScreenManager.Instance.screenStageSelect.DisableCurrentGate ();
		ScreenManager.Instance.screenStageSelect.UnlockNextGate ();
		StageManager.Instance.NextStage ();
		SaveManager.Instance.UnlockGate ();
	}

}
