/*
 * Keeps game-wide UI state in static flags shared by every instance, and reads and writes tutorial
 * progress, first-enemy and opening-finished markers in PlayerPrefs.
 */
using UnityEngine;
using MyLibrary;

public class GameStatusMng : MonoBehaviour {

	public static bool bShopActiveFlg;
	public static bool bMainPlayFlg = false;
	public static bool bStatusActiveFlg;
	public static bool bEffectNowFlg;
	public static bool bNewItemFlg;
	public static bool bStoryActiveFlg;
	public static bool bTutorialDoneFlg;

	//チュートリアル中はPauseするようにしよう！
	public bool GSMNGPause() {
		// True while the stored tutorial step is 7 or below, including when the key was never
		// written (GetInt then gives 0); step 8 or more ends the pause.
		if(PlayerPrefs.GetInt("Tutorial") <= 7 || !PlayerPrefs.HasKey("Tutorial")) {
			return true;
		}else{
			return false;
		}
	}

	public void setPPTutorial(int tutoNo = 0) {
		// Only steps 1 to 8 are stored and saved; any other number, including the default 0,
		// returns without touching PlayerPrefs.
		switch(tutoNo) {
		case 1 :
			PlayerPrefs.SetInt("Tutorial", 1);
			break;
		case 2 :
			PlayerPrefs.SetInt("Tutorial", 2);
			break;
		case 3 :
			PlayerPrefs.SetInt("Tutorial", 3);
			break;
		case 4 :
			PlayerPrefs.SetInt("Tutorial", 4);
			break;
		case 5 :
			PlayerPrefs.SetInt("Tutorial", 5);
			break;
		case 6 :
			PlayerPrefs.SetInt("Tutorial", 6);
			break;
		case 7 :
			PlayerPrefs.SetInt("Tutorial", 7);
			break;
		case 8 :
			PlayerPrefs.SetInt("Tutorial", 8);
			break;
		default :
			return;
		}
		PlayerPrefs.Save();
	}

	public void setFirstEnemy(){
		PlayerPrefs.SetInt("FirstEnemy", 1);
	}

	public int getPPTutorial() {
		return PlayerPrefs.GetInt("Tutorial");
	}
	public bool getFirstEnemy() {
		// True only when the marker is exactly 1; a missing key reads as 0.
		if(PlayerPrefs.GetInt("FirstEnemy", 0) == 1)
		{
			return true;
		}else{
			return false;
		}
	}

	//エフェクトのフラグを切り替える
	public void changeEffectFlg(bool Flg) {
		bEffectNowFlg = Flg;
	}

	public void finishOP(){
		PlayerPrefs.SetInt("OpFinish", 1);
	}

	public void newItemFlgOn() {
		bNewItemFlg = true;
	}
}
