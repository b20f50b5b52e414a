/*
 * Shared enumerations for control input mode, game state and the scene to load.
 */
using UnityEngine;

public enum ControlType
{
    TILT, TOUCH1, TOUCH2
}

public enum GameState { 
    NONE, INTRO, PLAYSELECTIONS,PLAY, PAUSE,GAMEOVER
}

public enum TargetScene { 
    MAINMENU_SCENE,GAME_SCENE
}
