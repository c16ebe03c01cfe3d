// Stand-in for the ad manager (the project's wrapper of the icon and interstitial ad SDKs). Only
// what the scripts call. Ads are not rebuilt: it prints what was asked.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public static AdsManager instance;

	void Awake()
	{
		instance = this;
	}

	public void ctrlShowIcon(int iconNo, bool show)
	{
		Debug.Log("AdsManager: icon " + iconNo + (show ? " shown" : " hidden"));
	}

	public void ctrlShowIntersU(bool show)
	{
		Debug.Log("AdsManager: interstitial " + (show ? "shown" : "hidden"));
	}
}
