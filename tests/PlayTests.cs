/*
 * Plays runs frame by frame, through host commands and by calling the game's components directly.
 * Ahead turns an offset given ahead of and beside the player into a world point level with the
 * player. Place and ZombieAt put prefabs at such points. Survive steers around zombies, so long
 * runs do not end early, and Arm equips a gun and lets it load. The tests then read positions,
 * animator parameters, the static counters of the player, guns and statistics, and what
 * PlayGameServices recorded.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The run itself: player, road, spawner, zombies, collisions and guns.</summary>
public class PlayTests : GameTest
{
	static Transform Player => Obj("Player").transform;
	static PlayerCameraControl Pcc => Get<PlayerCameraControl>("Player");
	static ZombieCreator Creator => Get<ZombieCreator>("Player");
	/// <summary>
	/// Converts the player-local vector (side, 0, ahead) to a world direction, adds it to the
	/// player's position and removes the player's height. For a player at (0, 1.65, 10) facing +z,
	/// Ahead(3, 1) gives (1, 0, 13).
	/// </summary>
	static Vector3 Ahead(float ahead, float side) => Player.position + Player.TransformDirection(new Vector3(side, 0f, ahead)) - Vector3.up * Player.position.y;

	/// <summary>
	/// The instance takes the player's rotation, so it faces the way the player runs until it is
	/// turned.
	/// </summary>
	static GameObject Place(GameObject prefab, float ahead, float side = 0f) =>
		(GameObject)Object.Instantiate(prefab, Ahead(ahead, side), Player.rotation);

	/// <summary>A zombie as the spawner makes one: facing the player, heading for the player's last marker.</summary>
	static ZombieControl ZombieAt(float ahead, float side = 0f)
	{
		GameObject z = Place(Creator.zombiePrefabs[0], ahead, side);
		// Turns the zombie to face the player. init is given the player's current marker, so the
		// zombie heads back along the same road, together with its side offset.
		z.transform.Rotate(0f, 180f, 0f, Space.Self);
		ZombieControl zc = z.GetComponent<ZombieControl>();
		zc.init(Pcc.currentRoadMarker, side);
		return zc;
	}

	/// <summary>Runs frames, steering away from a living zombie straight ahead, as a player would.</summary>
	void Survive(int frames)
	{
		for (int f = 0; f < frames; f++)
		{
			// Keys from the last frame are released first, so at most one steering key is held per
			// frame.
			Input.Release(KeyCode.A);
			Input.Release(KeyCode.D);
			foreach (ZombieControl z in Engine.Objects.Where(g => g.activeSelf).Select(g => g.GetComponent<ZombieControl>()).Where(z => z && !z.isDeath))
			{
				Vector3 l = Player.InverseTransformPoint(z.transform.position);
				// Only the first living, active zombie less than 25 ahead and within 1.8 to either
				// side counts. One at local x 0.5 makes it hold A, which lowers shiftPos; one at x
				// −0.5 makes it hold D.
				if (l.z > 0f && l.z < 25f && Math.Abs(l.x) < 1.8f) { Input.Held.Add(l.x > 0f ? KeyCode.A : KeyCode.D); break; }
			}
			Do("run 1");
		}
		// Nothing is left held for the commands that follow.
		Input.Release(KeyCode.A);
		Input.Release(KeyCode.D);
	}

	void Arm(int gun)
	{
		// Equips the gun and waits 20 frames, so the gun has loaded before the test fires; a
		// freshly equipped pistol shows 12.
		Get<PlayerControl>("Player").initGun(gun, false);
		Do("run 20");
	}

	[Fact]
	public void PlayerFollowsTheMarkersFasterAndCrossesToTheConnectedGroup()
	{
		Playing();
		Animator cam = Get<Animator>("MainCamera");
		// The camera animator's speed parameter must be higher after 300 frames.
		float speed = cam.GetFloat("speed");
		Do("run 300");
		Assert.True(cam.GetFloat("speed") > speed);
		Assert.Equal("RoadGroup0", Pcc.currentRoadMarkerGroup.name);
		Assert.True(Pcc.targetRoadMarker.index > 2);
		// On the first group the player keeps to the road's centre, x ≈ 0.
		Assert.Equal(0f, Player.position.x, 1);
		RoadMarker last = Pcc.currentRoadMarkerGroup.roadMarkers[13];
		// Jumps the player to the group's end: the follow point is 5 behind marker 13 and 1.65 up.
		// Current and target are set to markers 12 and 13, so the next frames reach the group's
		// last marker.
		Pcc.followVec = last.transform.position + Vector3.up * 1.65f + last.transform.TransformDirection(Vector3.back * 5f);
		Pcc.currentRoadMarker = Pcc.currentRoadMarkerGroup.roadMarkers[12];
		Pcc.targetRoadMarker = last;
		Do("run 150");
		Assert.Equal("RoadGroup1", Pcc.currentRoadMarkerGroup.name);
		// From that last marker the player crosses to RoadGroup1, ending beyond x 20 near z 280.
		Assert.True(Player.position.x > 20f && Math.Abs(Player.position.z - 280f) < 1f);
		Do("key D 200");
		// Holding D on RoadGroup1 stops shiftPos at 3, against 7 on the first road.
		Assert.Equal(3f, PlayerCameraControl.shiftPos);
	}

	[Fact]
	public void KeysTiltAndTouchZonesSteerWithinTheRoad()
	{
		Playing("controlType=0");
		// With controlType=0 saved, 60 frames of D reach the limit of 7, A lowers it, and a tilt
		// of −1 reaches −7.
		Do("key D 60");
		Assert.Equal(7f, PlayerCameraControl.shiftPos);
		Do("key A 10");
		Assert.True(PlayerCameraControl.shiftPos < 7f);
		Do("tilt -1 40");
		Assert.Equal(-7f, PlayerCameraControl.shiftPos);
		// Under that saved control type a touch does not steer.
		Do("touch 0.1 10");
		Assert.Equal(-7f, PlayerCameraControl.shiftPos);
		// Under TOUCH1, a touch at 0.2 raises shiftPos, 0.5 leaves it and 0.1 lowers it. Under
		// TOUCH2, 0.2 leaves it and 0.9 raises it.
		GameData.controlType = ControlType.TOUCH1;
		Do("touch 0.2 10");
		Assert.True(PlayerCameraControl.shiftPos > -6f);
		float shift = PlayerCameraControl.shiftPos;
		Do("touch 0.5 10");
		Assert.Equal(shift, PlayerCameraControl.shiftPos);
		Do("touch 0.1 10");
		Assert.True(PlayerCameraControl.shiftPos < shift);
		GameData.controlType = ControlType.TOUCH2;
		shift = PlayerCameraControl.shiftPos;
		Do("touch 0.2 10");
		Assert.Equal(shift, PlayerCameraControl.shiftPos);
		Do("touch 0.9 10");
		Assert.True(PlayerCameraControl.shiftPos > shift);
	}

	[Fact]
	public void SpawnerPutsZombiesAheadReusesThemAndBringsCratesAndBarriers()
	{
		Playing();
		Do("run 60");
		GameObject first = Engine.Objects.First(g => g.GetComponent<ZombieControl>());
		Vector3 l = Player.InverseTransformPoint(first.transform.position);
		// The first zombie appears 30 to 85 ahead and no more than 7.01 to the side, the width
		// that steering allows.
		Assert.True(l.z > 30f && l.z < 85f && Math.Abs(l.x) <= 7.01f);
		// 1400 steered frames must keep the run in PLAY.
		Survive(1400);
		Assert.Equal(GameState.PLAY, GameStates.currentState);
		Assert.True(GameIstatistics.distance > 300f);
		// Fewer than one zombie object per 11 distance units after over 300 shows that zombies are
		// reused rather than made anew. Boards, a wall and a barrel or car must also have
		// appeared.
		Assert.True(Engine.Objects.Count(g => g.GetComponent<ZombieControl>()) < GameIstatistics.distance / 11f);
		Assert.Contains(Engine.Objects, g => g.name.StartsWith("Boards"));
		Assert.Contains(Engine.Objects, g => g.name == "Wall(Clone)");
		Assert.Contains(Engine.Objects, g => g.name == "Barrel(Clone)" || g.name == "Car(Clone)");
	}

	float DistanceAtFirstCrate()
	{
		float start = GameIstatistics.distance;
		for (int f = 0; f < 3000 && !Engine.Objects.Any(g => g.name == "AmmoBox(Clone)"); f += 10) Survive(10);
		Assert.Equal(GameState.PLAY, GameStates.currentState);
		return GameIstatistics.distance - start;
	}

	[Fact]
	public void TheCratesBoostBringsTheFirstCrateSooner()
	{
		Playing();
		float normal = DistanceAtFirstCrate();
		// 100 credit is enough for the crates boost, which must bring the first crate more than 40
		// distance units sooner than in the first run.
		Playing("earnedCredit=100", "isMoreCrates=1");
		Assert.True(GameSelectionsControl.isMoreCrates);
		Assert.True(DistanceAtFirstCrate() < normal - 40f);
	}

	[Fact]
	public void ZombieArmsPushItsBodyKillsAndTheGameEndsFourAndAHalfSecondsLater()
	{
		Playing();
		// A zombie 0.9 to the side only shoves the player toward negative shift; the player stays
		// alive.
		ZombieAt(3f, 0.9f);
		Do("run 30");
		Assert.True(PlayerCameraControl.shiftPos < 0f);
		Assert.Equal(PlayerCameraControl.State.LIVE, PlayerCameraControl.currentState);
		// One straight ahead grabs: within 20 frames the player dies, the zombie eats, and the
		// dying hands and scream appear.
		ZombieControl grabber = ZombieAt(3f);
		Do("run 20");
		Assert.Equal(PlayerCameraControl.State.DIE, PlayerCameraControl.currentState);
		Assert.True(grabber.GetComponent<Animator>().GetBool("IsEat"));
		Assert.True(Obj("DyingHands(Clone)").activeSelf);
		Assert.True(Get<AudioSource>("Scream").isPlaying);
		// The run is still in PLAY 120 frames after the grab, with blood on screen. 40 frames
		// later it is GAMEOVER.
		Do("run 100");
		Assert.Equal(GameState.PLAY, GameStates.currentState);
		Assert.True(Get<ParticleSystem>("ScreenBloodLong").particleCount > 0);
		Do("run 40");
		Assert.Equal(GameState.GAMEOVER, GameStates.currentState);
	}

	[Fact]
	public void BarriersPushCratesGiveAGunJumpsAndTunnelsWork()
	{
		Playing("isGun3Buyed=1");
		// A barrier 1.6 to the side pushes shiftPos below −0.5 and plays the Hit1 sound.
		Place(Creator.barrierPrefabs[0], 3f, 1.6f);
		Do("run 20");
		Assert.True(PlayerCameraControl.shiftPos < -0.5f);
		Assert.True(Get<AudioSource>("Hit1").isPlaying);
		Place(Creator.AmmoBoxPrefab, 3f);
		Do("run 15");
		// The crate's gun is the pistol (0) or the bought gun 3. Its prefab is instanced, and the
		// Body animation plays.
		Assert.Contains(GameData.currentGunId, new[] { 0, 3 });
		Assert.NotNull(Obj(Get<PlayerControl>("Player").gunPrefabs[GameData.currentGunId].name + "(Clone)"));
		Assert.True(Get<Animation>("Body").isPlaying);
		Do("run 30");
		// The test moves the scene's own JumpBoards, TunnelIn and TunnelOut objects ahead of the
		// player rather than waiting to reach them.
		Obj("JumpBoards").transform.position = Ahead(3f, 0f);
		Do("run 15");
		Assert.True(Get<Animation>("Body").isPlaying);
		float outside = Mixer("insideEffectValue");
		Obj("TunnelIn").transform.position = Ahead(3f, 0f);
		Do("run 30");
		// Entering the tunnel raises insideEffectValue by more than 60, and leaving drops it below
		// −70.
		Assert.True(Mixer("insideEffectValue") > outside + 60f);
		Obj("TunnelOut").transform.position = Ahead(3f, 0f);
		Do("run 30");
		Assert.True(Mixer("insideEffectValue") < -70f);
	}

	[Fact]
	public void PistolFiresAfterLoadingKillsTheZombieAheadAndDropsWhenEmpty()
	{
		Playing();
		Arm(0);
		Assert.Equal("12", Text("BulletText"));
		ZombieControl z = ZombieAt(12f);
		// One Space press kills the zombie 12 ahead, counts one kill and leaves 11 rounds.
		Do("key Space 1", "run 1");
		Assert.True(z.isDeath);
		Assert.Equal(1, GameIstatistics.killCount);
		Assert.Equal("11", Text("BulletText"));
		for (int i = 0; i < 11; i++) Do("key Space 1", "run 2");
		// After the last round the pistol is still held; within 20 more frames it is dropped, its
		// panel hidden and its clone removed.
		Assert.True(PlayerGunControl.isGunAvail);
		Do("run 20");
		Assert.False(PlayerGunControl.isGunAvail);
		Assert.False(Obj("BulletPanel").activeSelf);
		Assert.DoesNotContain(Engine.Objects, g => g.name == "PistolPrefab(Clone)");
	}

	[Fact]
	public void TouchFiresInTheControlTypesZoneAndTheMinigunRepeats()
	{
		Playing("controlType=1");
		Arm(0);
		// With controlType=1, a touch at 0.2 does not fire, and a touch at 0.5 held for 3 frames
		// fires once.
		Do("touch 0.2 1", "run 1");
		Assert.Equal(12, PlayerGunControl.dispBulletCount);
		Do("touch 0.5 3", "run 1");
		Assert.Equal(11, PlayerGunControl.dispBulletCount);
		// Under TOUCH2 a touch at 0.9 does not fire and 0.6 does. Under TILT even 0.05 fires.
		GameData.controlType = ControlType.TOUCH2;
		Do("touch 0.9 1", "run 1");
		Assert.Equal(11, PlayerGunControl.dispBulletCount);
		Do("touch 0.6 1", "run 1");
		Assert.Equal(10, PlayerGunControl.dispBulletCount);
		GameData.controlType = ControlType.TILT;
		Do("touch 0.05 1", "run 1");
		Assert.Equal(9, PlayerGunControl.dispBulletCount);
		Arm(5);
		// Holding Space 20 frames with gun 5 keeps firing, leaving 85 to 92.
		Do("key Space 20");
		Assert.InRange(PlayerGunControl.dispBulletCount, 85, 92);

		// With a fire delay a single shot still fires on its press, and a held repeat fires from the delay on.
		foreach (GameObject gun in Get<PlayerControl>("Player").gunPrefabs) gun.GetComponent<PlayerGunControl>().fireDelay = 0.2f;
		// Arm equips the guns again after the delay is set on their prefabs, so the guns in hand
		// carry the 0.2 s delay.
		Arm(0);
		Do("key Space 1", "run 1");
		Assert.Equal(11, PlayerGunControl.dispBulletCount);
		Arm(5);
		Do("key Space 9");
		// Nine held frames with the delay end at 98.
		Assert.Equal(98, PlayerGunControl.dispBulletCount);
	}

	[Fact]
	public void MeleeAxeAndGrenadeKill()
	{
		Playing();
		Arm(2);
		// With gun 2 a press that hits nothing still uses a charge, leaving 10; a press that hits
		// the zombie at 2.5 kills it and leaves 9.
		Do("key Space 1", "run 10");
		Assert.Equal(10, PlayerGunControl.dispBulletCount);
		ZombieControl hit = ZombieAt(2.5f);
		Do("key Space 1");
		Assert.True(hit.isDeath);
		Assert.Equal(9, PlayerGunControl.dispBulletCount);

		Arm(3);
		ZombieControl axed = ZombieAt(16f);
		// Gun 3 kills a zombie 16 ahead within 25 frames of one press and leaves 4.
		Do("key Space 1", "run 25");
		Assert.True(axed.isDeath);
		Assert.Equal(1, GameIstatistics.killCount);
		Assert.Equal(4, PlayerGunControl.dispBulletCount);

		Do("run 30");
		Arm(4);
		// Gun 4 kills the zombie at 16 and the one at 22 and 4 to the side, spares the one at 40,
		// and leaves an explosion and a camera shake.
		ZombieControl first = ZombieAt(16f), near = ZombieAt(22f, 4f), far = ZombieAt(40f, 4f);
		Do("key Space 1", "run 25");
		Assert.True(first.isDeath && near.isDeath && !far.isDeath);
		Assert.NotNull(Obj("ExplosionPs(Clone)"));
		Assert.True(PlayerCameraControl.crashFactor > 0f);
	}

	[Fact]
	public void DamageAndDeathIdsFollowWhereAndHowTheHitLands()
	{
		Playing("isSocialEnabled=1");
		ZombieControl z = ZombieAt(30f);
		Do("run 1");
		Animator a = z.GetComponent<Animator>();
		// A point 0.3 in front of the zombie, at local x and height y in the zombie's own frame.
		Vector3 At(ZombieControl zc, float x, float y) => zc.transform.TransformPoint(new Vector3(x, y, 0.3f));
		// At height 1.5, a hit at x −0.5 gives DamageId 1, at x 0.5 gives 2 and at the centre
		// gives 3. A lower hit at (0.5, 0.5) gives 0.
		foreach (var (x, y, id) in new[] { (-0.5f, 1.5f, 1), (0.5f, 1.5f, 2), (0f, 1.5f, 3), (0.5f, 0.5f, 0) })
		{
			z.damageControl(At(z, x, y), "bel2", 0.1f, false);
			Assert.Equal(id, a.GetInteger("DamageId"));
			Assert.True(a.GetBool("IsDamage"));
		}
		// With the last argument true, a hit on "kol1_L" does not kill but one on "bas" does, with
		// DieId 1; IsDamage clears within 10 frames.
		z.damageControl(At(z, 0f, 1.5f), "kol1_L", 0.1f, true);
		Assert.False(z.isDeath);
		z.damageControl(At(z, 0f, 1.5f), "bas", 0.1f, true);
		Assert.True(z.isDeath);
		Assert.Equal(1, a.GetInteger("DieId"));
		Do("run 10");
		Assert.False(a.GetBool("IsDamage"));

		// A kill with that argument false on "bel2" picks DieId by side: left 0, right 2, centre
		// 4.
		foreach (var (x, strong, id) in new[] { (-0.5f, false, 0), (0.5f, false, 2), (0f, false, 4) })
		{
			ZombieControl d = ZombieAt(30f);
			Do("run 1");
			d.damageControl(At(d, x, 1.5f), "bel2", 1f, strong);
			Assert.Equal(id, d.GetComponent<Animator>().GetInteger("DieId"));
		}
		ZombieControl headless = ZombieAt(30f);
		Do("run 1");
		// With the head hidden, a centre kill gives DieId 1 or 3.
		headless.headObj.SetActive(false);
		headless.damageControl(At(headless, 0f, 1.5f), "bel2", 1f, false);
		Assert.Contains(headless.GetComponent<Animator>().GetInteger("DieId"), new[] { 1, 3 });
		// A second hit on that dead zombie adds no kill: 1 + 3 + 1 = 5. With social on, each kill
		// raises both kill achievements by one.
		headless.damageControl(At(headless, 0f, 1.5f), "bel2", 1f, false);
		Assert.Equal(5, GameIstatistics.killCount);
		Assert.Equal(5, PlayGameServices.Increments["ACHIEVEMENT_ONE_KILL_ID_PLACEHOLDER"]);
		Assert.Equal(5, PlayGameServices.Increments["ACHIEVEMENT_PISTOL_KILLS_ID_PLACEHOLDER"]);
	}

	[Fact]
	public void ZombiesTurnToTheirMarkerStopAtObstaclesRunAtAndAttackThePlayer()
	{
		Playing();
		ZombieControl z = ZombieAt(25f);
		z.transform.Rotate(0f, 90f, 0f, Space.Self);
		// A zombie turned 90° off its way turns back within 60 frames until its marker lies ahead
		// within a sideways ratio of 0.1.
		Do("run 60");
		Vector3 toMarker = z.transform.InverseTransformPoint(z.currentRoadMarker.transform.position);
		Assert.True(Math.Abs(toMarker.x) / toMarker.magnitude < 0.1f && toMarker.z > 0f);

		Animator a = z.GetComponent<Animator>();
		z.transform.rotation = Player.rotation * Quaternion.Euler(0f, 180f, 0f);
		Vector3 far = Player.position + Player.forward * -100f;
		// Each try re-inits the zombie and feeds a point 100 behind the player, which must never
		// start a run, then the player's own position. The loop allows 30 tries for the run to
		// start.
		for (int i = 0; i < 30 && !a.GetBool("IsRun"); i++)
		{
			z.init(Pcc.currentRoadMarker, 0f);
			z.AIUpdate(far);
			Assert.False(a.GetBool("IsRun"));
			z.init(Pcc.currentRoadMarker, 0f);
			z.AIUpdate(Player.position);
		}
		Assert.True(a.GetBool("IsRun"));
		Assert.False(a.GetBool("IsAttack"));

		// A barrier 1.5 ahead of the zombie stops it: it idles when chasing the player and
		// attacks, with sound, when its target is 5 ahead.
		Object.Instantiate(Creator.barrierPrefabs[0], z.transform.TransformPoint(Vector3.forward * 1.5f), z.transform.rotation);
		Do("run 1");
		z.AIUpdate(Player.position);
		Assert.True(a.GetBool("IsIdle") && !a.GetBool("IsRun") && !a.GetBool("IsWalk"));
		z.AIUpdate(z.transform.TransformPoint(Vector3.forward * 5f));
		Assert.True(a.GetBool("IsAttack"));
		Assert.True(z.GetComponent<AudioSource>().isPlaying);
		RoadMarkerGroup group = Get<RoadMarkerGroup>("RoadGroup1");
		// Placed on the first marker of RoadGroup1, the zombie's init takes marker 13 as its
		// current marker, while marker 0 keeps index 0.
		z.transform.position = group.roadMarkers[0].transform.position;
		z.init(group.roadMarkers[0], 0f);
		Assert.Same(group.roadMarkers[13], z.currentRoadMarker);
		Assert.Equal(0, group.roadMarkers[0].index);
	}
}
