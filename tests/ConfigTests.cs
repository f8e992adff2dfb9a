// The option screens: Config (ConfigController with ConfigSettings) and KeyConfig (KeyconfigController with cInput).
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the Config and KeyConfig scenes with scripted key presses and checks what they show,
/// apply at once and write to the saved preferences. Each test starts a scene through Play.Start,
/// sometimes with a preferences JSON, and several then start again from Saved so the next run reads
/// what the last one wrote. Item state is read from sprite alpha: the asserts expect 1 for the item
/// under the cursor and 0.5 for a set value on a row the cursor is not on.
/// </summary>
public class ConfigTests
{
	static float Alpha(string name) { return GameObject.Find(name).GetComponent<UISprite>().alpha; }
	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
	/// <summary>
	/// Returns the whole preferences file the run wrote, in the form Play.Start takes as its
	/// starting preferences.
	/// </summary>
	static string Saved() { return File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")); }

	[Fact]
	public void ExitSavesAndAppliesTheSettingsAndTheNextRunStartsWithThem()
	{
		Play.Start("Config");
		Play.Script("wait 2", "press DownArrow", "press DownArrow", "press LeftArrow", "press DownArrow",
			"press LeftArrow", "press LeftArrow", "press LeftArrow");
		// The three LeftArrow presses on the BGM row leave the player's volume at 0.97, applied
		// before any exit.
		Assert.Equal(0.97f, GameObject.Find("BgmPlayer").audio.volume, 3);
		Play.Script("press DownArrow", "press DownArrow", "press DownArrow", "press Z", "wait 150");
		Assert.Equal("TitleMenu", Application.loadedLevelName);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		// The volume is saved as a whole number, 97 for a volume of 0.97.
		Assert.Equal(97, PlayerPrefs.GetInt("Config.volume"));

		// On the next run both chosen values come back as set but not selected, so alpha 0.5.
		Play.Start("Config", Saved());
		Play.Script("wait 2");
		Assert.Equal(0.5f, Alpha("BGMVolumeLabel97"));
		Assert.Equal(0.5f, Alpha("QualityBeautiful"));
	}

	[Fact]
	public void SelectionAndValuesStopAtBothEnds()
	{
		// Volumes of 1 and 99 start one step from each end, so two presses that would pass 0 or
		// 100 show the clamp.
		Play.Start("Config", "{\"int\":{\"Config.volume\":1,\"Config.seVolume\":99}}");
		Play.Script("wait 2", "press UpArrow", "hold 120 LeftArrow");
		Assert.Equal(1f, Alpha("SettingResolution"));
		Assert.Equal(1f, Alpha("Resolution0"));
		Play.Script("press RightArrow", "press RightArrow", "press RightArrow", "press RightArrow", "press RightArrow",
			"press RightArrow", "press RightArrow", "press RightArrow");
		Assert.Equal(1f, Alpha("Resolution7"));
		Play.Script("press DownArrow", "press DownArrow", "press DownArrow", "press LeftArrow", "press LeftArrow");
		Assert.Equal(1f, Alpha("BGMVolumeLabel0"));
		// Reaching 0 silences the BGM player at once.
		Assert.Equal(0f, GameObject.Find("BgmPlayer").audio.volume);
		Play.Script("press DownArrow", "press RightArrow", "press RightArrow");
		Assert.Equal(1f, Alpha("SEVolumeLabel100"));
	}

	[Fact]
	public void QualitySkipsTheLevelWithNoImage()
	{
		Play.Start("Config");
		Play.Script("wait 2", "press DownArrow", "press DownArrow", "press LeftArrow", "press LeftArrow", "press LeftArrow");
		Assert.Equal(1f, Alpha("QualityNormal"));
		Play.Script("press LeftArrow");
		Assert.Equal(1f, Alpha("QualitySimple"));
		Play.Script("press RightArrow");
		Assert.Equal(1f, Alpha("QualityNormal"));
	}

	[Fact]
	public void ResetBringsBackTheValuesTheScreenWasEnteredWith()
	{
		// SE volume is not given, so it enters at 100 and BGM at 50.
		Play.Start("Config", "{\"int\":{\"Config.volume\":50}}");
		// BGM goes up one and SE down one; then two DownArrow presses reach the exit row,
		// RightArrow moves to reset and Z presses it.
		Play.Script("wait 2", "press DownArrow", "press DownArrow", "press DownArrow", "press RightArrow",
			"press DownArrow", "press LeftArrow", "press DownArrow", "press DownArrow", "press RightArrow", "press Z", "wait 2");
		Assert.Equal(0.5f, Alpha("BGMVolumeLabel50"));
		Assert.Equal(0.5f, Alpha("SEVolumeLabel100"));
		Assert.Equal(0.5f, GameObject.Find("BgmPlayer").audio.volume);
		// Reset leaves the player on the Config screen, unlike exit.
		Assert.Equal("Config", Application.loadedLevelName);
	}

	/// <summary>
	/// Keys for the actions that follow Attack, in the order the screen asks for them; C goes to
	/// CreateSlave.
	/// </summary>
	static readonly string[] Others = { "press C", "press X", "press A", "press S", "press Space", "press F", "press V", "press Escape" };

	[Fact]
	public void KeysSetOnTheKeyConfigScreenAreReadInTheNextRun()
	{
		Play.Start("KeyConfig");
		Play.Script("wait 3", "press Z", "press Q");
		Assert.Equal("Q", Text("KeyboardAttack"));
		Play.Script(Others);
		// Q, now the Attack key, presses the exit button, which returns to Config.
		Play.Script("press RightArrow", "press RightArrow", "press Q", "wait 150");
		Assert.Equal("Config", Application.loadedLevelName);

		string saved = Saved();
		Play.Start("KeyConfig", saved);
		Play.Script("wait 3");
		Assert.Equal("Q", Text("KeyboardAttack"));
		Assert.Equal(1f, Alpha("SetKeysButton"));
		Assert.Equal(0.5f, Alpha("ExitButton"));

		Play.Start("TitleMenu", saved);
		Play.Script("wait 30", "press Z", "wait 30");
		Assert.NotNull(GameObject.Find("op"));
		// On the title the new Attack key Q closes what the Z press opened.
		Play.Script("press Q", "wait 40");
		Assert.Null(GameObject.Find("op"));
	}

	[Fact]
	public void PadButtonsBindThePadKeyAndResetBringsBackTheEntryBindings()
	{
		Play.Start("KeyConfig");
		// The pad button fills only Attack's pad slot and moves on, so L binds CreateSlave's
		// keyboard key while its pad stays Pad1.
		Play.Script("wait 3", "press Z", "press Joystick1Button9", "press L");
		Assert.Equal("Pad9", Text("PadAttack"));
		Assert.Equal("Z", Text("KeyboardAttack"));
		Assert.Equal("Pad1", Text("PadCreateSlave"));
		Assert.Equal("L", Text("KeyboardCreateSlave"));
		// L already took CreateSlave's place, so C is skipped.
		Play.Script(Others[1..]);
		Assert.Equal("Joystick1Button9", cInput.GetText("Attack"));

		// Reset brings back the bindings from entry: Pad0 for Attack and C for CreateSlave.
		Play.Script("press RightArrow", "press Z");
		Assert.Equal("Pad0", Text("PadAttack"));
		Assert.Equal("C", Text("KeyboardCreateSlave"));
		Assert.Equal("Joystick1Button0", cInput.GetText("Attack"));
	}
}
