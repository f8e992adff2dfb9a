// The player's camera (follow, view presets, look forward, the right stick, the wall pull-in, the saved view),
// the older cameras, and the minimap (map scroll, the player's arrow, unit markers in range, hidden, clamped, removed).
using System;
using UnityEngine;
using Xunit;

public class CameraTests
{
	/// <summary>
	/// Looked up on each use, so it reaches the PlayerCamera of whichever scene is loaded at the
	/// time.
	/// </summary>
	static PlayerCamera Rig { get { return GameObject.Find("PlayerCamera").GetComponent<PlayerCamera>(); } }
	static Transform Find(string name) { return GameObject.Find(name).transform; }
	/// <summary>
	/// Positions come out of float movement, so vectors are compared within 0.01; the failure
	/// message shows both.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

	[Fact]
	public void CameraFollowsCyclesViewsLooksAroundAndSnapsForward()
	{
		Play.Start("Stage0_0");
		// The first 190 frames let the stage-start cut-in pass before the held key moves the
		// player.
		Play.Script("wait 190", "hold 60 LeftArrow", "wait 5");
		Vector3 player = Find("Player").position;
		Assert.True(player.x < -3f);
		// The first preset sits 3 up and 7.5 behind the player, and after the 5-frame wait Main
		// Camera is at CameraPos.
		Near(player + new Vector3(0f, 3f, -7.5f), Find("CameraPos").position);
		Near(Find("CameraPos").position, Find("Main Camera").position);

		// Two presses reach the third preset (index 2), a close view at (0, 0.1, 0.6).
		Play.Script("press V", "press V");
		Near(new Vector3(0f, 0.1f, 0.6f), Find("CameraPos").localPosition);
		Play.Script("press V", "press V");   // four presets: back to the first
		Assert.Equal(0, Rig.GetCameraOffsetIndex());

		// The right stick held fully right for 30 frames turns RotOffset by 45 to 55 degrees; F
		// then turns the rig to within 3 degrees of the player's heading over 90 frames and resets
		// RotOffset to identity.
		Play.Script("axis Horizontal2 1", "wait 30", "axis Horizontal2 0");
		Assert.InRange(Find("RotOffset").localRotation.eulerAngles.y, 45f, 55f);
		Play.Script("press F", "wait 90");
		Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(Rig.transform.eulerAngles.y, Find("Player").eulerAngles.y)), 0f, 3f);   // behind the player
		Assert.Equal(Quaternion.identity, Find("RotOffset").localRotation);
	}

	[Fact]
	public void OnlyAWallUnderA_CAARootPullsTheCameraIn()
	{
		Play.Start("Stage0_0");
		Play.Script("wait 190", "hold 90 RightArrow", "wait 30");   // the wall stands between the player and the camera
		Vector3 pulled = Find("CameraPos").localPosition;
		// The pulled-in offset keeps the default's ratio z/y = -7.5 / 3 = -2.5, so the camera
		// slides along its own line toward the player rather than dropping or moving sideways.
		Assert.InRange(pulled.y, 0.1f, 2.9f);
		Assert.Equal(-2.5f, pulled.z / pulled.y, 2);
		// Walking on past the wall gives back the full default offset.
		Play.Script("hold 150 RightArrow", "wait 60");
		Near(new Vector3(0f, 3f, -7.5f), Find("CameraPos").localPosition);

		// The check goes by the object itself: Wall passes and Floor does not.
		Assert.True(PlayerCamera.IsWallForAutoAdjust(GameObject.Find("Wall")));
		Assert.False(PlayerCamera.IsWallForAutoAdjust(GameObject.Find("Floor")));
	}

	[Fact]
	public void TheSavedViewIsRestoredOnLoad()
	{
		// The record's "view" 3 is the fourth preset, at (0, 5, -9); Play.Slot2Prefs turns the
		// record into prefs for save slot 2.
		string record = "{\"saveSlotIndex\":2,\"exp\":0,\"lv\":1,\"nextStageIndex\":1,\"stageIndex\":\"0\",\"subStageName\":\"0\",\"hp\":500,\"sp\":0,\"slaves\":0,\"formation\":0,\"view\":3}";
		Play.Start("Stage0_0", Play.Slot2Prefs(record));
		Play.Script("wait 10");
		Assert.Equal(3, Rig.GetCameraOffsetIndex());
		Near(new Vector3(0f, 5f, -9f), Find("CameraPos").localPosition);
	}

	[Fact]
	public void OlderCamerasFollowThePlayer()
	{
		Play.Start("Stage0_0");
		Play.Script("wait 190", "hold 120 UpArrow", "wait 120");
		Vector3 player = Find("Player").position;
		foreach (string camera in new[] { "OldCamera", "FollowCamera" }) {
			Transform t = Find(camera);
			// Both older cameras must end 5 to 13 units behind the player in z and face within 25
			// degrees of the player.
			Assert.InRange(player.z - t.position.z, 5f, 13f);   // behind the player, who walked forward
			Assert.InRange(Vector3.Angle(t.forward, player - t.position), 0f, 25f);
		}
	}

	[Fact]
	public void MapScrollsTurnsAndPlacesMarkers()
	{
		Play.Start("Stage0_0");
		Play.Script("wait 190");
		Renderer map = GameObject.Find("stage_ui_map").renderer;
		// The map texture starts at offset (-0.25, -0.275). After the walk right, the x offset is
		// (p.x - 50) / 200, so p.x = 10 gives -0.2. The y offset is unchanged because the walk
		// runs only along x.
		Assert.Equal(new Vector2(-0.25f, -0.275f), map.sharedMaterial.HostProperty("_MainTex.offset"));
		Assert.Equal("map_Stage0_0", map.sharedMaterial.mainTexture.name);
		Play.Script("hold 60 RightArrow");
		Vector3 p = Find("Player").position;
		Assert.Equal(new Vector2((p.x - 50f) / 200f, -0.275f), map.sharedMaterial.HostProperty("_MainTex.offset"));
		// The player's arrow turns to 270 degrees about z while the player faces +x.
		Assert.Equal(270f, Find("stage_ui_map_player").eulerAngles.z, 1);

		// A unit 25 ahead in z draws 0.35 above the arrow on the map, and a unit 100 away has its
		// marker scaled to (0, 0, 1), which flattens it out of sight.
		var near = Marker(p + new Vector3(0f, 0f, 25f));   // in range: half the map radius above the arrow
		var far = Marker(p + new Vector3(100f, 0f, 0f));   // out of range: hidden (Stage1_1's Enemy3 is pinned to the rim)
		Play.Script("wait 2");
		Vector3 arrow = Find("stage_ui_map_player").position;
		Near(arrow + new Vector3(0f, 0.35f, 0f), Clone(near).position);
		Assert.Equal(new Vector3(0f, 0f, 1f), Clone(far).localScale);

		// Destroying the unit's marker component must also destroy its map clone.
		UnityEngine.Object.Destroy(near.gameObject);   // a marker goes with its unit
		GameObject player = GameObject.Find("Player");   // a slave's marker, removed when the slave is
		// 30 SP lets the C press summon a slave, whose marker is made under Map; SetDead must
		// remove the slave together with its marker.
		player.GetComponent<PlayerController>().AddSp(30);
		Play.Script("press C", "wait 60");
		var slave = ((SlaveExistController)UnityEngine.Object.FindObjectOfType(typeof(SlaveExistController))).GetComponent<MapOtherController>();
		GameObject slaveMarker = Clone(slave).gameObject;
		Assert.Equal("Map/stage_ui_map_slave(Clone)", slaveMarker.transform.parent.name + "/" + slaveMarker.name);
		slave.GetComponent<SlaveExistController>().SetDead(true);
		Play.Script("wait 2");
		// These use Unity's == null, which is also true for destroyed objects.
		Assert.True(slaveMarker == null && Clone(near) == null && slave == null);
	}

	/// <summary>
	/// Makes a bare unit at a world position with an enemy marker.
	/// </summary>
	static MapOtherController Marker(Vector3 at)
	{
		var unit = new GameObject("Unit");
		unit.transform.position = at;
		var marker = (MapOtherController)unit.AddComponent(typeof(MapOtherController));
		marker.map_pointer_name = "stage_ui_map_enemy";
		return marker;
	}

	static Transform Clone(MapOtherController marker)
	{
		// Reads the private clone field by reflection; it returns null when no clone exists or the
		// clone has been destroyed.
		var clone = (GameObject)typeof(MapOtherController).GetField("ui_map_object_clone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(marker);
		return clone == null ? null : clone.transform;
	}
}
