/*
 * Walks the scenes before MainScene: Load passes straight to Title, the third thunder strike
 * brings in the logo and buttons, Start loads MainScene, and Opening ends in Title by Skip or by
 * endOpening.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void LoadGoesStraightToTitle()
	{
		Play.Scene("Load");
		Assert.Equal("Title", Host.SceneName);
		Assert.True(Play.Shown("UI Root/Panel/Thunder(Clone)"));
		Play.NoErrors();
	}

	static AudioSource Thunder()
	{
		// Whichever thunder source is playing, or null when none is.
		return new[] { "thunder1", "thunder2", "thunder3" }.Select(s => Play.Get<AudioSource>("AudioManager/SE/" + s)).FirstOrDefault(a => a != null && a.isPlaying);
	}

	[Fact]
	public void ThirdStrikeBringsLogoAndButtonsAndStartLoadsMain()
	{
		Play.Scene("Title");
		Assert.NotNull(Thunder());
		Play.Wait(2f);
		Assert.Equal(0f, Play.Get<UISprite>("Logo").alpha);
		Play.Wait(8f);
		// The logo is still hidden at 2 s and fully shown by 10 s.
		Assert.Equal(1f, Play.Get<UISprite>("Logo").alpha);
		Assert.Equal(1f, Play.Get<UIWidget>("Btn").alpha);
		Assert.False(Play.Shown("Btn/Gallery"));
		AudioSource sound = Thunder();
		Play.Click("Btn/Start");
		Assert.Equal("MainScene", Host.SceneName);
		// Start stops the thunder that was playing.
		Assert.False(sound.isPlaying);
		Play.NoErrors();

		// With GalleryOkFlg the third strike brings the Gallery button too.
		Play.Fresh();
		PlayerPrefs.SetInt("GalleryOkFlg", 1);
		Play.Load("Title");
		Play.Wait(10f);
		Assert.True(Play.Shown("Btn/Gallery"));
	}

	[Fact]
	public void OpeningPlaysAndGoesToTitle()
	{
		Play.Scene("Opening");
		Assert.True(Play.Playing("BGM", "bgm03"));
		Play.Click("Skip");
		Play.Wait(0.9f);
		// Skip changes the scene between 0.9 s and 1.1 s after the click.
		Assert.Equal("Opening", Host.SceneName);
		Play.Wait(0.2f);
		Assert.Equal("Title", Host.SceneName);

		Play.Scene("Opening");
		Play.Go("UI Root").SendMessage("endOpening");
		Play.Wait(0.5f);
		// endOpening starts the fade-out; about 1.1 s later Title is loaded.
		Assert.True(Play.Get<UISprite>("SceneFadeOut").alpha > 0.3f);
		Play.Wait(0.6f);
		Assert.Equal("Title", Host.SceneName);
	}
}
