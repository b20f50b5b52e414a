// The game scene, built in code: the player, the road, the prefabs, the intro, the effects and the
// panels, joined as their scripts expect.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static int Layer(string name) => LayerMask.NameToLayer(name);

	/// <summary>
	/// Builds a particle object with AutoDestroyControl's destroyTime set (2 seconds unless given)
	/// and marks it as a prefab. That keeps it out of the scene's object list, and it gets no Awake
	/// or Start until a copy is instantiated.
	/// </summary>
	static GameObject Effect(string name, float destroyTime = 2f)
	{
		GameObject go = Obj(name);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<AutoDestroyControl>().destroyTime = destroyTime;
		return Engine.MakePrefab(go);
	}

	/// <summary>
	/// Builds a zombie prefab: a root tagged "zombie" with ZombieControl, an Animator and an
	/// AudioSource, plus four limb children. Each limb's collider object and blood point are wired
	/// into ZombieControl's fields.
	/// </summary>
	static GameObject Zombie(string name)
	{
		GameObject z = Obj(name);
		z.tag = "zombie";
		ZombieControl zc = z.AddComponent<ZombieControl>();
		z.AddComponent<Animator>();
		z.AddComponent<AudioSource>();
		zc.bloodSplatingClip = new AudioClip { name = "bloodSplat" };
		// Each limb is a child of the zombie at the given local offset, with a sphere collider,
		// tagged and layered "zombie". Its blood object is the only child it gets, which the
		// GetChild(0) reads below rely on.
		GameObject Limb(string limb, float x, float y, float zz, float radius)
		{
			GameObject l = Obj(limb, z, x, y, zz);
			Collide<SphereCollider>(l, "zombie", Layer("zombie")).radius = radius;
			Obj(limb + "Blood", l);
			return l;
		}
		// The arms sit mirrored at x -0.45 and 0.45. The head is highest at y 1.55, and the part
		// at y 0.9 has the widest radius, 0.35.
		zc.headObj = Limb("bas", 0f, 1.55f, 0.1f, 0.25f);
		zc.armLeftObj = Limb("kol1_L", -0.45f, 1.2f, 0.25f, 0.2f);
		zc.armRightObj = Limb("kol1_R", 0.45f, 1.2f, 0.25f, 0.2f);
		zc.belObj = Limb("bel2", 0f, 0.9f, 0f, 0.35f);
		zc.headBloodPoint = zc.headObj.transform.GetChild(0);
		zc.armLeftBoodPoint = zc.armLeftObj.transform.GetChild(0);
		zc.armRightBoodPoint = zc.armRightObj.transform.GetChild(0);
		zc.belBoodPoint = zc.belObj.transform.GetChild(0);
		return Engine.MakePrefab(z);
	}

	/// <summary>
	/// Builds a box collider on the "barrier" layer with the caller's tag. Its centre is raised by
	/// half the height so the box rests on the object's origin: height 4 gives centre y 2 and a box
	/// spanning y 0 to 4. The result is not a prefab; callers either place it in the scene or pass
	/// it to MakePrefab.
	/// </summary>
	static GameObject Barrier(string name, string tag, float width, float height, float depth)
	{
		GameObject b = Obj(name);
		BoxCollider c = Collide<BoxCollider>(b, tag, Layer("barrier"));
		c.size = new Vector3(width, height, depth);
		c.center = new Vector3(0f, height / 2f, 0f);
		return b;
	}

	/// <summary>
	/// Builds a thrown-weapon prefab: an untagged sphere of radius 0.5 on layer 0, with a 3-second
	/// destroyTime and a mesh child. The grenade flag picks Gun07BulletControl or AxeControl, and
	/// either one gets the mesh child's transform and its own new AudioSource.
	/// </summary>
	static GameObject Thrown(string name, bool grenade)
	{
		GameObject t = Obj(name);
		Collide<SphereCollider>(t, "Untagged").radius = 0.5f;
		t.AddComponent<AutoDestroyControl>().destroyTime = 3f;
		GameObject mesh = Obj(name + "Mesh", t);
		if (grenade)
		{
			Gun07BulletControl g = t.AddComponent<Gun07BulletControl>();
			g.bullet = mesh.transform;
			g.audioSrc = t.AddComponent<AudioSource>();
		}
		else
		{
			AxeControl a = t.AddComponent<AxeControl>();
			a.axe = mesh.transform;
			a.audioSrc = t.AddComponent<AudioSource>();
		}
		return Engine.MakePrefab(t);
	}

	/// <summary>
	/// Builds a gun prefab named after the gun with "Prefab" appended. Shared defaults are set
	/// first and setup runs after them, so any value setup writes wins: the shotgun's
	/// bulletXShiftCoef of 0.1 replaces the 0.02 set here, while its Y coefficient stays 0.02.
	/// MakePrefab comes last so every child made here is marked with the gun.
	/// </summary>
	static GameObject Gun(string name, bool hasLastFire, System.Action<PlayerGunControl> setup)
	{
		GameObject g = Obj(name + "Prefab");
		PlayerGunControl gc = g.AddComponent<PlayerGunControl>();
		g.AddComponent<AudioSource>();
		// All five clips are added for every gun, LastFire included, whatever hasLastFire says;
		// each is named by the gun's name plus its action.
		Anim(g, (name + "Load", Clip(0.5f)), (name + "Run", Clip(1f)), (name + "Fire", Clip(0.2f)),
			(name + "LastFire", Clip(0.3f)), (name + "Drop", Clip(0.5f)));
		gc.fireClip = new AudioClip { name = name + "Fire" };
		gc.loadClip = new AudioClip { name = name + "Load" };
		gc.gunFirePs = Add<ParticleSystem>("FirePs", g);
		gc.bulletPs = Add<ParticleSystem>("BulletPs", g);
		// The hit point sits 1 unit ahead along local z and the throw point 1.5 ahead.
		gc.hitPoint = Obj("HitPoint", g, 0f, 0f, 1f).transform;
		gc.throwPoint = Obj("ThrowPoint", g, 0f, 0f, 1.5f).transform;
		gc.hasLastFire = hasLastFire;
		gc.bulletXShiftCoef = gc.bulletYShiftCoef = 0.02f;
		setup(gc);
		return Engine.MakePrefab(g);
	}

	/// <summary>
	/// Scene builder for "GameScene". It runs inside LoadScene while the engine is building, so no
	/// Awake or OnEnable fires until the root objects are refreshed afterwards. That is why fields
	/// can be wired in any order after AddComponent.
	/// </summary>
	static void BuildGame()
	{
		// The road: four groups around a square, each one's last marker joined to the next group's first.
		GameObject road = Obj("Road");
		RoadMarkerManager manager = road.AddComponent<RoadMarkerManager>();
		var groups = new List<RoadMarkerGroup>();
		// Each tuple is (x0, z0, dx, dz), placing markers at x0 + dx*i, z0 + dz*i for i from 0 to
		// 13. Group 0 runs z 0 to 260 at x 0, group 1 runs x 20 to 280 at z 280, group 2 runs z
		// 260 down to 0 at x 300, and group 3 runs x 280 down to 20 at z -20. So each group's last
		// marker lies 20 along both x and z from the next group's first.
		var sides = new[] { (0f, 0f, 0f, 20f), (20f, 280f, 20f, 0f), (300f, 260f, 0f, -20f), (280f, -20f, -20f, 0f) };
		for (int g = 0; g < 4; g++)
		{
			RoadMarkerGroup group = Add<RoadMarkerGroup>("RoadGroup" + g, road);
			// Only group 1, the side at z 280, is not a wide road.
			group.isWideRoad = g != 1;
			var (x0, z0, dx, dz) = sides[g];
			for (int i = 0; i < 14; i++)
			{
				RoadMarker m = Add<RoadMarker>("Marker" + g + "_" + i, group.gameObject);
				m.transform.localPosition = new Vector3(x0 + dx * i, 0f, z0 + dz * i);
				// barrierId cycles 0, 1, 2, 0 and so on along a group's 14 markers.
				m.barrierId = i % 3;
				// Markers start with no links; only each group's last marker is linked, in the
				// loop below.
				m.connectedMarkers = new Transform[0];
			}
			groups.Add(group);
		}
		for (int g = 0; g < 4; g++)
		{
			// Child 13 is the group's last marker, because the 14 markers are its only children
			// and were added in order. (g + 1) % 4 links group 3 back to group 0, which closes the
			// loop.
			RoadMarker last = groups[g].transform.GetChild(13).GetComponent<RoadMarker>();
			last.connectedMarkers = new[] { groups[(g + 1) % 4].transform.GetChild(0) };
		}
		// This is called only after every link is set.
		manager.calculateIndexesAndDistances();

		// JumpBoards sit at z 130 on group 0's side, between markers 6 and 7 (z 120 and 140). On
		// group 2's side, where markers run down in z, TunnelIn at z 170 comes before TunnelOut at
		// z 90.
		Barrier("JumpBoards", "jumpBarrier", 14f, 1f, 1f).transform.position = new Vector3(0f, 0f, 130f);
		Barrier("TunnelIn", "inside", 16f, 4f, 1f).transform.position = new Vector3(300f, 0f, 170f);
		Barrier("TunnelOut", "outside", 16f, 4f, 1f).transform.position = new Vector3(300f, 0f, 90f);
		// The roadblock and the killer zone stay in the scene rather than becoming prefabs. The
		// roadblock sits 3 beyond group 1's line at z 280, and the 6-unit killer box sits 12
		// beyond group 3's line at z -20.
		GameObject roadblock = Barrier("Roadblock", "staticBarrier", 2f, 2f, 2f);
		roadblock.transform.position = new Vector3(150f, 0f, 283f);
		roadblock.isStatic = true;
		GameObject killer = Obj("ZombieKillerZone", null, 160f, 0f, -32f);
		killer.AddComponent<BoxCollider>().size = new Vector3(6f, 6f, 6f);
		killer.AddComponent<ZombieKillerControl>();

		// The player.
		GameObject player = Obj("Player");
		player.tag = "Player";
		PlayerCameraControl pcc = player.AddComponent<PlayerCameraControl>();
		PlayerControl pc = player.AddComponent<PlayerControl>();
		ZombieCreator creator = player.AddComponent<ZombieCreator>();
		SphereCollider body = player.AddComponent<SphereCollider>();
		// The body sphere's centre sits 0.6 below the player's origin, and the main camera sits
		// 0.25 below it.
		body.center = new Vector3(0f, -0.6f, 0f);
		pcc.mainCamera = Obj("MainCamera", player, 0f, -0.25f, 0f);
		pcc.mainCamera.AddComponent<Animator>();
		pcc.cam = pcc.mainCamera.AddComponent<Camera>();
		pc.cameras = new[] { pcc.cam, Add<Camera>("GunCamera", pcc.mainCamera) };
		// Spawn points are entry 2 of roadMarkers in groups 0 and 2, on opposite sides of the
		// loop. They are read only after calculateIndexesAndDistances has run.
		pcc.spawnPoints = new[] { groups[0].roadMarkers[2].transform, groups[2].roadMarkers[2].transform };
		GameObject bodyObj = Obj("Body", player);
		pcc.playerBodyTrans = bodyObj.transform;
		pc.playerBodyAnim = Anim(bodyObj, ("getGun", Clip(0.5f)), ("jump", Clip(0.8f)), ("die", Clip(4.5f)));
		pc.gunParentObj = Obj("GunHolder", bodyObj).transform;
		pc.audioMixer = Mixer;
		pc.screenBloodPs = Add<ParticleSystem>("ScreenBlood", pcc.mainCamera);
		pc.screenBloodPsLong = Add<ParticleSystem>("ScreenBloodLong", pcc.mainCamera);
		pc.dyingBloodPs = Add<ParticleSystem>("DyingBlood", pcc.mainCamera);
		// This breath source is also handed to the intro and the game-over panel below, so all
		// three act on the same source.
		pc.breathAudioSrc = Sound("Breath", player);
		pc.screamAudioSrc = Sound("Scream", player);
		pc.hit1AudioSrc = Sound("Hit1", player);
		pc.hit2AudioSrc = Sound("Hit2", player);
		pc.damagePsPrefab = Effect("DamagePs");
		pc.damage2PsPrefab = Effect("Damage2Ps");
		pc.dieHeadPsPrefab = Effect("DieHeadPs");
		pc.dieArmPsPrefab = Effect("DieArmPs");
		pc.dieBelPsPrefab = Effect("DieBelPs");
		// The explosion prefab lasts 1.5 seconds. Its BombLight child, intensity 8, is made after
		// Effect has already marked the tree, so MakePrefab runs again to mark that new child and
		// pull it out of the scene too.
		pc.explosionPs = Effect("ExplosionPs", 1.5f);
		Light bombLight = Add<Light>("BombLight", pc.explosionPs);
		bombLight.intensity = 8f;
		pc.explosionPs.AddComponent<BombLightControl>().bombLight = bombLight;
		Engine.MakePrefab(pc.explosionPs);
		pc.dyingHandsPrefab = Engine.MakePrefab(Obj("DyingHands"));
		// Six gun prefabs, in this order; only the shotgun sets hasLastFire. Bat, axe and grenade
		// set isFireGun false, and the axe and grenade each carry their own prefab from Thrown.
		pc.gunPrefabs = new[]
		{
			Gun("Pistol", false, g => { g.maxBulletCount = 12; }),
			Gun("Shotgun", true, g => { g.maxBulletCount = 8; g.bulletCoreCount = 5; g.damage = 0.35f; g.isStrongBullet = true; g.bulletXShiftCoef = 0.1f; g.isReloadNeeded = true; }),
			Gun("Bat", false, g => { g.isFireGun = false; g.maxBulletCount = 10; g.bulletDistance = 2.5f; }),
			Gun("Axe", false, g => { g.isFireGun = false; g.maxBulletCount = 5; g.throwDelay = 0.2f; g.throwableGunPrefab = Thrown("AxeThrown", false); }),
			Gun("Grenade", false, g => { g.isFireGun = false; g.maxBulletCount = 3; g.throwableGunPrefab = Thrown("GrenadeThrown", true); }),
			Gun("Minigun", false, g => { g.maxBulletCount = 100; g.isRepeatFire = true; g.reFireDelay = 0.05f; g.damage = 0.5f; }),
		};
		creator.zombiePrefabs = new[] { Zombie("Zombie1"), Zombie("Zombie2") };
		// Five barrier prefabs, all tagged "barrier", differing only in box size.
		creator.barrierPrefabs = new[]
		{
			Engine.MakePrefab(Barrier("Wall", "barrier", 3f, 2f, 0.5f)),
			Engine.MakePrefab(Barrier("Barrel", "barrier", 1f, 1.2f, 1f)),
			Engine.MakePrefab(Barrier("Car", "barrier", 2f, 1.5f, 4f)),
			Engine.MakePrefab(Barrier("Boards1", "barrier", 2f, 1f, 0.3f)),
			Engine.MakePrefab(Barrier("Boards2", "barrier", 2.5f, 1f, 0.3f)),
		};
		// The ammo box becomes a prefab only after its AmmoLight child, 1.2 above it, is added, so
		// the light is marked and copied with it.
		GameObject ammo = Barrier("AmmoBox", "ammo", 1f, 1f, 1f);
		ammo.AddComponent<AmmoBoxLightEffect>().light = Obj("AmmoLight", ammo, 0f, 1.2f, 0f).transform;
		creator.AmmoBoxPrefab = Engine.MakePrefab(ammo);

		// The intro and the effects.
		GameObject introObj = Obj("Intro", player);
		IntroControl intro = introObj.AddComponent<IntroControl>();
		// The intro clip is 4 seconds long, and once played its events go by SendMessage to the
		// intro object's scripts. The event at time 0 fires from Play itself and later ones fire
		// on the frame whose tick passes them. gotoPlayMode, at exactly 4, fires on the same tick
		// that ends the clip.
		Anim(introObj, ("intro", Clip(4f, (0f, "fastShow"), (0.5f, "hide"), (1f, "playBreathSound"), (1.5f, "playAmbientSound"),
			(2.5f, "stopBreathSound"), (3f, "show"), (3.5f, "hide"), (4f, "gotoPlayMode"))));
		intro.mat = new Material("IntroFade");
		// The intro also gets the player's breath source, so it starts and stops the source the
		// player uses.
		intro.breathAudioSrc = pc.breathAudioSrc;
		intro.ambientAudioSrc = Sound("Ambient", introObj);
		intro.fireAudioSrc = Sound("Fire", introObj);
		intro.introAudioSrc = Sound("IntroMusic", introObj);
		// IntroDecor is a root object 25 ahead along z, with a light of its own.
		intro.introDecor = Obj("IntroDecor", null, 0f, 0f, 25f);
		intro.introDecor.AddComponent<IntroDecorControl>().light = intro.introDecor.AddComponent<Light>();
		GameObject lamp = Obj("StreetLamp", null, 8f, 6f, 60f);
		lamp.AddComponent<SpotLightEffect>().light = lamp.AddComponent<Light>();
		GameObject lens = Obj("SunLens");
		lens.AddComponent<LensEffectControl>().lensMesh = Add<Renderer>("LensMesh", lens).transform;
		GameObject sky = Obj("Sky");
		ObjectFollow follow = sky.AddComponent<ObjectFollow>();
		follow.FollowObject = player.transform;
		follow.m_vOffset = new Vector3(0f, 50f, 0f);

		// The panels.
		GameObject canvas = Obj("Canvas");
		// GameSceneLogicControl holds the in-game, pause, selection, game-over and buy-credit
		// panels, each assigned as it is made.
		GameSceneLogicControl logic = Obj("GameLogic").AddComponent<GameSceneLogicControl>();
		GameObject inGame = logic.inGamePanel = Obj("InGamePanel", canvas);
		InGamePanelControl hud = inGame.AddComponent<InGamePanelControl>();
		hud.shootingImg = Add<Image>("ShootingImage", inGame);
		hud.distanceText = Add<Text>("DistanceText", inGame);
		hud.bulletPanel = Obj("BulletPanel", inGame);
		hud.bulletText = Add<Text>("BulletText", hud.bulletPanel);
		// Buttons get no handler here; a click command reaches a script's public method by name
		// through Host.Click.
		Btn("PauseButton", inGame);

		GameObject pause = logic.pausePanel = Obj("PausePanel", canvas);
		PauseMenuControl pm = pause.AddComponent<PauseMenuControl>();
		pm.audioMixer = Mixer;
		Btn("ResumeButton", pause);
		Btn("SettingsButton", pause);
		Btn("MainMenuButton", pause);
		// The settings panel starts inactive, so its scripts get no Awake until it is first
		// activated.
		pm.settingsPanel = Obj("PauseSettings", pause);
		Settings(pm.settingsPanel);
		pm.settingsPanel.SetActive(false);

		GameObject sel = logic.gameSelectionsPanel = Obj("PlaySelectionsPanel", canvas);
		GameSelectionsControl gs = sel.AddComponent<GameSelectionsControl>();
		gs.audioMixer = Mixer;
		gs.pControl = pc;
		gs.creditText = Add<Text>("CreditText", sel);
		// Each toggle gets two hooks. The click action registered by Tog passes the toggle's index
		// to helperToggleClick, and Host runs it only when a toggle command changes the value. The
		// onValueChanged listeners below pass the same index, 0, 1 or 2, to toggleChanged.
		gs.startWithGunToggle = Tog("StartWithGunToggle", sel, () => gs.helperToggleClick(0));
		gs.equip1Text = Add<Text>("Equip1Text", sel);
		gs.moreArmorToggle = Tog("MoreArmorToggle", sel, () => gs.helperToggleClick(1));
		gs.equip2Text = Add<Text>("Equip2Text", sel);
		gs.moreCratesToggle = Tog("MoreCratesToggle", sel, () => gs.helperToggleClick(2));
		gs.equip3Text = Add<Text>("Equip3Text", sel);
		foreach (Text t in new[] { gs.equip1Text, gs.equip2Text, gs.equip3Text }) t.text = "EQUIP";
		gs.startWithGunToggle.onValueChanged.AddListener(on => gs.toggleChanged(0));
		gs.moreArmorToggle.onValueChanged.AddListener(on => gs.toggleChanged(1));
		gs.moreCratesToggle.onValueChanged.AddListener(on => gs.toggleChanged(2));
		Btn("StartButton", sel);

		// Built with Panel, so Host.Show lists it only once its Animator's IsShow is true, not
		// merely when it is active.
		GameObject over = logic.gameOverPanel = Panel("GameOverPanel", canvas);
		GameOverMenuControl go = over.AddComponent<GameOverMenuControl>();
		go.distanceText = Add<Text>("DistanceText", over);
		go.killsText = Add<Text>("KillsText", over);
		go.scoreText = Add<Text>("ScoreText", over);
		go.newBestObj = Add<Text>("NewBest", over).gameObject;
		go.newBestObj.GetComponent<Text>().text = "NEW BEST!";
		// The video button is the only button this panel's script keeps a reference to.
		go.vungleButton = Btn("VideoButton", over);
		foreach (string b in new[] { "RetryButton", "MainMenuButton", "ArmoryButton", "ShareButton", "LeaderboardsButton", "AchievementsButton" })
			Btn(b, over);
		go.messageBoxPanel = Obj("MessageBox", over);
		go.msgTitle = Add<Text>("MsgTitle", go.messageBoxPanel);
		go.msgDesc = Add<Text>("MsgDesc", go.messageBoxPanel);
		go.messageBoxPanel.SetActive(false);
		go.audioMixer = Mixer;
		// The panel reuses the player's breath and scream sources rather than making new ones.
		go.breathAudioSrc = pc.breathAudioSrc;
		go.screamAudioSrc = pc.screamAudioSrc;
		go.audioSrc = over.AddComponent<AudioSource>();
		go.collectClip = new AudioClip { name = "collect" };

		// The buy-credit panel's IsShow starts true but the panel is deactivated, so it shows as
		// soon as it is activated.
		logic.buyCreditPanel = Panel("BuyCreditPanel", canvas, true);
		BuyCredit(logic.buyCreditPanel);
		logic.buyCreditPanel.SetActive(false);
		// All four panels start inactive. While building, no OnDisable is sent, and their scripts
		// get no Awake until activated.
		foreach (GameObject panel in new[] { inGame, pause, sel, over }) panel.SetActive(false);
	}
}
