/*
 * Settings panel used by both the main and pause menus. load copies the saved sound, music and
 * control type into the toggles, and every change writes GameData and saves immediately. Sound and
 * music invert the stored flag instead of reading the toggle, then set the toggle to match and
 * apply mute (-80 dB) or full volume (0 dB) to the mixer groups.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsPanelControl : MonoBehaviour {
	
	public AudioMixer audioMixer;
	
	public Toggle tiltToggle;
	public Toggle touch1Toggle;
	public Toggle touch2Toggle;
	public Toggle soundToggle;
	public Toggle musicToggle;

	// Use this for initialization
	public void load () {
	
		soundToggle.isOn = GameData.isSound;
		musicToggle.isOn = GameData.isMusic;

		// Reuses changeControlType to tick the matching toggle, which also saves.
		changeControlType ((int)GameData.controlType);
	}
	
	
	public void changeControlType(int controlType){
	
		// All three are cleared first so that at most one stays on; an unknown value leaves all of
		// them off and the stored type unchanged, but still saves.
		tiltToggle.isOn = false;
		touch1Toggle.isOn = false;
		touch2Toggle.isOn = false;

		switch (controlType) {
			case 0:
				GameData.controlType = ControlType.TILT;
				tiltToggle.isOn=true;
				break;
			case 1:
				GameData.controlType = ControlType.TOUCH1;
				touch1Toggle.isOn=true;
				break;
			case 2:
				GameData.controlType = ControlType.TOUCH2;
				touch2Toggle.isOn=true;
				break;
		}
		
		GameData.save ();
	}

	public void changeSound(){
		GameData.isSound = !GameData.isSound;		
		soundToggle.isOn = GameData.isSound;
		changeAudioMixerVolume ();
		GameData.save ();
	}
	
	public void changeMusic(){
		GameData.isMusic = !GameData.isMusic;
		musicToggle.isOn = GameData.isMusic;
		changeAudioMixerVolume ();
		GameData.save ();
	}
	
	/// <summary>
	/// Both groups are set on every call, so one method serves both the sound and the music
	/// changes.
	/// </summary>
	private void changeAudioMixerVolume(){
		if (!GameData.isSound) {
			audioMixer.SetFloat ("SoundFxVolume", -80f);
		} else {
			audioMixer.SetFloat ("SoundFxVolume", 0f);
		}
		
		if (!GameData.isMusic) {
			audioMixer.SetFloat ("MusicVolume", -80f);
		} else {
			audioMixer.SetFloat ("MusicVolume", 0f);
		}
	}
}
