/*
 * Keeps exactly one in-game panel matching GameStates.currentState and reacts only when that state
 * changes. Each change hides every panel and clears the game-over animator, then enables the panel
 * for the new state; INTRO and unknown states show none. The cached gameState starts at the enum's
 * default value, so the first frame applies panels only if the current state differs from it.
 */
using UnityEngine;

public class GameSceneLogicControl : MonoBehaviour {
		
	private GameState gameState;
	
	public GameObject gameOverPanel;
	public GameObject inGamePanel;
	public GameObject pausePanel;
	public GameObject gameSelectionsPanel;
	public GameObject buyCreditPanel;

	// Update is called once per frame
	void Update () {
		
		if (gameState != GameStates.currentState) {
			// Clearing IsShow first means the GAMEOVER case turns it from false to true on every
			// entry.
			gameOverPanel.GetComponent<Animator> ().SetBool ("IsShow", false);
			inGamePanel.SetActive (false);
			gameOverPanel.SetActive (false);
			pausePanel.SetActive (false);
			gameSelectionsPanel.SetActive (false);
			
			switch (GameStates.currentState) {
			case GameState.INTRO:					
				break;
			case GameState.PLAY:
				inGamePanel.SetActive (true);
				break;
			case GameState.PAUSE:
				pausePanel.SetActive (true);
				break;
			case GameState.PLAYSELECTIONS:
				gameSelectionsPanel.SetActive (true);
				break;
			case GameState.GAMEOVER:
				gameOverPanel.SetActive (true);
				gameOverPanel.GetComponent<Animator> ().SetBool ("IsShow", true);
				break;
			default:
				break;
			}
			
			gameState = GameStates.currentState;
		}
	}
	
	public void closePanel(GameObject panel){
		panel.SetActive (false);
	}
}
