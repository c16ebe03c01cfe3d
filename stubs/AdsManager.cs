// Stand-in for the ad manager (the project's wrapper of the icon and interstitial ad SDKs). Only
// what the scripts call. It logs what was asked and keeps it for a test to read.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static AdsManager instance;

	// Icon ads now shown, by number.
	[NonSerialized]
	public List<int> lsShownIcons = new List<int>();

	// Interstitials shown so far.
	[NonSerialized]
	public int iIntersShownNum = 0;

	void Awake()
	{
		instance = this;
	}

	public void ctrlShowIcon(int iconNo, bool show)
	{
		Debug.Log("AdsManager: icon " + iconNo + (show ? " shown" : " hidden"));
		lsShownIcons.Remove(iconNo);
		if (show) lsShownIcons.Add(iconNo);
	}

	public void ctrlShowIntersU(bool show)
	{
		Debug.Log("AdsManager: interstitial " + (show ? "shown" : "hidden"));
		if (show) iIntersShownNum++;
	}
}
