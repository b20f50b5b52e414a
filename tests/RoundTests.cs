/*
 * Plays whole rounds: boosts chosen on the selection panel before a run, the intro sequence of a
 * first start, and game over with its score count-up, saving, credit, retry and armory paths.
 * Grabbed puts a zombie straight ahead of the player, so a round ends a set number of frames later
 * instead of waiting for the spawner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A round from its start to its end: boosts, intro, game over.</summary>
public class RoundTests : GameTest
{
	static GameSelectionsControl Boosts => Get<GameSelectionsControl>("PlaySelectionsPanel");

	/// <summary>
	/// Stops on the boost panel, before startButtonClick.
	/// </summary>
	void ToBoosts(params string[] saved)
	{
		MainMenu(saved);
		Do("click MainMenu loadGame", "run 2");
	}

	[Fact]
	public void BoostsFreezeTheGameCostAHundredEachWithinTheCreditAndStartTheRun()
	{
		// While boosts are chosen, time stops and SoundFxVolume is at −80 even with sound saved
		// on. The two boosts restored on, at 100 each, leave 250 − 200 = 50. MoreCrates, saved on,
		// stays off because nothing is left for it.
		ToBoosts("earnedCredit=250", "isGun3Buyed=1", "isStartWithGun=1", "isMoreArmor=1", "isMoreCrates=1", "isSound=1");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(-80f, Mixer("SoundFxVolume"));
		Assert.Equal("50", Text("CreditText"));
		Assert.True(Get<Toggle>("StartWithGunToggle").isOn && Get<Toggle>("MoreArmorToggle").isOn && !Get<Toggle>("MoreCratesToggle").isOn);
		Assert.Equal("EQUIP", Text("Equip3Text"));
		Do("toggle MoreCratesToggle on");
		// Turning it on with 50 left is refused, and the credit is unchanged.
		Assert.False(Get<Toggle>("MoreCratesToggle").isOn);
		Assert.Equal("50", Text("CreditText"));
		// Freeing 100 by turning armor off lets crates be bought. Gun 3 then reads EQUIPED and gun
		// 2 EQUIP.
		Do("toggle MoreArmorToggle off", "toggle MoreCratesToggle on");
		Assert.Equal("EQUIPED", Text("Equip3Text"));
		Assert.Equal("EQUIP", Text("Equip2Text"));
		Do("click PlaySelectionsPanel startButtonClick", "run 1");
		Assert.Equal(GameState.PLAY, GameStates.currentState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, Mixer("SoundFxVolume"));
		// Starting the run resumes time and sound, saves usedCredit 200 and the boost flags, and
		// starts with gun 3, whose prefab is the axe.
		Assert.Equal(50, GameData.getCredit());
		Assert.Equal("200", Saved(Prefs, "usedCredit"));
		Assert.Equal(new[] { "1", "0", "1" }, new[] { "isStartWithGun", "isMoreArmor", "isMoreCrates" }.Select(k => Saved(Prefs, k)));
		Assert.Equal(3, GameData.currentGunId);
		Assert.NotNull(Obj("AxePrefab(Clone)"));
	}

	[Fact]
	public void TheIntroClipsEventsShowHidePlaySoundsAndEndInPlay()
	{
		Start();
		// A start without saved values goes through control type selection into the intro: the
		// fade is opaque, and intro music and fire play.
		Do("click Prepare selectedControlType 0", "run 1");
		Material fade = Get<IntroControl>("Intro").mat;
		Assert.Equal(1f, fade.GetColor("_Color").a);
		Assert.True(Get<AudioSource>("IntroMusic").isPlaying && Get<AudioSource>("Fire").isPlaying);
		var light = new HashSet<float>();
		for (int i = 0; i < 50; i++) { Do("run 1"); light.Add(Get<Light>("IntroDecor").intensity); }
		// Over 50 frames the light takes more than 20 values, all below 6.5, and after frame 20
		// none below 2.5; meanwhile the fade clears below 0.1.
		Assert.True(light.Count > 20 && light.Max() < 6.5f && light.Where((v, i) => i > 20).Min() > 2.5f);
		Assert.True(fade.GetColor("_Color").a < 0.1f);
		Assert.True(Get<AudioSource>("Breath").isPlaying && Get<AudioSource>("Ambient").isPlaying);
		// 35 frames on, breath has stopped and ambient is near full volume. 18 more bring the fade
		// back over 0.9, still in INTRO.
		Do("run 35");
		Assert.False(Get<AudioSource>("Breath").isPlaying);
		Assert.True(Get<AudioSource>("Ambient").volume > 0.9f);
		Do("run 18");
		Assert.True(fade.GetColor("_Color").a > 0.9f);
		Assert.Equal(GameState.INTRO, GameStates.currentState);
		// The round moves to PLAY within 20 frames, with breath again. IntroDecor is gone within
		// 61 frames more.
		Do("run 20");
		Assert.Equal(GameState.PLAY, GameStates.currentState);
		Assert.True(Get<AudioSource>("Breath").isPlaying);
		Assert.NotNull(Obj("IntroDecor"));
		Do("run 61");
		Assert.DoesNotContain(Engine.Objects, g => g.name == "IntroDecor");
	}

	/// <summary>
	/// Puts zombie prefab 1 3 ahead of the player at height 0, facing the player, so it grabs
	/// within the next frames.
	/// </summary>
	static void Grabbed()
	{
		Transform p = Obj("Player").transform;
		Vector3 at = p.position + p.forward * 3f;
		at.y = 0f;
		var z = (GameObject)Object.Instantiate(Get<ZombieCreator>("Player").zombiePrefabs[1], at, p.rotation * Quaternion.Euler(0f, 180f, 0f));
		z.GetComponent<ZombieControl>().init(Get<PlayerCameraControl>("Player").currentRoadMarker, 0f);
	}

	[Fact]
	public void GameOverCountsTheScoreUpSavesTheBestAddsCreditAndRetriesInPlace()
	{
		Playing("bestScore=10", "earnedCredit=5", "isSocialEnabled=1");
		Do("run 60");
		Grabbed();
		Do("run 30");
		// Raising killCount while the player dies makes the score distance + 5000 here.
		GameIstatistics.killCount = 100;
		Do("run 120");
		Assert.Equal(GameState.GAMEOVER, GameStates.currentState);
		int score = (int)GameIstatistics.distance + 5000;
		Assert.Equal(string.Format("{0:0.0} m", GameIstatistics.distance), Text("DistanceText"));
		Assert.Equal("100", Text("KillsText"));
		Assert.True(Obj("NewBest").activeSelf);
		var shown = new System.Collections.Generic.List<int>();
		for (int i = 0; i < 200 && Text("ScoreText") != score.ToString(); i++)
		{
			Do("run 1");
			if (Text("ScoreText") != "" && (shown.Count == 0 || shown[shown.Count - 1].ToString() != Text("ScoreText"))) shown.Add(int.Parse(Text("ScoreText")));
		}
		// The shown score counts up by 1000 twice, then by 500, always rising, and ends at the
		// score.
		Assert.Equal(new[] { 1000, 2000, 2500, 3000, 3500 }, shown.Take(5));
		Assert.Equal(score, shown.Last());
		Assert.True(shown.Zip(shown.Skip(1), (a, b) => b > a).All(up => up));
		// Beating the saved best of 10 saves the score and shows NewBest. The credit becomes 5 +
		// score + 500, the score is posted and ACHIEVEMENT_ID_3 is raised once.
		Assert.Equal(score.ToString(), Saved(Prefs, "bestScore"));
		Assert.Equal(5 + score + 500, GameData.getCredit());
		Assert.Equal(score, PlayGameServices.Scores[GooglePlusHelper.LEADERBOARD]);
		Assert.Equal(1, PlayGameServices.Increments["ACHIEVEMENT_ID_3"]);

		// Retry returns to boost selection in the same scene: distance is 0, no zombie is active,
		// the player lives, breath plays and the scream is stopped.
		Do("click GameOverPanel retryButtonClick", "run 1");
		Assert.Equal(GameState.PLAYSELECTIONS, GameStates.currentState);
		Assert.Equal(0f, GameIstatistics.distance);
		Assert.DoesNotContain(Engine.Objects, g => g.GetComponent<ZombieControl>() && g.activeSelf);
		Assert.Equal(PlayerCameraControl.State.LIVE, PlayerCameraControl.currentState);
		Assert.True(Get<AudioSource>("Breath").isPlaying && !Get<AudioSource>("Scream").isPlaying);
		int credit = GameData.getCredit();
		Do("click PlaySelectionsPanel startButtonClick", "run 1");
		Grabbed();
		Do("run 150");
		Assert.Equal(GameState.GAMEOVER, GameStates.currentState);
		Assert.False(Obj("NewBest").activeSelf);
		// A second round with no new best adds exactly its score to the credit.
		Assert.Equal(credit + GameIstatistics.getScore(), GameData.getCredit());
	}

	[Fact]
	public void GameOverSharesLogsInForScreensAndGoesToTheArmory()
	{
		Playing();
		Grabbed();
		Do("run 150");
		Assert.Equal(GameState.GAMEOVER, GameStates.currentState);
		// After the game ends, the video button stays disabled.
		Assert.False(Get<Button>("VideoButton").interactable);
		Do("click GameOverPanel showAchievements");
		// Achievements open at once, and the share posts a text containing "score :" and the
		// score.
		Assert.Equal(new[] { "achievements" }, PlayGameServices.Shown);
		Do("click GameOverPanel fbShareScore");
		Assert.Contains("score :" + GameIstatistics.getScore(), Facebook.FB.Posts.Single());
		// The armory button loads the main menu scene with the armory already shown in place of
		// the main menu.
		Do("click GameOverPanel armoryButtonClick", "run 2");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Assert.True(Shown("ArmoryPanel") && !Shown("MainMenuPanel"));
		Assert.Equal("BUY 1000", Text("Gun1Price"));
	}
}
