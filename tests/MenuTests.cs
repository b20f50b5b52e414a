/*
 * Drives the main menu, settings, pause screen, armory, credit store, social sign-in, ad video and
 * like reward through the host's click, key, toggle, run, pause and resume commands. It then
 * checks which panels are shown, UI texts, mixer values, keys in the saved file and what
 * PlayGameServices recorded. Each test starts from a launch helper of GameTest. A restart that
 * must keep earlier choices passes File.ReadAllLines(Prefs) back into MainMenu, so the new launch
 * reads what the last one saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Receives the store, ad and like callbacks that the tests deliver with SendMessage.
	/// </summary>
	static GameObject Static => Obj("GameStaticObj");

	[Fact]
	public void MainMenuShowsScoreAndCreditAndEscapeGoesBackThenAsksToQuit()
	{
		MainMenu("bestScore=50", "earnedCredit=70", "usedCredit=20");
		// The best score is shown as saved, and the credit is 50 from earnedCredit 70 and
		// usedCredit 20.
		Assert.Equal("50", Text("BestScoreText"));
		Assert.Equal("50", Text("CreditText"));
		Do("click MainMenu showArmory");
		Assert.True(Shown("ArmoryPanel") && !Shown("MainMenuPanel"));
		// Escape from the armory returns to the main menu without opening the quit dialog; only a
		// second Escape, from the main menu itself, asks to quit.
		Do("key Escape 1");
		Assert.True(Shown("MainMenuPanel") && !Shown("ArmoryPanel") && !Shown("QuitDialog"));
		Do("key Escape 1");
		Assert.True(Shown("QuitDialog"));
		// After closeQuitDialog, one more Escape press still leaves the dialog hidden.
		Do("click MainMenu closeQuitDialog", "key Escape 1");
		Assert.False(Shown("QuitDialog"));
		Do("click MainMenu quitFromApp");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void SettingsSetTheMixerAndKeepTheChoiceAfterARestart()
	{
		MainMenu();
		Do("click MainMenu showSettings", "toggle SoundToggle off", "toggle Touch2Toggle on");
		// Sound off drives SoundFxVolume to -80, and MusicVolume stays at 0.
		Assert.Equal(-80f, Mixer("SoundFxVolume"));
		Assert.Equal(0f, Mixer("MusicVolume"));
		// The three control toggles act as one choice: turning Touch2 on leaves Tilt and Touch1
		// off.
		Assert.Equal(new[] { false, false, true }, new[] { "TiltToggle", "Touch1Toggle", "Touch2Toggle" }.Select(t => Get<Toggle>(t).isOn));
		Do("toggle Touch2Toggle off");
		// Turning the chosen control toggle off is undone, so one control type always stays on.
		Assert.True(Get<Toggle>("Touch2Toggle").isOn);

		// On relaunch the saved sound choice is on the mixer before settings is even opened, and
		// the control type comes back as TOUCH2.
		MainMenu(File.ReadAllLines(Prefs));
		Assert.Equal(-80f, Mixer("SoundFxVolume"));
		Do("click MainMenu showSettings");
		Assert.False(Get<Toggle>("SoundToggle").isOn);
		Assert.Equal(ControlType.TOUCH2, GameData.controlType);
		Do("toggle SoundToggle on");
		Assert.Equal(0f, Mixer("SoundFxVolume"));
		// Switching sound back on restores the mixer to 0 and writes isSound=1 to the saved file.
		Assert.Equal("1", Saved(Prefs, "isSound"));
	}

	[Fact]
	public void PauseFreezesAndMutesAndItsSettingsOpenAndClose()
	{
		Playing();
		// Escape during a run pauses it on the next frame: time stops and the master volume is set
		// to -80.
		Do("key Escape 1", "run 1");
		Assert.Equal(GameState.PAUSE, GameStates.currentState);
		Assert.True(Shown("PausePanel"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(-80f, Mixer("MasterVolume"));
		Do("click PausePanel showSettings", "toggle MusicToggle off");
		Assert.Equal(-80f, Mixer("MusicVolume"));
		// Escape inside the pause settings closes only those settings, and the game stays paused;
		// the next Escape resumes at timeScale 1 and master volume 0.
		Do("key Escape 1");
		Assert.False(Obj("PauseSettings").activeSelf);
		Assert.Equal(GameState.PAUSE, GameStates.currentState);
		Do("key Escape 1", "run 1");
		Assert.Equal(GameState.PLAY, GameStates.currentState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, Mixer("MasterVolume"));
		// Leaving through the pause menu loads the main menu scene and does not leave time frozen.
		Do("click InGamePanel pauseButtonClick", "run 1", "click PausePanel mainMenuButtonClick", "run 1");
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ArmoryBuysWithEnoughCreditAndSendsToBuyCreditWithout()
	{
		MainMenu("earnedCredit=1500");
		Do("click MainMenu showArmory");
		// With 1500 credit, gun 0 costs 0 and its button is disabled, while gun 1 at 1000 can be
		// bought.
		Assert.Equal(new[] { "BUY 0", "BUY 1000", "BUY 10000", "BUY 20000", "BUY 35000", "BUY 50000" }, Enumerable.Range(0, 6).Select(i => Text("Gun" + i + "Price")));
		Assert.False(Get<Button>("Gun0Button").interactable);
		Assert.True(Get<Button>("Gun1Button").interactable);
		// Gun 2 costs 10000, more than the credit, so it opens BuyCreditPanel instead of the buy
		// dialog.
		Do("click ArmoryPanel startGunBuying 2");
		Assert.True(Shown("BuyCreditPanel") && !Shown("BuyDialog"));
		Do("click MainMenu closeBuyCreditPanel", "click ArmoryPanel startGunBuying 1");
		Assert.True(Shown("BuyDialog"));
		// Buying gun 1 leaves 1500 − 1000 = 500 and saves isGun1Buyed=1. After a relaunch its
		// button stays disabled and its buy image hidden.
		Do("click ArmoryPanel buyGun", "click MainMenu closeBuyingDialog");
		Assert.Equal(500, GameData.getCredit());
		Assert.Equal("1", Saved(Prefs, "isGun1Buyed"));
		Assert.Contains(1, GameData.buyedGunList);
		MainMenu(File.ReadAllLines(Prefs));
		Do("click MainMenu showArmory");
		Assert.False(Get<Button>("Gun1Button").interactable);
		Assert.False(Obj("Gun1BuyImage").activeSelf);
	}

	[Fact]
	public void TheDearestGunUnlocksItsAchievementOnceWithSocialOn()
	{
		MainMenu("earnedCredit=100000", "isSocialEnabled=1");
		// Gun 4 at 35000 unlocks no achievement; only gun 5 at 50000 unlocks ACHIEVEMENT_ID_4. The
		// credit sums carry 500 beyond the earned 100000.
		Do("click MainMenu showArmory", "click ArmoryPanel startGunBuying 4", "click ArmoryPanel buyGun");
		Assert.Empty(PlayGameServices.Unlocked);
		Do("click ArmoryPanel startGunBuying 5", "click ArmoryPanel buyGun");
		Assert.Equal(new[] { "ACHIEVEMENT_ID_4" }, PlayGameServices.Unlocked);
		Assert.Equal(100000 + 500 - 35000 - 50000, GameData.getCredit());
		// A repeated buyGun on gun 5 charges its 50000 again.
		Do("click ArmoryPanel buyGun");
		Assert.Equal(100000 + 500 - 35000 - 100000, GameData.getCredit());
		// Credit bought in the store is kept as buyedCredit and counts in the total: a third gun 5
		// purchase brings the charges on it to 150000.
		MainMenu(File.ReadAllLines(Prefs).Append("buyedCredit=100000").ToArray());
		Do("click MainMenu showArmory", "click ArmoryPanel startGunBuying 5", "click ArmoryPanel buyGun");
		Assert.Equal(100000 + 500 + 100000 - 35000 - 150000, GameData.getCredit());
	}

	[Fact]
	public void BuyCreditShowsNoPricesAndOnlyTheStoresCallbackAddsCredit()
	{
		MainMenu();
		Do("click MainMenu showBuyCreditPanel");
		// The store shows N/A as its prices.
		Assert.Equal("N/A", Text("Credit1Price"));
		Assert.Equal("N/A", Text("Credit3Price"));
		// Clicking a pack closes the panel but adds nothing; credit arrives only through
		// setBuyedCredit.
		Do("click BuyCreditPanel buyCredit 1");
		Assert.False(Shown("BuyCreditPanel"));
		Assert.Equal(0, GameData.getCredit());
		Static.SendMessage("setBuyedCredit", "credit_1");
		Static.SendMessage("setBuyedCredit", "credit_3");
		Static.SendMessage("setBuyedCredit", "credit_9");
		// The three callbacks together bring bought credit to 70000, shown at once and saved as
		// buyedCredit.
		Assert.Equal("70000", Text("CreditText"));
		Assert.Equal("70000", Saved(Prefs, "buyedCredit"));
	}

	[Fact]
	public void SocialScreensLogInFirstThenOpenOnce()
	{
		MainMenu("bestScore=900");
		// Asking for leaderboards while signed out signs in first and saves isSocialEnabled=1. It
		// then posts the best score of 900 and opens the leaderboards once.
		Do("click MainMenu showLeaderboards");
		Assert.Equal(new[] { "leaderboards" }, PlayGameServices.Shown);
		Assert.True(GameData.isSocialEnabled);
		Assert.Equal(900, PlayGameServices.Scores[GooglePlusHelper.LEADERBOARD]);
		Assert.Equal("1", Saved(Prefs, "isSocialEnabled"));
		// Once signed in, achievements open directly, and a later loginToGooglePlus opens no
		// further screen.
		Do("click MainMenu showAchievements", "click MainMenu loginToGooglePlus");
		Assert.Equal(new[] { "leaderboards", "achievements" }, PlayGameServices.Shown);
	}

	[Fact]
	public void TheFirstMainMenuVisitSignsIn()
	{
		// Without IsFirstMainMenu saved, the first main menu visit signs in within ten frames but
		// opens no service screen.
		Start("isFirstStart=1");
		Do("run 10");
		Assert.True(GameData.isSocialEnabled);
		Assert.Empty(PlayGameServices.Shown);
	}

	[Fact]
	public void AdVideoButtonStaysDisabledAndOnlyAWatchedVideoPays()
	{
		MainMenu();
		Do("run 30");
		// The video button is still disabled after 30 frames.
		Assert.False(Get<Button>("VideoButton").interactable);
		// Only a callback of "1" pays: "0" leaves credit at 0, and "1" adds 500 and shows the
		// Congratulations message.
		Static.SendMessage("isVungleVideoWatched", "0");
		Assert.Equal(0, GameData.getCredit());
		Static.SendMessage("isVungleVideoWatched", "1");
		Assert.Equal("500", Text("CreditText"));
		Assert.True(Shown("MessagePanel"));
		Assert.Equal("Congratulations!", Text("MsgTitle"));
	}

	[Fact]
	public void LikingPaysOnceOnResumeAndTheButtonStaysHidden()
	{
		MainMenu();
		// A resume before liking pays nothing.
		Do("resume");
		Assert.Equal(0, GameData.getCredit());
		// After likeUsClick, the next pause and resume pays 1000 once and hides the like button
		// for good, even after a relaunch.
		Do("click MainMenu likeUsClick", "pause", "resume");
		Assert.Equal(1000, GameData.getCredit());
		Assert.False(Obj("LikeButton").activeSelf);
		Assert.True(Shown("MessagePanel"));
		Do("pause", "resume");
		Assert.Equal(1000, GameData.getCredit());
		MainMenu(File.ReadAllLines(Prefs));
		Assert.False(Obj("LikeButton").activeSelf);
	}
}
