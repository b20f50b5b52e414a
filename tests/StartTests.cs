/*
 * Drives the game through the test host: Start launches it, optionally with saved preference
 * lines, and Do sends scripted clicks and "run N" frame steps. Assertions then read the loaded
 * scene, the game state, static game data and on-screen text. The first test launches twice, so
 * GameData.save() must run before the second Start for the relaunch to see the best score and
 * credit.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstLaunchPicksAControlAndPlaysTheIntroThenLaterLaunchesOpenTheMainMenu()
	{
		Start();
		Assert.Contains("ControlPanel", Host.Show());
		// Index 1 picks TOUCH1, and one frame is enough to load GameScene straight into the intro.
		Do("click Prepare selectedControlType 1", "run 1");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(GameState.INTRO, GameStates.currentState);
		Assert.Equal(ControlType.TOUCH1, GameData.controlType);
		// 125 frames carry the intro into PLAY.
		Do("run 125");
		Assert.Equal(GameState.PLAY, GameStates.currentState);
		Do("run 30");
		float early = GameIstatistics.distance;
		Do("run 30");
		Assert.True(GameIstatistics.distance > early + 5f);
		// The on-screen value has its " m" suffix stripped and is parsed with the invariant
		// culture, so a decimal point reads the same under any locale; its margin is 4 rather than
		// 5.
		Assert.True(float.Parse(Text("DistanceText").Replace(" m", ""), System.Globalization.CultureInfo.InvariantCulture) > early + 4f);

		GameData.bestScore = 321;
		GameData.earnedCredit = 400;
		GameData.save();
		// Relaunch from the prefs file just written, so isFirstStart is no longer set and the main
		// menu opens.
		Start(File.ReadAllLines(Prefs));
		Do("run 1");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Assert.Equal("321", Text("BestScoreText"));
		Assert.Equal("400", Text("CreditText"));
	}

	[Fact]
	public void SavedSoundAndMusicChoicesSetTheMixerAtStart()
	{
		Start("isFirstStart=1", "isSound=0", "isMusic=1");
		// Sound off gives -80 on its mixer channel, and music on gives 0.
		Assert.Equal(-80f, Mixer("SoundFxVolume"));
		Assert.Equal(0f, Mixer("MusicVolume"));
	}

	[Fact]
	public void AControlIndexOutOfRangeKeepsTheTypeButStillStartsTheGame()
	{
		Start("controlType=2");
		// Index 7 is out of range, so the saved TOUCH2 stays and the game still loads.
		Do("click Prepare selectedControlType 7", "run 1");
		Assert.Equal(ControlType.TOUCH2, GameData.controlType);
		Assert.Equal("GameScene", Application.loadedLevelName);
	}

	[Fact]
	public void TheLoadingSceneLoadsTheTargetThatItsCallerSet()
	{
		Start("isFirstStart=1");
		// loadGame goes through GameLoadingScene, whose next frame opens GameScene in
		// PLAYSELECTIONS.
		Do("run 1", "click MainMenu loadGame");
		Assert.Equal("GameLoadingScene", Application.loadedLevelName);
		Do("run 1");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(GameState.PLAYSELECTIONS, GameStates.currentState);
	}
}
