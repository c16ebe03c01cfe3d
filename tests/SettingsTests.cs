// Settings, sound, rewards and the debug reset, played as the player does.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// <summary>
	/// Looked up on each use, so it finds the GameManager of the current scene.
	/// </summary>
	static GameManager Gm { get { return Play.Get<GameManager>("GameManager"); } }

	// Tutorial skipped by prefs; extra sets more prefs before the scene loads.
	static void Start(Action extra = null)
	{
		Play.PastTutorial();
		if (extra != null) extra();
		Play.Load("MainScene");
		Play.Wait(6f);
	}

	/// <summary>
	/// Counts interstitials by their log line in Host.Log.
	/// </summary>
	static int Inters() { return Host.Log.Count(l => l == "AdsManager: interstitial shown"); }

	static void Open() { Play.Click("BtnSettingWigdet(Clone)"); }
	static void Close() { Play.Click("SettingPanel(Clone)/Btn/Close"); }

	static bool Dimmed(string btn)
	{
		GameObject go = Play.Go("SettingPanel(Clone)/Btn/" + btn);
		// A button counts as dimmed only when its red channel is below 0.3 and its collider is
		// off.
		return go.GetComponent<UISprite>().color.r < 0.3f && !go.GetComponent<BoxCollider>().enabled;
	}

	[Fact]
	public void SettingsOpenAndCloseWithAdsButNotInFever()
	{
		Start();
		Gm.FTM.bFeverTimeFlg = true;
		Open();
		// While fever time runs, the settings button opens nothing.
		Assert.Null(Play.Go("SettingPanel(Clone)"));
		Gm.FTM.bFeverTimeFlg = false;

		Open();
		Assert.True(Play.Shown("SettingPanel(Clone)"));
		// The open panel hides the character, items and settings button; closing brings them back.
		Assert.False(Play.Shown("CharaStand(Clone)"));
		Assert.False(Play.Shown("Item1(Clone)"));
		Assert.False(Play.Shown("BtnSettingWigdet(Clone)"));
		Assert.Equal("AdsManager: icon 1 shown", Host.Log.Last(l => l.StartsWith("AdsManager: icon")));
		Close();
		Assert.Null(Play.Go("SettingPanel(Clone)"));
		Assert.True(Play.Shown("CharaStand(Clone)"));
		Assert.True(Play.Shown("Item1(Clone)"));
		Assert.Equal("AdsManager: icon 1 hidden", Host.Log.Last(l => l.StartsWith("AdsManager: icon")));

		Open(); Close();
		Assert.Equal(0, Inters());
		Open(); Close();
		// Openings two and three: only the third shows an interstitial.
		Assert.Equal(1, Inters());	// every third opening
		Play.NoErrors();
	}

	[Fact]
	public void SoundOffStopsSoundUntilOn()
	{
		Start();
		Assert.True(Play.Playing("BGM", Play.HourBgm()));
		Open();
		Play.Click("SettingPanel(Clone)/Btn/Sound");
		Assert.Equal("button_off", Play.Sprite("SettingPanel(Clone)/Btn/Sound"));
		// Sound off stops the hour's BGM at once.
		Assert.False(Play.Playing("BGM", Play.HourBgm()));
		Close();
		// Closing with the sound off plays no Cancel SE, and item taps are silent.
		Assert.False(Play.Playing("SE", "Cancel"));
		Play.Click("Item1(Clone)");
		Assert.DoesNotContain(new[] { "tap1", "tap2", "tap3", "tap4" }, s => Play.Playing("SE", s));
		Play.Wait(1f);

		Open();
		Assert.Equal("button_off", Play.Sprite("SettingPanel(Clone)/Btn/Sound"));
		Play.Click("SettingPanel(Clone)/Btn/Sound");
		Assert.Equal("button_on", Play.Sprite("SettingPanel(Clone)/Btn/Sound"));
		// Turning it on starts the hour's BGM again.
		Assert.True(Play.Playing("BGM", Play.HourBgm()));
		Play.NoErrors();
	}

	[Fact]
	public void LineAndTwitterOnceADayReviewOnce()
	{
		Start();
		Open();
		Play.Click("SettingPanel(Clone)/Btn/Line");
		// Each share button grants one fever and dims itself; the review button grants a super
		// fever instead.
		Assert.Equal(1, PlayerPrefs.GetInt("iFeverNum"));
		Assert.True(Dimmed("Line"));
		Assert.Contains("OpenURL: https://example.com/line", Host.Log);
		Play.Click("SettingPanel(Clone)/Btn/Twitter");
		Assert.Equal(2, PlayerPrefs.GetInt("iFeverNum"));
		Assert.True(Dimmed("Twitter"));
		Assert.Contains("OpenURL: https://example.com/twitter", Host.Log);
		Play.Click("SettingPanel(Clone)/Btn/Review");
		Assert.Equal(1, PlayerPrefs.GetInt("iSuperFeverNum"));
		Assert.True(Dimmed("Review"));
		Assert.Contains("OpenURL: https://example.com/review", Host.Log);
		Close();
		// After closing, the fever button shows the two fevers earned.
		Assert.Equal("2", Play.Get<UILabel>("FeverBtn(Clone)/Text1").text);

		Open();
		// The claims stay dimmed on reopening.
		Assert.True(Dimmed("Line") && Dimmed("Twitter") && Dimmed("Review"));
		Play.NoErrors();
	}

	[Fact]
	public void ClaimFromAnEarlierDayDoesNotBlock()
	{
		// LINE's date saved yesterday does not block today's claim; Twitter's saved today does.
		Start(() => {
			// Dates are stored as yyyyMMdd day strings, so only a string equal to today's blocks a
			// claim.
			PlayerPrefs.SetString("sLineTime", DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
			PlayerPrefs.SetString("sTweetTime", DateTime.Now.ToString("yyyyMMdd"));
		});
		Open();
		Assert.False(Dimmed("Line"));
		Assert.True(Dimmed("Twitter"));
		Play.Click("SettingPanel(Clone)/Btn/Line");
		Assert.Equal(1, PlayerPrefs.GetInt("iFeverNum"));
		// A claim rewrites the saved day to today.
		Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), PlayerPrefs.GetString("sLineTime"));
		Play.NoErrors();
	}

	[Fact]
	public void DebugResetClearsProgressAndReloads()
	{
		Play.PastTutorial();
		PlayerPrefs.SetInt("iItem2Break", 1);
		PlayerPrefs.SetInt("ED1", 1);
		PlayerPrefs.SetInt("iFeverNum", 3);
		// Loading without a frame lets the debug flag be set before the scene's first frame runs.
		Host.LoadScene("MainScene");
		Gm.bDebugFlg = true;
		Host.Frame();
		Play.Wait(6f);

		Assert.Equal("Button_Plus", Play.Sprite("BtnResetWigdet(Clone)"));
		// Each changeResetFlg message toggles the reset button's sprite.
		Play.Go("GameManager").SendMessage("changeResetFlg");
		Assert.Equal("Button_ZoomCancel", Play.Sprite("BtnResetWigdet(Clone)"));
		Play.Go("GameManager").SendMessage("changeResetFlg");
		Assert.Equal("Button_Plus", Play.Sprite("BtnResetWigdet(Clone)"));

		Play.Click("BtnResetWigdet(Clone)");
		// The reset zeroes the tutorial, item, ED and fever prefs and reloads MainScene.
		Assert.Equal(0, PlayerPrefs.GetInt("iTutorialEndFlg"));
		Assert.Equal(0, PlayerPrefs.GetInt("iItem2Break"));
		Assert.Equal(0, PlayerPrefs.GetInt("ED1"));
		Assert.Equal(0, PlayerPrefs.GetInt("iFeverNum"));
		Assert.Equal("MainScene", Host.SceneName);
		// The reloaded GameManager has no debug flag set, so no reset button appears, and the
		// tutorial starts over.
		Assert.Null(Play.Go("BtnResetWigdet(Clone)"));
		Play.Wait(6f);
		Assert.True(Play.Shown("TutorialPanel(Clone)"));
		Play.NoErrors();
	}
}
