/*
 * Static game state and loading-scene target shared across scenes; the component does nothing.
 */
using UnityEngine;

public class GameStates : MonoBehaviour {
	

	public static GameState currentState = GameState.INTRO;
	public static TargetScene currentTargetScene;
	
	void Start () {
		
	}
	
	void Update () {

	}
}
