/// <summary>
/// Gallery scene.
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyLibrary;

public class GalleryScene : MonoBehaviour
{
	//トーク管理フレームメンバ
	TalkingFrameManager GCtalkingframemanager;
	
	GameObject[] goLock; 
	GameObject goBackBtn;
	
	GameManager gameManagerObj;
	GameDataMng gDM;

	//データベース
	[SerializeField]
	private TextAsset csvFile;
	public string[,] stLoadText;
	private string sTmpGalleryNo;
	private string voiceType = "ED";

	//Monobehavior内で(Awake→Start)読み込みを行うメソッド群
	void Awake()
	{
		gameManagerObj = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		gDM = gameManagerObj.GetComponent<GameDataMng>();
		
		gameManagerObj.GCtalkingframemanager = gameManagerObj.GetComponent<TalkingFrameManager>();
		// One extra slot lets entries be indexed from 1 to iGalleryNum; slot 0 is never filled.
		goLock = new GameObject[gDM.iGalleryNum + 1];
		// OnDestroy restores both flags, so they stay in this state only while the scene exists.
		gameManagerObj.gDM.bGalleryFlg = true;
		gameManagerObj.bNonTapTimeAddFlg = false;	//タイマー停止
	}
	
	void Start()
	{
		for(int cont = 1; cont <= gDM.iGalleryNum; cont++)
		{
			if(PlayerPrefs.GetInt("ED" + cont.ToString()) == 0)
			{
				goLock[cont] = Instantiate(Resources.Load("Prefabs/GalleryScene/Lock")) as GameObject;
				// Locks stack 110 units apart going down from y = 260: entry 1 sits at 260 and
				// entry 3 at 40. The empty adjust type matches no case in execAdjustPos, so no
				// screen-ratio shift is added.
				MyMethod.setParrent(ref goLock[cont], ref gameManagerObj.goGallery, Vector3.one, new Vector3(0, 260 - 110 * (cont - 1), 0), "");
			}
		}
		
		goBackBtn = MyMethod._ObjectInstanceStartRetrun("Prefabs/GalleryScene/BackBtn", gameManagerObj.goUIPanel.transform);
    }
	
	void Update()
	{
	}
	
	private IEnumerator talkTouch(int GalleryNo)
	{
		sTmpGalleryNo = GalleryNo.ToString();
		
		int iGalleryChk = PlayerPrefs.GetInt("iGalleryNo0" + sTmpGalleryNo);
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so a never-saved entry also ends the
		// coroutine before any sound plays.
		if(0 == iGalleryChk)
		{
			yield break;
		}

		AudioManager.instance._SE_Play("jewel", false);
		
		//カメラ遷移が完了するまで待ち
		yield return new WaitForSeconds(1.5f);
		
		//ここで独白コール
		switch(GalleryNo)
		{
			case 1: gameManagerObj.GCtalkingframemanager.StartTalking(voiceType);
				break;
		}
	}
	
	public IEnumerator EndTalking()
	{
		float fDelWaitTime = 1.5f;
		yield return new WaitForSeconds(fDelWaitTime);
		Resources.UnloadUnusedAssets();
	}
	
	void OnDestroy()
	{
		Destroy(goBackBtn);
		goBackBtn = null;
		// Checks the same ED keys as Start, so only the slots that received a lock are destroyed.
		for(int cont = 1; cont <= gDM.iGalleryNum; cont++)
		{
			if(PlayerPrefs.GetInt("ED" + cont.ToString()) == 0)
			{
				Destroy(goLock[cont]);
				goLock[cont] = null;
			}
		}
		gameManagerObj.gDM.bGalleryFlg = false;
		gameManagerObj.bNonTapTimeAddFlg = true;	//タイマー作動
	}
}
