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
	static Vector3 Ahead(float ahead, float side) => Player.position + Player.TransformDirection(new Vector3(side, 0f, ahead)) - Vector3.up * Player.position.y;

	static GameObject Place(GameObject prefab, float ahead, float side = 0f) =>
		(GameObject)Object.Instantiate(prefab, Ahead(ahead, side), Player.rotation);

	/// <summary>A zombie as the spawner makes one: facing the player, heading for the player's last marker.</summary>
	static ZombieControl ZombieAt(float ahead, float side = 0f)
	{
		GameObject z = Place(Creator.zombiePrefabs[0], ahead, side);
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
			Input.Release(KeyCode.A);
			Input.Release(KeyCode.D);
			foreach (ZombieControl z in Engine.Objects.Where(g => g.activeSelf).Select(g => g.GetComponent<ZombieControl>()).Where(z => z && !z.isDeath))
			{
				Vector3 l = Player.InverseTransformPoint(z.transform.position);
				if (l.z > 0f && l.z < 25f && Math.Abs(l.x) < 1.8f) { Input.Held.Add(l.x > 0f ? KeyCode.A : KeyCode.D); break; }
			}
			Do("run 1");
		}
		Input.Release(KeyCode.A);
		Input.Release(KeyCode.D);
	}

	void Arm(int gun)
	{
		Get<PlayerControl>("Player").initGun(gun, false);
		Do("run 20");
	}

	[Fact]
	public void PlayerFollowsTheMarkersFasterAndCrossesToTheConnectedGroup()
	{
		Playing();
		Animator cam = Get<Animator>("MainCamera");
		float speed = cam.GetFloat("speed");
		Do("run 300");
		Assert.True(cam.GetFloat("speed") > speed);
		Assert.Equal("RoadGroup0", Pcc.currentRoadMarkerGroup.name);
		Assert.True(Pcc.targetRoadMarker.index > 2);
		Assert.Equal(0f, Player.position.x, 1);
		RoadMarker last = Pcc.currentRoadMarkerGroup.roadMarkers[13];
		Pcc.followVec = last.transform.position + Vector3.up * 1.65f + last.transform.TransformDirection(Vector3.back * 5f);
		Pcc.currentRoadMarker = Pcc.currentRoadMarkerGroup.roadMarkers[12];
		Pcc.targetRoadMarker = last;
		Do("run 150");
		Assert.Equal("RoadGroup1", Pcc.currentRoadMarkerGroup.name);
		Assert.True(Player.position.x > 20f && Math.Abs(Player.position.z - 280f) < 1f);
		Do("key D 200");
		Assert.Equal(3f, PlayerCameraControl.shiftPos);
	}

	[Fact]
	public void KeysTiltAndTouchZonesSteerWithinTheRoad()
	{
		Playing("controlType=0");
		Do("key D 60");
		Assert.Equal(7f, PlayerCameraControl.shiftPos);
		Do("key A 10");
		Assert.True(PlayerCameraControl.shiftPos < 7f);
		Do("tilt -1 40");
		Assert.Equal(-7f, PlayerCameraControl.shiftPos);
		Do("touch 0.1 10");
		Assert.Equal(-7f, PlayerCameraControl.shiftPos);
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
		Assert.True(l.z > 30f && l.z < 85f && Math.Abs(l.x) <= 7.01f);
		Survive(1400);
		Assert.Equal(GameState.PLAY, GameStates.currentState);
		Assert.True(GameIstatistics.distance > 300f);
		Assert.True(Engine.Objects.Count(g => g.GetComponent<ZombieControl>()) < GameIstatistics.distance / 11f);
		Assert.Contains(Engine.Objects, g => g.name == "AmmoBox(Clone)");
		Assert.Contains(Engine.Objects, g => g.name.StartsWith("Boards"));
		Assert.Contains(Engine.Objects, g => g.name == "Wall(Clone)");
		Assert.Contains(Engine.Objects, g => g.name == "Barrel(Clone)" || g.name == "Car(Clone)");
	}
}
