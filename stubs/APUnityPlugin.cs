// Stand-in for the reward video ad SDK (APUnityPlugin, APUnityPluginSetting). Only what
// AdsManagerVideo calls. Ads are not rebuilt: each call prints what was asked and answers success;
// the trigger's video reports back after 3 s of game time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The params of one SDK call, by key.
/// </summary>
public class APUnityPluginSetting
{
	public const string AndroidVideoAdAppKey = "AndroidVideoAdAppKey";
	public const string AndroidVideoAdTriggerKey = "AndroidVideoAdTriggerKey";
	public const string AndroidVideoAdCreativeId = "AndroidVideoAdCreativeId";
	public const string AndroidVideoAdUserId = "AndroidVideoAdUserId";
	public const string AndroidVideoAdSecretKey = "AndroidVideoAdSecretKey";
	public const string callbackInitVideoAdObject = "callbackInitVideoAdObject";
	public const string callbackPrepareAdDelegateObject = "callbackPrepareAdDelegateObject";
	public const string callbackOnTriggerClickObject = "callbackOnTriggerClickObject";
	public const string isReceiveEndcardEventNotification = "isReceiveEndcardEventNotification";

	Dictionary<string, string> dicParam = new Dictionary<string, string>();

	public void setParam(string key, string value)
	{
		dicParam[key] = value;
	}

	public void setParam(string key, bool value)
	{
		dicParam[key] = value ? "true" : "false";
	}

	public override string ToString()
	{
		List<string> lsPairs = new List<string>();
		foreach (KeyValuePair<string, string> kv in dicParam) lsPairs.Add(kv.Key + "=" + kv.Value);
		return "{" + string.Join(", ", lsPairs.ToArray()) + "}";
	}
}

public static class APUnityPlugin
{
	public static void InitVideoAdd(APUnityPluginSetting setting, Action success, Action<string> failure)
	{
		Debug.Log("APUnityPlugin.InitVideoAdd " + setting);
		success();
	}

	public static void PrepareAdDelegate(APUnityPluginSetting setting, Action success, Action<string> failure)
	{
		Debug.Log("APUnityPlugin.PrepareAdDelegate " + setting);
		success();
	}

	// A random user id of length letters and digits.
	public static string CreateRegisteredUserId(int length)
	{
		const string sChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		char[] cId = new char[length];
		for (int i = 0; i < cId.Length; i++) cId[i] = sChars[UnityEngine.Random.Range(0, sChars.Length)];
		return new string(cId);
	}

	// Plays the video: 3 s later play success, then the end card closes.
	public static void OnTriggerClick(APUnityPluginSetting setting, Action<string> playSuccess, Action<string> playFailure,
		Action endcardClose, Action<string> endcardFailure)
	{
		Debug.Log("APUnityPlugin.OnTriggerClick " + setting);
		Host.After(3f, () =>
		{
			Debug.Log("APUnityPlugin: the video has played");
			playSuccess("played");
			endcardClose();
		});
	}
}
