/*
 * Main-menu scene controller. It scales the camera field of view, opens either the armory (when
 * isRedirectToArmory was set) or the main menu, and shows best score and credit. Panels are shown
 * and hidden through their Animator IsShow flag, and isInMainMenu decides whether Escape returns
 * to the main menu or opens the quit dialog. While enabled it refreshes credit on rewarded-video
 * and billing events, polls ad availability, and requests a login on the first ever visit. The
 * Facebook like reward is granted when the app resumes after likeUsClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuControl : MonoBehaviour {
	
	public GameObject mainMenuPanel;
	public GameObject settingsPanel;
	public GameObject armoryPanel;
	public GameObject buyDialogPanel;
	public GameObject messagePanel;
	public GameObject buyCreditPanel;
	public GameObject quitDialogPanel;
	
	public GameObject fbLikeButton;
	
	public Text	scoreText;
	public Text	creditText;
	
	public Text msgTitle;
	public Text msgDesc;
	
	public Button vungleButton;
	
	public Camera cam;
	
	private bool isInMainMenu;
	private bool isFacebookLiked;
	

	public static bool isRedirectToArmory=false;
	
	private int socialRedirect=-1;

	// Use this for initialization
	void Start () {
		// Scaled on every Start of this scene.
		cam.fieldOfView = cam.fieldOfView * GameData.aspectCorrection;
		// Once the like reward has been granted, the button stays hidden.
		if (PlayerPrefs.GetInt ("isFbLiked",0) == 1) {
			fbLikeButton.SetActive(false);
		}else{
			fbLikeButton.SetActive(true);
		}
		
		// All three panels are hidden first so that only the one chosen below is shown.
		armoryPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
		settingsPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
		mainMenuPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
		
		if (isRedirectToArmory) {
			// Cleared so a later return to the menu opens the main panel instead.
			isRedirectToArmory = false;		
			armoryPanel.GetComponent<Animator> ().SetBool ("IsShow", true);
			armoryPanel.GetComponent<ArmoryPanelControl> ().load ();
		} else {
			mainMenuPanel.GetComponent<Animator> ().SetBool ("IsShow", true);
		}
		
		scoreText.text = GameData.bestScore.ToString ();
		
		refreshCreditText ();
	}
	
	void OnEnable(){
		VungleHelper.OnVideoWatched += onVideoWatched;
		checkVungleVideoAvailable ();

		GooglePlusHelper.OnFirstLogin+= onFirstLoginCallback;		
		GooglePlusHelper.OnInAppBilling += onInAppBilling;
		
		// The flag is stored before the delayed login, so this login is requested only on the
		// first visit for the saved preferences.
		if (PlayerPrefs.GetInt ("IsFirstMainMenu", 0) == 0) {
			PlayerPrefs.SetInt("IsFirstMainMenu",1);
			PlayerPrefs.Save ();
			Invoke("loginToGooglePlus",0.2f);

		}
	}	


	void OnDisable(){
		VungleHelper.OnVideoWatched -= onVideoWatched;
		
		GooglePlusHelper.OnFirstLogin-= onFirstLoginCallback;		
		GooglePlusHelper.OnInAppBilling -= onInAppBilling;
	}
	
	void onVideoWatched(){
		msgTitle.text="Congratulations!";
		msgDesc.text="You watched video & earned <b>500</b> credit.\n <I>(you will earn 500 for each watched video)</I>";
		messagePanel.GetComponent<Animator> ().SetBool ("IsShow", true);
		refreshCreditText ();
	}	

	void onInAppBilling(){
		refreshCreditText ();
	}

	public void loginToGooglePlus(){
		GooglePlusHelper.Login ();
	}
	
	/// <summary>
	/// 0 or 1 selects the screen requested before the login; resetting to -1 keeps later logins
	/// from reopening it.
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
	
	public void refreshCreditText(){
		creditText.text = GameData.getCredit ().ToString ();
	}
	
	public void loadGame(){
		// The game scene opens in the selection state; the loading scene reads the target to
		// decide which scene to load.
		GameStates.currentState = GameState.PLAYSELECTIONS;
		GameStates.currentTargetScene = TargetScene.GAME_SCENE;
		Application.LoadLevel ("GameLoadingScene");
	}	
	
	public void showSettings(){
		mainMenuPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
		settingsPanel.GetComponent<Animator> ().SetBool ("IsShow", true);
		settingsPanel.GetComponent<SettingsPanelControl> ().load ();
		// Makes the next Escape return to the main menu instead of opening the quit dialog.
		isInMainMenu = false;
	}
	
	public void showMainMenu(){
		mainMenuPanel.GetComponent<Animator> ().SetBool ("IsShow", true);
		armoryPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
		settingsPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
		isInMainMenu = true;
	}
	
	public void showArmory(){
		mainMenuPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
		armoryPanel.GetComponent<Animator> ().SetBool ("IsShow", true);
		armoryPanel.GetComponent<ArmoryPanelControl> ().load ();
		isInMainMenu = false;
	}
	
	public void showBuyingDialog(){
		buyDialogPanel.GetComponent<Animator> ().SetBool ("IsShow", true);
	}
	
	public void closeBuyingDialog(){
		buyDialogPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
	}

	public void showMessagePanel(){
		messagePanel.GetComponent<Animator>().SetBool("IsShow",true);
	}

	public void closeMessagePanel(){
		messagePanel.GetComponent<Animator>().SetBool("IsShow",false);
	}
	
	public void quitFromApp(){
		closeQuitDialog ();
		Application.Quit ();
	}
	
	public void closeQuitDialog(){
		// After the dialog closes, the next Escape goes through showMainMenu, which sets the flag
		// back to true.
		isInMainMenu = false;
		quitDialogPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
	}
	
	public void showBuyCreditPanel(){
		// Prices are fetched before the panel is shown so the labels are filled when it appears.
		buyCreditPanel.GetComponent<BuyCreditPanelControl> ().loadPrices ();
		buyCreditPanel.GetComponent<Animator> ().SetBool ("IsShow", true);
	}
	
	public void closeBuyCreditPanel(){
		buyCreditPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
	}


	public void checkVungleVideoAvailable(){		
		if(VungleHelper.isAdAvailable ()){
			vungleButton.interactable=true;
		}else{			
			vungleButton.interactable = false;
			// Same 0.25 s poll as on the game-over screen; it stops once an ad is ready.
			Invoke("checkVungleVideoAvailable",0.25f);
		}
	}

	public void playVungleVideo(){
		if(VungleHelper.isAdAvailable()){
			VungleHelper.playAd();
		}
	}	
	
	// Update is called once per frame
	void Update () {	
		// Escape closes all dialogs first. From a sub-panel it returns to the main menu; from the
		// main menu it opens the quit dialog and clears the flag, so a second Escape closes the
		// dialog again via showMainMenu. isInMainMenu starts false, so the first Escape after
		// Start only calls showMainMenu.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			messagePanel.GetComponent<Animator>().SetBool("IsShow",false);
			buyDialogPanel.GetComponent<Animator>().SetBool("IsShow",false);
			quitDialogPanel.GetComponent<Animator>().SetBool("IsShow",false);
			
			if(!isInMainMenu){
				showMainMenu();
			}else{
				isInMainMenu=false;
				quitDialogPanel.GetComponent<Animator>().SetBool("IsShow",true);
			}
		}
	}	
	
	public void likeUsClick() {		
		GameData.CallAndroidMethodCurrentActivity ("likeFacebook",string.Empty);		
		// Remembered so that the reward is granted when the app comes back to the foreground.
		isFacebookLiked=true;
	}
	

	void OnApplicationPause (bool isPaused) {		
		// isPaused is false on resume; the like is rewarded with 1000 credit, and the button is
		// hidden and the flag stored so it is granted once.
		if (!isPaused && isFacebookLiked) {
			isFacebookLiked = false;
			fbLikeButton.SetActive (false);
			PlayerPrefs.SetInt("isFbLiked", 1);
			GameData.earnedCredit+=1000;
			GameData.save ();
			
			msgTitle.text="Congratulations!";
			msgDesc.text="You like our facebook page & earned <b>1000</b> credit.";
			messagePanel.GetComponent<Animator> ().SetBool ("IsShow", true);
			refreshCreditText ();
		}
	}
}
