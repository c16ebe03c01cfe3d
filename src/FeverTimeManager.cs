/*
 * Runs the fairy that appears during normal play and the timed fever modes. Update counts eligible
 * play time up to gSEM.fFairyTime and then calls callFairy; the fairy leaves through delFairy, or
 * tapFairy opens a movie panel, and closing that panel in delMoviePanel re-arms the timer.
 * startFeverTime spends one stored fever or super fever count, scales gSEM.iTapKeisu and builds
 * the gauge and frame. Update then counts fFeverRmainTime down and calls endFeverTime at zero,
 * which undoes this. State is shared with the GameManager, GameSettingMng and GameDataMng on the
 * same GameObject.
 */
using UnityEngine;
using MyLibrary;
using System;

public class FeverTimeManager : MonoBehaviour
{

	// 親のGameObject
	private GameObject goUIPanel;

	// 変数
	[NonSerialized]
	public bool bFeverTimeFlg;	// 通常フィーバーフラグ
	/// <summary>
	/// Only one of the two fever flags is set at a time, because startFeverTime returns early while
	/// either is true and endFeverTime clears both.
	/// </summary>
	[NonSerialized]
	public bool bSuperFeverTimeFlg;	// スーパーフィーバーフラグ
	/// <summary>
	/// Arms the fairy timer in Update; it is cleared when the fairy spawns or a fever starts, and
	/// set again by delFairy, delMoviePanel and endFeverTime.
	/// </summary>
	[NonSerialized]
	public bool bTimeAddFlg;	// フィーバータイム出現フラグ
	[NonSerialized]
	public bool bFeverTimeMinusFlg;	// フィーバー残タイム減るフラグ
	[NonSerialized]
	public bool bFairyTapFlg;		//　妖精をタップしたらTrue
	private float fFeverRmainTime;	// フィーバー残タイム取得用

    // 変数
	[NonSerialized]
    public float fCourseTime;           // 経過時間計算用

    [NonSerialized]
    public GameObject goFairy;          // GameObject用
    private GameObject goWaku;          // GameObject用
    [NonSerialized]
    public GameObject goWakuMsg;        // GameObject用
    [NonSerialized]
    public GameObject goWakuWindow;     // GameObject用
    private UISprite uisWakuMsg;        // Sprite用

    private iTween itFairy;             // Tween用

    private GameObject goFairyMsg;      // GameObject用
    private GameObject goOverlay;       // GameObject用

    private GameObject goMoviePanel;    // GameObject用
    private GameObject goAddMsg;        // GameObject用

    [NonSerialized]
    public GameObject goGuage;          // GameObject用
    private UISprite uisGuage;          // Sprite用

    [NonSerialized]
    public GameObject goSuperFeverBtn;  // GameObject用
    private GameObject goSuperFeverTxt; // GameObject用
	[NonSerialized]
	public UILabel uLbSuperFeverTxt;    // Label用

    [NonSerialized]
    public GameObject goFeverBtn;       // GameObject用
    private GameObject goFeverTxt;  	// GameObject用
	[NonSerialized]
    public UILabel uLbFeverTxt;         // Label用


	private GameManager gameManagerObj;// GameManager取得用
	private GameSettingMng gSEM;// GameSettingMng取得用
	private GameDataMng gDM;// GameDataMng取得用

	/// <summary>
	/// Update refreshes the gauge when this equals 3, then resets it to 0, and otherwise increments
	/// it; starting at 1, the first refresh falls on the third counting frame and later ones every
	/// fourth frame.
	/// </summary>
	[NonSerialized]
	public int iGuageCnt = 1;	// ゲージを更新する間隔数

	[NonSerialized]
	public float fDuration;		// 妖精の移動速度制御用
	[NonSerialized]
	public float fDistance;		// 妖精の移動距離視線用

	private float fTimePer;		// 残り時間/フィーバー時間
	private float fEyesMoveX;	// 視線X軸
	private float fEyesMoveY;	// 視線Y軸


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake () 
	{
		// UI_Pannel取得
		goUIPanel = GameObject.FindGameObjectWithTag( "MainPanel" );
		// The three managers must sit on this same GameObject, and an object tagged MainPanel must
		// exist by Awake, since every spawned prefab is parented to it.
		gameManagerObj = gameObject.GetComponent<GameManager>();
		gSEM           = gameObject.GetComponent<GameSettingMng>();
		gDM	           = gameObject.GetComponent<GameDataMng>();
	}

	/// <summary>
	/// 開始時
	/// </summary>
	private void Start ()
	{
	}

	/// <summary>
	/// フレーム毎
	/// </summary>
	private void Update ()
	{
		// The fairy timer only runs with the flag armed, no fairy present, no fever active and the
		// tutorial finished; when a condition fails fCourseTime is kept, not reset, so counting
		// resumes where it stopped.
		if( bTimeAddFlg && !goFairy && !bFeverTimeFlg && !bSuperFeverTimeFlg && gDM.iTutorialEndFlg == 1)
		{
			fCourseTime += Time.deltaTime;
			if(fCourseTime >= gSEM.fFairyTime)
			{
				callFairy();
				bTimeAddFlg = false;
				fCourseTime = 0.0f;
			}
		}

		if(bFeverTimeFlg || bSuperFeverTimeFlg)
		{
			if(bFeverTimeMinusFlg)
			{
				fFeverRmainTime -= Time.deltaTime;
				if(iGuageCnt == 3)
				{
					iGuageCnt = 0;
					if(bFeverTimeFlg)
					{
						// Fill is the remaining share of the full duration: with fFeverTime 10 and
						// 2.5 seconds left it is 0.25.
						uisGuage.fillAmount = fFeverRmainTime / gSEM.fFeverTime;
					}else{
						uisGuage.fillAmount = fFeverRmainTime / gSEM.fSuperFeverTime;
					}

				}else{
					iGuageCnt++;
				}

				if(fFeverRmainTime <= 0.0f)
				{
					endFeverTime();
				}
			}
		}
	}

	/// <summary>
	/// 妖精呼び出し
	/// </summary>
	private void callFairy()
	{
		goFairy = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/FeverTime/Fairy", goUIPanel.transform );
        // 音をセットして再生
        AudioManager.instance._SE_PlayVolume("Fairy", 0.4f, false);
        AudioManager.instance._SE_PlayVolume("fly1", 0.4f, true);

		if(goFairy.transform.localPosition.x > 0)
		{
			fEyesMoveX = 2.0f;
		}else{
			fEyesMoveX = -2.0f;
		}

		if(goFairy.transform.localPosition.y > 0)
		{
			fEyesMoveY = 2.0f;
		}else{
			fEyesMoveY = -2.0f;
		}

		// On the first fairy ever, the intro message opens after 1.5 seconds and delFairy is only
		// scheduled later by delFairyMsg; afterwards the fairy leaves after gSEM.fFairyApperTime.
		if(PlayerPrefs.GetInt("iFirstMovieFlg") == 0)
		{
			Invoke("showFirstMsg" , 1.5f );
		}else{
			Invoke("delFairy" , gSEM.fFairyApperTime );
		}

		gameManagerObj.uisMabuta.spriteName = "face_mabuta_odoroki";
		gameManagerObj.uisEyebrows.spriteName = "face_eyebrows_komari";
		gameManagerObj.uisMouth.spriteName = "face_mouth_odoroki";
		gameManagerObj.goSweat.SetActive(true);
		gameManagerObj.fBlinkTime = 0.0f;

		gameManagerObj.GCtalkingframemanager.voiceFlgOn();
		gameManagerObj.GCtalkingframemanager.playVoice( "System/Fairy", 1.0f );
		gameManagerObj.changeLegSprite();
		gameManagerObj.Invoke("changeLegSprite" , 2.0f );
	}

    /// <summary>
    /// 妖精削除
    /// </summary>
	public void delFairy()
	{
		// The timer is re-armed here except when a movie panel is open, as after a tap where
		// delMoviePanel re-arms it instead, or while gDM.bGalleryFlg is set.
		if(!goMoviePanel && !gDM.bGalleryFlg)
		{
			bTimeAddFlg = true;
		}
		if(goFairy)
		{
            AudioManager.instance._SE_Stop( new string[]{ "Fairy" } );
            AudioManager.instance._SE_Destroy( new string[]{ "Fairy" } );
            AudioManager.instance._SE_Stop( new string[]{ "fly1" } );
            AudioManager.instance._SE_Destroy( new string[]{ "fly1" } );

            iTweenPath.paths.Clear();
			if(gDM.bGalleryFlg || gameManagerObj.goSettingPanel || bFairyTapFlg)
			{
				bFairyTapFlg = false;
				Destroy(goFairy);
				goFairy = null;
                iTweenPath.paths.Clear();
			}else{
				// The duration comes from the distance between this manager and a point offset in
				// the fairy's own space, at 0.8 seconds per unit; the object is destroyed at 1.2
				// times that, so a distance of 5 gives a 4 second flight and removal at 4.8
				// seconds.
				Vector3 vTarget = goFairy.transform.TransformPoint(new Vector3(500.0f, -200.0f, 0.0f));
				fDistance = Vector3.Distance(transform.position, vTarget);
				fDuration = fDistance * 0.8f;
				iTween.MoveTo(goFairy,iTween.Hash("x" ,500,"y",-200,"time",fDuration,"easetype","linear" ,"isLocal" ,true));
				Destroy(goFairy, fDuration * 1.2f);
				// Dropping the reference straight away lets Update start timing the next fairy
				// while this one is still flying.
				goFairy = null;
			}
		}
	}

	/// <summary>
	/// 初回妖精表示メッセージ表示
	/// </summary>
	private void showFirstMsg()
	{
		// Saving iFirstMovieFlg as 1 makes later fairies skip this message; disabling the fairy's
		// iTween freezes it until delFairyMsg, and startFeverTime cancels this pending call when
		// it removes the fairy.
		gameManagerObj.bNonTapTimeAddFlg = false;
		PlayerPrefs.SetInt("iFirstMovieFlg",1);
		PlayerPrefs.Save();
		goFairyMsg = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/FeverTime/FairyMsg", goUIPanel.transform );
		itFairy = goFairy.GetComponent<iTween>();
		itFairy.enabled = false;
		goOverlay = MyMethod._ObjectInstanceStartRetrun("Prefabs/Common/ReadOverlay", goUIPanel.transform );
	}

	/// <summary>
	/// 初回妖精表示メッセージ削除
	/// </summary>
	private void delFairyMsg()
	{
		Destroy(goFairyMsg);
		goFairyMsg = null;
		Destroy(goOverlay);
		goOverlay = null;
		Resources.UnloadUnusedAssets();
		itFairy.enabled = true;
		gameManagerObj.bNonTapTimeAddFlg = true;
		Invoke("delFairy" , gSEM.fFairyApperTime );
	}

	/// <summary>
	/// 妖精タップ
	/// </summary>
	private void tapFairy()
	{
		// Taps are ignored before the intro message has been shown, while a movie panel is open,
		// or after a tap has already registered.
		if(PlayerPrefs.GetInt("iFirstMovieFlg") == 0 || goMoviePanel || bFairyTapFlg)
		{
			return;
		}
        AudioManager.instance._SE_Play("clap02", false);

		// goMoviePanel and bFairyTapFlg are set before delFairy so it skips re-arming the timer
		// and destroys the fairy immediately.
		goMoviePanel = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/FeverTime/MoviePanel", goUIPanel.transform );
		bFairyTapFlg = true;
		delFairy();
		showHideFeverBtn(false);
	}

	/// <summary>
	/// 特典表示用パネル削除
	/// </summary>
	public void delMoviePanel()
	{
		// Closing the panel re-arms the fairy timer, shows again the fever buttons that tapFairy
		// hid and restarts GameManager's background music.
		Destroy(goMoviePanel);
		goMoviePanel = null;
		Resources.UnloadUnusedAssets();
		bTimeAddFlg = true;
		showHideFeverBtn(true);
        AudioManager.instance._SE_Stop( new string[] { "clap02" } );
        AudioManager.instance._SE_Destroy( new string[] { "clap02" } );

        BtnActController.MsButtonFlg = true;

		gameManagerObj.bTapOKFlg = true;
		gameManagerObj.PlayBGM();
	}

	/// <summary>
	/// フィーバー加算ポップアップ
	/// </summary>
	public void showAddMsg()
	{
		goAddMsg = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/FeverTime/AddMsg", goUIPanel.transform );
		Destroy(goAddMsg, 1.5f);

	}

	/// <summary>
	/// 加算ポップアップ消去
	/// </summary>
	public void delAddMsg()
	{
		Destroy(goAddMsg);
		goAddMsg = null;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// フィーバー加算ボタンセット
	/// </summary>
	public void setSuperFeverBtn()
	{
		// Creates the button once while the count is positive and afterwards only refreshes its
		// label; at zero nothing changes here, and startFeverTime destroys the button itself in
		// that case.
		if(!goSuperFeverBtn && gDM.iSuperFeverNum > 0)
		{
			goSuperFeverBtn = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/FeverTime/SuperFeverBtn", goUIPanel.transform );
			goSuperFeverTxt      = goSuperFeverBtn.transform.FindChild("Text1").gameObject;
			uLbSuperFeverTxt = goSuperFeverTxt.GetComponent<UILabel>();
			uLbSuperFeverTxt.text = gDM.iSuperFeverNum.ToString();
		}else if(gDM.iSuperFeverNum > 0){
            uLbSuperFeverTxt.text = gDM.iSuperFeverNum.ToString();
        }
	}

	public void setFeverBtn()
	{
		if(!goFeverBtn && gDM.iFeverNum > 0)
		{
			goFeverBtn = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/FeverTime/FeverBtn", goUIPanel.transform );
			goFeverTxt = goFeverBtn.transform.FindChild("Text1").gameObject;
            uLbFeverTxt = goFeverTxt.GetComponent<UILabel>();
			uLbFeverTxt.text = gDM.iFeverNum.ToString();
		}else if(gDM.iFeverNum > 0){
			uLbFeverTxt.text = gDM.iFeverNum.ToString();
		}
	}

	public void showHideFeverBtn(bool bShowFlg)
	{
		if(goSuperFeverBtn)
		{
			goSuperFeverBtn.SetActive( bShowFlg );
		}
		if(goFeverBtn)
		{
			goFeverBtn.SetActive( bShowFlg );
		}
	}
	/// <summary>
	/// フィーバー残タイムのゲージ呼び出し
	/// </summary>
	private void callGuage()
	{
		goGuage = MyMethod._ObjectInstanceStartRetrun( "Prefabs/GameSecne/FeverTime/TimeGuageText", goUIPanel.transform );
		uisGuage = goGuage.transform.FindChild("TimeGuage").gameObject.GetComponent<UISprite>();
	}

	/// <summary>
	/// フィーバー残タイムのゲージ削除
	/// </summary>
	private void delGuage()
	{
		Destroy(goGuage);
		goGuage = null;
	}


	/// <summary>
	/// フィーバータイム開始
	/// </summary>
	private void startFeverTime(int iTimeKind)
	{
		// A fever never starts over another one or before the tutorial ends; iTimeKind 1 starts a
		// super fever and 2 a normal one.
		if(bFeverTimeFlg || bSuperFeverTimeFlg || gDM.iTutorialEndFlg == 0 )
		{
			return;
		}
		gameManagerObj.bTapOKFlg = true;
		if(iTimeKind == 1) {
			gameManagerObj.GCtalkingframemanager.voiceFlgOn();
			gameManagerObj.GCtalkingframemanager.playVoice( "System/FeverStart", 1.0f );

			// The stored count drops by one and is saved before the label is refreshed; the tap
			// multiplier is scaled, e.g. iTapKeisu 2 with iSuperFeverTimeKeisu 3 gives 6 until
			// endFeverTime resets it.
			gDM.calucSuperFeverNum(-1);
			setSuperFeverBtn();
			bSuperFeverTimeFlg = true;
			gSEM.iTapKeisu = gSEM.iTapKeisu * gSEM.iSuperFeverTimeKeisu;
			fFeverRmainTime = gSEM.fSuperFeverTime;
			if(gDM.iSuperFeverNum <= 0)
			{
				Destroy(goSuperFeverBtn);
				goSuperFeverBtn = null;
				Resources.UnloadUnusedAssets();
			}
		}else if(iTimeKind == 2){
			gDM.calucFeverNum(-1);
			setFeverBtn();
			bFeverTimeFlg = true;
			gSEM.iTapKeisu = gSEM.iTapKeisu * gSEM.iFeverTimeKeisu;
			fFeverRmainTime = gSEM.fFeverTime;
			if(gDM.iFeverNum <= 0)
			{
				Destroy(goFeverBtn);
				goFeverBtn = null;
				Resources.UnloadUnusedAssets();
			}
		}
		callGuage();
        
		AudioManager.instance._BGM_StopALL(false);
        AudioManager.instance._BGM_DestroyALL(false);
        AudioManager.instance._BGM_SetData("fever", false, 0.3f, true);
        AudioManager.instance._BGM_Play("fever");

		bTimeAddFlg = false;
		fCourseTime = 0.0f;
		bFeverTimeMinusFlg = true;
		// Runs after the fever flag is set because callFeverWaku reads bFeverTimeFlg to choose its
		// message sprite.
		callFeverWaku();

		if(goFairy)
		{
			// Its sounds stop as in delFairy, and the intro message that would pause it is dropped.
			AudioManager.instance._SE_Stop( new string[]{ "Fairy", "fly1" } );
			AudioManager.instance._SE_Destroy( new string[]{ "Fairy", "fly1" } );
			CancelInvoke("showFirstMsg");
			Destroy(goFairy);
			goFairy = null;
            iTweenPath.paths.Clear();
            Resources.UnloadUnusedAssets();
		}
		showHideFeverBtn(false);
		gameManagerObj.goSettingBtn.SetActive(false);

	}
    /// <summary>
    /// フィーバー終了
    /// </summary>
	public void endFeverTime()
	{
		AudioManager.instance._BGM_StopALL(false);
        AudioManager.instance._BGM_DestroyALL(false);
        gameManagerObj.PlayBGM();

		// The multiplier falls back to 1, or to gSEM.iTapKeisuClear if any key from ED1 to ED
		// followed by iGalleryNum is saved as 1.
		gSEM.iTapKeisu = 1;
		for(int i=1 ; i <= gDM.iGalleryNum ; i ++)
		{
			if(PlayerPrefs.GetInt("ED" + i.ToString()) == 1)
			{
				gSEM.iTapKeisu = gSEM.iTapKeisuClear;
				break;
			}
		}

		bFeverTimeFlg = false;
		bSuperFeverTimeFlg = false;
		delFeverWaku();
		showHideFeverBtn(true);
		delGuage();
		bFeverTimeMinusFlg = false;
		gameManagerObj.goSettingBtn.SetActive(true);

		bTimeAddFlg = true;
	}



    /// <summary>
	/// フィーバー  枠呼び出し
	/// </summary>
	private void callFeverWaku()
	{
		goWaku = MyMethod._ObjectInstanceStartRetrun( "Prefabs/GameSecne/FeverTime/Waku", goUIPanel.transform );
		goWakuMsg = goWaku.transform.FindChild("Msg").gameObject;
        goWakuWindow = goWaku.transform.FindChild("Window").gameObject;
		
		// Only a normal fever overrides the message sprite; a super fever keeps the prefab's own
		// sprite.
		if(bFeverTimeFlg)
		{
            uisWakuMsg = goWakuMsg.GetComponent<UISprite>();
            uisWakuMsg.spriteName = "fever3";
		}
    }
    
    /// <summary>
	/// フィーバー枠削除
	/// </summary>
	private void delFeverWaku()
	{
		Destroy(goWaku);
		goWaku = null;
        Resources.UnloadUnusedAssets();
	}

    public bool isSuperFeverTime()
    {
        return bSuperFeverTimeFlg;
    }

    public bool isFeverTime()
    {
        return bFeverTimeFlg;
    }
}
