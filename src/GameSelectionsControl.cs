/*
 * Pre-run selection panel for three helpers costing 100 credit each. Enabling it pauses time,
 * mutes effects, shows an ad on some openings, restores the saved helper choices and trims them to
 * what the balance covers. Disabling restores time and, if sound is on, effects. Toggle clicks
 * keep helperPrice and the displayed remaining credit in step. startButtonClick saves the choices,
 * charges helperPrice, optionally equips a gun and switches to PLAY.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GameSelectionsControl : MonoBehaviour {
	
	public AudioMixer audioMixer;
	
	public Text creditText;
	public Text equip1Text;
	public Text equip2Text;
	public Text equip3Text;
		
	public Toggle startWithGunToggle;
	public Toggle moreArmorToggle;
	public Toggle moreCratesToggle;

	public static bool isStartWithGun=false;
	public static bool isMoreArmor;
	public static bool isMoreCrates;

	private int helperPrice;

	public PlayerControl pControl;
	

	/// <summary>
	/// Static, so it counts panel openings across scene reloads within one run of the app.
	/// </summary>
	private static int playCount=0;
	
	private Toggle[] helperToggles = new Toggle[3];
	
	private void Awake(){
		helperToggles [0] = startWithGunToggle;
		helperToggles [1] = moreArmorToggle;
		helperToggles [2] = moreCratesToggle;
	}
	

	private void OnEnable(){

		GooglePlusHelper.OnInAppBilling += onInAppBilling;

		// Checked before the increment, so ads show on the 3rd, 5th, 7th opening and so on, and
		// never in a session that began as a first start.
		if (playCount>0 && playCount % 2 == 0 && !GameData.isFirstStart) {	
			showAd();
		}

		playCount++;
		
		// Freezes gameplay while choosing; OnDisable sets it back to 1.
		Time.timeScale=0;
		
		audioMixer.SetFloat ("SoundFxVolume", -80f);

		isStartWithGun = PlayerPrefs.GetInt ("isStartWithGun",0) == 0 ? false : true;
		isMoreArmor = PlayerPrefs.GetInt("isMoreArmor",0) == 0 ? false : true;
		isMoreCrates = PlayerPrefs.GetInt("isMoreCrates",0) == 0 ? false : true;
		
		startWithGunToggle.isOn = isStartWithGun;
		moreArmorToggle.isOn = isMoreArmor;
		moreCratesToggle.isOn = isMoreCrates;		
		
		calcPrice ();
	}
	
	private void OnDisable(){

		GooglePlusHelper.OnInAppBilling -= onInAppBilling;

		Time.timeScale=1;
		
		if (GameData.isSound) {
			audioMixer.SetFloat ("SoundFxVolume", 0f);
		}
	}


	private void onInAppBilling(){
		creditText.text = (GameData.getCredit () - helperPrice).ToString ();
	}
	
	public void showAd(){
		GameData.CallAndroidMethodCurrentActivity ("showAd","0");
	}
	
	public void startButtonClick(){
		//save equipments
		PlayerPrefs.SetInt("isStartWithGun",isStartWithGun? 1:0);
		PlayerPrefs.SetInt("isMoreArmor", isMoreArmor? 1:0);
		PlayerPrefs.SetInt("isMoreCrates", isMoreCrates? 1:0);
		GameData.usedCredit += helperPrice;
		
		GameData.save ();
		
		if (isStartWithGun) {
			// Equips the last entry of the owned-gun list; an empty list would make the index -1
			// and throw.
			GameData.currentGunId = GameData.buyedGunList [GameData.buyedGunList.Count - 1];	
			pControl.initGun (GameData.currentGunId, false);
		}

		GameStates.currentState = GameState.PLAY;
	}

	public void toggleChanged(int index){
	
	
		switch (index) {
			case 0:
				isStartWithGun = startWithGunToggle.isOn;
				equip1Text.text = isStartWithGun ? "EQUIPED" : "EQUIP";
				break;
			case 1:
				isMoreArmor = moreArmorToggle.isOn;
				equip2Text.text = isMoreArmor ? "EQUIPED" : "EQUIP";
				break;
			case 2:
				isMoreCrates = moreCratesToggle.isOn;
				equip3Text.text = isMoreCrates ? "EQUIPED" : "EQUIP";
				break;
		}
	
	}

	/// <summary>
	/// Prices every checked helper, then unchecks helpers from the last one backwards until the
	/// total fits the balance. Example: all three checked with 250 credit gives 300, so the third
	/// is dropped to reach 200, which fits; helperPrice is 200 and the label shows 50.
	/// </summary>
	private void calcPrice(){
	
		int price = 0;
		for (int i = 0; i < 3; i++) {
			if (helperToggles [i].isOn) {
				price += 100;
			}
		}
		
		int inx =2;		
		while (price > GameData.getCredit ()) {
			if(helperToggles[inx].isOn){
				price-=100;
				helperToggles[inx].isOn=false;
			}
			
			inx --;
			if(inx<0){
				break;
			}
		}

		helperPrice = price;
		
		creditText.text = (GameData.getCredit () - price).ToString ();
	}
	
	public void helperToggleClick(int inx){
		// Turning a helper on when the balance cannot cover another 100 reverts the toggle and
		// leaves the price unchanged; turning one off subtracts 100.
		if(helperToggles[inx].isOn && (helperPrice + 100) > GameData.getCredit()){
			helperToggles[inx].isOn=false;
		}else if(helperToggles[inx].isOn){
			helperPrice+=100;			
		}else{
			helperPrice-=100;
		}

		creditText.text = (GameData.getCredit () - helperPrice).ToString ();
	}
		
	public void showPanel(GameObject panel){
		panel.SetActive (true);
	}
	
	public void closePanel(GameObject panel){
		panel.SetActive (false);
	}
}
