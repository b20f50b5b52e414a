/*
 * Loading scene entry point that opens the scene named by GameStates.currentTargetScene; any other
 * value stays here.
 */
using UnityEngine;

public class SceneLoadingControl : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
		switch (GameStates.currentTargetScene) {
		case TargetScene.MAINMENU_SCENE:
				Application.LoadLevel("MainMenuScene");
				break;
		case TargetScene.GAME_SCENE:
				Application.LoadLevel("GameScene");
				break;
		default:
			break;
		}

	}
	

}
