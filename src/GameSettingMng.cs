/*
 * Holds tuning values set in the Inspector, such as item endurance, fever timings and item limits,
 * and on Awake records the first launch time in PlayerPrefs.
 */
using UnityEngine;
using MyLibrary;

public class GameSettingMng : MonoBehaviour {
	public int[] iItemEnduranceValue;
	public float fAutoMoveTime;
	public float fSuperFeverTime;
	public float fFeverTime;
	public int iSuperFeverTimeKeisu, iFeverTimeKeisu;
	public float fFairyTime;		//仮タッチ妖精	出現に必要な時間
	public float fFairyApperTime;	//妖精出現時間
	public string AndroidLineUrl = string.Empty;
	public string AndroidTwitterUrl = string.Empty;
	public string iOSLineUrl = string.Empty;
	public string iOSTwitterUrl = string.Empty;
	public string AndroidReviewUrl = string.Empty;
	public string iOSReviewUrl = string.Empty;
	public int iEDNum = 6;
	public int iMaxItemNum = 6;							//一度ガチャで排出される最大アイテムの種類数（QQ含む）
	public int iMaxItemChildNum = 7;					//アイテムの最大限界パネル数（QQ含む）
	public int iTapSENum = 4; 							//タッチ時効果音の数
	public float fBreakImgPersent = 0.8f;
	public int iTapKeisu = 1;
	public int iTapKeisuClear = 2;

	private void Awake() {
		gameStartDate() ;
	}

	/// <summary>
	/// Writes only when the key is absent, so later launches keep the first recorded
	/// minute-precision timestamp.
	/// </summary>
	public void gameStartDate() {
		if(!PlayerPrefs.HasKey("gameStart") ) {
			PlayerPrefs.SetString("gameStart", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm"));
			PlayerPrefs.Save();
		}
	}

	public string getLineURL(){
		return AndroidLineUrl;
	}

	public string getTwitterURL(){
		return AndroidTwitterUrl;
	}

	public string getReviewURL(){
		return AndroidReviewUrl;
	}

}
