/*
 * Startup scene logic. It reads the first-start flag before overwriting it, loads saved game data,
 * signs in silently when social features are on, and applies the saved sound and music settings to
 * the mixer. On a first start it shows the control-type picker and waits for selectedControlType,
 * which stores the choice and enters the game in the INTRO state; otherwise it goes straight to
 * the main menu.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GamePrepareControl : MonoBehaviour {

	public GameObject controlPanel;
	public AudioMixer audioMixer;

	// Use this for initialization
	void Start () {
		
		// Must be read before the flag is set to 1 further down.
		GameData.isFirstStart = PlayerPrefs.GetInt ("isFirstStart",0) == 0 ? true : false;

		GameData.load ();

		if (GameData.isSocialEnabled) {
			GooglePlusHelper.LoginSilent();
		}
		
		if (!GameData.isSound) {
			// -80 dB serves as mute and 0 dB as full volume.
			audioMixer.SetFloat ("SoundFxVolume", -80f);
		} else {
			audioMixer.SetFloat ("SoundFxVolume", 0f);
		}
		
		if (!GameData.isMusic) {
			audioMixer.SetFloat ("MusicVolume", -80f);
		} else {
			audioMixer.SetFloat ("MusicVolume", 0f);
		}		
		
		PlayerPrefs.SetInt ("isFirstStart",1);
		PlayerPrefs.Save ();

		// Decided from the value read at the top, so the write above does not affect this run.
		if (GameData.isFirstStart) {
			controlPanel.SetActive(true);
		} else {
			GameStates.currentTargetScene = TargetScene.MAINMENU_SCENE;
			Application.LoadLevel("MainMenuScene");
		}		

	}
	
	public void selectedControlType(int controlType){
		// Any other value keeps the loaded control type but still starts the game.
		switch (controlType) {
			case 0:
				GameData.controlType = ControlType.TILT;
				break;
			case 1:
				GameData.controlType = ControlType.TOUCH1;
				break;
			case 2:
				GameData.controlType = ControlType.TOUCH2;
				break;
		}

		controlPanel.SetActive(false);
		GameStates.currentState = GameState.INTRO;
		Application.LoadLevel("GameScene");
	}	
	

}
