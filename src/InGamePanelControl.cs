/*
 * Per-frame in-play HUD. It shows the shooting image and bullet count only while a gun is
 * available and shows distance to one decimal place. Escape pauses by setting PAUSE, which
 * GameSceneLogicControl turns into the pause panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGamePanelControl : MonoBehaviour {

	public Image shootingImg;

	public Text distanceText;
	public Text bulletText;
	
	public GameObject bulletPanel;

	// Update is called once per frame
	void Update () {

		controlShootingImg ();

		distanceText.text=string.Format( "{0:0.0} m", GameIstatistics.distance);
						
		
		if(Input.GetKeyDown(KeyCode.Escape)){
			pauseButtonClick();
		}
	}

	private void controlShootingImg (){
		if (PlayerGunControl.isGunAvail) {			
			shootingImg.enabled = true;							
			if(!bulletPanel.activeSelf){
				bulletPanel.SetActive(true);
			}					
			// The "0" format rounds the count to a whole number.
			bulletText.text = string.Format( "{0:0}",PlayerGunControl.dispBulletCount);
		}else{
			shootingImg.enabled = false;
			if(bulletPanel.activeSelf){
				bulletPanel.SetActive(false);
			}
		}
	}
	
	public void pauseButtonClick(){
		GameStates.currentState = GameState.PAUSE;
	}
}
