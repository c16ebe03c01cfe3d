/*
 * Holds the player's saved progress and counters, loaded from PlayerPrefs in Awake and read by the
 * other managers. readSaveData overwrites a field only when its key exists, so a missing key
 * leaves the field's default, for example 0 for the fever counts. The two fever counts are written
 * back and saved on every change through calucSuperFeverNum and calucFeverNum, and the share times
 * are stored as yyyyMMdd strings. Awake needs a GameSettingMng on the same GameObject to size the
 * item arrays.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class GameDataMng : MonoBehaviour
{
    public GameObject goResetBtn;       // GameObject用
    private UISprite uisResetBtn;       // Sprite用
    /// <summary>
    /// Tracks which of the two reset button sprites changeResetFlg last set.
    /// </summary>
    private bool resetFlg;              // プレイしているか

	private GameStatusMng gsMng;		// gsM取得用
	private GameSettingMng gSEM;		// gSEM取得用


    ////////////////////////////////////////////////////////////////////////////////////


    // インスタンス格納用
    [NonSerialized]
	public int clearFlg;		// 最終クリア判定
    [NonSerialized]
    public int iEd1Flg;		    // ED判定
    [NonSerialized]
    public int iEd2Flg;		    // ED判定
    [NonSerialized]
    public int iEd3Flg;		    // ED判定
    [NonSerialized]
    public int iEd4Flg;		    // ED判定
    [NonSerialized]
    public int iEd5Flg;		    // ED判定
    /// <summary>
    /// Serves as the upper bound of the ED key loop in FeverTimeManager.endFeverTime.
    /// </summary>
    [NonSerialized]
    public int iGalleryNum = 6;		// ギャラリー数

    [NonSerialized]
    public bool bSoundFlg = true;
	[NonSerialized]
	public bool bGalleryFlg = false;
	[NonSerialized]
	public int iTutorialEndFlg;
	[NonSerialized]
	public int iFirstMovieFlg;		// 初回の動画みたかFlg
	[NonSerialized]
	public bool bGalleryCompFlg = false;	// ギャラリーコンプフラグ;
	/// <summary>
	/// Decremented by one per super fever through calucSuperFeverNum(-1).
	/// </summary>
	[NonSerialized]
	public int iSuperFeverNum;		// フィーバー  回数取得用
	[NonSerialized]
	public int iFeverNum;			// フィーバー  回数取得用
	[NonSerialized]
	public string sTweetTime;		// ツイッターのツイート押した時間取得用
	[NonSerialized]
	public string sLineTime;		// LINEのツイート押した時間取得用
	[NonSerialized]
	public string sMovieTime;		// 映像を見た押した時間取得用
	[NonSerialized]
	public int[] iItemTapValue;		// 編集アイテムのクリック数格納用
	[NonSerialized]
	public int[] iItemBreak;		// 編集アイテムを解放したか

	/// <summary>
    /// 初期化
    /// </summary>
	private void Awake ()
	{
		gSEM = gameObject.GetComponent<GameSettingMng>();
		// Both arrays are sized from gSEM.iMaxItemNum before the load loop fills them by index.
		iItemTapValue = new int [gSEM.iMaxItemNum];
		iItemBreak = new int [gSEM.iMaxItemNum];
        readSaveData("clearFlg", ref clearFlg );
        readSaveData("iTutorialEndFlg", ref iTutorialEndFlg );
        readSaveData("sTweetTime", ref sTweetTime );
        readSaveData("sLineTime", ref sLineTime );
        readSaveData("sMovieTime", ref sMovieTime );
        readSaveData("iSuperFeverNum", ref iSuperFeverNum );
        readSaveData("iFeverNum", ref iFeverNum );
		for( int i = 0 ; i < gSEM.iMaxItemNum ; i ++)
		{
        	readSaveData("iItem"   + i.ToString() + "Break", ref iItemBreak[ i ] );
			readSaveData("iItem " + i.ToString() + "TapValue", ref iItemTapValue[i]);
			// Builds the index list 0 to iMaxItemNum minus 1, e.g. {0,1,2,3} for 4 items; Awake
			// appends without clearing, after the field initializer has made the empty list.
			iRandomTarget.Add(i);
		}

	}

	// ランダムリストの格納用
	[NonSerialized]
	public List<int> iRandomTarget = new List<int>();
    


	/// <summary>
    /// リセットボタン
    /// </summary>
	public void changeResetFlg()
    {
        // Toggles between two sprites of the reset button (goResetBtn, set by GameManager.Start).
        uisResetBtn = goResetBtn.GetComponent<UISprite>();
        if(!resetFlg)
        {
            uisResetBtn.spriteName = "Button_ZoomCancel";
            resetFlg = true;
        }
        else
        {
            uisResetBtn.spriteName = "Button_Plus";
            resetFlg = false;
        }
    }
	
    /// <summary>
    /// データ読み込み
    /// </summary>
    private void readSaveData (string sPpKey, ref string sObj)
    {
		if (PlayerPrefs.HasKey(sPpKey))
		{
			sObj = PlayerPrefs.GetString(sPpKey);
		}
    }
	/// <summary>
	/// データ読み込み
	/// </summary>
	private void readSaveData (string sPpKey, ref int iObj)
	{
		if (PlayerPrefs.HasKey(sPpKey))
		{
			iObj = PlayerPrefs.GetInt(sPpKey);
		}

	}
    
	private void OnApplicationPause(bool isPause) 
	{
		if(isPause == true)
        {
        }
	}


    /// <summary>
    /// ゲージのCalucNum分、追加。
    /// </summary>
	public void calucSuperFeverNum(int calucNum)
    {
        // No lower bound is applied, and each change is saved at once so the count survives a
        // restart.
        iSuperFeverNum += calucNum;
        PlayerPrefs.SetInt("iSuperFeverNum", iSuperFeverNum);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// ゲージのCalucNum分、追加。
    /// </summary>
    public void calucFeverNum(int calucNum)
    {
        iFeverNum += calucNum;
        PlayerPrefs.SetInt("iFeverNum", iFeverNum);
        PlayerPrefs.Save();
    }

	public int getReviewFlg()
	{
		// Returns 0 until setReviewFlg has stored 1.
		return PlayerPrefs.GetInt("iReviewFlg", 0);
	}
	public void setReviewFlg()
	{
		PlayerPrefs.SetInt("iReviewFlg" , 1 );
		PlayerPrefs.Save();
	}

	public string getTweetTime()
	{
		return PlayerPrefs.GetString("sTweetTime");
	}
	public void setTweetTime()
	{
		// Zero-padded (20240307), so later dates always compare greater.
		string sNowTime = DateTime.Now.ToString("yyyyMMdd");
		PlayerPrefs.SetString( "sTweetTime" , sNowTime );
		PlayerPrefs.Save();
	}
        
	public string getLineTime()
	{
		return PlayerPrefs.GetString("sLineTime");
	}
	public void setLineTime()
	{
		// Uses the same yyyyMMdd format as setTweetTime.
		string sNowTime = DateTime.Now.ToString("yyyyMMdd");
		PlayerPrefs.SetString( "sLineTime" , sNowTime );
		PlayerPrefs.Save();
	}
}
