/*
 * Runs the tap scene: it builds the character and item objects, tracks each item's tap count and
 * break state in PlayerPrefs, and plays the break, ending, settings, gallery and reset flows.
 * Awake reads the sibling managers and sizes the per-item arrays from gSEM. Start then runs
 * callTitle, which spawns items through chkTutorialEnd and callItems, sets the background and
 * music by hour, and finally enables taps and timers. Player taps, girl taps and idle auto taps
 * all go through randomTap into the itemTap coroutine, which runs breakEffect when an item's
 * endurance is used up; breakEffect runs endingPlay once every item is broken. Item states are 0
 * intact, 9 showing the break image and 1 broken. Shared flags such as bTapOKFlg,
 * bNonTapTimeAddFlg, bMabatakiFlg and bEffectFlg gate Update and taps across these flows.
 */
using UnityEngine;
using System.Collections;
using MyLibrary;
//-------------------
//
//[File Name]	GameManager.cs
//[Ver.]		1.0.0
//[Date]		2013/11/30
//[Comment]		ゲームシーンからの管理クラス
//
//-------------------

public class GameManager : MonoBehaviour {
	
	/// <summary>
	/// Read in Awake and again in Start from the same GameObject; every voice line, speech bubble
	/// and ending dialogue goes through it.
	/// </summary>
	[System.NonSerialized]
	public TalkingFrameManager GCtalkingframemanager;
	
	/// <summary>
	/// Set in the Inspector. When true, Start spawns a reset button, and allResetPrefs only does
	/// its work while it is true.
	/// </summary>
	public bool bDebugFlg;
	/// <summary>
	/// Set by autoMove just before randomTap, so itemTap picks the auto reaction; itemTap clears it
	/// near its end.
	/// </summary>
	[System.NonSerialized]
	public bool bAutoFlg;
	/// <summary>
	/// While true and the tutorial is finished, Update adds frame time to fNonTapTime. itemTap
	/// clears it on each accepted tap and sets it again after the reaction, except when the item
	/// breaks.
	/// </summary>
	[System.NonSerialized]
	public bool bNonTapTimeAddFlg;
	/// <summary>
	/// Set by girlTap so itemTap takes the girl-tap speech branch; cleared together with bAutoFlg.
	/// </summary>
	[System.NonSerialized]
	public bool bGirlTapFlg;
	/// <summary>
	/// True for the whole run of breakEffect; breakEffect returns at once if it is already set, and
	/// callSetting refuses to open while it is set.
	/// </summary>
	[System.NonSerialized]
	public bool bEffectFlg;
	/// <summary>
	/// Enables the blink timer in Update. WaitForIt clears it for the length of one blink cycle.
	/// </summary>
	[System.NonSerialized]
	public bool bMabatakiFlg;
	/// <summary>
	/// True while moveEyes runs and during a break effect; it suppresses the blink timer in Update
	/// and stops moveEyes from starting twice.
	/// </summary>
	[System.NonSerialized]
	public bool bEyesMoveFlg;
	
	/// <summary>
	/// Gate for all taps: randomTap, girlTap and itemTap return while it is false. Cleared by
	/// callSetting, by item breaks and during breakEffect.
	/// </summary>
	[System.NonSerialized]
	public bool bTapOKFlg = true;
	
	/// <summary>
	/// Seconds since the last accepted tap; once it exceeds gSEM.fAutoMoveTime, Update triggers
	/// autoMove. Only itemTap sets it back to zero.
	/// </summary>
	[System.NonSerialized]
	public float fNonTapTime;
	
	
	
	/// <summary>
	/// Number of children of each instantiated item. It bounds the part loops in shakeItem and the
	/// fill of goItemChild.
	/// </summary>
	[System.NonSerialized]
	public int[] iItemChildNum;
	/// <summary>
	/// Counts settings-panel openings; on every third one callSetting shows an interstitial and
	/// restarts the count at zero.
	/// </summary>
	[System.NonSerialized]
	public int iSettingShowCnt;
	
	/// <summary>
	/// Seconds the blink sprite animation stays enabled within one WaitForIt cycle.
	/// </summary>
	public float fClearBlinkTime = 1f;
	/// <summary>
	/// Seconds of accumulated fBlinkTime after which Update resets the face and starts either
	/// moveEyes or WaitForIt.
	/// </summary>
	public float fBlinkWaitTime = 4f;
	
	/// <summary>
	/// Parent for nearly every spawned object. During fever the whole panel is shaken, and
	/// shakeItem then puts it back at local zero.
	/// </summary>
	public GameObject goUIPanel;
	[System.NonSerialized]
	public GameObject goOverlay;

    [System.NonSerialized]
	public GameObject goCharaStand;
	
	[System.NonSerialized]
	public GameObject	goHeadGroup;
	[System.NonSerialized]
	public GameObject	goNeck;
	[System.NonSerialized]
    public GameObject	goBody;
	[System.NonSerialized]
	public GameObject	goArmLeftWidget;
	[System.NonSerialized]
	public GameObject	goArmRightWidget;
	[System.NonSerialized]
	public GameObject goShoulerLeftWidget;
	[System.NonSerialized]
	public GameObject goArmLock;
	[System.NonSerialized]
	public GameObject goLegLeftWidget;
	[System.NonSerialized]
	public UISprite uisLegLeft;
	[System.NonSerialized]
	public UISpriteAnimation uisaLegLeft;
	[System.NonSerialized]
	public GameObject goLegRightWidget;
	[System.NonSerialized]
	public UISprite uisLegRight;
	[System.NonSerialized]
	public UISpriteAnimation uisaLegRight;
	/// <summary>
	/// Rest positions captured in callMainChara before any tween moves these parts.
	/// </summary>
	[System.NonSerialized]
	public Vector3 v3HeadGroupPos;
	[System.NonSerialized]
	public Vector3 v3Body;
	[System.NonSerialized]
	public Vector3 v3LegLeftWidget;
	[System.NonSerialized]
	public Vector3 v3LegRightWidget;
	
	[System.NonSerialized]
	public GameObject goFace;
	[System.NonSerialized]
	public UISprite uisMabuta;
	[System.NonSerialized]
	public UISpriteAnimation uisaMabuta;
	[System.NonSerialized]
	public UISprite uisMouth;
	[System.NonSerialized]
	public UISprite uisEyebrows;
	[System.NonSerialized]
	public GameObject goSweat;
	[System.NonSerialized]
	public GameObject goEyeLeftWidget;
	[System.NonSerialized]
	public GameObject goEyeRightWidget;
	/// <summary>
	/// Rest positions of the eyes, captured in callMainChara; moveEyes and resetMabataki tween the
	/// eyes back to them.
	/// </summary>
	[System.NonSerialized]
	public Vector3 goEyeLeftPos;
	[System.NonSerialized]
	public Vector3 goEyeRightPos;
	
	[System.NonSerialized]
	public GameObject goChestRibbonWidget;
	[System.NonSerialized]
	public TweenRotation trChestRibbonWidget;
	
	[System.NonSerialized]
	public GameObject goDummyColliderFull;
	[System.NonSerialized]
	public GameObject	goWhite;
	[System.NonSerialized]
	public UISprite	uisBlack;
	[System.NonSerialized]
	public GameObject	goBlack;
	
	[System.NonSerialized]
	public GameObject	goBg;
	[System.NonSerialized]
	public GameObject	goSettingBtn;
	
	[System.NonSerialized]
	public GameObject goResetBtn;
	[System.NonSerialized]
	public GameObject goClearResetBtn;
	[System.NonSerialized]
	public GameObject goSettingPanel;
	[System.NonSerialized]
	public GameObject goSoundSettingBtn;
	[System.NonSerialized]
	public UISprite uisSoundSettingBtn;
	[System.NonSerialized]
	public GameObject goReviewBtn;
	[System.NonSerialized]
	public UISprite uisReviewBtn;
	[System.NonSerialized]
	public BoxCollider bcReviewBtn;
	[System.NonSerialized]
	public GameObject goTwitterBtn;
	[System.NonSerialized]
	public UISprite uisTwitterBtn;
	[System.NonSerialized]
	public BoxCollider bcTwitterBtn;
	[System.NonSerialized]
	public GameObject goLineBtn;
	[System.NonSerialized]
	public UISprite uisLineBtn;
	[System.NonSerialized]
	public BoxCollider bcLineBtn;
	
	[System.NonSerialized]
	public GameObject goTitle;
	[System.NonSerialized]
	public GameObject goLogo;
	
	[System.NonSerialized]
	public GameObject goCursor;
	[System.NonSerialized]
	public GameObject goTutorialPanel;
	
	/// <summary>
	/// Labels showing the remaining endurance of items 0 to 5, one per item index, bound by
	/// getUISprite.
	/// </summary>
	[System.NonSerialized]
	public UILabel	uilCounter0,uilCounter1,uilCounter2,uilCounter3,uilCounter4,uilCounter5;
	
	/// <summary>
	/// Indexed by item number with gSEM.iMaxItemNum slots. Slot 0 is the tutorial item; slots 1 and
	/// up are the items attached to body parts through setItemParent.
	/// </summary>
	[System.NonSerialized]
	public GameObject[]	goItem;
	/// <summary>
	/// Local positions for the tap particles and break effect of items 1 to 5; item 0 uses
	/// Vector3.zero instead.
	/// </summary>
	public Vector3 Item1Pos;
	public Vector3 Item2Pos;
	public Vector3 Item3Pos;
	public Vector3 Item4Pos;
	public Vector3 Item5Pos;
	[System.NonSerialized]
	public Vector3[] goItemPos;
	/// <summary>
	/// Part objects per item, indexed [item, part index from zero]; both dimensions are one larger
	/// than the gSEM maximums.
	/// </summary>
	[System.NonSerialized]
	public GameObject[,]         goItemChild;
	/// <summary>
	/// Rest local positions of each part, restored after every shake.
	/// </summary>
	[System.NonSerialized]
	public Vector3[,] 		goItemChildPos;
	[System.NonSerialized]
	public GameObject[]		goCounter;
	/// <summary>
	/// Gauge sprites inside each counter; fillAmount shows the remaining share of endurance.
	/// </summary>
	[System.NonSerialized]
	public GameObject[]	goGuage;
	[System.NonSerialized]
	public UISprite[]	uisGuage;
	/// <summary>
	/// An extra item parented to the left shoulder. It is not in goItem, so taps, counters and
	/// itemOnOff never touch it.
	/// </summary>
	[System.NonSerialized]
	public GameObject	goItemSholder;
	
	[System.NonSerialized]
	public GameObject	goBreakEffect;
	[System.NonSerialized]
	public GameObject	goBreakChain;
	
	[System.NonSerialized]
	public AudioSource asCharaVoice;
	
	/// <summary>
	/// Prefab cloned on every accepted tap and destroyed one second later.
	/// </summary>
	public GameObject goTapEffect;
	
	[System.NonSerialized]
	public GameObject[] LoadGameObject;
	
	[System.NonSerialized]
	public GameObject goED;
	[System.NonSerialized]
	public GameObject goEDWhite;
	[System.NonSerialized]
	public GameObject goClearMsg;
	[System.NonSerialized]
	public GameObject goMask;
	[System.NonSerialized]
	public GameObject goTrueEDBg;
	[System.NonSerialized]
	public GameObject goHearts;
	[System.NonSerialized]
	public GameObject goMabuta;
	
	[System.NonSerialized]
	public GameObject goEDChara;
	[System.NonSerialized]
	public GameObject goEDCharaEye;
	[System.NonSerialized]
	public UISprite uisEDCharaEye;
	[System.NonSerialized]
	public GameObject goEDCharaMouth;
	[System.NonSerialized]
	public UISprite uisEDCharaMouth;
	
	[System.NonSerialized]
	public GameButtonManager gbmEDChara;
	
	[System.NonSerialized]
	public GameObject goEDLogo;
	[System.NonSerialized]
	public GameObject goEDCharaEye2;
	[System.NonSerialized]
	public UISprite uisEDCharaEye2;
	[System.NonSerialized]
	public GameObject goEDCharaMouth2;
	[System.NonSerialized]
	public UISprite uisEDCharaMouth2;
	
	[System.NonSerialized]
	public GameObject goGallery;
	[System.NonSerialized]
	public GameObject goGalleryMsg;
	/// <summary>
	/// Set in breakEffect when the final gallery ending is unlocked for the first time; endingTap
	/// then shows the gallery message and clears it.
	/// </summary>
	[System.NonSerialized]
	public bool bTrueEDApFlg;
	
	/// <summary>
	/// Hour from the device clock, written by callBgAndBGM and PlayBGM; callTitle reads it
	/// afterwards to choose the greeting voice.
	/// </summary>
	[System.NonSerialized]
	public int nowHour;
	
	[System.NonSerialized]
	public GameStatusMng gSTM;
	[System.NonSerialized]
	public GameDataMng gDM;
	[System.NonSerialized]
	public GameSettingMng gSEM;
	[System.NonSerialized]
	public FeverTimeManager FTM;
	[System.NonSerialized]
	public CharaManager CM;
	
	[System.NonSerialized]
	public Vector3 effectPos;
	[System.NonSerialized]
	public float fBlinkTime;
	
	/// <summary>
	/// Scratch parent for the item being instantiated; callItems clears it after use.
	/// </summary>
	private GameObject goParent;
	private int iRemainingNo;
	private string sRemainingNo;
	private int iRandomNumber;
	private float fTapPer;
	private float fDelayTime;
	private float fShakeX;
	private float fShakeY;
	private int iShakeKeisu;
	private float fShakeKeisu;
	/// <summary>
	/// Stops endingPlay from running twice; endingTap and the second step of endTrueEnding clear
	/// it.
	/// </summary>
	private bool bEndingPlay;
	private string sEnduranceValue;
	private string sAfterValue;
	
    /// <summary>
    /// Order matters: the manager components must be read before gSEM sizes the arrays, and the
    /// arrays must exist before Start runs callTitle and fills them.
    /// </summary>
    void Awake()
    {
		gSTM = gameObject.GetComponent<GameStatusMng>();
		gDM = gameObject.GetComponent<GameDataMng>();
		gSEM = gameObject.GetComponent<GameSettingMng>();
		FTM = gameObject.GetComponent<FeverTimeManager>();
		GCtalkingframemanager = gameObject.GetComponent<TalkingFrameManager>();
		
		goItem = new GameObject[gSEM.iMaxItemNum];
		goItemPos = new Vector3[gSEM.iMaxItemNum];
		goCounter = new GameObject[gSEM.iMaxItemNum];
		goGuage = new GameObject[gSEM.iMaxItemNum];
		uisGuage = new UISprite[gSEM.iMaxItemNum];
		
		iItemChildNum = new int[gSEM.iMaxItemNum];
		// Both dimensions get one extra slot. For example, with 6 items and 4 parts the grids are
		// 7 by 5.
		goItemChild = new GameObject[gSEM.iMaxItemNum + 1, gSEM.iMaxItemChildNum + 1];
		goItemChildPos = new Vector3[gSEM.iMaxItemNum + 1, gSEM.iMaxItemChildNum + 1];
		
		// Builds the character here so the body-part parents exist before callItems attaches items
		// to them.
		callMainChara();
		
		// Buttons stay disabled through the title sequence; callTitle sets this back to true at
		// its end.
		BtnActController.MsButtonFlg = false;
        
    }
	
	#region Wait Eye blink
	/// <summary>
	/// Runs one blink cycle. It clears bMabatakiFlg so Update cannot start another, waits a random
	/// 9 to 10 seconds, plays the animation for fClearBlinkTime and rewinds it. With the defaults
	/// the next blink can start about 14 to 15 seconds after this one began.
	/// </summary>
	IEnumerator WaitForIt(UISpriteAnimation uisaTarget)
	{
		if(!uisaTarget) yield break;
		bMabatakiFlg = false;
		fBlinkTime = 0f;
		uisaTarget.enabled = false;
		uisaTarget.ResetToBeginning();
		yield return new WaitForSeconds(Random.Range(9.0f,10.0f));
		// The sprite can be destroyed during the wait, for example when endingPlay destroys the
		// character, so the reference is checked again.
		if(!uisaTarget) yield break;
		uisaTarget.enabled = true;
		yield return new WaitForSeconds(fClearBlinkTime);
		uisaTarget.enabled = false;
		uisaTarget.ResetToBeginning();
		bMabatakiFlg = true;
	}
	
	void Blink()
	{
		uisaMabuta.enabled = true;
	}
	
	#endregion
	
	#region Update
	void Update()
	{
		// Auto taps only count after the tutorial. itemTap resets fNonTapTime and clears the flag,
		// so one timeout leads to one auto tap.
		if(bNonTapTimeAddFlg && gDM.iTutorialEndFlg == 1)
		{
			fNonTapTime += Time.deltaTime;
			if(fNonTapTime > gSEM.fAutoMoveTime)
			{
				autoMove();
			}
		}
		if(bMabatakiFlg && !bEyesMoveFlg)
		{
			// Frame time builds up only while blinking is allowed and the eyes are not moving.
			fBlinkTime += Time.deltaTime;
			if( fBlinkWaitTime < fBlinkTime )
			{
				// Each time the wait passes, the eyebrows, mouth and eyelid go back to their
				// default sprites and the sweat is hidden.
				fBlinkTime = 0f;
				uisMabuta.spriteName = "face_mabuta_1";
				uisEyebrows.spriteName = "face_eyebrows_default";
				uisMouth.spriteName = "face_mouth_hoke";
				goSweat.SetActive(false);
				
				// The integer Random.Range excludes its upper bound, so it returns 1 to 4; only 1
				// passes, which gives eye movement a 1 in 4 chance and a blink otherwise.
				if(Random.Range(1,5) < 2)
				{
					StartCoroutine("moveEyes");
				}
				else
				{
					// Both coroutines are started by name so that StopCoroutine with a string can
					// stop them in resetMabataki, endingPlay and breakEffect.
					StartCoroutine("WaitForIt",uisaMabuta);
				}
			}
		}
	}
	
	/// <summary>
	/// Moves both eyes the same random offset on x and y, then back to rest. Flagged as running for
	/// 2 seconds in total: 1.2 seconds out, then 0.8 seconds back.
	/// </summary>
	IEnumerator moveEyes()
	{
		if(bEyesMoveFlg) yield break;
		bEyesMoveFlg = true;
		// The integer overload returns -3 to 2. For example, -2 shifts both eyes 2 units left and
		// 2 units down.
		float moveValue = Random.Range(-3,3);
		
		iTween.MoveTo(goEyeLeftWidget,iTween.Hash("x",goEyeLeftWidget.transform.localPosition.x + moveValue,
							"y",goEyeLeftWidget.transform.localPosition.y + moveValue,
                            "time", 0.5f,
                            "easetype", "linear",
								"isLocal",true));
		
		iTween.MoveTo(goEyeRightWidget,iTween.Hash("x",goEyeRightWidget.transform.localPosition.x + moveValue,
							"y",goEyeRightWidget.transform.localPosition.y + moveValue,
                            "time", 0.5f,
                            "easetype", "linear",
								"isLocal",true));
		
		yield return new WaitForSeconds(1.2f);
		
		iTween.MoveTo(goEyeLeftWidget,iTween.Hash("x",goEyeLeftPos.x,"y",goEyeLeftPos.y,
                            "time", 0.5f,
                            "easetype", "linear",
								"isLocal",true));
		
		iTween.MoveTo(goEyeRightWidget,iTween.Hash("x",goEyeRightPos.x,"y",goEyeRightPos.y,
                            "time", 0.5f,
                            "easetype", "linear",
								"isLocal",true));
		yield return new WaitForSeconds(0.8f);
		
		bEyesMoveFlg = false;
	}
	
	/// <summary>
	/// Called at the start of each accepted tap. It stops both face coroutines and tweens the eyes
	/// home, because a stopped moveEyes may leave them offset. Within this class, blinking is
	/// turned back on only by callItems or breakEffect when item 3 is broken, and by
	/// dataResetPrefs.
	/// </summary>
	void resetMabataki()
	{
		bMabatakiFlg = false;
		uisaMabuta.enabled = false;
		uisaMabuta.ResetToBeginning();
		fBlinkTime = 0f;
		StopCoroutine("WaitForIt");
		StopCoroutine("moveEyes");
		bEyesMoveFlg = false;
		
		iTween.MoveTo(goEyeLeftWidget,iTween.Hash("x",goEyeLeftPos.x,"y",goEyeLeftPos.y,
                            "time", 0.5f,
                            "easetype", "linear",
								"isLocal",true));
		
		iTween.MoveTo(goEyeRightWidget,iTween.Hash("x",goEyeRightPos.x,"y",goEyeRightPos.y,
                            "time", 0.5f,
                            "easetype", "linear",
								"isLocal",true));
	}
	
	#endregion
	
 	#region Main Start Method
	
	/// <summary>
	/// Spawns the character prefab under goUIPanel and caches its parts by hierarchy path. Renaming
	/// a child in the prefab makes the matching FindChild return null, and the .gameObject access
	/// then throws. Called from Awake and from dataResetPrefs once endingPlay has destroyed the
	/// character.
	/// </summary>
	public void callMainChara()
	{
		goCharaStand = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/CharaStand",goUIPanel.transform);
		CM = goCharaStand.GetComponent<CharaManager>();
		
		goLegLeftWidget = goCharaStand.transform.FindChild("LegGroup/LegLeftWidget").gameObject;
		// Rest positions are read before any animation moves the parts.
		v3LegLeftWidget = goLegLeftWidget.transform.localPosition;
		uisLegLeft = goLegLeftWidget.transform.FindChild("LegLeft").gameObject.GetComponent<UISprite>();
		uisaLegLeft = goLegLeftWidget.transform.FindChild("LegLeft").gameObject.GetComponent<UISpriteAnimation>();
		
		goLegRightWidget = goCharaStand.transform.FindChild("LegGroup/LegRightWidget").gameObject;
		v3LegRightWidget = goLegRightWidget.transform.localPosition;
		uisLegRight = goLegRightWidget.transform.FindChild("LegRight").gameObject.GetComponent<UISprite>();
		uisaLegRight = goLegRightWidget.transform.FindChild("LegRight").gameObject.GetComponent<UISpriteAnimation>();
		
		goFace = goCharaStand.transform.FindChild("Body-NoAnimation/HeadGroup/FaceGroup").gameObject;
		uisMabuta = goFace.transform.FindChild("Mabuta").gameObject.GetComponent<UISprite>();
		uisaMabuta = goFace.transform.FindChild("Mabuta").gameObject.GetComponent<UISpriteAnimation>();
		uisMouth = goFace.transform.FindChild("Mouth").gameObject.GetComponent<UISprite>();
		uisEyebrows = goFace.transform.FindChild("Eyebrows").gameObject.GetComponent<UISprite>();
		goEyeLeftWidget = goFace.transform.FindChild("EyeLeftWidget").gameObject;
		goEyeRightWidget = goFace.transform.FindChild("EyeRightWidget").gameObject;
		goEyeLeftPos = goEyeLeftWidget.transform.localPosition;
		goEyeRightPos = goEyeRightWidget.transform.localPosition;
		goSweat = goFace.transform.FindChild("Sweat").gameObject;
		
		goHeadGroup = goCharaStand.transform.FindChild("Body-NoAnimation/HeadGroup").gameObject;
		v3HeadGroupPos = goHeadGroup.transform.localPosition;
		goNeck = goCharaStand.transform.FindChild("Body-NoAnimation/Neck").gameObject;
		goBody = goCharaStand.transform.FindChild("Body-NoAnimation").gameObject;
		v3Body = goBody.transform.localPosition;
		goArmLeftWidget = goCharaStand.transform.FindChild("Body-NoAnimation/ArmLeftWidget").gameObject;
		goArmRightWidget = goCharaStand.transform.FindChild("Body-NoAnimation/ArmRightWidget").gameObject;
		goArmLock = goCharaStand.transform.FindChild("Body-NoAnimation/ArmLock").gameObject;
		goShoulerLeftWidget = goCharaStand.transform.FindChild("Body-NoAnimation/ShoulerLeftWidget").gameObject;
		
		goChestRibbonWidget = goCharaStand.transform.FindChild("Body-NoAnimation/Chest/ChestRibbonWidget").gameObject;
		trChestRibbonWidget = goChestRibbonWidget.GetComponent<TweenRotation>();
	}
	
	void OnGUI()
	{
		GUI.TextField(rect1,string.Empty);
	}
	
    public void Start()
    {
		// breakEffect stores resetFlg when every item is broken, so the next launch clears item
		// progress before play continues.
		if(PlayerPrefs.GetInt("resetFlg") == 1) StartCoroutine("dataResetPrefs");
		
		if(bDebugFlg)
		{
			// The button is also handed to gDM.
			goResetBtn = gDM.goResetBtn = MyMethod._ObjectInstanceStartRetrun("Prefabs/Common/BtnResetWigdet",goUIPanel.transform);
		}
		
		
		GCtalkingframemanager = gameObject.GetComponent<TalkingFrameManager>();
		
		// After a clear, taps use the stronger clear tap value; breakEffect sets the same value
		// the moment everything breaks.
		if(gDM.clearFlg == 1) gSEM.iTapKeisu = gSEM.iTapKeisuClear;
		
		StartCoroutine("callTitle");
	}
	#endregion
	
	#region Screenshot
	void callOverlay()
	{
		goOverlay = MyMethod._ObjectInstanceStartRetrun("Prefabs/Common/ReadOverlay",goUIPanel.transform);
	}
	
	void delOverlay()
	{
		Destroy(goOverlay);
		goOverlay = null;
	}
	
	#endregion
	
	#region BG, BGM関連
	private Rect rect1;
	private string bgObjName = string.Empty;
	private string bgmName = string.Empty;
	
	public void callBgAndBGM( bool bBgmChangeFlg = false)
	{
		// Uses the device's local clock. Bands: 6 to 16 gives Bg1, 17 to 18 gives Bg2, and 19 to 5
		// gives Bg3.
		nowHour = System.DateTime.Now.Hour;
		
		bool isChange = false;
		// A branch is taken only when the band differs from the current background. For example,
		// at hour 18 with Bg1 showing, the second branch picks Bg2; a second call at hour 18
		// changes nothing.
		if(nowHour >= 6 && nowHour < 17 && bgObjName != "Bg1")
		{
			bgObjName = "Bg1";
			bgmName = "BGM1";
			isChange = true;
		}
		else if(nowHour >= 17 && nowHour < 19 && bgObjName != "Bg2")
		{
			bgObjName = "Bg2";
			bgmName = "BGM2";
			isChange = true;
		}
		else if(nowHour >= 19 || nowHour < 6)
		{
			if(bgObjName != "Bg3")
			{
			bgObjName = "Bg3";
			bgmName = "BGM3";
			isChange = true;
			}
		}
		
		// A band change destroys the old background and forces the music to restart.
		if(isChange)
		{
			// 古いBG削除
			Destroy(goBg);
			goBg = null;
			
			// BGM変更フラグ
			bBgmChangeFlg = true;
		}
		
		// BGM変更フラグON
		if(bBgmChangeFlg)
		{
			// BGM再生
			AudioManager.instance._BGM_StopALL();	// ---------- 停止
			AudioManager.instance._BGM_DestroyALL();// ---------- 破棄
			AudioManager.instance._BGM_SetData(bgmName, false);
			AudioManager.instance._BGM_Play(bgmName);// ---------- 再生
		}
		
		// BG変更フラグON
		if (!goBg)
		{
			// 背景用モデル生成
			goBg = MyMethod._ObjectInstanceStartRetrun("Prefabs/"+bgObjName,goUIPanel.transform);
		}
		else
		{
			goBg.SetActive(true);
		}
	}
	
	/// <summary>
	/// Always restarts the music. When the current background already matches the hour's band, each
	/// branch is skipped and bgmName keeps the track callBgAndBGM chose for it. For example, at
	/// hour 10 with Bg1 showing, BGM1 plays again.
	/// </summary>
	public void PlayBGM()
	{
		nowHour = System.DateTime.Now.Hour;
		
		if(nowHour >= 6 && nowHour < 17 && bgObjName != "Bg1")
		{
			bgmName = "BGM1";
		}
		else if(nowHour >= 17 && nowHour < 19 && bgObjName != "Bg2")
		{
			bgmName = "BGM2";
		}
		else if(nowHour >= 19 || nowHour < 6)
		{
			if(bgObjName != "Bg3")
			{
				bgmName = "BGM3";
			}
		}
		// BGM再生
		AudioManager.instance._BGM_StopALL();	// ---------- 停止
		AudioManager.instance._BGM_DestroyALL();// ---------- 破棄
		AudioManager.instance._BGM_SetData(bgmName, false);
		AudioManager.instance._BGM_Play(bgmName);// ---------- 再生
	}
	
	#endregion

    /// <summary>
    /// Title sequence. A full-screen dummy collider blocks input while the title and logo play a
    /// sound and voice and then fade out. The background, music and fever buttons are set up next.
    /// About 4.8 seconds in, a greeting plays, and only then are the idle timer, buttons and fever
    /// timer enabled.
    /// </summary>
    IEnumerator callTitle()
	{
		
		goDummyColliderFull = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/dummyColliderFull",goUIPanel.transform);
		
		goTitle = MyMethod._ObjectInstanceStartRetrun("Prefabs/Title/Title",goUIPanel.transform);
		goLogo = MyMethod._ObjectInstanceStartRetrun("Prefabs/Title/Logo",goUIPanel.transform);
		
		iTween.ShakePosition(goLogo,iTween.Hash("y",0.1f,"time", 0.5f,
                            "easeType", "linear","delay",0.3f));
		
		// Items are spawned behind the title so they are already in place when it fades.
		chkTutorialEnd();
		
		yield return new WaitForSeconds(0.8f);
		
		AudioManager.instance._SE_Play("jari", false);// ---------- 再生
		
		yield return new WaitForSeconds(1.0f);
		
		AudioManager.instance._SE_StopALL();
		AudioManager.instance._SE_DestroyALL();
		
		GCtalkingframemanager.playVoice("System/Title", 1);
		yield return new WaitForSeconds(1.5f);
		
		TweenAlpha.Begin(goTitle, 0.5f, 0);
		TweenAlpha.Begin(goLogo, 0.5f, 0);
		
		// Also sets nowHour, which the greeting choice below reads.
		callBgAndBGM(false);
		
		FTM.setSuperFeverBtn();
		FTM.setFeverBtn();
		
		yield return new WaitForSeconds(0.5f);

		Destroy(goTitle);
		Destroy(goLogo);
		goTitle = null;
		goLogo = null;
		
		Destroy(goDummyColliderFull);
		goDummyColliderFull = null;
		
		// Unloads assets no longer referenced now that the title objects are destroyed.
		Resources.UnloadUnusedAssets();
		
		yield return new WaitForSeconds(1.0f);
		
		AudioManager.instance._VOICE_Destroy(new string[] {"System/Title"});

		string voiceName = string.Empty;
		
		// No greeting during the tutorial. Greeting bands: 6 to 9 Morning, 11 to 12 Noon, 17 to 19
		// Night, and Start otherwise; for example hour 10 gives Start.
		if(gDM.iTutorialEndFlg == 1)
		{
			if(nowHour >= 6 && nowHour <= 9)
			{
				voiceName = "Morning";
			}
			else if(nowHour == 11 || nowHour == 12)
			{
				voiceName = "Noon";
			}
			else if(nowHour >= 17 && nowHour <= 19)
			{
				voiceName = "Night";
			}
			else
			{
				voiceName = "Start";
			}
			
			GCtalkingframemanager.playVoice("System/"+voiceName, 1);
			float fVoiceLength = AudioManager.instance._VOICE_ReturnAudioLength("System/"+voiceName);
			// Waits for the clip's length plus half a second before unloading the voice.
			yield return new WaitForSeconds(fVoiceLength + 0.5f);
			AudioManager.instance._VOICE_Destroy(new string[] {"System/"+voiceName});
		}
		bNonTapTimeAddFlg = true;
		BtnActController.MsButtonFlg = true;
		FTM.bTimeAddFlg = true;
	}
	
	/// <summary>
	/// Before the tutorial is done, only item 0 is spawned, with its counter and the tutorial
	/// panel, and the settings button waits for changeMsg. After the tutorial, the settings button
	/// is created at once. Both paths go on to callItems for items 1 and up.
	/// </summary>
	void chkTutorialEnd()
	{
		if(gDM.iTutorialEndFlg == 0)
		{
			goItem[0] = (GameObject) Instantiate(Resources.Load("Prefabs/GameSecne/Item/Item0"));
			MyMethod.setParrent(ref goItem[0],ref goUIPanel,Vector3.one,goItem[0].transform.localPosition);
			
			iItemChildNum[0] = goItem[0].transform.childCount;

			int iPartsNo = 1;
			
			// Children must be named Parts1 to PartsN; for example, an item with 3 children needs
			// Parts1, Parts2 and Parts3, stored at indices 0 to 2.
			for(int j = 0; j < iItemChildNum[0]; j++)
			{
				iPartsNo = j+1;
				goItemChild[0,j] = goItem[0].transform.FindChild("Parts"+iPartsNo).gameObject;
				goItemChildPos[0,j] = goItemChild[0,j].transform.localPosition;
			}
			
			
			
			goCounter[0] = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/Counter/Counter0",goUIPanel.transform);
			goGuage[0] = goCounter[0].transform.FindChild("Guage").gameObject;
			uisGuage[0] = goGuage[0].GetComponent<UISprite>();
			
			goTutorialPanel = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/Tutorial/TutorialPanel",goUIPanel.transform);
			
			getUISprite(ref uilCounter0,goCounter[0]);
			
			changeSprite(uilCounter0,gSEM.iItemEnduranceValue[0],gDM.iItemTapValue[0]);
		}
		else
		{
			goSettingBtn = MyMethod._ObjectInstanceStartRetrun("Prefabs/Common/BtnSettingWigdet",goUIPanel.transform);
		}
		
		
		callItems();
		
	}
	
	/// <summary>
	/// Maps an item number to its body part: 1 left arm, 2 left leg, 3 head, 4 neck, 5 body. Any
	/// other number falls back to goUIPanel.
	/// </summary>
	GameObject setItemParent(int iTargetNo)
	{
		GameObject goItemParent;
		
		switch(iTargetNo)
		{
		case 1:
			goItemParent = goArmLeftWidget;
			break;
		
		case 2:
			goItemParent = goLegLeftWidget;
			break;
		
		case 3:
			goItemParent = goHeadGroup;
			break;
		
		case 4:
			goItemParent = goNeck;
			break;
		
		case 5:
			goItemParent = goBody;
			break;
		
		default:
			goItemParent = goUIPanel;
			break;
		}
		
		return goItemParent;
	}
	
	/// <summary>
	/// Creates the visuals for items 1 and up that are not broken, and applies the effects of items
	/// that are already broken. The existence checks let it run again at start, after the tutorial
	/// and after a reset without duplicating objects.
	/// </summary>
	public void callItems()
	{
		for(int i = 0;i < gSEM.iMaxItemNum; i++)
		{
			// State 0 is intact and 9 is already showing the break image; slot 0 is handled in
			// chkTutorialEnd.
			if(gDM.iItemBreak[i] == 0 || gDM.iItemBreak[i] == 9)
			{
				if(i >= 1)
				{
					if(!goItem[i])
					{
						// Share of endurance used. For example, 45 taps of 50 gives 0.9; with a
						// threshold of 0.8, the break prefab Item{i}_Break is loaded instead of
						// the plain one.
						fTapPer = (float)gDM.iItemTapValue[i] / gSEM.iItemEnduranceValue[i];
						
						goParent = setItemParent(i);
						
						if(fTapPer >= gSEM.fBreakImgPersent)
						{
							goItem[i] = (GameObject) Instantiate(Resources.Load("Prefabs/GameSecne/Item/Break/Item"+i+"_Break"));
						}
						else
						{
							goItem[i] = (GameObject) Instantiate(Resources.Load("Prefabs/GameSecne/Item/Item"+i));
						}
						
						// Parented under the body part with scale one, keeping the prefab's own
						// local position, which is then stored as the rest position.
						MyMethod.setParrent(ref goItem[i],ref goParent,Vector3.one,goItem[i].transform.localPosition);
						goItemPos[i] = goItem[i].transform.localPosition;
						
						iItemChildNum[i] = goItem[i].transform.childCount;
						
						int iPartsNo = 0;
						for(int j = 0; j < iItemChildNum[i]; j++)
						{
							iPartsNo = j+1;
							goItemChild[i,j] = goItem[i].transform.FindChild("Parts"+iPartsNo).gameObject;
							goItemChildPos[i,j] = goItemChild[i,j].transform.localPosition;
						}
					}
					
					goParent = null;
					
					// Counters and gauges only appear once the tutorial is finished.
					if(gDM.iTutorialEndFlg == 1)
					{
						if(!goCounter[i])
						{
							goCounter[i] = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/Counter/Counter"+i,goUIPanel.transform);
						}
						goGuage[i] = goCounter[i].transform.FindChild("Guage").gameObject;
						uisGuage[i] = goGuage[i].GetComponent<UISprite>();
						
						if(fTapPer == 1f)
						{
							uisGuage[i].fillAmount = 1f;
						}
						else
						{
							// The gauge shows what is left; for example, a ratio of 0.3 fills it
							// to 0.7.
							uisGuage[i].fillAmount = 1f - fTapPer;
						}
						
							switch(i)
							{
							case 1:
								getUISprite(ref uilCounter1,goCounter[i]);
								changeSprite(uilCounter1,gSEM.iItemEnduranceValue[i],gDM.iItemTapValue[i]);
								break;
							case 2:
								getUISprite(ref uilCounter2,goCounter[i]);
								changeSprite(uilCounter2,gSEM.iItemEnduranceValue[i],gDM.iItemTapValue[i]);
								break;
							case 3:
								getUISprite(ref uilCounter3,goCounter[i]);
								changeSprite(uilCounter3,gSEM.iItemEnduranceValue[i],gDM.iItemTapValue[i]);
								break;
							case 4:
								getUISprite(ref uilCounter4,goCounter[i]);
								changeSprite(uilCounter4,gSEM.iItemEnduranceValue[i],gDM.iItemTapValue[i]);
								break;
							case 5:
								getUISprite(ref uilCounter5,goCounter[i]);
								changeSprite(uilCounter5,gSEM.iItemEnduranceValue[i],gDM.iItemTapValue[i]);
								break;
							}
					}
				}
			}
			
			// Applies the effects of an item broken in a previous session: item 1 swaps both arms
			// for the arm lock, item 3 enables blinking, and the item number leaves iRandomTarget
			// so randomTap can no longer pick it.
			if(gDM.iItemBreak[i] == 1)
			{
				if(i == 1)
				{
					goArmLeftWidget.SetActive(false);
					goArmRightWidget.SetActive(false);
					goArmLock.SetActive(true);
				}
				else if(i == 3)
				{
					bMabatakiFlg = true;
				}
					
				for(int k = 0; k < gDM.iRandomTarget.Count;k++)
				{
					if(gDM.iRandomTarget[k] == i)
					{
						gDM.iRandomTarget.RemoveAt(k);
					}
				}
			}
		}
		
		// The shoulder item is created once per character; callItems runs at start, after the
		// tutorial and after a reset.
		if(!goItemSholder)
		{
			goItemSholder = (GameObject) Instantiate(Resources.Load("Prefabs/GameSecne/Item/Item6"));
			MyMethod.setParrent(ref goItemSholder,ref goShoulerLeftWidget,Vector3.one,goItemSholder.transform.localPosition);
		}
		
	}
	
	/// <summary>
	/// Binds the label on the counter's "Number" child; ref lets it set whichever uilCounter field
	/// is passed.
	/// </summary>
	void getUISprite(ref UILabel uilCounter,GameObject goTarget)
	{
		uilCounter = goTarget.transform.FindChild("Number").gameObject.GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Shows endurance minus taps without clamping, for example 50 minus 12 shows "38";
	/// changeSpriteForTap is the clamped variant used after taps.
	/// </summary>
	void changeSprite(UILabel uilCounter,int iEnduranceValue,int iTapValue)
	{
		iRemainingNo = iEnduranceValue - iTapValue;
		sRemainingNo = iRemainingNo.ToString();
		
		uilCounter.text = sRemainingNo;
	}
	
	#region EDIT
	
	/// <summary>
	/// Creates the black overlay on demand and tweens its alpha. With the destroy flag, the object
	/// is destroyed after the tween and the field is cleared at once, so the next call creates a
	/// fresh one.
	/// </summary>
	public void blackAlpha(float fChangeTime = 1f,float fChangeAlpha = 1f,bool bDestroyFlg = false)
	{
		if(!goBlack)
		{
			goBlack = MyMethod._ObjectInstanceStartRetrun("Prefabs/Black",goUIPanel.transform);
		}
		TweenAlpha.Begin(goBlack, fChangeTime, fChangeAlpha);
		if(bDestroyFlg)
		{
			Destroy(goBlack,fChangeTime);
			goBlack = null;
			Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Same pattern as blackAlpha for the white overlay; dataResetPrefs fades it in over 0.5
	/// seconds and later out with the destroy flag.
	/// </summary>
	public void whiteAlpha(float fChangeTime = 1f,float fChangeAlpha = 1f,bool bDestroyFlg = false)
	{
		if(!goWhite)
		{
			goWhite = MyMethod._ObjectInstanceStartRetrun("Prefabs/White",goUIPanel.transform);
		}
		TweenAlpha.Begin(goWhite, fChangeTime, fChangeAlpha);
		if(bDestroyFlg)
		{
			Destroy(goWhite,fChangeTime);
			goWhite = null;
		}
	}
	
	/// <summary>
	/// Checks the stored ending flags ED1 up to ED(iGalleryNum minus 1); for example, with
	/// iGalleryNum 6 it checks ED1 to ED5. The final ending's flag is set separately in
	/// breakEffect.
	/// </summary>
	public bool galleryCompChk()
	{
		for(int i = 1;i < gDM.iGalleryNum; i ++)
		{
			if(PlayerPrefs.GetInt("ED" + i) == 0)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// True only when every slot, including tutorial slot 0, is in state 1; items in state 9 do not
	/// count.
	/// </summary>
	public bool breakCompChk()
	{
		for(int i = 0;i < gSEM.iMaxItemNum;i ++)
		{
			if(gDM.iItemBreak[i] != 1)
			{
				return false;
			}
		}
		
		return true;
	}
	#endregion

	public void callDummyColliderFull()
	{
		goDummyColliderFull = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/DummyColliderFull",goUIPanel.transform);
	}
	#region Setting
	
	/// <summary>
	/// Opens settings, but not during fever, super fever or a break effect. It blocks taps, pauses
	/// the idle and fever timers, greys out rewards already claimed, and hides the items, character
	/// and settings button until closeSettingPanel.
	/// </summary>
	public void callSetting()
	{
		if(FTM.bFeverTimeFlg || FTM.bSuperFeverTimeFlg || bEffectFlg)
		{
			return;
		}
		
		bTapOKFlg = false;
		AdsManager.instance.ctrlShowIcon(1,true);
		iSettingShowCnt ++;
		// Openings 1 and 2 only count; opening 3 shows the interstitial and resets the count.
		if(iSettingShowCnt % 3 == 0)
		{
			iSettingShowCnt = 0;
			AdsManager.instance.ctrlShowIntersU(true);
		}
		
		GCtalkingframemanager.hideSerif();
		FTM.delFairy();
		FTM.bTimeAddFlg = false;
		bNonTapTimeAddFlg = false;
		
		goSettingPanel = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/SettingPanel",goUIPanel.transform);
		
		goSoundSettingBtn = goSettingPanel.transform.FindChild("Btn/Sound").gameObject;
		uisSoundSettingBtn = goSoundSettingBtn.GetComponent<UISprite>();
		
		
		if(!gDM.bSoundFlg)
		{
			uisSoundSettingBtn.spriteName = "button_off";
		}
		
		// A review already given, or a share already made today, greys the button and disables its
		// collider so it cannot be pressed.
		if(gDM.getReviewFlg() == 1)
		{
			goReviewBtn = goSettingPanel.transform.FindChild("Btn/Review").gameObject;
			uisReviewBtn = goReviewBtn.GetComponent<UISprite>();
			uisReviewBtn.color = new Color(0.2f,0.2f,0.2f,1f);
			bcReviewBtn = goReviewBtn.GetComponent<BoxCollider>();
			bcReviewBtn.enabled = false;
		}
		
		if(!chkTweetDate())
		{
			goTwitterBtn = goSettingPanel.transform.FindChild("Btn/Twitter").gameObject;
			uisTwitterBtn = goTwitterBtn.GetComponent<UISprite>();
			uisTwitterBtn.color = new Color(0.2f,0.2f,0.2f,1f);
			bcTwitterBtn = goTwitterBtn.GetComponent<BoxCollider>();
			bcTwitterBtn.enabled = false;
		}
		
		if(!chkLineDate())
		{
			goLineBtn = goSettingPanel.transform.FindChild("Btn/Line").gameObject;
			uisLineBtn = goLineBtn.GetComponent<UISprite>();
			uisLineBtn.color = new Color(0.2f,0.2f,0.2f,1f);
			bcLineBtn = goLineBtn.GetComponent<BoxCollider>();
			bcLineBtn.enabled = false;
		}
		
		FTM.showHideFeverBtn(false);
		itemOnOff(false);
		goCharaStand.SetActive(false);
		goSettingBtn.SetActive(false);
	}
	
	/// <summary>
	/// While gDM.bGalleryFlg is set the scene stays hidden, because callGallery calls this and
	/// shows the gallery in its place; otherwise timers, items, character, settings button, fever
	/// buttons and taps all come back.
	/// </summary>
	public void closeSettingPanel()
	{
		AdsManager.instance.ctrlShowIcon(1,false);
		if(!gDM.bGalleryFlg)
		{
			bNonTapTimeAddFlg = true;
			FTM.bTimeAddFlg = true;
			
			AudioManager.instance._SE_Play("Cancel", false);// ---------- 再生
			
			itemOnOff(true);
			goCharaStand.SetActive(true);
			goSettingBtn.SetActive(true);
			
			FTM.showHideFeverBtn(true);
			bTapOKFlg = true;
		}
		AudioManager.instance._VOICE_Destroy(new string[] {"System/Setting"});
		BtnActController.MsButtonFlg = true;
		Destroy(goSettingPanel);
		goSettingPanel = null;
		Resources.UnloadUnusedAssets();
		
	}
	#endregion
	
	#region Tap Method
	/// <summary>
	/// Cancels pending leg toggles, stops both leg animations, then flips each leg's sprite. From
	/// the plain sprite it changes to the mogaki sprite only when item 2 is broken; from any other
	/// sprite it goes back to plain.
	/// </summary>
	public void changeLegSprite()
	{
		uisaLegLeft.enabled = false;
		uisaLegRight.enabled = false;
		
		if(IsInvoking("rightLegAnimationOnOff"))
		{
			CancelInvoke("rightLegAnimationOnOff");
		}
		
		if(IsInvoking("leftLegAnimationOnOff"))
		{
			CancelInvoke("leftLegAnimationOnOff");
		}
		
		if(uisLegRight.spriteName == "leg_rite")
		{
			if(gDM.iItemBreak[2] == 1)
			{
				uisLegRight.spriteName = "leg_rite_mogaki";
			}
		}
		else
		{
			uisLegRight.spriteName = "leg_rite";
		}
		
		if(uisLegLeft.spriteName == "leg_left")
		{
			if(gDM.iItemBreak[2] == 1)
			{
				uisLegLeft.spriteName = "leg_left_mogaki";
			}
		}
		else
		{
			uisLegLeft.spriteName = "leg_left";
		}
	}
	
	/// <summary>
	/// Shows or hides items 1 and up that are not broken, with their counters. Broken items have
	/// already been destroyed, so they are skipped.
	/// </summary>
	public void itemOnOff (bool bOnOff)
	{
		for(int i = 0;i < gSEM.iMaxItemNum; i ++)
		{
			if(gDM.iItemBreak[i] == 0 || gDM.iItemBreak[i] == 9)
			{
				if(i >= 1)
				{
					goItem[i].SetActive(bOnOff);
					goCounter[i].SetActive(bOnOff);
				}
			}
		}
	}
	
	public void autoMove()
	{
		bAutoFlg = true;
		randomTap();
	}
	
	/// <summary>
	/// Ignored during the tutorial or while taps are blocked; otherwise it plays the character's
	/// move animation, sends a random tap and plays a sound.
	/// </summary>
	public void girlTap()
	{
		if(gDM.iTutorialEndFlg == 0 || !bTapOKFlg)
		{
			return;
		}
		
		bGirlTapFlg = true;
		CM.autoAnimationStop();
		CM.AnimeName = "CharaStand@Move";
		CM.playAnimation();
		randomTap();
		AudioManager.instance._SE_PlayVolume("puyon1", 0.25f, false);// ---------- 再生
	}
	
	/// <summary>
	/// Picks one item number from iRandomTarget, the list of targets not yet broken. The integer
	/// Random.Range excludes its upper bound, so each entry can be chosen; a single entry is used
	/// directly.
	/// </summary>
	public void randomTap()
	{
		if(gDM.iTutorialEndFlg == 0 || !bTapOKFlg)
		{
			return;
		}
		
		if(gDM.iRandomTarget.Count >= 2)
		{
			iRandomNumber = gDM.iRandomTarget[Random.Range(0, gDM.iRandomTarget.Count)];
		}
		else
		{
			iRandomNumber = gDM.iRandomTarget[0];
		}
		// Started by name with the item number as its argument.
		StartCoroutine("itemTap",iRandomNumber);
	}
	
	/// <summary>
	/// Toggles the left leg animation; turning it off also rewinds it and restores the plain
	/// sprite.
	/// </summary>
	void leftLegAnimationOnOff()
	{
		if(uisaLegLeft.enabled)
		{
			uisaLegLeft.enabled = false;
			uisaLegLeft.ResetToBeginning();
			uisLegLeft.spriteName = "leg_left";
		}
		else
		{
			uisaLegLeft.enabled = true;
		}
	}
	void rightLegAnimationOnOff()
	{
		if(uisaLegRight.enabled)
		{
			uisaLegRight.enabled = false;
			uisaLegRight.ResetToBeginning();
			uisLegRight.spriteName = "leg_rite";
		}
		else
		{
			uisaLegRight.enabled = true;
		}
	}
	
    /// <summary>
    /// Handles one tap on an item: it adds the tap value, saves it, updates the gauge and counter,
    /// shakes the item and then either breaks it, swaps in its break image or plays speech.
    /// </summary>
    public IEnumerator itemTap(int iTargetNo = 0)
	{
		// && binds tighter than ||, so it returns when the tutorial is running and the target is
		// not item 0, when taps are blocked, or when the item has no endurance left.
		if(gDM.iTutorialEndFlg == 0 && iTargetNo != 0 || !bTapOKFlg || gSEM.iItemEnduranceValue[iTargetNo] - gDM.iItemTapValue[iTargetNo] <= 0)
		{
			yield break;
		}
		
		resetMabataki();
		
		// iTapKeisu can include fever multipliers. For example, with a value of 2 a count of 48
		// becomes 50.
		gDM.iItemTapValue[iTargetNo] += gSEM.iTapKeisu;
		
		// The tap key contains a space ("iItem 3TapValue") while the break key does not
		// ("iItem3Break"); the reset methods write the same keys.
		PlayerPrefs.SetInt("iItem " + iTargetNo + "TapValue",gDM.iItemTapValue[iTargetNo]);
		PlayerPrefs.Save();
		
		fTapPer = (float)gDM.iItemTapValue[iTargetNo] / gSEM.iItemEnduranceValue[iTargetNo];
		
		fNonTapTime = 0f;
		bNonTapTimeAddFlg = false;
		
		string serifType = string.Empty;
		
		if(bAutoFlg)
		{
			AudioManager.instance._SE_PlayVolume("jari", 0.3f, false);// ---------- 再生
			
			// Past the break-image threshold, Random.Range(1, 4) returns 1 to 3, so "LittleMore"
			// is chosen 1 time in 3 and "Auto" otherwise; below the threshold, tap counts that are
			// multiples of 15 pick "Hour".
			if(fTapPer >= gSEM.fBreakImgPersent)
			{
				int iJudgeNo = Random.Range(1, 4);
				
				if(iJudgeNo >= 3)
				{
					serifType = "LittleMore";
				}
				else
				{
					serifType = "Auto";
				}
				
			}
			else if(gDM.iItemTapValue[iTargetNo] % 15 == 0)
			{
				serifType = "Hour";
			}
			else
			{
				serifType = "Auto";
			}
			
			// Auto taps wait 1.5 seconds before the character animation and sound, which stops
			// after 3 seconds.
			yield return new WaitForSeconds(1.5f);
			
			CM.StartCoroutine("autoAnimationStart",iTargetNo);
			CM.Invoke("autoAnimationStop",3f);
			
			tapSE();
			
			// With item 2 broken, every 12th tap makes the legs struggle if the left leg is idle.
			// The left leg starts now; the right one starts after a delay of 0, or of 0.2 to 0.5
			// seconds, since smaller draws become 0. Both stop 2 seconds after they start; for
			// example, a 0.35 second delay runs the right leg from 0.35 to 2.35 seconds.
			if(gDM.iItemBreak[2] == 1)
			{
				if(gDM.iItemTapValue[iTargetNo] % 12 == 0 && !uisaLegLeft.enabled)
				{
					uisaLegLeft.enabled = false;
					uisaLegRight.enabled = false;
					uisLegLeft.spriteName = "leg_left";
					uisLegRight.spriteName = "leg_rite";
					leftLegAnimationOnOff();
					
					fDelayTime = Random.Range(0f,0.5f);
					
					if(fDelayTime < 0.2f)
					{
						fDelayTime = 0f;
					}
					Invoke("rightLegAnimationOnOff",fDelayTime);
					
					Invoke("leftLegAnimationOnOff",2f);
					Invoke("rightLegAnimationOnOff",2f + fDelayTime);
				}
			}
		}
		else if(bGirlTapFlg)
		{
			// A girl tap cancels any pending autoMove invoke.
			if(IsInvoking("autoMove")) CancelInvoke("autoMove");
			serifType = "GirlTap";
			if(gDM.iItemBreak[2] == 1)
			{
				if(gDM.iItemTapValue[iTargetNo] % 12 == 0 && !uisaLegLeft.enabled)
				{
					uisaLegLeft.enabled = false;
					uisaLegRight.enabled = false;
					uisLegLeft.spriteName = "leg_left";
					uisLegRight.spriteName = "leg_rite";
					leftLegAnimationOnOff();
					
					fDelayTime = Random.Range(0f,0.5f);
					
					if(fDelayTime < 0.2f)
					{
						fDelayTime = 0f;
					}
					Invoke("rightLegAnimationOnOff",fDelayTime);
					
					Invoke("leftLegAnimationOnOff",2f);
					Invoke("rightLegAnimationOnOff",2f + fDelayTime);
				}
			}
		}
		else
		{
			tapSE();
			if(IsInvoking("autoMove")) CancelInvoke("autoMove");
			
			// A direct item tap says "Rare" when items 3, 4 and 5 are all broken and the tap count
			// is a multiple of 5.
			if(gDM.iItemBreak[3] == 1 && gDM.iItemBreak[4] == 1 && gDM.iItemBreak[5] == 1 && gDM.iItemTapValue[iTargetNo] % 5 == 0)
			{
				serifType = "Rare";
			}
			else
			{
				serifType = "ItemTap";
			}
		}
		
		GameObject particles = (GameObject)Instantiate(goTapEffect);
		// The particle is parented to the panel with the extra "Under" argument, placed at
		// effectPos below, and destroyed one second later.
		MyMethod.setParrent(ref particles,ref goUIPanel,Vector3.one,Vector3.zero,"Under");
		
		uisGuage[iTargetNo].fillAmount = 1f - fTapPer;
		
		switch(iTargetNo)
		{
		case 0:
			changeSpriteForTap (uilCounter0,gSEM.iItemEnduranceValue[iTargetNo],gDM.iItemTapValue[iTargetNo]);
			effectPos = Vector3.zero;
			break;
		case 1:
			changeSpriteForTap (uilCounter1,gSEM.iItemEnduranceValue[iTargetNo],gDM.iItemTapValue[iTargetNo]);
			effectPos = Item1Pos;
			break;
		case 2:
			changeSpriteForTap (uilCounter2,gSEM.iItemEnduranceValue[iTargetNo],gDM.iItemTapValue[iTargetNo]);
			effectPos = Item2Pos;
			break;
		case 3:
			changeSpriteForTap (uilCounter3,gSEM.iItemEnduranceValue[iTargetNo],gDM.iItemTapValue[iTargetNo]);
			effectPos = Item3Pos;
			break;
		case 4:
			changeSpriteForTap (uilCounter4,gSEM.iItemEnduranceValue[iTargetNo],gDM.iItemTapValue[iTargetNo]);
			effectPos = Item4Pos;
			break;
		case 5:
			changeSpriteForTap (uilCounter5,gSEM.iItemEnduranceValue[iTargetNo],gDM.iItemTapValue[iTargetNo]);
			effectPos = Item5Pos;
			break;
		}
		particles.transform.localPosition = effectPos;
		
		StartCoroutine("shakeItem",iTargetNo);
	
		// Endurance is used up: the item is marked broken and saved, the break effect starts, taps
		// are blocked and the item leaves the random pool. For item 1, the arms change to the arm
		// lock one second later.
		if(gSEM.iItemEnduranceValue[iTargetNo] - gDM.iItemTapValue[iTargetNo] <= 0)
		{
			BtnActController.MsButtonFlg = false;
			
			gDM.iItemBreak[iTargetNo] = 1;
			
			PlayerPrefs.SetInt("iItem" +iTargetNo+"Break",1);
			PlayerPrefs.Save();
			
			StartCoroutine("breakEffect",iTargetNo);
			
			bTapOKFlg = false;
			
			
			for(int i = 0; i < gDM.iRandomTarget.Count;i++)
			{
				if(gDM.iRandomTarget[i] == iTargetNo)
				{
					gDM.iRandomTarget.RemoveAt(i);
				}
			}
			
			if(iTargetNo == 1)
			{
				yield return new WaitForSeconds(1);
				goArmLeftWidget.SetActive(false);
				goArmRightWidget.SetActive(false);
				goArmLock.SetActive(true);
			}
		}
		else if(fTapPer >= gSEM.fBreakImgPersent && gDM.iItemBreak[iTargetNo] == 0)
		{
			gDM.iItemBreak[iTargetNo] = 9;
			
			PlayerPrefs.SetInt("iItem" +iTargetNo+"Break",9);
			Destroy(goItem[iTargetNo]);
			goItem[iTargetNo] = null;
			Resources.UnloadUnusedAssets();
			
			goParent = setItemParent(iTargetNo);
			
			goItem[iTargetNo] = (GameObject) Instantiate(Resources.Load("Prefabs/GameSecne/Item/Break/Item"+iTargetNo+"_Break"));
			
			MyMethod.setParrent(ref goItem[iTargetNo],ref goParent,Vector3.one,goItem[iTargetNo].transform.localPosition);
			
			iItemChildNum[iTargetNo] = goItem[iTargetNo].transform.childCount;
			
			int iPartsNo = 1;
			for(int i = 0; i < iItemChildNum[iTargetNo]; i++)
			{
				iPartsNo = i+1;
				goItemChild[iTargetNo,i] = goItem[iTargetNo].transform.FindChild("Parts"+iPartsNo).gameObject;
				goItemChildPos[iTargetNo,i] = goItemChild[iTargetNo,i].transform.localPosition;
			}
			
			if(gDM.iTutorialEndFlg == 1)
			{
				bNonTapTimeAddFlg = true;
				GCtalkingframemanager.StartTalking("ItemTapChangeImg");
			}
		}
		else
		{
			if(gDM.iTutorialEndFlg == 1)
			{
				bNonTapTimeAddFlg = true;
				if(GCtalkingframemanager.bVoiceOKFlg)
				{
					if(FTM.bFeverTimeFlg || FTM.bSuperFeverTimeFlg)
					{
						GCtalkingframemanager.StartTalking("FeverTime");
					}
					else
					{
						GCtalkingframemanager.StartTalking(serifType);
					}
				}
			}
			else
			{
				 // During the tutorial the instruction panel hides once more than 10% is used; for
				 // example, 2 taps of 10 gives 0.2.
				 if(fTapPer > 0.1f && goTutorialPanel.activeSelf)
				{
					goTutorialPanel.SetActive(false);
				}
			}
		}
		
		bAutoFlg = false;
		bGirlTapFlg = false;

		yield return new WaitForSeconds(1f);
		
		Destroy(particles);
		particles = null;
		
		// Restarts the blink timer so the face does not change right after the reaction.
		fBlinkTime = 0f;
	}

	
	/// <summary>
	/// Shakes the tapped item's parts for 0.1 seconds and puts them back after 0.2 seconds. During
	/// fever it shakes every unbroken item and the whole panel instead.
	/// </summary>
	IEnumerator shakeItem(int iTargetNo)
	{
		fShakeX = 0.02f;
		fShakeY = 0.01f;
		
		if(!FTM.bFeverTimeFlg && !FTM.bSuperFeverTimeFlg)
		{
			for(int i = 0;i < iItemChildNum[iTargetNo]; i++)
			{
				// The integer overload returns -1 or 0, and 0 becomes 1, so each draw is a random
				// sign. It is multiplied into the running values, so for draws -1, 1, -1 the parts
				// get x offsets of -0.02, -0.02 and 0.02.
				iShakeKeisu = Random.Range(-1,1);
				if(iShakeKeisu == 0) iShakeKeisu = 1;
				fShakeX *= iShakeKeisu;
				fShakeY *= iShakeKeisu;
				
				
				
				iTween.ShakePosition(goItemChild[iTargetNo,i],iTween.Hash("x",fShakeX,"y",fShakeY,"time", 0.1f,
                            "easeType", "linear"));
			}

			// Item 5 also wiggles the chest ribbon; afterwards its rotation is set back to zero.
			if(iTargetNo == 5)
			{
				trChestRibbonWidget.enabled = true;
			}
			
			yield return new WaitForSeconds(0.2f);
			
			for(int i = 0;i < iItemChildNum[iTargetNo]; i++)
			{
				goItemChild[iTargetNo,i].transform.localPosition = goItemChildPos[iTargetNo,i];
			}
			
			
			if(iTargetNo == 5)
			{
				trChestRibbonWidget.enabled = false;
				goChestRibbonWidget.transform.eulerAngles = Vector3.zero;
			}
		}
		else
		{
			for(int j = 1; j < gSEM.iMaxItemNum; j++)
			{
				if(gDM.iItemBreak[j] != 1)
				{
					for(int i = 0; i < iItemChildNum[j]; i++)
					{
						iShakeKeisu = Random.Range(-1,1);
						if(iShakeKeisu == 0) iShakeKeisu = 1;
						fShakeX *= iShakeKeisu;
						fShakeY *= iShakeKeisu;
						
						iTween.ShakePosition(goItemChild[j,i],iTween.Hash("x",fShakeX,"y",fShakeY,"time", 0.1f,
                            "easeType", "linear"));
						}
				}
			}
			
			iTween.ShakePosition(goUIPanel,iTween.Hash("x",fShakeX,"y",fShakeY,"time", 0.1f,
                            "easeType", "linear"));
			
			
			yield return new WaitForSeconds(0.2f);
			
			// Part positions are restored from the stored rest positions after iTween is stopped,
			// so no shake offset remains.
			for(int j = 0; j < gSEM.iMaxItemNum; j++)
			{
				if(gDM.iItemBreak[j] != 1)
				{
					for(int i = 0;i < iItemChildNum[j]; i++)
					{
						iTween.Stop(goItemChild[j,i]);
						goItemChild[j,i].transform.localPosition = goItemChildPos[j,i];
					}
				}
			}
			
			goUIPanel.transform.localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Starts an ending. It stops timers, blinking and buttons, and destroys the character outside
	/// the gallery or only hides it inside. It chooses the ending music and shows a white cover and
	/// a mask. After one second it plays the final ending when the target equals iGalleryNum, or
	/// else the ending prefab for that number with its dialogue.
	/// </summary>
	IEnumerator endingPlay(int iTargetNo)
	{
		if(bEndingPlay) yield break;
		bEndingPlay = true;
		
		FTM.showHideFeverBtn(false);
		FTM.bTimeAddFlg = false;
		bNonTapTimeAddFlg = false;
		bMabatakiFlg = false;
		StopCoroutine("WaitForIt");
		StopCoroutine("moveEyes");
		fBlinkTime = 0f;
		
		if(!gDM.bGalleryFlg)
		{
			Destroy(goCharaStand);
			goCharaStand = null;
			Destroy(goItemSholder);
			goItemSholder = null;
			Resources.UnloadUnusedAssets();
		}
		else
		{
			goCharaStand.SetActive(false);
		}
		
		if(goOverlay)goOverlay.SetActive(false);
		goBg.SetActive(false);
		itemOnOff(false);
		goSettingBtn.SetActive(false);
		
		
		// BGM再生
		AudioManager.instance._BGM_StopALL();	// ---------- 停止
		AudioManager.instance._BGM_DestroyALL();// ---------- 破棄
		// Endings 3 and 4 share one track, 6 uses TRUE, and the others use "END" followed by the
		// number.
		if(iTargetNo == 3 || iTargetNo == 4)
		{
			AudioManager.instance._BGM_SetData("END3_4", false);
			AudioManager.instance._BGM_Play("END3_4");// ---------- 再生
		}
		else if(iTargetNo == 6)
		{
			AudioManager.instance._BGM_SetData("TRUE", false);
			AudioManager.instance._BGM_Play("TRUE");// ---------- 再生
		}
		else
		{
			AudioManager.instance._BGM_SetData("END" + iTargetNo, false);
			AudioManager.instance._BGM_Play("END" + iTargetNo);// ---------- 再生
		}
		
		goEDWhite = MyMethod._ObjectInstanceStartRetrun("Prefabs/WhiteForOpEd",goUIPanel.transform);
		
		goMask = (GameObject) Instantiate(Resources.Load("Prefabs/ED/EDMask"));
		MyMethod.setParrent(ref goMask,ref goUIPanel,Vector3.one,goMask.transform.localPosition);
		
		yield return new WaitForSeconds(1);
		
		if(iTargetNo == gDM.iGalleryNum)
		{
			StartCoroutine("playTrueEnd");
		}
		else
		{
			goED = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/ED"+iTargetNo,goUIPanel.transform);
			
			TweenAlpha.Begin(goEDWhite, 1f, 0);
			
			yield return new WaitForSeconds(1);
			
			GCtalkingframemanager.EDTalk(iTargetNo);
		}
	}
	
	/// <summary>
	/// Final ending sequence. Buttons and the ending button stay disabled for about 5.5 seconds,
	/// until the eyelid layer fades and the character has moved along "NikoPath" for one second.
	/// </summary>
	IEnumerator playTrueEnd()
	{
		BtnActController.MsButtonFlg = false;
		
		yield return new WaitForSeconds(1);
		
		TweenAlpha.Begin(goEDWhite, 1f, 0);
		
		GCtalkingframemanager.EDTalk(6);
		
		GCtalkingframemanager.goEDBtn.SetActive(false);
		
		goMabuta = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/MabutaWidget",goUIPanel.transform);

		goTrueEDBg = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/TrueEDBg",goUIPanel.transform);
		
		yield return new WaitForSeconds(1);
		
		goEDChara = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/EDNiko",goUIPanel.transform);
		gbmEDChara = goEDChara.GetComponent<GameButtonManager>(); 
		
		goEDCharaEye = goEDChara.transform.FindChild("Eyes").gameObject;
		uisEDCharaEye = goEDCharaEye.GetComponent<UISprite>();
		goEDCharaMouth = goEDChara.transform.FindChild("Mouth").gameObject;
		uisEDCharaMouth = goEDCharaMouth.GetComponent<UISprite>();
		
		goEDCharaEye2 = goEDChara.transform.FindChild("Eyes2").gameObject;
		uisEDCharaEye2 = goEDCharaEye2.GetComponent<UISprite>();
		goEDCharaMouth2 = goEDChara.transform.FindChild("Mouth2").gameObject;
		uisEDCharaMouth2 = goEDCharaMouth2.GetComponent<UISprite>();
		
		yield return new WaitForSeconds(3.5f);
		
		TweenAlpha.Begin(goMabuta, 1f, 0);
		iTween.MoveTo(goEDChara, iTween.Hash("path",iTweenPath.GetPath("NikoPath"), "time",1,
								"easetype","linear"));
		
		BtnActController.MsButtonFlg = true;
		GCtalkingframemanager.goEDBtn.SetActive(true);
		
	}
	
	/// <summary>
	/// Only runs for a normal ending, where both the ending object and the mask exist. It removes
	/// the voices and dialogue, fades both out over one second and then destroys them.
	/// </summary>
	IEnumerator delEndingObj()
	{
		if(goED && goMask)
		{
			AudioManager.instance._VOICE_DestroyALL();
			
			Destroy(GCtalkingframemanager.goSerifED);
			GCtalkingframemanager.goSerifED = null;
			Destroy(GCtalkingframemanager.goEDBtn);
			GCtalkingframemanager.goEDBtn = null;
			
			Destroy(goEDWhite);
			goEDWhite = null;
			TweenAlpha.Begin(goED, 1f, 0);
			TweenAlpha.Begin(goMask, 1f, 0);
			yield return new WaitForSeconds(1);
			Destroy(goED);
			goED = null;
			Destroy(goMask);
			goMask = null;
			
			Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Runs when an ending is finished. The ending objects are removed in the gallery, on the very
	/// first ending or when the final ending was just unlocked; in other cases the ending stays
	/// behind the clear-reset button. Outside the gallery it shows an interstitial and the matching
	/// message, and it marks the first ending as seen.
	/// </summary>
	void endingTap (int iTargetNo)
	{
		if(gDM.bGalleryFlg || PlayerPrefs.GetInt("iFirstEDFlg") == 0 || bTrueEDApFlg)
		{
			StartCoroutine("delEndingObj");
		}
		if(!gDM.bGalleryFlg)
		{
			AdsManager.instance.ctrlShowIntersU(true);
			
			if(PlayerPrefs.GetInt("iFirstEDFlg") == 0)
			{
				goClearMsg = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/ClearMsg",goUIPanel.transform);
				PlayerPrefs.SetInt("iFirstEDFlg",1);
				PlayerPrefs.Save();
			}
			else if(bTrueEDApFlg)
			{
				goGalleryMsg = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/GalleryMsg",goUIPanel.transform);
				bTrueEDApFlg = false;
			}
			
			if(GCtalkingframemanager.goSerifED)
			{
				Destroy(GCtalkingframemanager.goEDBtn);
				GCtalkingframemanager.goEDBtn = null;
				
				Destroy(GCtalkingframemanager.goSerifED);
				GCtalkingframemanager.goSerifED = null;
			}
			
			goClearResetBtn = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/BtnClearResetWigdet",goUIPanel.transform);
		}
		else
		{
			goBg.SetActive(true);
			PlayBGM();
			goOverlay.SetActive(true);
		}
		bEndingPlay = false;
	}
	
	/// <summary>
	/// Two steps driven by the final-ending character's button. Step 1 shows the hearts and logo
	/// and rewires the button to call this method again with 2. Step 2 restores the scene, fades
	/// out the leftovers and restarts the music.
	/// </summary>
	IEnumerator endTrueEnding(int iStep)
	{
		if(iStep == 1)
		{
			AudioManager.instance._VOICE_DestroyALL();
			
			Destroy(GCtalkingframemanager.goSerifED);
			GCtalkingframemanager.goSerifED = null;
			Destroy(GCtalkingframemanager.goEDBtn);
			GCtalkingframemanager.goEDBtn = null;
			
			Destroy(goMabuta);
			goMabuta = null;
			
			goHearts = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/Hearts",goUIPanel.transform);
			Destroy(goHearts,2f);
			// The hearts destroy themselves after 2 seconds; the field is cleared at once, so step
			// 2 does not keep a reference to them.
			goHearts = null;
			
			goEDLogo = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/ED6Logo",goUIPanel.transform);
			
			gbmEDChara.intArgument = 2;
			gbmEDChara.functionName = "endTrueEnding";
		}
		else if(iStep == 2)
		{
			goOverlay.SetActive(true);
			goBg.SetActive(true);
			goSettingBtn.SetActive(true);

			for(int i = 0;i < gSEM.iMaxItemNum;i ++)
			{
				if(gDM.iItemBreak[i] == 0 || gDM.iItemBreak[i] == 9)
				{
					if(i >= 1)
					{
						goItem[i].SetActive(true);
						goCounter[i].SetActive(true);
					}
				}
			}
			Destroy(goEDWhite);
			goEDWhite = null;
			Destroy(goEDChara);
			goEDChara = null;
			iTweenPath.paths.Clear();
			Destroy(goTrueEDBg);
			goTrueEDBg = null;
			TweenAlpha.Begin(goMask, 1f, 0);
			TweenAlpha.Begin(goEDLogo, 1f, 0);
			yield return new WaitForSeconds(1);
			Destroy(goEDLogo);
			goEDLogo = null;
			Destroy(goMask);
			goMask = null;
			Destroy(goHearts);
			goHearts = null;
			Resources.UnloadUnusedAssets();
			PlayBGM();
			
			if(!gDM.bGalleryFlg)
			{
				goCharaStand.SetActive(true);
				
				FTM.showHideFeverBtn(true);
			}

			bEndingPlay = false;
		}
	}
	#endregion
	
	#region Other Method
	
	/// <summary>
	/// Clamps the remaining count at zero. For example, endurance 50 with 52 taps under a fever
	/// multiplier shows "0".
	/// </summary>
	void changeSpriteForTap(UILabel uilCounter,int iEnduranceValue,int iTapValue)
	{
		iRemainingNo = iEnduranceValue - iTapValue;

		if(iRemainingNo < 0)
		{
			iRemainingNo = 0;
		}
		
		sRemainingNo = iRemainingNo.ToString();
		sEnduranceValue = iEnduranceValue.ToString();
		
		sAfterValue = sRemainingNo.Substring(sRemainingNo.Length-1,1);
		
		uilCounter.text = sRemainingNo;
	}
	
	/// <summary>
	/// Break sequence. It stops the fairy, fever countdown, speech, settings and blinking, and
	/// saves clear or tutorial progress before the visuals run. It then plays the effect, chain and
	/// white flash (about 3.5 seconds in total) and destroys the item and its counter. Finally it
	/// starts the ending, the tutorial-end panel or normal play.
	/// </summary>
	IEnumerator breakEffect(int iTargetNo)
	{
		if(bEffectFlg) yield break;
		bEyesMoveFlg = true;
		bTapOKFlg = false;
		
		if(FTM.goFairy)
		{
			Destroy(FTM.goFairy);
            FTM.goFairy = null;
			AudioManager.instance._SE_Stop(new string[] {"Fairy"});
            AudioManager.instance._SE_Destroy(new string[] {"Fairy"});
			AudioManager.instance._SE_Stop(new string[] {"fly1"});
            AudioManager.instance._SE_Destroy(new string[] {"fly1"});
			iTweenPath.paths.Clear();
		}
		
		if(FTM.IsInvoking("delFairy")) FTM.CancelInvoke("delFairy");

		FTM.bTimeAddFlg = false;
		
		if(FTM.bFeverTimeFlg || FTM.bSuperFeverTimeFlg)
		{
			FTM.bFeverTimeMinusFlg = false;
			FTM.goGuage.SetActive(false);
		}
		
		FTM.showHideFeverBtn(false);
		
		bNonTapTimeAddFlg = false;
		
		bEffectFlg = true;
		
		if(FTM.goWakuMsg && FTM.goWakuWindow)
		{
			FTM.goWakuMsg.SetActive(false);
			FTM.goWakuWindow.SetActive(false);
		}
		
		
		bMabatakiFlg = false;
		StopCoroutine("WaitForIt");
		StopCoroutine("moveEyes");
		fBlinkTime = 0f;
		
		 if(goSettingPanel) closeSettingPanel();
		GCtalkingframemanager.hideSerif();
		
		switch(iTargetNo)
		{
		case 0:
			effectPos = Vector3.zero;
			break;
		case 1:
			effectPos = Item1Pos;
			break;
		case 2:
			effectPos = Item2Pos;
			break;
		case 3:
			effectPos = Item3Pos;
			break;
		case 4:
			effectPos = Item4Pos;
			break;
		case 5:
			effectPos = Item5Pos;
			break;
		}
		
		// Every item is broken: the ending is recorded, and clearFlg and resetFlg are stored so
		// the next Start clears progress.
		if(breakCompChk())
		{
			PlayerPrefs.SetInt("ED"+iTargetNo,1);
			PlayerPrefs.SetInt("clearFlg",1);
			PlayerPrefs.SetInt("resetFlg",1);
			PlayerPrefs.Save();
		}
		else if(gDM.iTutorialEndFlg == 0)
		{
			PlayerPrefs.SetInt("iTutorialEndFlg",1);
			PlayerPrefs.SetInt("iItem0Break",1);
			PlayerPrefs.Save();
		}
		
		goBreakEffect = (GameObject) Instantiate(Resources.Load("Prefabs/Common/Effect/BreakEffect"));
		MyMethod.setParrent(ref goBreakEffect,ref goUIPanel,Vector3.one,effectPos);
		
		AudioManager.instance._SE_Play("kaijyo", false);// ---------- 再生
		yield return new WaitForSeconds(1.5f);

		goBreakChain = MyMethod._ObjectInstanceStartRetrun("Prefabs/Common/Effect/BreakChain",goUIPanel.transform,
                                                           Vector3.one,effectPos);
		
		AudioManager.instance._SE_PlayVolume("syakin", 0.2f, false);// ---------- 再生
		
		goWhite = MyMethod._ObjectInstanceStartRetrun("Prefabs/White",goUIPanel.transform);
		
		TweenAlpha.Begin(goWhite, 1f, 1f);
		
		yield return new WaitForSeconds(1f);
		
		TweenAlpha.Begin(goBreakChain, 1f, 0f);

		yield return new WaitForSeconds(1f);

		TweenAlpha.Begin(goWhite, 2f, 0f);

		Destroy(goItem[iTargetNo]);
		goBlack = null;
		Destroy(goCounter[iTargetNo]);
		goCounter[iTargetNo] = null;

		Destroy(goBreakChain,2f);
		goBreakChain = null;
		Destroy(goWhite,2f);
		goWhite = null;
		Destroy(goBreakEffect,2f);
		goBreakEffect = null;
		
		Resources.UnloadUnusedAssets();
		
		// On a full break the ending starts and taps switch to the clear value. The final ending
		// unlocks once, when every other ending is recorded and its own flag is still 0.
		if(breakCompChk())
		{
			StartCoroutine("endingPlay",iTargetNo);
			gSEM.iTapKeisu = gSEM.iTapKeisuClear;
			
			if(galleryCompChk() && PlayerPrefs.GetInt("ED"+gDM.iGalleryNum) == 0)
			{
				PlayerPrefs.SetInt("ED"+gDM.iGalleryNum,1);
				PlayerPrefs.Save();
				bTrueEDApFlg = true;
			}
		}
		else
		{
			// The tutorial break marks slot 0 broken and shows the tutorial-end panel 100 units
			// below centre; changeMsg takes over from here.
			if(gDM.iTutorialEndFlg == 0)
			{
				gDM.iItemBreak[0] = 1;
				gDM.iTutorialEndFlg = 1;
				Destroy(goTutorialPanel);
				goTutorialPanel = null;
				Resources.UnloadUnusedAssets();
				
				goTutorialPanel = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/Tutorial/TutorialEndPanel",
                                                                          goUIPanel.transform, Vector3.one, new Vector3(0, -100, 0));
				AudioManager.instance._SE_Play("window", false);
			}
			else
			{
				FTM.bTimeAddFlg = true;
				bNonTapTimeAddFlg = true;
				bEyesMoveFlg = false;
				
				if(FTM.bFeverTimeFlg || FTM.bSuperFeverTimeFlg)
				{
					FTM.bFeverTimeMinusFlg = true;
					FTM.goGuage.SetActive(true);
					FTM.goWakuMsg.SetActive(true);
					FTM.goWakuWindow.SetActive(true);
				}
				GCtalkingframemanager.StartTalking("ItemBreak");
				bTapOKFlg = true;
				
				// Breaking item 3 turns blinking on, as callItems does when the game loads.
				if(iTargetNo == 3)
				{
					bMabatakiFlg = true;
					fBlinkTime = 0f;
				}
				
				FTM.showHideFeverBtn(true);
			}
		}
		// Checks the hour band again, since time may have passed during play.
		callBgAndBGM(false);
		BtnActController.MsButtonFlg = true;
		
		bEffectFlg = false;
	}
	
	/// <summary>
	/// Counts changeMsg calls: call 0 shows the settings hint, call 1 ends the tutorial, and later
	/// calls only add to the count.
	/// </summary>
	int ichangeMsgStep = 0;
	
	void changeMsg()
	{
		if(ichangeMsgStep == 0)
		{
			// Step 0 changes the panel to the Tutorial3 sprite and creates the settings button
			// with its collider off, and a cursor.
			UISprite uisTutorialPanel = goTutorialPanel.GetComponent<UISprite>();
			uisTutorialPanel.spriteName = "Tutorial3";
			goSettingBtn = MyMethod._ObjectInstanceStartRetrun("Prefabs/Common/BtnSettingWigdet",goUIPanel.transform);
			goSettingBtn.GetComponent<BoxCollider>().enabled = false;

			goCursor = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/Tutorial/Cursor",goUIPanel.transform);
			AudioManager.instance._SE_Play("window", false);
		}
		else if(ichangeMsgStep == 1)
		{
			// Step 1 removes the tutorial objects, spawns items 1 and up with counters through
			// callItems, and enables settings, timers, idle and taps.
			Destroy(goTutorialPanel);
			goTutorialPanel = null;
			Destroy(goCursor);
			goCursor = null;
			Resources.UnloadUnusedAssets();
			callItems();
			
			AudioManager.instance._SE_Play("Cancel", false);// ---------- 再生
			
			goSettingBtn.GetComponent<BoxCollider>().enabled = true;
			
			FTM.bTimeAddFlg = true;
			bNonTapTimeAddFlg = true;
			bTapOKFlg = true;
		}
		ichangeMsgStep ++;
	}
	
	/// <summary>
	/// The upper bound is exclusive, so the +1 includes the last sound; for example, with 3 sounds
	/// it picks tap1 to tap3.
	/// </summary>
	void tapSE()
	{
		int iSENo = Random.Range(1,gSEM.iTapSENum + 1);
		AudioManager.instance._SE_PlayVolume("tap" + iSENo, 0.2f, false);// ---------- 再生
	}
	#endregion
	
	#region gallery
	/// <summary>
	/// Opens the gallery from settings. It cancels a pending voiceFlgOn, destroys the voice source,
	/// shows the gallery background and closes settings, which leaves the scene hidden while
	/// gDM.bGalleryFlg is set. The fever timer stops until delGallery.
	/// </summary>
	void callGallery()
	{
		if(GCtalkingframemanager.IsInvoking("voiceFlgOn")) GCtalkingframemanager.CancelInvoke("voiceFlgOn");
		
		Destroy(asCharaVoice);
		asCharaVoice = null;
		
		Resources.UnloadUnusedAssets();
		
		goGallery = MyMethod._ObjectInstanceStartRetrun("Prefabs/GalleryScene/GalleryBg",goUIPanel.transform);
		
		closeSettingPanel();
		
		callOverlay();
		bTrueEDApFlg = false;
		FTM.bTimeAddFlg = false;
	}
	
	/// <summary>
	/// Leaves the gallery: it stops sound effects, restarts the fever timer, removes the gallery
	/// and overlay, and shows items, character, settings and fever buttons again.
	/// </summary>
	void delGallery()
	{
		AudioManager.instance._SE_StopALL();
		AudioManager.instance._SE_DestroyALL();
		FTM.bTimeAddFlg = true;
		AudioManager.instance._VOICE_Destroy(new string[] {"System/Gallery"});
		Destroy(goGallery);
		goGallery = null;
		delOverlay();
		Resources.UnloadUnusedAssets();
		
		itemOnOff(true);
		goCharaStand.SetActive(true);
		goSettingBtn.SetActive(true);
		
		FTM.showHideFeverBtn(true);
		bTapOKFlg = true;
	}
	
	#endregion
	
	#region Data Button Event
	
	/// <summary>
	/// The "ok" sound plays before the toggle. Turning sound off stops and destroys all audio;
	/// turning it on restarts the music for the current hour.
	/// </summary>
	void soundOnOff()
	{
		AudioManager.instance._SE_Play("ok", false);// ---------- 再生
		if(gDM.bSoundFlg)
		{
			gDM.bSoundFlg = false;
			uisSoundSettingBtn.spriteName = "button_off";
			AudioManager.instance._Audio_StopALL();	// ---------- 停止
			AudioManager.instance._Audio_DestroyALL();// ---------- 破棄
			Resources.UnloadUnusedAssets();
		}
		else
		{
			gDM.bSoundFlg = true;
			uisSoundSettingBtn.spriteName = "button_on";
			
			PlayBGM();
		}
	}
	
	/// <summary>
	/// Allowed once per day. It grants one fever, refreshes the fever button, records today's date,
	/// greys the button and opens the URL from gSEM.
	/// </summary>
	public void callLine()
	{
		if(!chkLineDate()) return;
		gDM.calucFeverNum(1);
		FTM.setFeverBtn();
		FTM.showHideFeverBtn(false);
		gDM.setLineTime();
		goLineBtn = goSettingPanel.transform.FindChild("Btn/Line").gameObject;
		uisLineBtn = goLineBtn.GetComponent<UISprite>();
		uisLineBtn.color = new Color(0.2f,0.2f,0.2f,1f);
		bcLineBtn = goLineBtn.GetComponent<BoxCollider>();
		bcLineBtn.enabled = false;
		AudioManager.instance._SE_Play("ok", false);// ---------- 再生
		Application.OpenURL(gSEM.getLineURL());
	}
	
	/// <summary>
	/// Allowed when nothing is stored. Otherwise the stored and current yyyyMMdd strings are
	/// compared as integers, which works because fixed-width digits order like dates; a stored day
	/// of today or later refuses.
	/// </summary>
	bool chkLineDate()
	{
		string getDate = gDM.getLineTime();
		
		if(getDate == string.Empty)
		{
			return true;
		}
		
		// Zero-padded like gDM saves it, so 2024-1-15 becomes "20240115".
		string nowDate = System.DateTime.Now.ToString("yyyyMMdd");
		if(int.Parse(getDate) >= int.Parse(nowDate))
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Same daily rule as callLine, with its own stored date.
	/// </summary>
	public void callTwitter()
	{
		if(!chkTweetDate()) return;
		gDM.calucFeverNum(1);
		FTM.setFeverBtn();
		FTM.showHideFeverBtn(false);
		gDM.setTweetTime();
		goTwitterBtn = goSettingPanel.transform.FindChild("Btn/Twitter").gameObject;
		uisTwitterBtn = goTwitterBtn.GetComponent<UISprite>();
		uisTwitterBtn.color = new Color(0.2f,0.2f,0.2f,1f);
		bcTwitterBtn = goTwitterBtn.GetComponent<BoxCollider>();
		bcTwitterBtn.enabled = false;
		AudioManager.instance._SE_Play("ok", false);// ---------- 再生
		Application.OpenURL(gSEM.getTwitterURL());
	}
	
	/// <summary>
	/// Same comparison as chkLineDate, using the tweet date.
	/// </summary>
	bool chkTweetDate()
	{
		string getDate = gDM.getTweetTime();
		
		if(getDate == string.Empty)
		{
			return true;
		}
		
		string nowDate = System.DateTime.Now.ToString("yyyyMMdd");
		if(int.Parse(getDate) >= int.Parse(nowDate))
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Allowed once overall. The review flag is set first, then one super fever is granted and the
	/// button greyed out.
	/// </summary>
	public void reviewMove()
	{
		if(gDM.getReviewFlg() == 1) return;
		gDM.setReviewFlg();
		gDM.calucSuperFeverNum(1);
		FTM.setSuperFeverBtn();
		
		goReviewBtn = goSettingPanel.transform.FindChild("Btn/Review").gameObject;
		uisReviewBtn = goReviewBtn.GetComponent<UISprite>();
		uisReviewBtn.color = new Color(0.2f,0.2f,0.2f,1f);
		bcReviewBtn = goReviewBtn.GetComponent<BoxCollider>();
		bcReviewBtn.enabled = false;
		AudioManager.instance._SE_Play("ok", false);// ---------- 再生
		Application.OpenURL(gSEM.getReviewURL());
	}
	
	/// <summary>
	/// Clears progress on items 1 and up while keeping the tutorial as done, and puts each item
	/// number back into the random pool. Behind a 0.5 second white fade, it removes ending
	/// leftovers, restarts audio and background, rebuilds the character if an ending destroyed it
	/// and spawns the items. It clears resetFlg and enables play again after about 3 seconds.
	/// </summary>
	public IEnumerator dataResetPrefs()
	{
		if(goClearMsg)
		{
			Destroy(goClearMsg);
			goClearMsg = null;
		}
		
		if(goGalleryMsg)
		{
			Destroy(goGalleryMsg);
			goGalleryMsg = null;
		}
			
		Destroy(goClearResetBtn);
		goClearResetBtn = null;
		BtnActController.MsButtonFlg = true;
		for(int i = 1;i < gSEM.iMaxItemNum;i ++)
		{
			PlayerPrefs.SetInt("iItem" + i + "Break",0);
			PlayerPrefs.SetInt("iItem " + i + "TapValue",0);
			gDM.iItemBreak[i] = 0;
			gDM.iItemTapValue[i] = 0;
			gDM.iRandomTarget.Add(i);
			PlayerPrefs.Save();
		}
		
		whiteAlpha(0.5f,1f);
		
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine("delEndingObj");
		
		yield return new WaitForSeconds(1.5f);
		
		AudioManager.instance._Audio_StopALL();	// ---------- 停止
		AudioManager.instance._Audio_DestroyALL();// ---------- 破棄
		
		callBgAndBGM(true);
		
		delOverlay();
		Resources.UnloadUnusedAssets();
		
		PlayerPrefs.SetInt("resetFlg",0);
		PlayerPrefs.Save();
		
		// endingPlay destroys the character outside the gallery, so it is rebuilt only when
		// missing; callItems skips objects that still exist.
		if(!goCharaStand) callMainChara();
		callItems();
		
		whiteAlpha(0.5f,0,true);
		
		yield return new WaitForSeconds(1f);
		
		goSettingBtn.SetActive(true);
		
		bTapOKFlg = true;
		bMabatakiFlg = true;
		FTM.bTimeAddFlg = true;
		bNonTapTimeAddFlg = true;
		bEyesMoveFlg = false;
		
		// If a fever is still running, the tap value is multiplied by that fever's factor and the
		// fever display comes back; for example, 1 times 3 gives 3.
		if(FTM.bFeverTimeFlg || FTM.bSuperFeverTimeFlg)
		{
			if(FTM.bFeverTimeFlg)
			{
				gSEM.iTapKeisu = gSEM.iTapKeisu * gSEM.iFeverTimeKeisu ;
			}
			else if(FTM.bSuperFeverTimeFlg)
			{
				gSEM.iTapKeisu = gSEM.iTapKeisu * gSEM.iSuperFeverTimeKeisu ;
			}
			FTM.bFeverTimeMinusFlg = true;
			FTM.goGuage.SetActive(true);
			FTM.goWakuMsg.SetActive(true);
			FTM.goWakuWindow.SetActive(true);
		}
		else
		{
			FTM.showHideFeverBtn(true);
		}
	}
	
	/// <summary>
	/// Destroys every item, counter, the character, the shoulder item and the background; called
	/// when the application quits.
	/// </summary>
	public void DestroyMainChara()
	{
		for(int i = 0;i < gSEM.iMaxItemNum;i++)
		{
			if(goItem[i])
			{
				Destroy(goItem[i]);
				goItem[i] = null;
			}
			
			if(goCounter[i])
			{
				Destroy(goCounter[i]);
				goCounter[i] = null;
			}
		}
		
		Destroy(goCharaStand);
		goCharaStand = null;
		Destroy(goItemSholder);
		goItemSholder = null;
		
		Destroy(goBg);
		goBg = null;
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Only acts in debug mode. It clears every item's progress, every ending flag, the tutorial,
	/// reward and share records, then reloads "MainScene" so Awake and Start rebuild everything
	/// from the cleared prefs.
	/// </summary>
	public void allResetPrefs()
	{
		BtnActController.MsButtonFlg = true;
		
		if(bDebugFlg)
		{
			Debug.Log("allResetPrefs!!!!!!!!!!!!");
			
			for(int i = 0;i < gSEM.iMaxItemNum;i ++)
			{
				PlayerPrefs.SetInt("iItem" + i + "Break",0);
				PlayerPrefs.SetInt("iItem " + i + "TapValue",0);
				PlayerPrefs.SetInt("ED"+i,0);
				gDM.iRandomTarget.Add(i);
			}
			PlayerPrefs.SetInt("ED6",0);
			
			iTweenPath.paths.Clear();
			PlayerPrefs.SetInt("iFirstMovieFlg",0);
			PlayerPrefs.SetInt("resetFlg",0);
			PlayerPrefs.SetInt("clearFlg",0);
			PlayerPrefs.SetInt("iTutorialEndFlg",0);
			PlayerPrefs.SetInt("iFirstEDFlg",0);
			PlayerPrefs.SetInt("iReviewFlg",0);
			PlayerPrefs.SetInt("iSuperFeverNum",0);
			PlayerPrefs.SetInt("iFeverNum",0);
			PlayerPrefs.SetInt("iReviewFlg",0);
			PlayerPrefs.SetString("sLineTime",string.Empty);
			PlayerPrefs.SetString("sTweetTime",string.Empty);
			PlayerPrefs.Save();
			Application.LoadLevel("MainScene");
		}
	}
	#endregion
	
	#region Quit
		void OnApplicationQuit()
	{
		DestroyMainChara();
	}
	#endregion
}
