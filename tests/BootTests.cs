// The boot: GlobalSettings made once and kept, the scene's BGM at the configured volume, saved screen
// settings applied at the first boot; the settings and JSON rules it rests on.
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class BootTests
{
	/// <summary>
	/// Saved prefs grouped by type under "int"; the test expects volume 40 to show as vol=0.40 on
	/// the title BGM, and resolution index 1, fullscreen index 1 and quality 2 to show as "screen
	/// 800x600 full quality 2" in the dump.
	/// </summary>
	const string Saved = "{\"int\":{\"Config.volume\":40,\"Config.resolutionIndex\":1,\"Config.isFullscreenIndex\":1,\"Config.qualityIndex\":2}}";

	[Fact]
	public void TitleBootsOnceWithTheSavedSettings()
	{
		Play.Start("TitleMenu", Saved);
		string dump = Play.Script("wait 400", "dump");
		Assert.Contains("screen 800x600 full quality 2", dump);
		Assert.Contains("GlobalSettings/BgmPlayer @(0.0, 0.0, 0.0) audio=bgm_title playing vol=0.40 loop", dump);
		Assert.Contains("Panel/StartButton @(0.0, -0.5, 0.0) alpha=1.00", dump);

		// Reloading the title must not make a second GlobalSettings: exactly one dump line starts
		// with "GlobalSettings @", and the start button is already at full alpha after only 2
		// frames.
		Application.LoadLevel("TitleMenu");
		dump = Play.Script("wait 2", "dump");
		Assert.Single(dump.Split('\n'), l => l.StartsWith("GlobalSettings @"));
		Assert.Contains("Panel/StartButton @(0.0, -0.5, 0.0) alpha=1.00", dump);   // no opening the second time

		// Alt+Enter leaves the saved fullscreen, and the new index 0 is written back at once; the
		// -1 default would show that the key was never stored.
		Play.Script("press LeftAlt Return");   // the player's Alt+Enter
		Assert.False(Screen.fullScreen);
		Assert.Equal(0, PlayerPrefs.GetInt("Config.isFullscreenIndex", -1));
	}

	[Fact]
	public void BossStagePlaysTheIntroThenTheLoop()
	{
		Play.Start("Stage2_boss", Saved);
		string dump = Play.Script("wait 60", "dump");
		AudioSource main = GameObject.Find("BgmPlayer").audio;
		Assert.Contains("BgmIntroPlayer @(0.0, 3.0, -12.5) audio=bgm_Stage2_boss_intro playing vol=0.32", dump);
		Assert.Contains("BgmPlayer @(0.0, 3.0, -12.5) audio=bgm_Stage2_boss playing vol=0.32 loop", dump);
		// The loop starts together with the intro but its time stays at 0 until the intro has
		// played; 70 frames later the intro is stopped and the loop is 0.1 to 0.2 s in.
		Assert.Equal(0f, main.time);   // waits for the intro's samples
		dump = Play.Script("wait 70", "dump");
		Assert.Contains("BgmIntroPlayer @(0.0, 3.0, -12.5) audio=bgm_Stage2_boss_intro stopped vol=0.32", dump);
		Assert.InRange(main.time, 0.1f, 0.2f);
	}

	[Fact]
	public void SettingsDefaultStoreAndClamp()
	{
		Play.Start("TitleMenu");
		ConfigSettings s = ConfigSettings.loadFromPlayerPrefs();
		// With no saved prefs, the defaults are volume 100, SE volume 100, resolution 3, windowed
		// (0) and quality 5.
		Assert.Equal(new[] { 100, 100, 3, 0, 5 }, new[] { s.volume, s.seVolume, s.resolutionIndex, s.isFullscreenIndex, s.qualityIndex });

		s.volume = 25; s.seVolume = 60; s.qualityIndex = 1;
		s.saveToPlayerPrefs();
		ConfigSettings back = ConfigSettings.loadFromPlayerPrefs();
		Assert.Equal(new[] { 25, 60, 1 }, new[] { back.volume, back.seVolume, back.qualityIndex });
		// The BGM volume is the saved percent over 100, so 25 gives 0.25.
		Assert.Equal(0.25f, ConfigUnity.getCurrentBGMVolume());

		// Out-of-range ints are clamped (250 to 100, 99 to the last resolution), and a quality
		// stored as a string instead of an int falls back to the default 5.
		Play.Start("TitleMenu", "{\"int\":{\"Config.volume\":250,\"Config.resolutionIndex\":99},\"string\":{\"Config.qualityIndex\":\"high\"}}");
		s = ConfigSettings.getCurrentSettings();
		Assert.Equal(new[] { 100, SelectableSettings.resolutions.Length - 1, 5 }, new[] { s.volume, s.resolutionIndex, s.qualityIndex });
	}

	[Fact]
	public void JsonRecordsParseAndMalformedOnesAreNull()
	{
		var record = (Hashtable)JSONParse.Parse("{ \"exp\": 150, \"rate\": 0.5, \"name\": \"a\\\"b\\u3042\", \"slaves\": [1, \"x\", true, null], \"meta\": {} }");
		Assert.Equal(150, record["exp"]);
		Assert.Equal(0.5, record["rate"]);
		Assert.Equal("a\"bあ", record["name"]);
		var list = (UnityScript.Lang.Array)record["slaves"];
		Assert.Equal(new object[] { 1, "x", true, null }, new[] { list[0], list[1], list[2], list[3] });
		Assert.Empty((Hashtable)record["meta"]);
		// A round trip through ToJSON keeps the escaped quote and the decoded character in the
		// name.
		Assert.Equal(record["name"], ((Hashtable)JSONParse.Parse(JSONParse.ToJSON(record)))["name"]);

		// Each of these yields null: empty input, a cut-off object, a trailing comma, a missing
		// comma, an unquoted key and extra characters after a literal.
		foreach (string bad in new[] { "", "{\"exp\":1,", "{\"exp\":1,}", "[1 2]", "{exp:1}", "truex" })
			Assert.Null(JSONParse.Parse(bad));
	}
}
