// Runs the game as the player does: a fresh engine, a scene from Scenes/, frames and clicks.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	/// <summary>A fresh engine (no scene yet), so a test can set PlayerPrefs before loading.</summary>
	public static void Fresh(string prefsFile = null, int width = 640, int height = 1136)
	{
		Host.Output = null;
		Host.Reset(prefsFile, width, height, 1);
	}

	/// <summary>Loads the scene and runs its first frame.</summary>
	public static void Load(string scene)
	{
		Host.LoadScene(scene);
		Host.Frame();
	}

	public static void Scene(string scene, string prefsFile = null) { Fresh(prefsFile); Load(scene); }

	/// <summary>A fresh engine with prefs past the tutorial (item 0 broken); more can be set before Load.</summary>
	public static void PastTutorial(string prefsFile = null)
	{
		Fresh(prefsFile);
		PlayerPrefs.SetInt("iTutorialEndFlg", 1);
		PlayerPrefs.SetInt("iItem0Break", 1);
	}

	/// <summary>The BGM that GameManager chooses for this hour.</summary>
	public static string HourBgm()
	{
		int h = System.DateTime.Now.Hour;
		return h >= 6 && h < 17 ? "BGM1" : h >= 17 && h < 19 ? "BGM2" : "BGM3";
	}

	public static GameObject Go(string path) { return Host.FindPath(path); }
	public static T Get<T>(string path) where T : class { GameObject go = Host.FindPath(path); return go == null ? null : go.GetComponent<T>(); }
	public static bool Shown(string path) { GameObject go = Host.FindPath(path); return go != null && go.activeInHierarchy; }
	public static string Sprite(string path) { return Get<UISprite>(path).spriteName; }

	public static void Click(string path)
	{
		Assert.True(Host.Click(path), "no clickable " + path);
		Host.Frame();
	}

	public static void Wait(float seconds) { Host.Wait(seconds); }

	/// <summary>Is the sound (a child of the AudioManager's group) told to play?</summary>
	public static bool Playing(string group, string sound)
	{
		AudioSource a = Get<AudioSource>("AudioManager/" + group + "/" + sound);
		return a != null && a.isPlaying;
	}

	public static string TempPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName()); }

	public static void NoErrors() { Assert.Empty(Host.Errors); }
}
