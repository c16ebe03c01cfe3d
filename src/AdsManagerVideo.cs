using System;
using System.Collections;
using UnityEngine;

public class AdsManagerVideo : MonoBehaviour
{
[Serializable]
public enum enumAdName
{
AppliPromotion
}

//Android System
public string AppliId_Android;

//iOS System
public string AppliId_iOS;

//Android Trigger
public string TriggerKey_Android;

public string TriggerKey_iOS;

//Android Secret Key
public string SecretKey_Android;

public string SecretKey_iOS;

private bool isSuccess = false;
private string errorMsg = string.Empty;
//Creative ID
private string creativeId = string.Empty;

//広告のオブジェクト名
public enumAdName AdName;

private string objectName;

// CallBack時に使うコードが書いてある、CallBackクラスのインスタンス
public CallBack classCallBack;

// システム動画の初期化試行回数
private int iRetryNum = 0;

// Trigger Key
private string triggerKey = string.Empty;

// Use this for initialization
void Start()
{ 
//初期化
initVideoAd();
}

private void initVideoAd()
{
    // Only AppliPromotion is handled; any other AdName value skips setup and isSuccess stays
    // false.
    switch (AdName)
    {
        // ご自身にサービス規約に同意いただいた上で、本番環境に切り替えてご利用ください
    	case enumAdName.AppliPromotion:
            APUnityPluginSetting androidSetting = new APUnityPluginSetting();
            androidSetting.setParam(APUnityPluginSetting.AndroidVideoAdAppKey, AppliId_Android);/** param is mandatory **/
            // objectName is never assigned here, so this passes null unless it is set elsewhere.
            androidSetting.setParam(APUnityPluginSetting.callbackInitVideoAdObject, objectName);
            APUnityPlugin.InitVideoAdd(androidSetting, APInitVideoAdSuccess, APInitVideoAdFailure);/** param is mandatory **/
            break;
    }
}

private void APInitVideoAdSuccess()
{
    APUnityPluginSetting androidSetting = new APUnityPluginSetting();
    androidSetting.setParam(APUnityPluginSetting.callbackPrepareAdDelegateObject, objectName);
    APUnityPlugin.PrepareAdDelegate(androidSetting, APPrepareAdSuccess, APPrepareAdFailure);/** params is mandatory **/
}

private void APInitVideoAdFailure(string error)
{
    //Should log this error for debugging
    //API will be called again when play form Anywhere
	errorMsg = error;
}

private void APPrepareAdSuccess()
{
    // Set only after both init and prepare have succeeded; showVideoAd reads it to decide whether
    // to retry setup.
    isSuccess = true;
}

private void APPrepareAdFailure(string error)
{
    //Should log this error for debugging
    //API will be called again when play form Anywhere
    errorMsg = error;
}
    
private void APLoadTriggerSuccess(string responseText)
{
}

private void APLoadTriggerFailure(string error)
{
    Debug.Log("Fail LoadTriggerCallback On Unity. msg => " + error);
}




public IEnumerator showVideoAd()
{
/***
 *   1. You should check isSuccess flag before invocked
 *   2. This function should be called to display Ad by user
 *   3. Next video ads could be prepared here.
 * **/

	if (!isSuccess && iRetryNum < 3) {
		initVideoAd ();
		++iRetryNum;

		// The wait gives the asynchronous setup callbacks time to set isSuccess before the ad is
		// requested.
		yield return new WaitForSeconds (0.5f);
	}

	// サウンドの停止
	AudioManager.instance._Audio_StopALL();
	// All sound is stopped and then destroyed before playback, so any audio needed afterwards has
	// to be recreated by its owner.
	AudioManager.instance._Audio_DestroyALL();

    switch (AdName)
    {				
      case enumAdName.AppliPromotion:

        //　回転せずに、押すだけで回転せずに広告を表示。
        Screen.orientation = ScreenOrientation.Portrait;

        APUnityPluginSetting androidSetting = new APUnityPluginSetting();
        string androidUserId = APUnityPlugin.CreateRegisteredUserId(15);

        androidSetting.setParam(APUnityPluginSetting.AndroidVideoAdTriggerKey, TriggerKey_Android); /** param is mandatory **/
        androidSetting.setParam(APUnityPluginSetting.AndroidVideoAdCreativeId, creativeId);/** param is mandatory **/
        androidSetting.setParam(APUnityPluginSetting.AndroidVideoAdUserId, androidUserId);
        androidSetting.setParam(APUnityPluginSetting.AndroidVideoAdSecretKey, SecretKey_Android);/** param is mandatory **/
        // The click callbacks are routed by this GameObject's name, so renaming the object changes
        // where they are delivered.
        androidSetting.setParam(APUnityPluginSetting.callbackOnTriggerClickObject, gameObject.name);
        androidSetting.setParam(APUnityPluginSetting.isReceiveEndcardEventNotification, true);

        APUnityPlugin.OnTriggerClick(androidSetting, APVideoAdPlaySuccess, APVideoAdPlayFailure, APVideoAdEndcardClose, APVideoAdEndcardFailure);/** params is mandatory **/
		//Reset flag
		isSuccess = false;
	break;
      }
}
  
/// <summary>
/// The reward is granted here, on playback success, rather than on end card close.
/// </summary>
private void APVideoAdPlaySuccess(string responseText)
{
    //Ad has displayed successfully. You should prepare Ad for display next time
    //if you have not done it yet within PrepareAdDelegate
    classCallBack.callBack();
}

private void APVideoAdPlayFailure(string error)
{
    Debug.Log("Fail VideoAdPlayFailure On Unity. msg => " + error);
}

/// <summary>
/// Setup is run again after the end card closes so the next request finds an ad ready.
/// </summary>
private void APVideoAdEndcardClose()
{
    //Endcard Close action
    //you should call prepare Ad here to make a new Ad is ready for show later
    initVideoAd();
    
}

private void APVideoAdEndcardFailure(string error)
{
}
}
