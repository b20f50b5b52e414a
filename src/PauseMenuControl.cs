/*
 * Pause panel. Enabling it mutes the master mixer group and stops time; disabling restores both.
 * Resume sets PLAY for GameSceneLogicControl to swap panels. Escape closes the nested settings
 * panel if it is open and otherwise resumes. Main menu resets run stats and goes through the
 * loading scene.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PauseMenuControl : MonoBehaviour {

	public AudioMixer audioMixer;

	public GameObject settingsPanel;

	// Use this for initialization
	void Start () {		
	}	
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(settingsPanel.activeSelf){				
				closeSettings();
			}else{
				resumeButtonClick();		
			}
		}
	}
	

	void OnEnable(){
		audioMixer.SetFloat ("MasterVolume", -80f);

		Time.timeScale = 0;
	}

	void OnDisable(){
		audioMixer.SetFloat ("MasterVolume", 0f);

		Time.timeScale = 1;
	}	
	
	public void resumeButtonClick(){
		GameStates.currentState = GameState.PLAY;
	}
			
	public void mainMenuButtonClick(){
				
		GameIstatistics.reset();
		
		GameStates.currentTargetScene = TargetScene.MAINMENU_SCENE;
		Application.LoadLevel("GameLoadingScene");
		
	}

	public void showSettings(){
		settingsPanel.SetActive (true);
		settingsPanel.GetComponent<SettingsPanelControl> ().load ();
	}	
	
	public void closeSettings(){
		settingsPanel.SetActive (false);
	}	
	
}
