/*
 * Puts the scene into play and checks the road tools and effects. These cover marker indexes,
 * distances and headings, the gizmo lines, the lamp, crate, explosion and lens effects, the sky's
 * position and the zombie killer zone. Most checks step frames with Do("run N") and then read
 * transform, light or material values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The road tools and the scene's effects.</summary>
public class WorldTests : GameTest
{
	/// <summary>
	/// Heading in degrees about the vertical axis.
	/// </summary>
	static float Yaw(Component c) => c.transform.eulerAngles.y;

	[Fact]
	public void MarkerIndexesDistancesAndHeadingsWrapToTheConnectionOrTheFirstMarker()
	{
		Playing();
		RoadMarkerGroup group = Get<RoadMarkerGroup>("RoadGroup0");
		// Markers are spaced 20 apart, and the last one links to a connection 20 across and 20
		// ahead. That makes its distance √800 ≈ 28.28 and its heading 45°, so the group length is
		// 13 × 20 + 28.28 = 288.28.
		Assert.Equal(Enumerable.Range(0, 14), group.roadMarkers.Select(m => m.index));
		Assert.Equal(20f, group.roadMarkers[5].distance, 3);
		Assert.Equal(0f, Yaw(group.roadMarkers[5]), 1);
		RoadMarker last = group.roadMarkers[13];
		Assert.Equal(Math.Sqrt(800), last.distance, 3);
		Assert.Equal(45f, Yaw(last), 1);
		Assert.Equal(13 * 20f + Math.Sqrt(800), group.distance, 2);

		// With no connection, the last marker wraps to marker 0. Recomputing then gives 260 back
		// along the road at heading 180 and clears isNode, while RoadGroup1's last marker stays a
		// node.
		last.connectedMarkers = new Transform[0];
		Get<RoadMarkerManager>("Road").calculateIndexesAndDistances();
		Assert.Equal(260f, last.distance, 3);
		Assert.Equal(180f, Yaw(last), 1);
		Assert.False(last.isNode);
		Assert.True(Get<RoadMarkerGroup>("RoadGroup1").roadMarkers[13].isNode);
	}

	[Fact]
	public void GizmosDrawTheMarkerLinesAndTheConnections()
	{
		Playing();
		var lines = Engine.DrawGizmos();
		// 52 cyan marker lines and 4 red lines; one line runs from (0,0,260) to (20,0,280), the
		// same 20 by 20 step as above.
		Assert.Equal(4 * 13, lines.Count(l => l.color.Equals(Color.cyan)));
		Assert.Equal(4, lines.Count(l => l.color.Equals(Color.red)));
		Assert.Contains(lines, l => l.from.Equals(new Vector3(0f, 0f, 260f)) && l.to.Equals(new Vector3(20f, 0f, 280f)));
	}

	[Fact]
	public void LightsSpinFadeAndBlinkAndTheLensFollowsTheHeading()
	{
		Playing();
		ZombieCreator creator = Get<ZombieCreator>("Player");
		GameObject crate = (GameObject)Object.Instantiate(creator.AmmoBoxPrefab, new Vector3(50f, 0f, 0f), Quaternion.identity);
		GameObject boom = (GameObject)Object.Instantiate(Get<PlayerControl>("Player").explosionPs, new Vector3(50f, 0f, 10f), Quaternion.identity);
		Light lamp = Get<Light>("StreetLamp");
		var lampLevels = new System.Collections.Generic.List<float>();
		// Lamp intensity is sampled every frame for 150 frames; it must peak near 8 and, after
		// frame 30, dip below 1.
		for (int i = 0; i < 150; i++) { Do("run 1"); lampLevels.Add(lamp.intensity); }
		Assert.True(lampLevels.Max() > 7.9f && lampLevels.Skip(30).Min() < 1f);
		Assert.NotEqual(0f, Yaw(crate.transform.GetChild(0)));
		// The first explosion no longer exists after 150 frames.
		Assert.False(boom);
		boom = (GameObject)Object.Instantiate(Get<PlayerControl>("Player").explosionPs, new Vector3(50f, 0f, 10f), Quaternion.identity);
		Do("run 10");
		// A fresh explosion's light has faded into 0.1–1.1 after 10 frames.
		Assert.InRange(boom.GetComponentsInChildren<Light>()[0].intensity, 0.1f, 1.1f);

		Renderer lens = Get<Renderer>("LensMesh");
		Assert.True(lens.material.GetColor("_TintColor").a > 0.9f);
		Obj("Player").transform.Rotate(0f, 90f, 0f);
		Do("run 1");
		// Turning the player 90° drops the lens tint alpha from above 0.9 to 0.
		Assert.Equal(0f, lens.material.GetColor("_TintColor").a);
		// The sky stays 50 units above the player.
		Assert.Equal(Obj("Player").transform.position + new Vector3(0f, 50f, 0f), Obj("Sky").transform.position);
	}

	[Fact]
	public void TheKillerZoneTakesAwayWhateverEntersIt()
	{
		Playing();
		Do("run 60");
		// After 60 frames an active zombie exists; moving it into the zone deactivates it within
		// one frame.
		GameObject zombie = Engine.Objects.First(g => g.GetComponent<ZombieControl>() && g.activeSelf);
		zombie.transform.position = Obj("ZombieKillerZone").transform.position;
		Do("run 1");
		Assert.False(zombie.activeSelf);
	}
}
