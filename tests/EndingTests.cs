// Endings, the true ending and the gallery, played as the player does.
using System.Linq;
using UnityEngine;
using Xunit;

public class EndingTests
{
	/// <summary>
	/// Evaluated on every access, so each test reaches the GameManager of whatever scene is loaded
	/// at that moment.
	/// </summary>
	static GameManager Gm { get { return Play.Get<GameManager>("GameManager"); } }

	/// <summary>
	/// The ending line on show, read from the label named Text under the talking frame manager's
	/// goSerifED and compared after each tap.
	/// </summary>
	static string EdLine() { return Gm.GCtalkingframemanager.goSerifED.transform.FindChild("Text").GetComponent<UILabel>().text; }

	// Tutorial done, items 0..4 broken, item 5 (endurance 30) one tap from breaking.
	static void LastItemLeft(params string[] edKeys)
	{
		Play.PastTutorial();
		for (int i = 1; i < 5; i++) PlayerPrefs.SetInt("iItem" + i + "Break", 1);
		// The key is used as written, space included; 29 taps stored against an endurance of 30
		// leave one to go.
		PlayerPrefs.SetInt("iItem 5TapValue", 29);
		foreach (string key in edKeys) PlayerPrefs.SetInt(key, 1);
		// Prefs are written before Load so the scene starts from them; the 6 s wait lets the title
		// pass before any click.
		Play.Load("MainScene");
		Play.Wait(6f);
	}

	// Breaks item 5 and taps its ending's two lines through.
	static void BreakAndTapThrough()
	{
		Play.Click("Item5_Break(Clone)");
		// The 6 s wait covers the break until ED5 shows with its BGM and first line.
		Play.Wait(6f);
		Assert.True(Play.Shown("ED5(Clone)"));
		Assert.True(Play.Playing("BGM", "END5"));
		Assert.Equal("My body is free!", EdLine());
		// Each click moves one line on; the second, past the last line, closes the ending within
		// the 1.1 s wait.
		Play.Click("EDBtn(Clone)");
		Assert.Equal("I feel so light.", EdLine());
		Play.Click("EDBtn(Clone)");
		Play.Wait(1.1f);
		Assert.False(Play.Shown("ED5(Clone)"));
		Assert.Null(Play.Go("EDBtn(Clone)"));
	}

	[Fact]
	public void LastBreakPlaysEndingThenClearResetBackToPlay()
	{
		LastItemLeft();
		BreakAndTapThrough();
		Assert.True(Play.Shown("ClearMsg(Clone)"));
		Assert.Contains("AdsManager: interstitial shown", Host.Log);
		Assert.Equal(1, PlayerPrefs.GetInt("ED5"));
		// resetFlg stays 1 until the player presses the reset button, which the next block checks.
		Assert.Equal(1, PlayerPrefs.GetInt("resetFlg"));

		Play.Click("BtnClearResetWigdet(Clone)");
		Play.Wait(3.2f);
		Assert.Null(Play.Go("ClearMsg(Clone)"));
		Assert.Equal(0, PlayerPrefs.GetInt("resetFlg"));
		Assert.Equal(0, PlayerPrefs.GetInt("iItem5Break"));
		Assert.True(Play.Shown("CharaStand(Clone)"));
		Assert.Equal("30", Play.Get<UILabel>("Counter5(Clone)/Number").text);
		Play.Click("Item5(Clone)");
		Assert.Equal("28", Play.Get<UILabel>("Counter5(Clone)/Number").text);	// cleared: 2 a tap
		Play.NoErrors();

		// Quit during an ending: the next start resets the items.
		Play.PastTutorial();
		// Items 1 to 5 broken with resetFlg still 1 is the saved state of a quit mid-ending, set
		// up in the same test after a fresh PastTutorial.
		for (int i = 1; i < 6; i++) PlayerPrefs.SetInt("iItem" + i + "Break", 1);
		PlayerPrefs.SetInt("resetFlg", 1);
		Play.Load("MainScene");
		Play.Wait(3.2f);
		Assert.Equal(0, PlayerPrefs.GetInt("resetFlg"));
		// Item 0's break flag survives the reset; only items 1 to 5 are cleared and shown again.
		Assert.Equal(1, PlayerPrefs.GetInt("iItem0Break"));
		Assert.True(Enumerable.Range(1, 5).All(i => PlayerPrefs.GetInt("iItem" + i + "Break") == 0 && Play.Shown("Item" + i + "(Clone)")));
		Play.NoErrors();
	}

	[Fact]
	public void FifthEndingUnlocksTrueEndingWhichPlaysFromGallery()
	{
		// With ED1 to ED4 and iFirstEDFlg already set, ED5 is the fifth ending, so the gallery
		// message replaces the clear message and ED6 is unlocked.
		LastItemLeft("ED1", "ED2", "ED3", "ED4", "iFirstEDFlg");
		BreakAndTapThrough();
		Assert.True(Play.Shown("GalleryMsg(Clone)"));
		Assert.Null(Play.Go("ClearMsg(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("ED6"));
		Play.Click("BtnClearResetWigdet(Clone)");
		Play.Wait(3.2f);
		Assert.Null(Play.Go("GalleryMsg(Clone)"));

		Play.Click("BtnSettingWigdet(Clone)");
		Play.Click("SettingPanel(Clone)/Btn/Gallery");
		Assert.Null(Play.Go("Lock(Clone)"));
		Play.Click("GalleryBg(Clone)/ED6");
		Play.Wait(2f);
		Assert.True(Play.Playing("BGM", "TRUE"));
		Assert.Equal("You came back for me.", EdLine());
		Assert.False(Play.Shown("EDBtn(Clone)"));
		Assert.True(Play.Get<Animation>("MabutaWidget(Clone)").IsPlaying("MabutaAnimation"));
		// After the entrance the character is checked within 0.1 of (0, -80, 0) rather than for
		// equality, and only then does the button show.
		Play.Wait(5.7f);
		Assert.True(Vector3.Distance(new Vector3(0, -80, 0), Play.Go("EDNiko(Clone)").transform.localPosition) < 0.1f);
		Assert.True(Play.Shown("EDBtn(Clone)"));

		// Line 2 crossfades eyes and mouth to the second layer, line 3 the eyes back.
		Play.Click("EDBtn(Clone)");
		Assert.Equal("Every ending... you saw them all.", EdLine());
		Assert.Equal("ed_eyes_02", Play.Sprite("EDNiko(Clone)/Eyes2"));
		Assert.Equal("ed_mouth_02", Play.Sprite("EDNiko(Clone)/Mouth2"));
		Play.Wait(1.1f);
		Assert.False(Play.Shown("EDNiko(Clone)/Eyes"));
		Assert.True(Play.Shown("EDNiko(Clone)/Eyes2"));
		Play.Click("EDBtn(Clone)");
		Assert.Equal("ed_eyes_03", Play.Sprite("EDNiko(Clone)/Eyes"));
		Assert.True(Play.Shown("EDNiko(Clone)/Eyes"));

		// Past END: step 1 (hearts, logo), then a tap on her: step 2.
		Play.Click("EDBtn(Clone)");
		Assert.Null(Play.Go("EDBtn(Clone)"));
		Assert.True(Play.Shown("Hearts(Clone)"));
		Assert.True(Play.Shown("ED6Logo(Clone)"));
		Play.Click("EDNiko(Clone)");
		Play.Wait(1.1f);
		// Within 1.1 s of the tap the character, logo and mask are destroyed and play returns to
		// the gallery with the hour's BGM.
		Assert.Null(Play.Go("EDNiko(Clone)"));
		Assert.Null(Play.Go("ED6Logo(Clone)"));
		Assert.Null(Play.Go("EDMask(Clone)"));
		Assert.True(Play.Playing("BGM", Play.HourBgm()));
		Assert.True(Play.Shown("GalleryBg(Clone)"));
		Play.NoErrors();
	}

	[Fact]
	public void GalleryLocksReplaysAndGoesBack()
	{
		Play.PastTutorial();
		PlayerPrefs.SetInt("ED1", 1);
		PlayerPrefs.SetInt("ED3", 1);
		Play.Load("MainScene");
		Play.Wait(6f);
		Play.Click("BtnSettingWigdet(Clone)");
		Play.Click("SettingPanel(Clone)/Btn/Gallery");
		Assert.Null(Play.Go("SettingPanel(Clone)"));
		Assert.False(Play.Shown("CharaStand(Clone)"));
		float[] locks = Host.AllObjects().Where(g => g.name == "Lock(Clone)").Select(g => g.transform.localPosition.y).ToArray();
		// The comparison is ordered, so it fixes the order in which the lock objects are listed as
		// well as their heights.
		Assert.Equal(new float[] { 150, -70, -180, -290 }, locks);	// ED2, ED4, ED5, ED6

		Play.Click("GalleryBg(Clone)/ED1");
		Play.Wait(2f);
		Assert.True(Play.Shown("ED1(Clone)"));
		Assert.True(Play.Playing("BGM", "END1"));
		Assert.Equal("You broke them all...", EdLine());
		Play.Click("EDBtn(Clone)");
		Play.Click("EDBtn(Clone)");
		Play.Wait(1.1f);
		Assert.Null(Play.Go("ED1(Clone)"));
		// A replay from the gallery ends without the clear reset button and returns to the
		// gallery.
		Assert.Null(Play.Go("BtnClearResetWigdet(Clone)"));
		Assert.True(Play.Playing("BGM", Play.HourBgm()));
		Assert.True(Play.Shown("GalleryBg(Clone)"));

		// The back button closes the gallery and its locks and brings the main view back.
		Play.Click("BackBtn(Clone)");
		Assert.Null(Play.Go("GalleryBg(Clone)"));
		Assert.Null(Play.Go("Lock(Clone)"));
		Assert.True(Play.Shown("CharaStand(Clone)"));
		Assert.True(Play.Shown("Item1(Clone)"));
		Assert.True(Play.Shown("BtnSettingWigdet(Clone)"));
		Play.NoErrors();
	}
}
