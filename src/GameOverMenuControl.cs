/*
 * Runs the game-over screen each time it is enabled. It shows distance and kills, compares the
 * run's score with the stored best (recording and submitting a new best), adds the score to earned
 * credit and saves. It then counts the displayed score up in timed steps, playing a sound on each
 * step. While enabled it listens for rewarded-video and first-login events and polls ad
 * availability for the video button. Retry resets the run inside the scene, while main menu and
 * armory reload through the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GameOverMenuControl : MonoBehaviour {
	
	public GameObject messageBoxPanel;
	public GameObject newBestObj;
	
	public Button vungleButton;
	
	public Text msgTitle;
	public Text msgDesc;
	
	public Text scoreText;
	public Text distanceText;
	public Text killsText;	
	
	public AudioMixer audioMixer;
	public AudioSource breathAudioSrc;
	public AudioSource screamAudioSrc;
	public AudioSource audioSrc;
	public AudioClip  collectClip;
	
	private int score;
	private int scoreDisplayed;
	
	/// <summary>
	/// -1 means nothing pending, 0 means leaderboards and 1 means achievements; set before a login
	/// and consumed by onFirstLoginCallback.
	/// </summary>
	private int socialRedirect=-1;
	
	// Update is called once per frame
	void Update(){	
		if(Input.GetKeyDown(KeyCode.Escape)){
			mainMenuButtonClick();
		}
	}
	
	void onVideoWatched(){
		msgTitle.text="Congratulations!";
		msgDesc.text="You watched video & earned <b>500</b> credit.\n <I>(you will earn 500 for each watched video)</I>";
		messageBoxPanel.SetActive(true);
	}

	/// <summary>
	/// Opens whichever screen was requested before the login, then clears the request so a later
	/// login opens nothing.
	/// </summary>
	void onFirstLoginCallback(bool isShow){
		if(socialRedirect == 0){
			PlayGameServices.showLeaderboards();
		}else if(socialRedirect == 1){
			PlayGameServices.showAchievements();
		}
		socialRedirect = -1;
	}

	public void showLeaderboards(){
		if (GameData.isSocialEnabled) {
			PlayGameServices.showLeaderboards();
		} else {
			socialRedirect = 0;
			GooglePlusHelper.Login();
		}
	}
	
	public void showAchievements(){
		if (GameData.isSocialEnabled) {
			PlayGameServices.showAchievements();
		} else {
			socialRedirect = 1;
			GooglePlusHelper.Login();
		}
	}

	
	/// <summary>
	/// Restarts without reloading the scene: stats reset, zombies and movable barriers are hidden,
	/// the camera is reinitialised and the gun removed. Setting PLAYSELECTIONS makes
	/// GameSceneLogicControl show the selection panel.
	/// </summary>
	public void retryButtonClick(){
		GameIstatistics.reset();
		clearSceneObjects ();
		
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		player.GetComponent<PlayerCameraControl>().init();
		player.GetComponent<PlayerControl>().DestroyGun();
		
		breathAudioSrc.Play ();
		screamAudioSrc.Stop ();

		GameStates.currentState = GameState.PLAYSELECTIONS;
	}
	
	void OnEnable(){
		// Each subscription here is removed in OnDisable, so the handlers only fire while this
		// panel is shown.
		GooglePlusHelper.OnFirstLogin += onFirstLoginCallback;

		VungleHelper.OnVideoWatched+=onVideoWatched;
		checkVungleVideoAvailable();
		
		audioSrc.Play ();
		// Left blank until the first incScore step writes a value.
		scoreText.text=string.Empty;
		distanceText.text=string.Format( "{0:0.0} m", GameIstatistics.distance);
		killsText.text=GameIstatistics.killCount.ToString();	
		
		score = GameIstatistics.getScore();
		
		if(score > GameData.bestScore){
			newBestObj.SetActive(true);
			
			// Updated before the save below so the new best is persisted in the same call.
			GameData.bestScore=score;
			
			if(GameData.isSocialEnabled){				
				PlayGameServices.submitScore(GooglePlusHelper.LEADERBOARD,score);
			}
			
		}else{
			newBestObj.SetActive(false);			
		}
		
		// The whole score becomes credit whether or not it is a new best.
		GameData.earnedCredit+=score;
		
		GameData.save ();
		
		scoreDisplayed=0;		
		Invoke("incScore",0.2f);
		
		if (GameData.isSocialEnabled) {			
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_1", true);			
			// Distance is truncated to whole units for the increment.
			PlayGameServices.incrementAchievement("ACHIEVEMENT_ID_2", (int)GameIstatistics.distance);			
			PlayGameServices.incrementAchievement("ACHIEVEMENT_ID_3",1);
		}
		
	}
	
	void OnDisable(){
		GooglePlusHelper.OnFirstLogin -= onFirstLoginCallback;

		VungleHelper.OnVideoWatched-=onVideoWatched;
		// Stops the availability poll.
		CancelInvoke ("checkVungleVideoAvailable");
	}
	
	public void checkVungleVideoAvailable(){
		// Polls every 0.25 s while no ad is ready; once one is available the button is enabled and
		// polling stops.
		if (VungleHelper.isAdAvailable ()) {		
			vungleButton.interactable=true;
		} else {
			vungleButton.interactable=false;
			Invoke ("checkVungleVideoAvailable", 0.25f);
		}
	}

	public void playVungleVideo(){
		if (VungleHelper.isAdAvailable ()) {
			VungleHelper.playAd ();
		}
	}

	public void armoryButtonClick(){
		// Static flag that MainMenuControl.Start reads and clears after the menu scene loads.
		MainMenuControl.isRedirectToArmory = true;
		mainMenuButtonClick();
	}

	public void mainMenuButtonClick(){
					
		breathAudioSrc.Stop ();
		screamAudioSrc.Stop ();
		
		GameIstatistics.reset();
		
		GameStates.currentTargetScene = TargetScene.MAINMENU_SCENE;
		Application.LoadLevel("GameLoadingScene");				
	}
	
	
	private void clearSceneObjects(){		
		GameObject[] tagObj = GameObject.FindGameObjectsWithTag ("zombie");
		foreach(GameObject go in tagObj){
			// Deactivates the root of each tagged object so the whole zombie hierarchy disappears.
			go.transform.root.gameObject.SetActive(false);
		}		
		
		tagObj = GameObject.FindGameObjectsWithTag ("barrier");
		foreach(GameObject go in tagObj){
			// Static barriers are left active; only movable ones are hidden.
			if(!go.isStatic){
				go.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// The step size shrinks as the gap closes and is always smaller than the gap, so the count
	/// ends exactly on score. For example, with score 5200: 1000, 2000, then +500 to 2500 and 3000,
	/// then +500 to 3500, +250 steps, and so on. A score of 0 writes "0" once and stops.
	/// </summary>
	public void incScore(){
		
		int diff = score - scoreDisplayed;
		
		if(diff > 4000){
			scoreDisplayed+=1000;
		}else if(diff>2000){
			scoreDisplayed+=500;
		}else if(diff>1000){
			scoreDisplayed+=250;
		}else if(diff>500){
			scoreDisplayed+=100;
		}else if(diff>100){
			scoreDisplayed+=50;
		}else if(diff>50){
			scoreDisplayed+=10;
		}else if(diff>25){
			scoreDisplayed+=5;
		}else if(diff>0){
			scoreDisplayed+=1;
		}
		
		scoreText.text=scoreDisplayed.ToString();
		
		audioSrc.PlayOneShot(collectClip);
		
		if (scoreDisplayed < score) {
			// Next step after 0.075 s until the displayed value reaches score.
			Invoke ("incScore", 0.075f);
		}
	}
	

	public void fbShareScore(){
		// Needs an object named GameStaticObj carrying a FacebookHelper in the loaded scenes.
		FacebookHelper fbHelper = GameObject.Find ("GameStaticObj").GetComponent<FacebookHelper>();
		fbHelper.ScoreFeed (score);
	}	
}
