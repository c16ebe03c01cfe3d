/*
 * Plays MainScene as the player does: the title intro, the tutorial, tapping and breaking items,
 * tapping the girl, idle auto moves and animations, and progress kept across a restart. Begin and
 * Run set prefs on a fresh engine, load the scene and wait out the title; Tap, Counter and Said
 * read and drive the clones by name; Row matches the shown subtitle to a text table and checks its
 * voice and face sprites. The waits follow the scene's own timing, so a change to the intro or
 * animation lengths shifts these asserts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainSceneTests
{
	// MainScene past the tutorial with the given items broken, run through the title (about 5.3 s).
	static GameManager Begin(string prefsFile = null, params int[] broken)
	{
		Play.PastTutorial(prefsFile);
		// Break prefs must be set before the load, because the scene reads them when it builds the
		// items.
		foreach (int i in broken) PlayerPrefs.SetInt("iItem" + i + "Break", 1);
		return Run();
	}

	// Loads MainScene with the prefs set so far and runs it through the title.
	static GameManager Run()
	{
		Play.Load("MainScene");
		// Six seconds covers the roughly 5.3 s title, so callers start with the game idle.
		Play.Wait(6f);
		return Play.Get<GameManager>("GameManager");
	}

	// Taps item i n times, on its whole or its broken image.
	static void Tap(int i, int n)
	{
		// A breaking item swaps to a clone with another name, so each tap clicks whichever of the
		// two images is shown.
		for (int k = 0; k < n; k++) Play.Click(Play.Shown("Item" + i + "(Clone)") ? "Item" + i + "(Clone)" : "Item" + i + "_Break(Clone)");
	}

	static string Counter(int i) { return Play.Get<UILabel>("Counter" + i + "(Clone)/Number").text; }
	/// <summary>
	/// Null when no subtitle frame is shown, which never matches a table cell.
	/// </summary>
	static string Said() { return Play.Shown("Serif(Clone)") ? Play.Get<UILabel>("Serif(Clone)/Text").text : null; }
	static Animation Anim() { return Play.Get<Animation>("CharaStand(Clone)"); }

	// The table's row whose subtitle is now shown (its voice and face are checked too).
	static string[] Row(string[,] table, string voicePrefix)
	{
		// Column 1 holds the subtitle with '@' for a line break; First throws when no row matches,
		// which fails the test.
		int r = Enumerable.Range(0, table.GetLength(0)).First(y => table[y, 1].Replace('@', '\n') == Said());
		Assert.True(Play.Playing("VOICE", voicePrefix + table[r, 0]));
		Assert.Equal("face_mabuta_" + table[r, 2], Play.Sprite("FaceGroup/Mabuta"));
		Assert.Equal("face_mouth_" + table[r, 4], Play.Sprite("FaceGroup/Mouth"));
		// Column 0 is the voice name suffix, 2 the eyelid sprite and 4 the mouth sprite; the whole
		// row is returned.
		return Enumerable.Range(0, table.GetLength(1)).Select(x => table[r, x]).ToArray();
	}

	[Fact]
	public void StartShowsTitleThenBackgroundBgmFeverButtonsGreetingAndTimers()
	{
		Play.PastTutorial();
		PlayerPrefs.SetInt("iFeverNum", 2);
		PlayerPrefs.SetInt("iSuperFeverNum", 1);
		Play.Load("MainScene");
		Assert.True(Play.Shown("Title(Clone)"));
		Assert.True(Play.Shown("Logo(Clone)"));
		// 0.9 s in, the jari SE; 2.0 s, the title voice; 3.5 s, the hour's background and BGM.
		Play.Wait(0.9f);
		Assert.True(Play.Playing("SE", "jari"));
		Play.Wait(1.1f);
		Assert.True(Play.Playing("VOICE", "System/Title"));
		Play.Wait(1.5f);
		int h = System.DateTime.Now.Hour;
		// Substring(3) drops "BGM", so "BGM2" gives "2" for the Bg2 clone.
		string n = Play.HourBgm().Substring(3);
		Assert.True(Play.Shown("Bg" + n + "(Clone)"));
		Assert.True(Play.Playing("BGM", "BGM" + n));
		Assert.Equal("2", Play.Get<UILabel>("FeverBtn(Clone)/Text1").text);
		Assert.Equal("1", Play.Get<UILabel>("SuperFeverBtn(Clone)/Text1").text);
		Play.Wait(1.4f);
		// Hours 6–9 greet Morning, 11–12 Noon, 17–19 Night, any other hour Start; at 10, say, it
		// is Start.
		string greet = h >= 6 && h <= 9 ? "Morning" : h == 11 || h == 12 ? "Noon" : h >= 17 && h <= 19 ? "Night" : "Start";
		Assert.True(Play.Playing("VOICE", "System/" + greet));
		GameManager gm = Play.Get<GameManager>("GameManager");
		// The idle timer stays off until the title and logo are gone, about 5.5 s in.
		Assert.False(gm.bNonTapTimeAddFlg);
		Play.Wait(0.6f);
		Assert.Null(Play.Go("Title(Clone)"));
		Assert.Null(Play.Go("Logo(Clone)"));
		Assert.True(gm.bNonTapTimeAddFlg);
		Assert.True(gm.FTM.bTimeAddFlg);
		Assert.True(BtnActController.MsButtonFlg);
		Play.NoErrors();
	}

	[Fact]
	public void TutorialBreaksItemZeroThenHintThenItemsOneToFive()
	{
		// No prefs, so the tutorial runs.
		Play.Scene("MainScene");
		Play.Wait(6f);
		Assert.True(Play.Shown("TutorialPanel(Clone)"));
		// The tutorial item starts at 20 taps, and items 1 to 5 have no counters yet.
		Assert.Equal("20", Counter(0));
		Assert.Null(Play.Go("Counter1(Clone)"));
		Tap(0, 3);
		Assert.False(Play.Shown("TutorialPanel(Clone)"));
		Assert.Equal("17", Counter(0));
		// Sixteen taps leave 4, when the broken image takes over.
		Tap(0, 13);
		Assert.True(Play.Shown("Item0_Break(Clone)"));
		Tap(0, 4);
		// The last 4 taps reach 0; four seconds let the break finish and save its prefs.
		Play.Wait(4f);
		Assert.Null(Play.Go("Item0_Break(Clone)"));
		Assert.Null(Play.Go("Counter0(Clone)"));
		Assert.Equal("Tutorial2", Play.Sprite("TutorialEndPanel(Clone)"));
		Assert.True(Play.Playing("SE", "window"));
		Assert.Equal(1, PlayerPrefs.GetInt("iTutorialEndFlg"));
		Assert.Equal(1, PlayerPrefs.GetInt("iItem0Break"));
		Play.Click("TutorialEndPanel(Clone)");
		Assert.Equal("Tutorial3", Play.Sprite("TutorialEndPanel(Clone)"));
		Assert.True(Play.Shown("Cursor(Clone)"));
		Assert.False(Play.Get<BoxCollider>("BtnSettingWigdet(Clone)").enabled);
		// The second click ends the tutorial and gives the settings button back its collider.
		Play.Click("TutorialEndPanel(Clone)");
		Assert.Null(Play.Go("TutorialEndPanel(Clone)"));
		Assert.Null(Play.Go("Cursor(Clone)"));
		Assert.True(Play.Get<BoxCollider>("BtnSettingWigdet(Clone)").enabled);
		// Items 1 to 5 start at 30 taps each.
		for (int i = 1; i <= 5; i++) Assert.Equal("30", Counter(i));
		Tap(1, 1);
		Assert.Equal("29", Counter(1));
		Play.NoErrors();
	}

	[Fact]
	public void ItemTapsCountDownShowTheBreakImageAndBreakTheItem()
	{
		GameManager gm = Begin();
		Tap(1, 1);
		Assert.Equal("29", Counter(1));
		// The gauge fills by remaining over 30: 29/30 ≈ 0.967, compared to three places.
		Assert.Equal(29f / 30f, Play.Get<UISprite>("Counter1(Clone)/Guage").fillAmount, 3);
		Assert.Contains(Enumerable.Range(1, 4), i => Play.Playing("SE", "tap" + i));
		Row(gm.GCtalkingframemanager.stLoadTextItemTapVoice, "ItemTap/ItemTapVoice");
		// The tap count is saved under a key with a space, "iItem 1TapValue".
		Assert.Equal(1, PlayerPrefs.GetInt("iItem 1TapValue"));
		// Twenty-four taps leave 6: the arm's broken image and its line, with the break pref at 9
		// for this stage.
		Tap(1, 23);
		Assert.Null(Play.Go("Item1(Clone)"));
		Assert.True(Play.Shown("ArmLeftWidget/Item1_Break(Clone)"));
		Assert.Equal(gm.GCtalkingframemanager.stLoadTextItemImgChangeVoice[0, 1], Said());
		Assert.Equal(9, PlayerPrefs.GetInt("iItem1Break"));
		// The first tap's voice gate, due 3 s after it, does not cut this line off.
		Play.Wait(2.5f);
		Assert.True(Play.Playing("VOICE", "ItemTap/ItemChangeImg"));
		Tap(1, 6);
		Assert.Equal("0", Counter(1));
		// The final 6 taps reach 0; 3.7 s covers the break sequence.
		Play.Wait(3.7f);
		Assert.Null(Play.Go("Item1_Break(Clone)"));
		Assert.Null(Play.Go("Counter1(Clone)"));
		Assert.True(Play.Shown("ArmLock"));
		// A broken item leaves the random pool that auto and girl taps choose from.
		Assert.DoesNotContain(1, gm.gDM.iRandomTarget);
		Assert.Equal(1, PlayerPrefs.GetInt("iItem1Break"));
		Assert.True(Play.Playing("SE", "kaijyo"));
		Assert.Equal(gm.GCtalkingframemanager.stLoadTextItemBreakVoice[0, 1], Said());
		Play.NoErrors();
	}

	[Fact]
	public void GirlTapTapsARandomItemWithAGirlTapLine()
	{
		GameManager gm = Begin();
		Play.Click("CharaStand(Clone)");
		Assert.True(Anim().IsPlaying("CharaStand@Move"));
		Assert.True(Play.Playing("SE", "puyon1"));
		Row(gm.GCtalkingframemanager.stLoadTextGirlTapVoice, "GirlTap/GirlTapVoice");
		// One girl tap takes exactly one tap off one of items 1 to 5.
		Assert.Single(Enumerable.Range(1, 5), i => Counter(i) == "29");
		Play.NoErrors();
	}

	[Fact]
	public void IdleAutoMoveTapsWithAutoAndHourLinesBodyAnimationsAndLegStruggle()
	{
		// Items 1 to 4 broken (item 2 frees the legs): the pool holds item 5 alone, at tap value 11.
		Play.PastTutorial();
		for (int i = 1; i < 5; i++) PlayerPrefs.SetInt("iItem" + i + "Break", 1);
		// With 11 saved taps item 5 starts at 30 − 11 = 19, so the move's tap is the 12th.
		PlayerPrefs.SetInt("iItem 5TapValue", 11);
		GameManager gm = Run();
		// The idle timer runs from about 5.3 s, so the move comes at about fAutoMoveTime + 5.4 s.
		Play.Wait(gm.gSEM.fAutoMoveTime - 1.2f);
		Assert.False(Play.Playing("SE", "jari"));
		Play.Wait(1f);
		Assert.True(Play.Playing("SE", "jari"));
		// At the jari SE the counter has not yet moved; the tap lands within the next 1.2 s.
		Assert.Equal("19", Counter(5));
		Play.Wait(1.2f);
		Assert.Equal("18", Counter(5));
		Assert.True(Anim().IsPlaying("CharaStand@BodySlide"));
		Row(gm.GCtalkingframemanager.stLoadTextAutoVoice, "Auto/AutoVoice");
		// The 12th tap with item 2 broken: the legs struggle.
		Assert.True(Play.Get<UISpriteAnimation>("LegLeft").enabled);
		Play.Wait(2.2f);
		Assert.True(Anim().IsPlaying("CharaStand@Body"));
		Assert.False(Play.Get<UISpriteAnimation>("LegLeft").enabled);

		// Two taps to 14: the next auto tap, at 15, says the hour's line.
		Tap(5, 2);
		// Polls one frame at a time, up to 900 frames (30 s), for the next auto tap.
		for (int f = 0; f < 30 * 30 && Counter(5) != "15"; f++) Play.Wait(1f / 30f);
		Row(gm.GCtalkingframemanager.stLoadTextHourVoice, "System/Hour");
		Play.NoErrors();
	}

	[Fact]
	public void AutoMoveOnTheLegItemEndsOnTheLegAnimation()
	{
		// Items 1, 3, 4 and 5 broken: the auto tap takes item 2, the one on the legs.
		Begin(null, 1, 3, 4, 5);
		// Waits up to 30 s for the auto move's slide, then 2.1 s into its follow-up animation.
		for (int f = 0; f < 30 * 30 && !Anim().IsPlaying("CharaStand@BodySlide"); f++) Play.Wait(1f / 30f);
		Play.Wait(2.1f);
		Assert.True(Anim().IsPlaying("CharaStand@LegWide"));
		bool bLeg = false;
		// The Leg animation is polled for up to 4 s, frame by frame.
		for (int f = 0; f < 4 * 30 && !bLeg; f++)
		{
			Play.Wait(1f / 30f);
			bLeg = Anim().IsPlaying("CharaStand@Leg");
		}
		Assert.True(bLeg);
		Play.NoErrors();
	}

	[Fact]
	public void IdleBlinksMovesEyesAndPlaysHairThenLeg()
	{
		// Item 3 (the blindfold) broken: the eyes are free from the start.
		Begin(null, 3);
		Assert.True(Anim().IsPlaying("CharaStand@Hair"));
		// The idle pair runs Hair first, then Leg about 3 s later.
		Play.Wait(3.1f);
		Assert.True(Anim().IsPlaying("CharaStand@Leg"));

		Transform eye = Play.Go("EyeLeftWidget").transform;
		Vector3 rest = eye.localPosition;
		// A blink (its closed frame) before the first auto move (its jari SE), and an eye move within 90 s.
		bool bBlink = false, bEyes = false;
		// Polls up to 2700 frames (90 s), stopping once both have been seen.
		for (int f = 0; f < 90 * 30 && !(bBlink && bEyes); f++)
		{
			Play.Wait(1f / 30f);
			bBlink |= Play.Sprite("FaceGroup/Mabuta") == "face_mabuta_3" && !Play.Playing("SE", "jari");
			bEyes |= eye.localPosition != rest;
		}
		Assert.True(bBlink);
		Assert.True(bEyes);
		Play.NoErrors();
	}

	[Fact]
	public void TapsAndBreaksComeBackOnTheNextStart()
	{
		// A temp prefs file lets a second fresh engine read what the first saved; the finally
		// block deletes it.
		string file = Play.TempPrefs();
		try
		{
			Begin(file);
			// Twenty-nine taps leave item 2 at 1; 30 taps break item 1, and the wait lets the
			// break save.
			Tap(2, 29);
			Tap(1, 30);
			Play.Wait(4f);
			Host.Quit();

			Play.Fresh(file);
			Run();
			Assert.False(Play.Shown("TutorialPanel(Clone)"));
			Assert.True(Play.Shown("BtnSettingWigdet(Clone)"));
			Assert.True(Play.Shown("LegLeftWidget/Item2_Break(Clone)"));
			Assert.Equal("1", Counter(2));
			Assert.Equal(1f / 30f, Play.Get<UISprite>("Counter2(Clone)/Guage").fillAmount, 3);
			Assert.Null(Play.Go("Item1(Clone)"));
			Assert.Null(Play.Go("Counter1(Clone)"));
			Assert.True(Play.Shown("ArmLock"));
			// Items 0 and 1 are broken, so the pool holds 2 to 5.
			Assert.Equal(new[] { 2, 3, 4, 5 }, Play.Get<GameDataMng>("GameManager").iRandomTarget);
			Play.NoErrors();
		}
		finally { File.Delete(file); }
	}
}
