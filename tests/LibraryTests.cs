/*
 * Tests the shared helpers and managers one at a time: the CSV grid loader, the component reset
 * helper, placing prefabs under a parent with the scalable shift, half-adjust rounding, the
 * tutorial pause record, the first-launch date and the two audio managers. Each test starts with
 * Play.Fresh, so no scene objects, statics or PlayerPrefs from an earlier test leak in.
 */
using System.Text.RegularExpressions;
using MyLibrary;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	[Fact]
	public void CsvLoadReadsEveryLineAndColumn()
	{
		Play.Fresh();
		TextAsset csv = (TextAsset)Resources.Load("csv/edvoice");
		string[,] grid = MyCSVLoad.CSVLoad(csv);
		// The expected row count is the number of '\n'-separated pieces less one, which equals the
		// row count when the resource text ends in a newline.
		Assert.Equal(csv.text.Split('\n').Length - 1, grid.GetLength(0));
		Assert.Equal("1", grid[0, 0]);
		// An empty cell comes back as an empty string, not null.
		Assert.Equal("", grid[0, 3]);
		Assert.Equal("END", grid[1, 3]);
		// LF or CRLF, with or without the final newline, a later line wider than the second.
		foreach (string text in new[] { "a,b,\nc,d,\nf,g,h,", "a,b,\r\nc,d,\r\nf,g,h,\r\n" })
		{
			grid = MyCSVLoad.CSVLoad(new TextAsset { text = text });
			// Both texts give 3 rows of 3 columns: the width follows the widest line, "f,g,h,",
			// whose trailing comma adds no column, and neither a missing final newline nor CR
			// characters change the shape.
			Assert.Equal(new[] { 3, 3 }, new[] { grid.GetLength(0), grid.GetLength(1) });
			// grid[2,2] being "h" shows the third row keeps the column the narrower rows lack.
			Assert.Equal(new[] { "b", "d", "h" }, new[] { grid[0, 1], grid[1, 1], grid[2, 2] });
		}
	}

	[Fact]
	public void ResetHelperClearsTheComponentsOwnProperties()
	{
		Play.Fresh();
		TalkingFrameManager tfm = new GameObject("GM").AddComponent<TalkingFrameManager>();
		tfm.SetGetTalkFlg = true;
		// The helper clears the component's own flag but, as the later check shows, leaves its
		// GameObject in the scene.
		MyMethod._InstantiateObjectSDestroy(ref tfm);
		Assert.False(tfm.SetGetTalkFlg);
		// One tenth of a second lets any deferred destroy run before the object is looked up.
		Play.Wait(0.1f);
		Assert.NotNull(Play.Go("GM"));
	}

	[Fact]
	public void InstanceUnderParentTakesScalableShift()
	{
		Play.Fresh();
		Transform panel = new GameObject("Panel").transform;
		try
		{
			// fScalableDiffPos is static, so the finally block puts it back to 0 for later tests
			// even when an assertion fails.
			MyNgui.Scalable.fScalableDiffPos = 20f;
			GameObject go = MyMethod._ObjectInstanceStartRetrun("Prefabs/Title/Bg", panel, Vector3.one, new Vector3(5f, 10f, 0f));
			Assert.Same(panel, go.transform.parent);
			// The shift lands on y only: 10 + 20 = 30, while x stays 5.
			Assert.Equal(new Vector3(5f, 30f, 0f), go.transform.localPosition);
		}
		finally { MyNgui.Scalable.fScalableDiffPos = 0f; }
		// Rounds to two digits symmetrically about zero: 0.5652 gives 0.57 and -0.5652 gives
		// -0.57.
		Assert.Equal(0.57, MyMethod.ToHalfAdjust(0.5652, 2));
		Assert.Equal(-0.57, MyMethod.ToHalfAdjust(-0.5652, 2));
	}

	[Fact]
	public void TutorialRecordPausesUntilStageEight()
	{
		Play.Fresh();
		GameStatusMng gsm = new GameObject("GM").AddComponent<GameStatusMng>();
		// A fresh record starts paused.
		Assert.True(gsm.GSMNGPause());
		gsm.setPPTutorial(7);
		Assert.True(gsm.GSMNGPause());
		gsm.setPPTutorial(9);
		// Setting 9 right after 7 is not taken; the record stays at 7.
		Assert.Equal(7, gsm.getPPTutorial());
		gsm.setPPTutorial(8);
		// Reaching stage 8 is what ends the pause.
		Assert.False(gsm.GSMNGPause());
	}

	[Fact]
	public void FirstLaunchDateWrittenOnce()
	{
		Play.Fresh();
		PlayerPrefs.SetString("gameStart", "2024/01/31 09:05");
		new GameObject("GM").AddComponent<GameSettingMng>();
		// A date already stored is left alone.
		Assert.Equal("2024/01/31 09:05", PlayerPrefs.GetString("gameStart"));
		Play.Fresh();
		new GameObject("GM").AddComponent<GameSettingMng>();
		// With no stored value, the manager writes the current time as yyyy/MM/dd HH:mm.
		Assert.Matches(new Regex(@"^\d{4}/\d{2}/\d{2} \d{2}:\d{2}$"), PlayerPrefs.GetString("gameStart"));
	}

	[Fact]
	public void AudioManagerBkPlaysOnItsTwoSources()
	{
		Play.Fresh();
		AudioManagerBk bk = new GameObject("Sound").AddComponent<AudioManagerBk>();
		// Adding the component sets the static instance.
		Assert.Same(bk, AudioManagerBk.instance);
		bk.playBGM("title");
		Assert.True(bk.BGMsource.isPlaying && bk.BGMsource.loop);
		// The SE has its own source: a one-shot leaves the BGM looping.
		bk.playSE("tap1");
		Assert.True(bk.BGMsource.isPlaying && bk.BGMsource.loop);
	}

	[Fact]
	public void AudioManagerGroupsSetPlayStopDestroy()
	{
		Play.Fresh();
		AudioManager am = new GameObject("AudioManager").AddComponent<AudioManager>();
		// The 0.5 shows up as the source's volume and the source loops.
		am._BGM_SetData("BGM1", false, 0.5f, true);
		am._BGM_Play("BGM1");
		am._SE_Play("tap1");
		am._SE_PlayVolume("jari", 0.3f, true);
		am._VOICE_Play("System/Title");
		// Each sound is a child named after it under its group object, so paths like
		// AudioManager/BGM/BGM1 reach its AudioSource.
		AudioSource bgm = Play.Get<AudioSource>("AudioManager/BGM/BGM1");
		Assert.True(bgm.isPlaying && bgm.loop);
		Assert.Equal(0.5f, bgm.volume);
		Assert.True(Play.Playing("SE", "jari") && Play.Get<AudioSource>("AudioManager/SE/jari").loop);
		// Stopping by name stops only the sounds listed; tap1 keeps playing.
		am._SE_Stop(new[] { "jari" });
		Assert.False(Play.Playing("SE", "jari"));
		Assert.True(Play.Playing("SE", "tap1"));
		am._SE_Destroy(new[] { "tap1" });
		// Playing after a destroy brings the sound back as a new child.
		am._SE_Play("tap1");
		Play.Wait(0.1f);
		Assert.True(Play.Playing("SE", "tap1"));
		am._Audio_StopALL();
		Assert.False(bgm.isPlaying || Play.Playing("VOICE", "System/Title"));
		// After the frame wait, all three groups are empty, so destroying removes children from
		// every group.
		am._Audio_DestroyALL();
		Play.Wait(0.1f);
		Assert.Equal(0, Play.Go("AudioManager/SE").transform.childCount + Play.Go("AudioManager/BGM").transform.childCount + Play.Go("AudioManager/VOICE").transform.childCount);
		Play.NoErrors();
	}
}
