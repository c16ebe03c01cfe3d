/*
 * Plays the fairy and fever features of MainScene past the tutorial. Begin seeds the fairy intro
 * flag and the fever and super fever charges in PlayerPrefs before the load, and returns the
 * scene's FeverTimeManager so tests can check goFairy, bTimeAddFlg and isSuperFeverTime. Waits are
 * taken from the GameSettingMng on the GameManager, so the tests follow its tuned times rather
 * than fixed numbers.
 */
using UnityEngine;
using Xunit;

public class FeverTests
{
	const string FAIRY = "Panel/Fairy(Clone)";

	// MainScene past the tutorial, with the given charges; the title takes about 5.5 s.
	static FeverTimeManager Begin(int iFirstMovie, int iSuper = 0, int iFever = 0)
	{
		Play.PastTutorial();
		// 0 means the fairy intro has not been seen; the first test sees it turn 1 once the intro
		// message shows.
		PlayerPrefs.SetInt("iFirstMovieFlg", iFirstMovie);
		PlayerPrefs.SetInt("iSuperFeverNum", iSuper);
		PlayerPrefs.SetInt("iFeverNum", iFever);
		Play.Load("MainScene");
		return Play.Get<FeverTimeManager>("GameManager");
	}

	static GameSettingMng Settings() { return Play.Get<GameSettingMng>("GameManager"); }

	[Fact]
	public void FairyComesPausesForItsIntroOpensTheRewardAndLeaves()
	{
		FeverTimeManager ftm = Begin(0);
		// fFairyTime alone does not bring the fairy, since the title comes first; 6 s more does.
		Play.Wait(Settings().fFairyTime);
		Assert.False(Play.Shown(FAIRY));
		Play.Wait(6f);
		Assert.True(Play.Shown(FAIRY));
		Assert.True(Play.Playing("SE", "fly1"));
		Play.Wait(1.6f);
		Assert.True(Play.Shown("FairyMsg(Clone)"));
		// The fairy's tween is disabled, so paused, while the intro message is up, and enabled
		// again by OK.
		Assert.False(Play.Get<iTween>(FAIRY).enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("iFirstMovieFlg"));
		Play.Click("FairyMsg(Clone)/BtnOk");
		Assert.False(Play.Shown("FairyMsg(Clone)"));
		Assert.True(Play.Get<iTween>(FAIRY).enabled);

		Play.Click(FAIRY);
		Assert.True(Play.Shown("MoviePanel(Clone)"));
		Assert.False(Play.Shown(FAIRY));
		Assert.True(Play.Playing("SE", "clap02"));
		Play.Click("MoviePanel(Clone)/BtnClose");
		Assert.False(Play.Shown("MoviePanel(Clone)"));

		// The timer runs again: the next fairy flies off after fFairyApperTime.
		Play.Wait(Settings().fFairyTime);
		Assert.True(Play.Shown(FAIRY));
		Play.Wait(Settings().fFairyApperTime);
		// goFairy is cleared at once when the fairy leaves; its object is gone only by the end of
		// the next 2 s wait.
		Assert.Null(ftm.goFairy);
		Assert.False(Play.Playing("SE", "fly1"));
		Play.Wait(2f);
		Assert.Null(Play.Go(FAIRY));
		Play.NoErrors();
	}

	[Fact]
	public void FeverOverTheFairyStopsItsSoundAndIntro()
	{
		FeverTimeManager ftm = Begin(0, 0, 1);
		Play.Wait(Settings().fFairyTime + 6f);
		Assert.True(Play.Playing("SE", "fly1"));
		// Before the intro message (1.5 s after the fairy comes).
		Play.Click("FeverBtn(Clone)");
		Assert.Null(ftm.goFairy);
		Assert.False(Play.Playing("SE", "fly1"));
		Play.Wait(2f);
		Assert.False(Play.Shown("FairyMsg(Clone)"));
		// The intro never showed, so its flag stays 0.
		Assert.Equal(0, PlayerPrefs.GetInt("iFirstMovieFlg"));
		Play.NoErrors();
	}

	[Fact]
	public void VideoAddsSuperFeverAndClosingResumes()
	{
		// Intro flag already 1, so no message pauses the fairy before the click.
		FeverTimeManager ftm = Begin(1, 0, 1);
		Play.Wait(Settings().fFairyTime + 6f);
		Play.Click(FAIRY);
		Assert.False(Play.Shown("FeverBtn(Clone)"));
		Play.Click("MoviePanel(Clone)/BtnMovie");
		Play.Wait(3f);
		// Success is seen through the log line of the reward callback.
		Assert.Contains("CallBack Success!! I am CallBack.cs", Host.Log);
		Assert.False(Play.Shown("MoviePanel(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("iSuperFeverNum"));
		Assert.True(ftm.bTimeAddFlg);
		Assert.True(Play.Playing("BGM", Play.HourBgm()));
		// The charge label updates within 0.3 s, the +1 message appears 0.8 s later and is gone
		// after 1.5 s more.
		Play.Wait(0.3f);
		Assert.Equal("1", Play.Get<UILabel>("SuperFeverBtn(Clone)/Text1").text);
		Assert.True(Play.Shown("FeverBtn(Clone)"));
		Play.Wait(0.8f);
		Assert.Equal("SUPER FEVER +1", Play.Get<UILabel>("AddMsg(Clone)/Text").text);
		Play.Wait(1.5f);
		Assert.False(Play.Shown("AddMsg(Clone)"));
		Play.NoErrors();
	}

	[Fact]
	public void FeverAndSuperFeverMultiplyTapsUntilTheyEnd()
	{
		FeverTimeManager ftm = Begin(1, 1, 2);
		GameSettingMng gsm = Settings();
		Play.Wait(6f);
		Assert.Equal("2", Play.Get<UILabel>("FeverBtn(Clone)/Text1").text);
		Play.Click("FeverBtn(Clone)");
		Assert.Equal(1, PlayerPrefs.GetInt("iFeverNum"));
		Assert.Equal("1", Play.Get<UILabel>("FeverBtn(Clone)/Text1").text);
		Assert.False(Play.Shown("FeverBtn(Clone)"));
		// While a fever runs the tap factor equals the fever factor; the gauge is near half at
		// half time and the factor returns to 1 just after the end.
		Assert.Equal(gsm.iFeverTimeKeisu, gsm.iTapKeisu);
		Assert.Equal("fever3", Play.Sprite("Waku(Clone)/Msg"));
		Assert.True(Play.Playing("BGM", "fever"));
		Play.Wait(gsm.fFeverTime / 2);
		Assert.InRange(Play.Get<UISprite>("TimeGuage").fillAmount, 0.4f, 0.6f);
		Play.Wait(gsm.fFeverTime / 2 + 0.1f);
		Assert.Equal(1, gsm.iTapKeisu);
		Assert.False(Play.Shown("Waku(Clone)"));
		Assert.True(Play.Playing("BGM", Play.HourBgm()));
		Assert.True(Play.Shown("FeverBtn(Clone)"));

		// An ending seen: the super fever ends on the clear factor.
		PlayerPrefs.SetInt("ED1", 1);
		Play.Click("SuperFeverBtn(Clone)");
		Assert.Equal(0, PlayerPrefs.GetInt("iSuperFeverNum"));
		Assert.Null(Play.Go("SuperFeverBtn(Clone)"));
		Assert.Equal(gsm.iSuperFeverTimeKeisu, gsm.iTapKeisu);
		Assert.Equal("superfever3", Play.Sprite("Waku(Clone)/Msg"));
		Play.Wait(gsm.fSuperFeverTime + 0.1f);
		Assert.Equal(gsm.iTapKeisuClear, gsm.iTapKeisu);
		Assert.False(ftm.isSuperFeverTime());
		Play.NoErrors();
	}
}
