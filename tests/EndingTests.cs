// The ending (EndingController in EndCreditRoll): pictures, BGM changes, credit rolls, back to the title.
using System;
using UnityEngine;
using Xunit;

public class EndingTests
{
	// A player who has played has Attack bound (Z, as KeyconfigController's defaults).
	const string Prefs = "{\"string\":{\"cInput_Attack\":\"Joystick1Button0|Z\"}}";

	static float Alpha(string name) { return GameObject.Find(name).renderer.sharedMaterial.color.a; }
	static AudioSource Bgm { get { return GameObject.Find("BgmPlayer").audio; } }

	[Fact]
	public void EndingRunsFromThePicturesThroughTheCreditsToTheTitle()
	{
		Play.Start("EndCreditRoll", Prefs);
		Play.Script("wait 30");
		Assert.False(Bgm.isPlaying);
		Play.Script("wait 60", "press Z", "wait 40");
		Assert.Equal(1f, Alpha("ending_02"));
		Play.Script("wait 230");                                    // 6 s: the BGM came back at 4.5 s, fading in over 3 s
		Assert.True(Bgm.isPlaying);
		Assert.InRange(Bgm.volume, 0.35f, 0.45f);
		Play.Script("wait 395");                                    // 12.6 s: picture 3 faded the BGM out, the new one in since 10.5 s
		Assert.Equal("bgm_staffroll", Bgm.clip.name);
		Assert.InRange(Bgm.volume, 0.35f, 0.45f);                  // over its own 4 s span, not the fade-out's 2 s
		Play.Script("wait 300", "press Z", "wait 1620");           // 17.6 s: the last picture; 44.7 s: both credits rolled up
		Assert.Equal(0f, Alpha("ending_04"));
		Assert.Null(GameObject.Find("EndCredit"));
		Assert.True(GameObject.Find("Credit1").transform.position.y > 1500f);
		Assert.InRange(GameObject.Find("Credit2").transform.position.y, 380f, 390f);
		Play.Script("wait 240");                                    // 3 s later the loading fade, then the title
		Assert.Equal("TitleMenu", Application.loadedLevelName);
	}

	[Fact]
	public void AttackGoesOnOnlyAfterThePicturesMinimumAndWhereItIsAllowed()
	{
		Play.Start("EndCreditRoll", Prefs);
		Play.Script("wait 30", "press Z", "wait 30");              // before the 1 s minimum
		Assert.Equal(0f, Alpha("ending_02"));
		Play.Script("press Z", "wait 70", "press Z", "wait 60");   // picture 2, then picture 3 after its minimum
		Assert.Equal(1f, Alpha("ending_03"));
		Play.Script("wait 60", "press Z", "wait 60");              // picture 3 allows no Attack
		Assert.Equal(0f, Alpha("ending_04"));
	}

	[Fact]
	public void PicturesGoOnByThemselvesAtTheirMaximum()
	{
		Play.Start("EndCreditRoll", Prefs);
		Play.Script("wait 295");
		Assert.Equal(0f, Alpha("ending_02"));
		Play.Script("wait 40");                                     // picture 1's maximum is 5 s
		Assert.Equal(1f, Alpha("ending_02"));
		Play.Script("wait 735");                                    // picture 3 from 10 s, its maximum 8 s
		Assert.Equal(0f, Alpha("ending_04"));
		Play.Script("wait 50");
		Assert.Equal(1f, Alpha("ending_04"));
	}

	[Fact]
	public void AfterTheLastPictureTheCreditsFollowTheirDelays()
	{
		Play.Start("EndCreditRoll", Prefs);
		Play.Script("wait 90", "press Z", "wait 70", "press Z", "wait 610", "press Z");
		Play.Script("wait 110");                                    // the last picture fades out over 2 s, Credit1 waits 2 s
		Assert.Equal(0f, Alpha("ending_01"));
		Assert.InRange(Alpha("ending_04"), 0.01f, 0.2f);
		Assert.Equal(0f, Alpha("Credit1"));
		Play.Script("wait 50");
		Assert.Equal(1f, Alpha("Credit1"));
		Play.Script("wait 450");                                    // Credit1 stays 8.5 s, then EndCredit goes and it rolls up
		Assert.NotNull(GameObject.Find("EndCredit"));
		Assert.Equal(384f, GameObject.Find("Credit1").transform.position.y);
		Play.Script("wait 40");
		Assert.Null(GameObject.Find("EndCredit"));
		Assert.True(GameObject.Find("Credit1").transform.position.y > 384f);
	}
}
