// The bosses of Stage2_boss, Stage3_boss2, Stage5_boss2 and Stage5_boss4: each walks its action points, casts its
// phase's spell with its sprite, changes phase (damage total, time limit, trial count, key object, forced by its
// children's end), plays the phase sound, clears shots where set, and on death makes "StageClear", which clears the
// stage; the dynamic boss's actions by priority; the custom boss's hint and protect effect; the last phase, kept
// until death.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
	static GameObject Go(string name) { return GameObject.Find(name); }
	static health Hp(string name) { return Go(name).GetComponent<health>(); }
	static bool Has(string name) { return Host.AllGameObjects.Any(g => g.name == name && g.activeInHierarchy); }
	static string SpellSprite() { return Go("SpellSprite").GetComponent<UISprite>().spriteName; }
	static int Phase() { var b = Go("Boss"); return b.GetComponent<AiBossController>() ? b.GetComponent<AiBossController>().GetPhase() : b.GetComponent<AiBossBaseController>().GetPhase(); }

	static void Until(Func<bool> done, int frames = 900)
	{
		for (int i = 0; i < frames && !done(); i++) Play.Script("wait 1");
		Assert.True(done());
	}

	static void Damage(string name, int damage) { Hp(name).SetDamage(damage); Play.Script("wait 2"); }

	// Death makes StageClear, whose goal zone takes the player's scene to the stage clear and on to stage select.
	static void DiesAndClears()
	{
		Damage("Boss", 1000);
		Assert.True(Has("StageClear(Clone)"));
		Until(() => Application.loadedLevelName == "SelectStage", 300);
	}

	[Fact]
	public void CustomBossCastsAtItsPointsAndShiftsOnTotalDamageTimeAndTrialsThenClears()
	{
		Play.Start("Stage2_boss");
		Until(() => Has("Spell1(Clone)"));
		Assert.Equal(new Vector3(0f, 0f, 2f), Go("Boss").transform.position);
		Assert.Equal("spell_Spell1", SpellSprite());
		Until(() => Go("Boss").transform.position.z > 5.9f);

		Damage("Boss", 9);
		Assert.Equal(0, Phase());
		Damage("Boss", 1);   // the total since the start reaches the phase's limit
		Assert.Equal(1, Phase());
		Assert.True(Has("PhaseEnd(Clone)"));
		Assert.Equal("se_phase_Spell2", Go("Boss").audio.clip.name);
		Assert.True(Go("Boss").audio.isPlaying);
		Until(() => SpellSprite() == "spell_Spell2");

		Play.Script("wait 330");
		Assert.Equal(1, Phase());
		Until(() => Phase() == 2, 60);   // 6 s in the phase
		Until(() => Phase() == 3);       // its second run to a point
		Until(() => SpellSprite() == "spell_Spell4");
		DiesAndClears();
	}

	[Fact]
	public void WriggleBossShowsTheHintForTheContinueCountAndShiftsWhenItsChildrenAreGone()
	{
		Play.Start("Stage3_boss2");
		Until(() => Go("Player").GetComponent<SceneController>().state == SceneStatus.CONTINUE_CHECK, 3000);   // its spells wear the player down
		Play.Script("press Return", "wait 250");   // continue: the count reaches the boss
		Func<string> hint = () => Go("MessageBody").GetComponent<TextMesh>().text;
		Until(() => hint() == "Break the guards to break its shield!");

		Assert.True(Has("ProtectEffect(Clone)"));
		Damage("Boss", 5);
		Assert.Equal(20, Hp("Boss").GetCurrenthealth());
		Damage("BossChild1", 10);
		Play.Script("wait 60");
		Assert.Equal(0, Phase());
		Damage("BossChild2", 10);
		Until(() => Phase() == 1, 5);
		Play.Script("wait 2");
		Assert.False(Has("ProtectEffect(Clone)"));
		Assert.Equal("se_phase_Spell1", Go("Boss").audio.clip.name);
		DiesAndClears();
	}

	[Fact]
	public void BaseBossShiftsOnCumulativeDamageAndTrialsClearsShotsAndRunsDynamicActionsByPriority()
	{
		Play.Start("Stage5_boss2");
		Until(() => Has("Spell1(Clone)"));
		Assert.Equal("spell_Spell1", SpellSprite());
		Damage("Boss", 14);
		Assert.Equal(0, Phase());
		Damage("Boss", 1);
		Assert.Equal(1, Phase());
		Assert.False(Has("Spell1(Clone)"));
		Assert.True(Has("PhaseEnd(Clone)"));
		Assert.Equal("se_phase_1", Go("Boss").audio.clip.name);

		Until(() => Has("Spell2(Clone)"));
		Go("Boss").GetComponent<AiBossBaseController>().phases[2].dynamicPhaseElements[0].priority = 0;   // never Slash
		Damage("Boss", 14);   // the limits add up: 29 of 30
		Assert.Equal(1, Phase());
		Until(() => Phase() == 2);   // two runs to a point
		Assert.False(Has("Spell2(Clone)"));   // tagged PhaseEndDestroy

		bool slash = false, blast = false;
		for (int i = 0; i < 420 && Phase() == 2; i++) {
			Play.Script("wait 1");
			slash |= Has("Slash(Clone)");
			blast |= Go("Player").transform.Find("Blast(Clone)") != null;
		}
		Assert.True(blast);
		Assert.False(slash);
		Assert.Equal("spell_Blast", SpellSprite());
		Assert.Equal(3, Phase());   // the time limit
	}

	[Fact]
	public void EventHookMakesTheKeyObjectsAndTheKeyPhaseEndsWhenTheyAreBroken()
	{
		Play.Start("Stage5_boss4");
		Until(() => Has("child(Clone)"));   // the opening talk's EventStart
		Assert.Equal("BossKeyObject", Go("child(Clone)").tag);
		Play.Script("wait 10", "press Return");
		Until(() => Has("Spell1(Clone)"));
		Play.Script("wait 120");
		Damage("Boss", 5);
		Assert.Equal(0, Phase());
		Assert.Equal(21, Hp("Boss").GetCurrenthealth());
		Damage("child(Clone)", 10);
		Until(() => Phase() == 1, 5);
		Assert.False(Hp("Boss").invincible);
		DiesAndClears();
	}

	[Fact]
	public void TheLastPhaseGoesOnUntilTheBossDies()
	{
		foreach (string[] boss in new[] { new[] { "Stage2_boss", "Spell4" }, new[] { "Stage5_boss2", "Spell3" } }) {
			Play.Start(boss[0]);
			Until(() => Has("Spell1(Clone)"));
			var saved = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try {
				for (int i = 0; i < 4; i++) {   // the fourth shift finds no phase after the last
					if (Go("Boss").GetComponent<AiBossController>()) Go("Boss").GetComponent<AiBossController>().SetForcePhaseShift();
					else Go("Boss").GetComponent<AiBossBaseController>().SetForcePhaseShift();
					Play.Script("wait 2");
				}
				Assert.Equal(3, Phase());
				Play.Script("wait 300");
				Until(() => Has(boss[1] + "(Clone)"));   // it still casts the last phase's spell
				Assert.Equal(3, Phase());
				Assert.DoesNotContain("Exception", output.ToString());
			} finally { Console.SetOut(saved); }
			Assert.True(Has("hudObject"));
			DiesAndClears();
		}
		Assert.False(Has("hudObject"));
	}
}
