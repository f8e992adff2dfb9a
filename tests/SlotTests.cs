// The title menu, the version check, the save slots screen, saving and loading; the rules they rest on
// (slot count, the partial shift record, a record without play_level, the version text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class SlotTests
{
	/// <summary>
	/// Slot1 carries play_level 1 and hasResumeData 0, while Slot3 has neither key, so Slot3 shows
	/// how a record without play_level is read.
	/// </summary>
	const string Slot1 = "{\"saveSlotIndex\":1,\"exp\":300,\"lv\":4,\"nextStageIndex\":2,\"stageIndex\":\"2\",\"subStageName\":\"1\",\"hp\":250,\"sp\":3,\"slaves\":7,\"formation\":1,\"view\":2,\"play_level\":1,\"hasResumeData\":0}";
	const string Slot3 = "{\"saveSlotIndex\":3,\"exp\":900,\"lv\":9,\"nextStageIndex\":4,\"stageIndex\":\"4\",\"subStageName\":\"0\",\"hp\":400,\"sp\":5,\"slaves\":12,\"formation\":2,\"view\":1}";

	// PlayerPrefs with the slot records given (slot n at index n-1, null for none).
	static string Prefs(params string[] slots)
	{
		// Each given record is stored under Play.SlotKey plus its 1-based slot number, so
		// Prefs(null, null, Slot3) fills slot 3 only. An empty string is stored as written, and
		// the Continue test expects it to count as no data.
		var s = new Dictionary<string, string>();
		for (int i = 0; i < slots.Length; i++) if (slots[i] != null) s[Play.SlotKey + (i + 1)] = slots[i];
		// The records are nested under a "string" key, the shape that Play.Start takes for its
		// prefs argument.
		return JsonSerializer.Serialize(new Dictionary<string, object> { ["string"] = s });
	}

	static int FreePort()
	{
		// Port 0 lets the system pick a free port. The listener is stopped at once, so the port is
		// closed unless Serve opens it again, which is how Title gets an address that refuses the
		// version check.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// The version server on this machine, answering every request with text.
	static HttpListener Serve(string text, out string url)
	{
		url = "http://127.0.0.1:" + FreePort() + "/current_version.txt";
		var server = new HttpListener();
		server.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
		server.Start();
		// Every request gets the same body whatever its path. The loop stops taking requests once
		// the listener is disposed at the end of the using block.
		Task.Run(async () => {
			while (server.IsListening) {
				HttpListenerContext c = await server.GetContextAsync();
				byte[] body = Encoding.UTF8.GetBytes(text);
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		});
		return server;
	}

	// The title with the version check at url (a closed port when none), run until the menu has faded in.
	static string Title(string prefs, string url = null)
	{
		// The variable is set only around Play.Start and then cleared, so the title reads it while
		// starting and later runs do not inherit it.
		Environment.SetEnvironmentVariable("VERSION_CHECK_URL", url ?? "http://127.0.0.1:" + FreePort() + "/");
		Play.Start("TitleMenu", prefs);
		Environment.SetEnvironmentVariable("VERSION_CHECK_URL", null);
		// The first dump at frame 10 shows the opening movie playing. Z skips it, and 40 frames
		// let the menu fade in before the second dump.
		return Play.Script("wait 10", "dump", "press Z", "wait 40", "dump");
	}

	// What a run prints besides the dumps (Debug lines, OpenURL).
	static string Printed(Action run)
	{
		TextWriter saved = Console.Out;
		var o = new StringWriter();
		Console.SetOut(o);
		// The finally block puts the console back even when the run throws, so later output is not
		// lost into a dead writer.
		try { run(); return o.ToString(); } finally { Console.SetOut(saved); }
	}

	// The object's line in the last dump.
	static string Line(string dump, string path)
	{
		// This matches a top-level "path @" line or one nested under a parent. Last picks the
		// newest dump and throws if nothing matches.
		return dump.Split('\n').Last(l => l.StartsWith(path + " @") || l.Contains("/" + path + " @"));
	}

	/// <summary>
	/// CallerFilePath gives this source file's own path at compile time, so the stub file can be
	/// found next to it.
	/// </summary>
	static string Here([CallerFilePath] string path = "") { return path; }
	static SaveLoadController Save() { return GameObject.Find("SaveLoad").GetComponent<SaveLoadController>(); }
	/// <summary>
	/// The record comes back as a Hashtable from JSONParse, so numbers compare as ints and the
	/// quoted stage fields as strings.
	/// </summary>
	static Hashtable Record(int slot) { return (Hashtable)JSONParse.Parse(PlayerPrefs.GetString(Play.SlotKey + slot)); }

	[Fact]
	public void TitleSkipsTheOpeningFadesInAndStartOpensANewGame()
	{
		string dump = Title(Prefs());
		// Everything before the last "=== frame" header is the first dump, and the rest is the
		// second.
		string before = dump.Substring(0, dump.LastIndexOf("=== frame"));
		Assert.Contains("movie=opening playing", Line(before, "op"));
		Assert.Contains("alpha=0.00", Line(before, "StartButton"));
		Assert.DoesNotContain("movie=opening", dump.Substring(before.Length));
		Assert.Contains("alpha=1.00 selected", Line(dump, "StartButton"));
		// With no saves, Continue is dimmed to half alpha, and the DownArrow below passes over it.
		Assert.Contains("alpha=0.50", Line(dump, "ContinueButton"));
		Assert.EndsWith(" 体験版 ver. 0.3\"", Line(dump, "Version"));

		dump = Play.Script("press DownArrow", "dump", "press UpArrow", "press Return", "wait 10", "dump");
		Assert.Contains("selected", Line(dump.Substring(0, dump.LastIndexOf("=== frame")), "ConfigButton"));   // Continue skipped
		Assert.Contains("scene TitleMenu", dump.Substring(dump.LastIndexOf("=== frame")));
		Assert.DoesNotContain("alpha=0.00", Line(dump, "UILoading/bg"));   // the fade runs first
		dump = Play.Script("wait 80", "dump");
		Assert.Contains("scene LoadSlot", dump);
		// A new game opens the slot screen with reset_title; Continue uses load_title instead.
		Assert.Contains("reset_title", dump);
		Assert.DoesNotContain("load_title", dump);
		Play.Script("press X", "wait 100");   // Catch goes back
		Assert.Equal("TitleMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TitleButtonsContinueConfigEnd()
	{
		// Each case restarts the title. With a save in slot 3 the cursor starts on Continue, and
		// zero, one or two DownArrows pick Continue, Config or End.
		foreach (var (keys, expected) in new[] { ("", "LoadSlot"), ("DownArrow", "Config"), ("DownArrow DownArrow", "quit") }) {
			string dump = Title(Prefs(null, null, Slot3));
			Assert.Contains("alpha=1.00 selected", Line(dump, "ContinueButton"));
			foreach (string key in keys.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Play.Script("press " + key);
			dump = Play.Script("press Return", "wait 100", "dump");
			// End loads no scene, so only Host.QuitRequested shows its effect.
			if (expected == "quit") Assert.True(Host.QuitRequested);
			else Assert.Equal(expected, Application.loadedLevelName);
			if (expected == "LoadSlot") Assert.Contains("load_title", dump);
		}
	}

	[Fact]
	public void VersionCheckShowsANewVersionOnlyAndSurvivesNoServer()
	{
		string url;
		// Lines are a header, the full version and the trial version, here with CRLF endings. A
		// trial line of 0.4 against this build's 0.3 shows the notice, while an equal 0.3 in the
		// next block does not.
		using (Serve("Suika100_Version_Information\r\n1.1\r\n0.4\r\n", out url)) {
			string dump = Title(Prefs(), url);
			Assert.Contains("alpha=1.00", Line(dump, "NewVersionNotification"));
			// Three DownArrows land on the patch button only while the notice is shown; with it
			// hidden, the same presses reach End.
			dump = Play.Script("press DownArrow", "press DownArrow", "press DownArrow", "dump");
			Assert.Contains("alpha=1.00 selected", Line(dump, "GoToPatchPage"));
			Assert.Matches("OpenURL: http://\\S+/download.html", Printed(() => Play.Script("press Return")));
		}
		using (Serve("Suika100_Version_Information\n1.2\n0.3\n", out url)) {
			string dump = Title(Prefs(), url);
			Assert.Contains("alpha=0.00", Line(dump, "NewVersionNotification"));
			dump = Play.Script("press DownArrow", "press DownArrow", "press DownArrow", "dump");
			Assert.Contains("selected", Line(dump, "EndButton"));
		}
		// With no server the port is closed, the error is only logged, and the menu still works:
		// Return on Start reaches LoadSlot.
		Assert.Contains("Log: Errors happen during checking a newest version", Printed(() => Title(Prefs())));
		Play.Script("press Return", "wait 100");
		Assert.Equal("LoadSlot", Application.loadedLevelName);
	}

	[Fact]
	public void VersionTextGivesTheTrialOrTheFullVersion()
	{
		// parseVersionInformation is private, so it is called through reflection; the bool picks
		// the trial line or the full one.
		MethodInfo parse = typeof(TitleMenuController).GetMethod("parseVersionInformation", BindingFlags.Instance | BindingFlags.NonPublic);
		var title = new TitleMenuController();
		Func<string, bool, string> p = (text, trial) => (string)parse.Invoke(title, new object[] { text, trial });
		string file = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Here()), "../stubs/version-server/current_version.txt"));
		Assert.Equal("0.4", p(file, true));
		Assert.Equal("1.2", p(file, false));
		// A header with only one version line gives "" for the trial line, and a wrong header
		// gives "" for either.
		Assert.Equal("", p("Suika100_Version_Information\n1.2", true));
		Assert.Equal("", p("Version\n1.2\n0.4", false));
	}

	[Fact]
	public void NewGameInSlot2AtEasyReachesTheFirstStage()
	{
		Title(Prefs());
		string dump = Play.Script("press Return", "wait 100", "dump");
		// An empty slot offers a new game with the difficulty shown as "< Normal >". RightArrow
		// below turns it to Easy.
		Assert.Contains("text=\"Slot 1  No data  New game: < Normal >\"", Line(dump, "SlotSaveStatus1"));
		Assert.Contains("selected", Line(dump, "Slot1"));
		dump = Play.Script("press DownArrow", "press RightArrow", "dump", "press Return", "wait 100");
		Assert.Contains("text=\"Slot 2  No data  New game: < Easy >\"", Line(dump, "SlotSaveStatus2"));
		Assert.Equal("Stage0_0", Application.loadedLevelName);
		Hashtable record = Record(2);
		// The record is written before the stage loads: slot 2 at stage "0", sub-stage "0", with
		// play_level 1 for Easy.
		Assert.Equal(new object[] { 2, "0", "0", 1 }, new[] { record["saveSlotIndex"], record["stageIndex"], record["subStageName"], record["play_level"] });
		Assert.Equal(PlayerStatusBridge.LEVEL_EASY, GameObject.Find("Player").GetComponent<PlayerStatusBridge>().GetPlayLevel());
	}

	[Fact]
	public void ContinueShowsTheSavesAndLoadsThePickedOne()
	{
		Title(Prefs(Slot1, "", Slot3));
		// Slot 2 holds an empty string and is not counted, so only slots 1 and 3 make the count of
		// 2.
		Assert.Equal(2, Save().GetExistSlotCount());
		string dump = Play.Script("press Return", "wait 100", "dump");
		Assert.Contains("load_title", dump);
		Assert.DoesNotContain("reset_title", dump);
		Assert.Contains("text=\"Slot 1  Stage 2-1  Lv 4  Easy\"", Line(dump, "SlotSaveStatus1"));
		Assert.Contains("text=\"Slot 2  No data\"", Line(dump, "SlotSaveStatus2"));
		Assert.Contains("text=\"Slot 3  Stage 4-0  Lv 9  Normal\"", Line(dump, "SlotSaveStatus3"));   // no play_level: normal
		Assert.Contains("selected", Line(dump, "Slot1"));
		dump = Play.Script("press DownArrow", "dump");
		Assert.Contains("selected", Line(dump, "Slot3"));   // the empty slot is skipped

		Play.Script("press Return", "wait 100");
		SaveLoadController s = Save();
		SaveData d = s.saveData;
		// Slot 3 has no play_level key, so the loaded level falls back to LEVEL_NORMAL; every
		// other field comes straight from the record.
		Assert.Equal(new object[] { 3, 900, 9, 4, "4", "0", 400, 5, 12, 2, 1, SaveLoadController.LEVEL_NORMAL },
			new object[] { s.saveSlotIndex, s.exp, s.lv, s.nextStageIndex, d.stageIndex, d.subStageName, d.hp, d.sp, d.slaves, d.formation, d.view, d.play_level });
		Assert.Equal("SelectStage", Application.loadedLevelName);
	}

	[Fact]
	public void SelectStagePicksAnUnlockedStageAndStartsIt()
	{
		// The saved stageIndex is set to "1", so the stage written after the pick can be told
		// apart from the saved one.
		Play.Start("SelectStage", Prefs(Slot1.Replace("\"stageIndex\":\"2\"", "\"stageIndex\":\"1\"")));
		// Starting SelectStage directly skips the slot screen, so the slot record is handed to the
		// controller here.
		Save().SetSaveSlotIndex(Record(1));   // as the picked slot does
		string dump = Play.Script("wait 70", "press RightArrow", "press RightArrow", "wait 20", "dump", "press Z", "wait 100");
		Assert.Contains("alpha=1.00", Line(dump, "stage_name_2"));   // no further than the last unlocked
		Assert.Equal("Stage2_0", Application.loadedLevelName);   // not the saved stage: a fresh start
		Assert.Equal(new object[] { "2", "0" }, new[] { Record(1)["stageIndex"], Record(1)["subStageName"] });
	}

	[Fact]
	public void StageSavesLandUnderTheSlotKey()
	{
		// The record sits under the slot 2 key with saveSlotIndex 2 and nextStageIndex 1.
		Play.Start("Stage1_0", Prefs(null, Slot1.Replace("\"saveSlotIndex\":1", "\"saveSlotIndex\":2").Replace("\"nextStageIndex\":2", "\"nextStageIndex\":1")));
		Play.Script("wait 5");
		Hashtable r = Record(2);
		Assert.Equal(new object[] { "1", "0", 1, 1 }, new[] { r["stageIndex"], r["subStageName"], r["nextStageIndex"], r["play_level"] });   // stage start

		SaveLoadController s = Save();
		s.currentStageIndex = 1;
		// Clearing stage 1 with 400 exp and level 5 writes nextStageIndex 2 and stageIndex "2"
		// while keeping play_level 1.
		s.StageClearSave(400, 5);
		r = Record(2);
		Assert.Equal(new object[] { 400, 5, 2, "2", 1 }, new[] { r["exp"], r["lv"], r["nextStageIndex"], r["stageIndex"], r["play_level"] });

		s.ShiftStageSave(450, 6);   // a partial record: the stage fields stay
		r = Record(2);
		Assert.Equal(new object[] { 450, 6, "2", "0", 1 }, new[] { r["exp"], r["lv"], r["stageIndex"], r["subStageName"], r["play_level"] });

		// The continue save sets the record back to "1", "0", the Stage1_0 scene that is running,
		// not the "2" written by the clear save.
		GameObject.Find("Player").GetComponent<SceneController>().GameOverContinueSave();
		Assert.Equal(new object[] { "1", "0", 1 }, new[] { Record(2)["stageIndex"], Record(2)["subStageName"], Record(2)["play_level"] });
	}
}
