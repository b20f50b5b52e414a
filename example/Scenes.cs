// The scenes, built in code in place of the engine's scene files: each object with the components
// and references its scripts use. Art and sound are blank placeholders.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Host.Start loads this scene first.
	/// </summary>
	public const string First = "GamePrepareScene";
	/// <summary>The one mixer that every scene's scripts share.</summary>
	public static AudioMixer Mixer;

	/// <summary>
	/// A fresh mixer is made on each call, so each Host.Start run shares one new mixer across its
	/// scenes. Builders are keyed by the scene names that scripts request, and the loading scene
	/// holds just one object with SceneLoadingControl.
	/// </summary>
	public static void Register()
	{
		Mixer = new AudioMixer { name = "MainMixer" };
		Engine.Scenes[First] = BuildFirst;
		Engine.Scenes["GameLoadingScene"] = () => Obj("Loading").AddComponent<SceneLoadingControl>();
		Engine.Scenes["MainMenuScene"] = BuildMainMenu;
		Engine.Scenes["GameScene"] = BuildGame;
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent; with no
	/// parent the object is a root.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Makes a new named child carrying one component and returns that component.
	/// </summary>
	static T Add<T>(string name, GameObject parent) where T : Component => Obj(name, parent).AddComponent<T>();

	/// <summary>
	/// Every button gets an Image on the same object.
	/// </summary>
	static Button Btn(string name, GameObject parent)
	{
		Button b = Add<Button>(name, parent);
		b.gameObject.AddComponent<Image>();
		return b;
	}

	/// <summary>
	/// Registers the click action in Host.ToggleClicks, keyed by this toggle. Host.Execute runs it
	/// only when a toggle command changes the value.
	/// </summary>
	static Toggle Tog(string name, GameObject parent, Action click)
	{
		Toggle t = Add<Toggle>(name, parent);
		Host.ToggleClicks[t] = click;
		return t;
	}

	/// <summary>A panel shown by its Animator's "IsShow" flag, as the menus' panels are.</summary>
	static GameObject Panel(string name, GameObject parent, bool shown = false)
	{
		GameObject p = Obj(name, parent);
		p.AddComponent<Animator>().SetBool("IsShow", shown);
		return p;
	}

	/// <summary>
	/// Event times are seconds into the clip. An event at 0 fires when Play starts the clip, and
	/// later ones fire as frame ticks pass them.
	/// </summary>
	static AnimationClip Clip(float length, params (float time, string function)[] events)
	{
		var clip = new AnimationClip { length = length };
		foreach (var e in events) clip.events.Add(new AnimationEvent { time = e.time, functionName = e.function });
		return clip;
	}

	/// <summary>
	/// AddClip renames each clip to the given name, which is the name Play looks it up by.
	/// </summary>
	static Animation Anim(GameObject go, params (string name, AnimationClip clip)[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		foreach (var c in clips) a.AddClip(c.clip, c.name);
		return a;
	}

	static AudioSource Sound(string name, GameObject parent) => Add<AudioSource>(name, parent);

	/// <summary>
	/// Sets the tag and layer on the object itself, layer 0 unless given, then adds the collider.
	/// </summary>
	static T Collide<T>(GameObject go, string tag, int layer = 0) where T : Collider
	{
		go.tag = tag;
		go.layer = layer;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The first scene holds a GameStaticObj with the data, state and helper scripts, and a hidden
	/// control-picker panel with three buttons. It also holds the Prepare script, given that panel
	/// and the shared mixer.
	/// </summary>
	static void BuildFirst()
	{
		GameObject gso = Obj("GameStaticObj");
		gso.AddComponent<GameData>();
		gso.AddComponent<GameStates>();
		gso.AddComponent<FacebookHelper>();
		gso.AddComponent<GooglePlusHelper>();
		gso.AddComponent<VungleHelper>();
		GameObject canvas = Obj("Canvas");
		GameObject picker = Obj("ControlPanel", canvas);
		Add<Text>("Title", picker).text = "Choose your control";
		Btn("TiltButton", picker);
		Btn("Touch1Button", picker);
		Btn("Touch2Button", picker);
		picker.SetActive(false);
		GamePrepareControl prepare = Obj("Prepare").AddComponent<GamePrepareControl>();
		prepare.controlPanel = picker;
		prepare.audioMixer = Mixer;
	}

	/// <summary>
	/// Five toggles: three pass control type 0, 1 or 2, and two change sound and music. Both the
	/// pause menu and the main menu build their settings with this.
	/// </summary>
	static SettingsPanelControl Settings(GameObject panel)
	{
		SettingsPanelControl s = panel.AddComponent<SettingsPanelControl>();
		s.audioMixer = Mixer;
		s.tiltToggle = Tog("TiltToggle", panel, () => s.changeControlType(0));
		s.touch1Toggle = Tog("Touch1Toggle", panel, () => s.changeControlType(1));
		s.touch2Toggle = Tog("Touch2Toggle", panel, () => s.changeControlType(2));
		s.soundToggle = Tog("SoundToggle", panel, s.changeSound);
		s.musicToggle = Tog("MusicToggle", panel, s.changeMusic);
		return s;
	}

	static BuyCreditPanelControl BuyCredit(GameObject panel)
	{
		BuyCreditPanelControl b = panel.AddComponent<BuyCreditPanelControl>();
		b.credit1PriceText = Add<Text>("Credit1Price", panel);
		b.credit2PriceText = Add<Text>("Credit2Price", panel);
		b.credit3PriceText = Add<Text>("Credit3Price", panel);
		return b;
	}

	/// <summary>
	/// Every panel is made with Panel, so none shows until its IsShow is set.
	/// </summary>
	static void BuildMainMenu()
	{
		MainMenuControl mm = Obj("MainMenu").AddComponent<MainMenuControl>();
		mm.cam = Obj("MainCamera").AddComponent<Camera>();
		GameObject canvas = Obj("Canvas");
		GameObject main = mm.mainMenuPanel = Panel("MainMenuPanel", canvas);
		mm.scoreText = Add<Text>("BestScoreText", main);
		mm.creditText = Add<Text>("CreditText", main);
		foreach (string b in new[] { "PlayButton", "SettingsButton", "ArmoryButton", "LeaderboardsButton", "AchievementsButton", "BuyCreditButton" })
			Btn(b, main);
		mm.vungleButton = Btn("VideoButton", main);
		mm.fbLikeButton = Btn("LikeButton", main).gameObject;
		Settings(mm.settingsPanel = Panel("SettingsPanel", canvas));
		GameObject armory = mm.armoryPanel = Panel("ArmoryPanel", canvas);
		ArmoryPanelControl ac = armory.AddComponent<ArmoryPanelControl>();
		// Six slots each of buttons, prices and buy images, indexed 0 to 5, the same count as the
		// game scene's gun prefabs.
		ac.gunButtons = new Button[6];
		ac.priceText = new Text[6];
		ac.buyImages = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			ac.gunButtons[i] = Btn("Gun" + i + "Button", armory);
			ac.priceText[i] = Add<Text>("Gun" + i + "Price", armory);
			ac.buyImages[i] = Add<Image>("Gun" + i + "BuyImage", armory).gameObject;
		}
		// The armory and main menu scripts hold the very same buy dialog and message panel
		// objects.
		ac.buyingDialogPanel = mm.buyDialogPanel = Panel("BuyDialog", canvas);
		Add<Text>("Question", mm.buyDialogPanel).text = "Buy this gun?";
		Btn("YesButton", mm.buyDialogPanel);
		Btn("NoButton", mm.buyDialogPanel);
		ac.messagePanel = mm.messagePanel = Panel("MessagePanel", canvas);
		mm.msgTitle = Add<Text>("MsgTitle", mm.messagePanel);
		mm.msgDesc = Add<Text>("MsgDesc", mm.messagePanel);
		// The armory keeps a reference back to the main menu script.
		ac.mmControl = mm;
		BuyCredit(mm.buyCreditPanel = Panel("BuyCreditPanel", canvas));
		mm.quitDialogPanel = Panel("QuitDialog", canvas);
		Add<Text>("Question", mm.quitDialogPanel).text = "Quit the game?";
	}
}
