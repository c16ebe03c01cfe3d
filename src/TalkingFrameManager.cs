/*
 * Loads voice-line tables from CSV assets into string grids at Awake, then, when StartTalking is
 * called with a line type, shows a subtitle, plays the matching voice clip and sets the
 * character's face sprites. Voice playback shares one gate flag: playVoice closes it and a delayed
 * voiceFlgOn reopens it, while some callers open it first so their line always plays. Ending
 * scenes use EDTalk instead, which steps through the ending table one row per call, counting lines
 * in iEDTextIndex, and crossfades eye and mouth layers by coroutine. The subtitle object is
 * created on first use and hidden by a timed Invoke.
 */
using UnityEngine;
using System.Collections;
using System;
using MyLibrary;

public class TalkingFrameManager : MonoBehaviour {
	[System.Serializable]
	public class ClassCharaSetting {
		public string ResPath = "Prefabs/Chara/";
		public string CharaName;
		[System.NonSerialized]
		public GameObject goObject;
		[System.NonSerialized]
		public string TempPostion = "NoStand";

		/// <summary>
		/// Destroys the spawned instance, clears the reference so later null checks see it gone,
		/// then unloads assets nothing references any more.
		/// </summary>
		public void goObjectDelete() {
			Destroy(goObject);
			goObject = null;
			Resources.UnloadUnusedAssets();
		}
	}

	[NonSerialized]
	public bool bVoiceOKFlg = true;
	protected GameManager gameManagerObj;

	[NonSerialized]
	public GameObject goFaceDefalut1;
	[NonSerialized]
	public UISprite uisFaceDefalut1;
	[NonSerialized]
	public GameObject goSerif;
	[NonSerialized]
	public GameButtonManager gbmSerif;
	[NonSerialized]
	public UISprite uisSerif;
	[NonSerialized]
	public GameObject goSerifED;
	[NonSerialized]
	public GameObject goEDBtn;
	[NonSerialized]
	public GameButtonManager gbmEDBtn;
	[NonSerialized]
	public AppButtonManager APM;

	private string tmpTextType = string.Empty;
	private string sTmpFileName; 
	private bool bCommonTalkFlg = false;
	[SerializeField]
	private TextAsset csvFileAutoVoice;
	[SerializeField]
	private TextAsset csvFileGirlTapVoice;
	[SerializeField]
	private TextAsset csvFileItemTapVoice;
	[SerializeField]
	private TextAsset csvFileItemImgChangeVoice;
	[SerializeField]
	private TextAsset csvFileItemBreakVoice;
	[SerializeField]
	private TextAsset csvFileFeverTimeVoice;
	[SerializeField]
	private TextAsset csvFileLittleMoreVoice;
	[SerializeField]
	private TextAsset csvEDVoice;
	[SerializeField]
	private TextAsset csvHourVoice;
	[SerializeField]
	private TextAsset csvRareVoice;

	/// <summary>
	/// Parsed tables, one row per CSV line; StartTalking and EDTalk pick rows and read them by
	/// column index.
	/// </summary>
	public string[,] stLoadTextAutoVoice;
	public string[,] stLoadTextGirlTapVoice;
	public string[,] stLoadTextItemTapVoice;
	public string[,] stLoadTextItemImgChangeVoice;
	public string[,] stLoadTextItemBreakVoice;
	public string[,] stLoadTextFeverTimeVoice;
	public string[,] stLoadTextLittleMoreVoice;
	public string[,] stLoadTextEDVoice;
	public string[,] stLoadTextHourVoice;
	public string[,] stLoadTextRareVoice;

	public GameObject goTextField;
	[NonSerialized]
	public UILabel uLbTextField;

	private int TempTextIndexAutoVoice;
	private int TempTextIndexGirlTapVoice;
	private int TempTextIndexItemTapVoice;
	/// <summary>
	/// Next line number to show within the current ending; line numbers in the ending table start
	/// at 1, and EDTalk resets this to 1 after a row marked END.
	/// </summary>
	private int iEDTextIndex = 1;

	private bool boTalkFlg;

	/// <summary>
	/// Set while an eye or mouth crossfade runs, so coroutine starts that overlap it return at
	/// once.
	/// </summary>
	private bool isEyeChangeing;
	private bool isMouthChangeing;

	private UIAtlas HintAtlas;	
	private int iHintTxtIndex;
	private GameObject goHintImg;

	private string sEndStr;

	// Property
	public bool SetGetTalkFlg {
		set{ boTalkFlg = value; }
		get{ return boTalkFlg; }
	}

	void OnDestroy() {
		// The subtitle is parented under the game manager's UI panel, not under this object, so it
		// has to be destroyed here or it would outlive this component.
		Destroy (goSerif);
		goSerif = null;
	}
	// Use this for initialization
	void Awake () {
		// GameManager must sit on the same object; playVoice, StartTalking and faceChange all
		// dereference it.
		gameManagerObj = this.gameObject.GetComponent<GameManager> ();
		// Each table is parsed only when its asset is assigned; an unassigned one stays null, and
		// StartTalking for that line type would then throw on it.
		if (null != csvFileAutoVoice) {
			stLoadTextAutoVoice = CSVLoad (csvFileAutoVoice);
		}

		if (null != csvFileGirlTapVoice) {
			stLoadTextGirlTapVoice = CSVLoad (csvFileGirlTapVoice);
		}

		if (null != csvFileItemTapVoice) {
			stLoadTextItemTapVoice = CSVLoad (csvFileItemTapVoice);
		}

		if (null != csvFileItemImgChangeVoice) {
			stLoadTextItemImgChangeVoice = CSVLoad (csvFileItemImgChangeVoice);
		}

		if (null != csvFileItemBreakVoice) {
			stLoadTextItemBreakVoice = CSVLoad (csvFileItemBreakVoice);
		}

		if (null != csvFileFeverTimeVoice) {
			stLoadTextFeverTimeVoice = CSVLoad (csvFileFeverTimeVoice);
		}

		if (null != csvFileLittleMoreVoice) {
			stLoadTextLittleMoreVoice = CSVLoad (csvFileLittleMoreVoice);
		}

		if (null != csvEDVoice) {
			stLoadTextEDVoice = CSVLoad (csvEDVoice);
		}

		if(null != csvHourVoice){
			stLoadTextHourVoice = CSVLoad (csvHourVoice);
		}

		if(null != csvRareVoice){
			stLoadTextRareVoice = CSVLoad (csvRareVoice);
		}

		InitVariableSet ();
	}

	// Use this for initialization
	void Start () {
		
	}

	public void playVoice(string voiceFileName, float fDelayPlusTime = 1f) {
		// While the gate is closed the call is ignored entirely, so a second line cannot overlap
		// the first.
		if(bVoiceOKFlg) {
			bVoiceOKFlg = false;
			if(gameManagerObj.gDM.bSoundFlg)	AudioManager.instance._VOICE_Play(voiceFileName);
			// The clip length is read even with sound off, so the gate stays closed for the same
			// time either way. Example: a 2.5 s clip with the default 1 s keeps the gate closed
			// 3.5 s.
			float playTime = AudioManager.instance._VOICE_ReturnAudioLength(voiceFileName);
			Invoke("voiceFlgOn", playTime + fDelayPlusTime);
		}
	}

	public void voiceFlgOn() {
		// Reopening the gate also destroys every voice source, so calling this early cuts off the
		// current line. A reopen still pending from that line is dropped, so it cannot cut off the next.
		CancelInvoke("voiceFlgOn");
		AudioManager.instance._VOICE_DestroyALL();
		Resources.UnloadUnusedAssets();
		bVoiceOKFlg = true;
	}

	public void StartTalking(string voiceType) {
		SetGetTalkFlg = true;
		int TextIndex = 0;
		string LoadText = string.Empty;
		float fAudioTime = 0f;
		float fHideDelayTime = 0.5f;
		string strVoiceFileName = string.Empty;

		// Table columns used: 0 voice file suffix, 1 text with '@' for line breaks, 2 to 4 eyelid,
		// eyebrow and mouth sprite suffixes, 5 sweat flag, 6 leg flag (girl-tap table only).
		switch(voiceType) {
		case "Auto" :
			TextIndex = UnityEngine.Random.Range(0, stLoadTextAutoVoice.GetLength(0));			//テキストを設定する
			LoadText = stLoadTextAutoVoice[TextIndex, 1];
			strVoiceFileName = "Auto/AutoVoice" + stLoadTextAutoVoice[TextIndex, 0];
			faceChange(stLoadTextAutoVoice, TextIndex);
	    	break;
		case "GirlTap" :
			TextIndex = UnityEngine.Random.Range(0, stLoadTextGirlTapVoice.GetLength(0));			//テキストを設定する
			LoadText = stLoadTextGirlTapVoice[TextIndex, 1];
			strVoiceFileName = "GirlTap/GirlTapVoice" + stLoadTextGirlTapVoice[TextIndex, 0];
			faceChange(stLoadTextGirlTapVoice, TextIndex);
			fHideDelayTime = 1f;
			// A leg flag of exactly "1" calls changeLegSprite now and again 2 s later through the
			// GameManager's own Invoke.
			if(stLoadTextGirlTapVoice[TextIndex, 6] == "1")	{
				gameManagerObj.changeLegSprite();
				gameManagerObj.Invoke("changeLegSprite", 2f);
			}
			break;
		case "ItemTap" :
			TextIndex = UnityEngine.Random.Range(0, stLoadTextItemTapVoice.GetLength(0));			//テキストを設定する
			LoadText = stLoadTextItemTapVoice[TextIndex, 1];
			strVoiceFileName = "ItemTap/ItemTapVoice" + stLoadTextItemTapVoice[TextIndex, 0];
			faceChange(stLoadTextItemTapVoice, TextIndex);
			fHideDelayTime = 1f;
			break;
		case "ItemTapChangeImg" :
			TextIndex = 0;			//テキストを設定する
			// These two line types open the gate before playing, so they always get through, even
			// right after another line.
			voiceFlgOn();
			LoadText = stLoadTextItemImgChangeVoice[TextIndex, 1];
			strVoiceFileName = "ItemTap/ItemChangeImg";
			faceChange(stLoadTextItemImgChangeVoice, TextIndex);
			break;
		case "ItemBreak" :
			TextIndex = 0;			//テキストを設定する
			voiceFlgOn();
			LoadText = stLoadTextItemBreakVoice[TextIndex, 1];
			strVoiceFileName = "ItemTap/ItemBreak";
			fHideDelayTime = 0.5f;
			faceChange(stLoadTextItemBreakVoice, TextIndex);
			break;
		case "FeverTime" :
			// The int Range excludes 3, so Chance is 0, 1 or 2: two times in three one of the
			// first two fever rows is used, otherwise a random item-tap line.
			int Chance = UnityEngine.Random.Range(0, 3);
			if(Chance < 2) {
				TextIndex = Chance;			//テキストを設定する
				LoadText = stLoadTextFeverTimeVoice[TextIndex, 1];
				strVoiceFileName = "ItemTap/FeverTime" + stLoadTextFeverTimeVoice[TextIndex, 0];
				faceChange(stLoadTextFeverTimeVoice, TextIndex);
			}else {
				TextIndex = UnityEngine.Random.Range(0, stLoadTextItemTapVoice.GetLength(0));			//テキストを設定する
				LoadText = stLoadTextItemTapVoice[TextIndex, 1];
				strVoiceFileName = "ItemTap/ItemTapVoice" + stLoadTextItemTapVoice[TextIndex, 0];
				faceChange(stLoadTextItemTapVoice, TextIndex);
			}
			break;
		case "LittleMore" :
			TextIndex = UnityEngine.Random.Range(0, stLoadTextLittleMoreVoice.GetLength(0));			//テキストを設定する
			LoadText = stLoadTextLittleMoreVoice[TextIndex, 1];
			strVoiceFileName = "Auto/LittleMore" + stLoadTextLittleMoreVoice[TextIndex, 0];
			faceChange(stLoadTextLittleMoreVoice, TextIndex);
			break;
		case "Hour" :
			// Picks a row by clock hour: 6 to 16 gives row 0, 17 and 18 give row 1, 19 to 5 give
			// row 2. Example: 18:30 gives row 1.
			int iHour = System.DateTime.Now.Hour;
			if(6 <= iHour && 17 > iHour){
				TextIndex = 0;
			}else if(17 <= iHour && 19 > iHour){
				TextIndex = 1;
			}else if(19 <= iHour || 6 > iHour){
				TextIndex = 2;
			}
			LoadText = stLoadTextHourVoice[TextIndex, 1];
			strVoiceFileName = "System/Hour" + stLoadTextHourVoice[TextIndex, 0];
			faceChange(stLoadTextHourVoice, TextIndex);
			break;
		case "Rare" :
			TextIndex = UnityEngine.Random.Range(0, stLoadTextRareVoice.GetLength(0));			//テキストを設定する
			LoadText = stLoadTextRareVoice[TextIndex, 1];
			strVoiceFileName = "ItemTap/Rare" + stLoadTextRareVoice[TextIndex, 0];
			faceChange(stLoadTextRareVoice, TextIndex);
			break;
		// An unknown type leaves the file name and text empty, and the steps below still run with
		// them.
		default :
			break;
		}

		// If the gate is still closed from an earlier line, the text below still shows but no new
		// voice plays, while fAudioTime is still this line's clip length.
		playVoice(strVoiceFileName, 3f);
		fAudioTime = AudioManager.instance._VOICE_ReturnAudioLength(strVoiceFileName);

		// Created on first use and only reactivated afterwards; the label is looked up again on
		// each call because EDTalk may have pointed uLbTextField at its own subtitle.
		if (!goSerif) {
			goSerif = MyMethod._ObjectInstanceStartRetrun ("Prefabs/GameSecne/Serif", gameManagerObj.goUIPanel.transform);
		} 
		else {
			goSerif.SetActive (true);
		}

		goTextField = goSerif.transform.FindChild ("Text").gameObject;
		uLbTextField = null != goTextField ? goTextField.GetComponent<UILabel> () : null;

		ViewText(LoadText);

		// The subtitle hides after the clip plus 0.5s, or plus 1s for tap lines. The voice gate
		// stays closed longer, because it uses the clip plus 3s. An earlier line's hide is dropped.
		CancelInvoke("hideSerif");
		Invoke("hideSerif", fAudioTime + fHideDelayTime);
	}


	public void faceChange(string[,] stLoadArray, int TextIndex) {
		// Each sprite name is a fixed prefix plus the row's column, e.g. a column 4 value of "2"
		// gives face_mouth_2. Sweat shows only for an exact "1"; anything else hides it.
		gameManagerObj.uisMabuta.spriteName = "face_mabuta_" + stLoadArray[TextIndex, 2];
		gameManagerObj.uisEyebrows.spriteName = "face_eyebrows_" + stLoadArray[TextIndex, 3];
		gameManagerObj.uisMouth.spriteName = "face_mouth_" + stLoadArray[TextIndex, 4];
		if(stLoadArray[TextIndex, 5] == "1")	gameManagerObj.goSweat.SetActive(true);
		else									gameManagerObj.goSweat.SetActive(false);
	}

	public void hideSerif(){
		// Checks goSerif because EndTalking may have destroyed it before this delayed call fires;
		// it also sets the GameManager's bMabatakiFlg.
		if(goSerif) goSerif.SetActive(false);
		gameManagerObj.bMabatakiFlg = true;
	}

	protected void callSerif(string loadPrefab) {
		// Same lazy creation as StartTalking, but also caches the subtitle's UISprite.
		if(!goSerif) {
			goSerif = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/Serif", gameManagerObj.goUIPanel.transform);
			uisSerif = (UISprite)goSerif.GetComponent(typeof(UISprite));
		} 
		else {
			goSerif.SetActive(true);
		}
	}
	public void baseSerifProgress() {
	}


	////////
	//ED用
	public void EDTalk(int iEDNo) {
		// The first call builds a separate subtitle 88 units lower with an ending button carrying
		// this ending number; later calls only reactivate it, so the button keeps the number from
		// the first call.
		if(!goSerifED) {
			goSerifED = MyMethod._ObjectInstanceStartRetrun("Prefabs/GameSecne/Serif", gameManagerObj.goUIPanel.transform, Vector3.one, new Vector3(0f, -88f, 0f));
			gbmSerif = goSerifED.GetComponent<GameButtonManager>();
			gbmSerif.functionName = string.Empty;
			goTextField = goSerifED.transform.FindChild("Text").gameObject;
			uLbTextField = null != goTextField ? goTextField.GetComponent<UILabel> () : null;
			goEDBtn = MyMethod._ObjectInstanceStartRetrun("Prefabs/ED/EDBtn", goSerifED.transform);
			APM = goEDBtn.GetComponent<AppButtonManager>();
			APM.intArgument = iEDNo;
		}
		else {
			goSerifED.SetActive(true);
		}

		// Finds the row whose ending number and line number match, and shows only the first match.
		// If none matches, nothing is shown and the line counter stays put.
		for(int iCnt = 0; iCnt < stLoadTextEDVoice.GetLength(0); iCnt++) {
			if(stLoadTextEDVoice[iCnt, 0] == iEDNo.ToString() && stLoadTextEDVoice[iCnt, 1] == iEDTextIndex.ToString()) {
				ViewText(stLoadTextEDVoice[iCnt, 2]);
				// The gate is opened now (voiceFlgOn drops the pending reopen), so every tap on an
				// ending line plays its voice at once.
				voiceFlgOn();
				playVoice("ED/ED" + iEDNo.ToString() + "_" + iEDTextIndex.ToString());
				iEDTextIndex++;
				// Face crossfades run only for the ending whose number equals the setting object's
				// iEDNum.
				if(iEDNo == gameManagerObj.gSEM.iEDNum) {
					StartCoroutine("edCharaEyeChange", iCnt);
					StartCoroutine("edCharaMouthChange", iCnt);
				}
				// A row marked END finishes the ending: if it is the table's last row the button
				// calls endTrueEnding with 1, otherwise endingTap; the counter restarts at 1 for
				// the next ending.
				if(stLoadTextEDVoice[iCnt, 3] == "END") {
					if(iCnt == stLoadTextEDVoice.GetLength(0) - 1) {
						APM.functionName = "endTrueEnding";
						APM.intArgument = 1;
					}else {
						APM.functionName = "endingTap";
					}
					iEDTextIndex = 1;
				}
				break;
			}
		}
	}

	IEnumerator edCharaEyeChange(int iTargetNo) {
		// Returns at once while an earlier crossfade is still in its 1 s wait, so a change asked
		// for then is dropped.
		if(isEyeChangeing) yield break;
		// Changes only when column 4 is non-empty and differs from the row above.
		if(stLoadTextEDVoice[iTargetNo, 4].Length > 0 && stLoadTextEDVoice[iTargetNo, 4] != stLoadTextEDVoice[iTargetNo - 1, 4]) {
			// StartCoroutineは複数作動するから、判定が必要になる。
			isEyeChangeing = true;
			// Two eye layers alternate: the visible one fades out over 0.5 s while the hidden one
			// takes the new sprite and fades in over 1 s; after 1 s the old one is switched off.
			// With neither layer active, nothing changes.
			if(gameManagerObj.goEDCharaEye.activeSelf) {
				TweenAlpha.Begin(gameManagerObj.goEDCharaEye, 0.5f, 0f);
				gameManagerObj.uisEDCharaEye2.spriteName = stLoadTextEDVoice[iTargetNo, 4];
				if(gameManagerObj.goEDCharaEye2)	gameManagerObj.goEDCharaEye2.SetActive(true);
				TweenAlpha.Begin(gameManagerObj.goEDCharaEye2, 1f, 1f);
				yield return new WaitForSeconds(1f);
				if(gameManagerObj.goEDCharaEye)	gameManagerObj.goEDCharaEye.SetActive(false);

			}else if(gameManagerObj.goEDCharaEye2.activeSelf){
				TweenAlpha.Begin(gameManagerObj.goEDCharaEye2, 0.5f, 0f);
				gameManagerObj.uisEDCharaEye.spriteName = stLoadTextEDVoice[iTargetNo, 4];
				if(gameManagerObj.goEDCharaEye)	gameManagerObj.goEDCharaEye.SetActive(true);
				TweenAlpha.Begin(gameManagerObj.goEDCharaEye, 1f, 1f);
				yield return new WaitForSeconds(1f);
				if(gameManagerObj.goEDCharaEye2)	gameManagerObj.goEDCharaEye2.SetActive(false);
			}
			isEyeChangeing = false;
		}
	}

	IEnumerator edCharaMouthChange(int iTargetNo) {
		// Same scheme as edCharaEyeChange, using column 5 and the two mouth layers.
		if(isMouthChangeing) yield break;
		if(stLoadTextEDVoice[iTargetNo, 5].Length > 0 && stLoadTextEDVoice[iTargetNo, 5] != stLoadTextEDVoice[iTargetNo - 1, 5]) {
			isMouthChangeing = true;
			if(gameManagerObj.goEDCharaMouth.activeSelf) {
				TweenAlpha.Begin(gameManagerObj.goEDCharaMouth, 0.5f, 0f);
				gameManagerObj.uisEDCharaMouth2.spriteName = stLoadTextEDVoice[iTargetNo, 5];
				if(gameManagerObj.goEDCharaMouth2)	gameManagerObj.goEDCharaMouth2.SetActive(true);
				TweenAlpha.Begin(gameManagerObj.goEDCharaMouth2, 1f, 1f);
				yield return new WaitForSeconds(1f);
				if(gameManagerObj.goEDCharaMouth)	gameManagerObj.goEDCharaMouth.SetActive(false);

			}else if(gameManagerObj.goEDCharaMouth2.activeSelf){
				TweenAlpha.Begin(gameManagerObj.goEDCharaMouth2, 0.5f, 0f);
				gameManagerObj.uisEDCharaMouth.spriteName = stLoadTextEDVoice[iTargetNo, 5];
				if(gameManagerObj.goEDCharaMouth)	gameManagerObj.goEDCharaMouth.SetActive(true);
				TweenAlpha.Begin(gameManagerObj.goEDCharaMouth, 1f, 1f);
				yield return new WaitForSeconds(1f);
				if(gameManagerObj.goEDCharaMouth2)	gameManagerObj.goEDCharaMouth2.SetActive(false);
			}
			isMouthChangeing = false;
		}
	}
	//////////




	////
	//Cleared時押されたら格納した関数を作動させる
	public void EndTalking () {
		// Empties the label before destroying the subtitle, and nulls goSerif so the next
		// StartTalking builds a new one.
		AudioManager.instance._SE_PlayVolume ("cancel", 0.5f);
		SetGetTalkFlg = false;
		ViewText ();
		Destroy (goSerif);
		goSerif = null;
		tmpTextType = string.Empty;
		Resources.UnloadUnusedAssets();

	}

	public void ViewText(string Text){
		// Each '@' in the table text becomes a line break. uLbTextField must already be set by
		// StartTalking or EDTalk, or this throws.
		Text = Text.Replace('@', '\n');	//なぜかCSVが改行コードで帰ってくるので、
		uLbTextField.text = Text;
	}

	public void ViewText() {
		uLbTextField.text = string.Empty;
	}

	/////
	//Talking中にこのエリアをタッチするとEndTalkingまで飛ぶ
	public void FrameTap() {
		string TapChildName = string.Empty;
		if("End" == TapChildName) {
			EndTalking();
		}else {
			AudioManager.instance._SE_Play("Button");
		}
	}


	public void setTmpTextIndex(int iTextIndex, string fileType) {
		// Stores an index per file type and ignores unknown types; ReturnTextIndex reads back only
		// the AutoVoice index.
		switch(fileType) {
		case "AutoVoice" :
			TempTextIndexAutoVoice = iTextIndex;
			break;
		case "GirlTapVoice" :
			TempTextIndexGirlTapVoice = iTextIndex;
			break;
		case "ItemTapVoice" :
			TempTextIndexItemTapVoice = iTextIndex;
			break;
		default :
			break;
		}
	}

	/// セットされたValueを読み出すプロパティ
	////////////
	public int ReturnTextIndex {
		get {
			return TempTextIndexAutoVoice;
		}
	}
	///////////

	void InitGetComponent() {
		// Caps the label at five lines when it is found.
		uLbTextField = null != goTextField ? goTextField.GetComponent<UILabel> () : null;		
		if (null != uLbTextField) uLbTextField.maxLineCount = 5;
	}

	//初期化が必要な変数のセット
	void InitVariableSet() {
	}

	public void destroyTalkObj() {
	
	}

	/// <summary>
	/// The asset must be non-null; Awake checks this before calling. Read by the project's CSV
	/// loader: each row is one line, the trailing empty column dropped.
	/// </summary>
	private string[,] CSVLoad(TextAsset csvtext) {
		return MyCSVLoad.CSVLoad(csvtext);
	}
}
