// Stand-in for the reward video ad SDK (APUnityPlugin, APUnityPluginSetting). Only what
// AdsManagerVideo calls. It answers as a working service: every call is logged, setup succeeds
// when its mandatory params are filled, and a "played" video reports back after 3 s of game time.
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

	// The value set under key, or "" when none.
	public string getParam(string key)
	{
		string sValue;
		return dicParam.TryGetValue(key, out sValue) && sValue != null ? sValue : "";
	}

	public override string ToString()
	{
		List<string> lsPairs = new List<string>();
		foreach (KeyValuePair<string, string> kv in dicParam) lsPairs.Add(kv.Key + "=" + kv.Value);
		return "{" + string.Join(", ", lsPairs.ToArray()) + "}";
	}
}

/// <summary>
/// The SDK's calls. Init needs an app key; prepare needs a finished init; a trigger click needs the
/// trigger key and the secret key (an empty creative id lets the service pick the video).
/// </summary>
public static class APUnityPlugin
{
	// The app key of the last successful init ("" before any).
	static string sAppKey = "";

	public static void InitVideoAdd(APUnityPluginSetting setting, Action success, Action<string> failure)
	{
		Debug.Log("APUnityPlugin.InitVideoAdd " + setting);
		string sKey = setting.getParam(APUnityPluginSetting.AndroidVideoAdAppKey);
		if (sKey == "")
		{
			failure("InitVideoAdd: " + APUnityPluginSetting.AndroidVideoAdAppKey + " is empty");
			return;
		}
		sAppKey = sKey;
		success();
	}

	public static void PrepareAdDelegate(APUnityPluginSetting setting, Action success, Action<string> failure)
	{
		Debug.Log("APUnityPlugin.PrepareAdDelegate " + setting);
		if (sAppKey == "")
		{
			failure("PrepareAdDelegate: the SDK is not initialised");
			return;
		}
		success();
	}

	// A random user id of length letters and digits.
	public static string CreateRegisteredUserId(int length)
	{
		const string sChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		char[] cId = new char[Math.Max(length, 0)];
		for (int i = 0; i < cId.Length; i++) cId[i] = sChars[UnityEngine.Random.Range(0, sChars.Length)];
		string sId = new string(cId);
		Debug.Log("APUnityPlugin.CreateRegisteredUserId " + sId);
		return sId;
	}

	// Plays the video: 3 s later play success, then the end card closes (when asked to notify).
	public static void OnTriggerClick(APUnityPluginSetting setting, Action<string> playSuccess, Action<string> playFailure,
		Action endcardClose, Action<string> endcardFailure)
	{
		Debug.Log("APUnityPlugin.OnTriggerClick " + setting);
		string sTrigger = setting.getParam(APUnityPluginSetting.AndroidVideoAdTriggerKey);
		string sSecret = setting.getParam(APUnityPluginSetting.AndroidVideoAdSecretKey);
		if (sTrigger == "" || sSecret == "")
		{
			playFailure("OnTriggerClick: " + (sTrigger == "" ? APUnityPluginSetting.AndroidVideoAdTriggerKey : APUnityPluginSetting.AndroidVideoAdSecretKey) + " is empty");
			return;
		}

		string sUser = setting.getParam(APUnityPluginSetting.AndroidVideoAdUserId);
		bool bEndcardFlg = setting.getParam(APUnityPluginSetting.isReceiveEndcardEventNotification) == "true";
		Debug.Log("APUnityPlugin: playing the video for trigger " + sTrigger);

		Host.After(3f, () =>
		{
			Debug.Log("APUnityPlugin: the video has played");
			playSuccess("played trigger=" + sTrigger + " user=" + sUser);
			if (bEndcardFlg)
			{
				Debug.Log("APUnityPlugin: end card closed");
				endcardClose();
			}
		});
	}
}
