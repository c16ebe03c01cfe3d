/*
 * Plays legacy Animation clips on the standing character and poses it for an equipped part. Start
 * caches the arm and shoulder widgets under goCharaStand, plays the hair clip and schedules the
 * leg clip. autoAnimationStart runs a body slide, restores the positions saved in GameManager,
 * then plays the part's clip or enables the arm tweens and records the part number.
 * autoAnimationStop reads that number to undo the pose. playAnimation plays whatever AnimeName
 * holds when it runs, so each delayed call depends on the value set just before it.
 */
using UnityEngine;
using System.Collections;

public class CharaManager : MonoBehaviour {
	GameObject masterObj;
	GameManager gameManagerObj;
	GameObject goArmLeftWidget;
	TweenRotation trArmLeftWidget;
	GameObject goArmRightWidget;
	TweenRotation trArmRightWidget;
	GameObject goShoulerLeftWidget;
	GameObject goShoulerRightWidget;
	[System.NonSerialized]
	public string AnimeName;
	AnimationManager AMngItem;
	AnimationManager AMngMoveItem;
	float fRandoNo;
	string[] paramArr;
	int iTmpTargetNo;
	
	public TweenScale twsChast;

	public Animation Am;
	
	// Use this for initialization
	void Start () {
		//オブジェクトの初期化
		gameManagerObj = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		
		// Paths are relative to goCharaStand; if FindChild finds no child, reading .gameObject on
		// its null result throws.
		goArmLeftWidget = gameManagerObj.goCharaStand.transform.FindChild("Body-NoAnimation/ArmLeftWidget").gameObject;
		
		trArmLeftWidget = goArmLeftWidget.GetComponent<TweenRotation>();
		
		goArmRightWidget = gameManagerObj.goCharaStand.transform.FindChild("Body-NoAnimation/ArmRightWidget").gameObject;
		
		trArmRightWidget = goArmRightWidget.GetComponent<TweenRotation>();
		
		goShoulerLeftWidget = gameManagerObj.goCharaStand.transform.FindChild("Body-NoAnimation/ShoulerLeftWidget").gameObject;
		
		goShoulerRightWidget = gameManagerObj.goCharaStand.transform.FindChild("Body-NoAnimation/ShoulerRightWidget").gameObject;
		
		// The integer overload gives 8 or 9, stored as a float delay.
		fRandoNo = Random.Range(8,10);
		
		// Leg has its own method: Invoke reads AnimeName only when it fires, after Hair is set below.
		Invoke("playLegAnimation",fRandoNo);
		
		AnimeName = "CharaStand@Hair";
		
		Invoke("playAnimation",0f);

	}

	//装備中身体動作制御 引数:装備部位
	public IEnumerator autoAnimationStart(int iTargetNo){
		
		AnimeName = "CharaStand@BodySlide";
		
		playAnimation();
		
		yield return new WaitForSeconds(1f);
		
		StopAnimation();
		
		//アニメ終了時ポジションを初期値に戻す
		gameManagerObj.goBody.transform.localPosition = gameManagerObj.v3Body;

		gameManagerObj.goHeadGroup.transform.localPosition = gameManagerObj.v3HeadGroupPos;

		gameManagerObj.goLegRightWidget.transform.localPosition = gameManagerObj.v3LegRightWidget;

		gameManagerObj.goLegLeftWidget.transform.localPosition = gameManagerObj.v3LegLeftWidget;
		
		gameManagerObj.goLegRightWidget.transform.localRotation=Quaternion.Euler(Vector3.zero);
		
		gameManagerObj.goLegLeftWidget.transform.localRotation=Quaternion.Euler(Vector3.zero);

		yield return new WaitForSeconds(1f);
		
		iTmpTargetNo = iTargetNo;
		
		// Parts outside 1 to 5 play nothing here but still get the hair call below; case 1 leaves
		// fRandoNo unchanged, so its delay is whatever the field last held.
		switch(iTargetNo){
		case 1:
			//腕組
			trArmLeftWidget.enabled = true;
			trArmRightWidget.enabled = true;
			break;
		case 2:
			StopAnimation();
			
			//首振り回転初期化
			gameManagerObj.goItem[iTargetNo].transform.localRotation = Quaternion.Euler(Vector3.zero);
			
			AnimeName = "CharaStand@LegWide";
			
			playAnimation();
			break;
		case 3:
		case 4:
			StopAnimation();

			fRandoNo = Random.Range(2,4);
			
			AnimeName = "CharaStand@Face";
			
			playAnimation();
			break;
		case 5:
			StopAnimation();
			
			fRandoNo = Random.Range(2,4);
			
			AnimeName = "CharaStand@Body";
			
			playAnimation();
			break;
		}
		
		// The part clip is already playing, so this value only reaches the delayed call; for
		// example, part 5 waits 2 or 3 seconds before the hair clip plays.
		AnimeName = "CharaStand@Hair";
		
		Invoke("playAnimation",fRandoNo);
	}
	
	//装備アニメ終了
	public void autoAnimationStop(){

		//対象部位が装備中でないのなら終了
		if(iTmpTargetNo == 0)
		{
			return;
		}
		
		switch(iTmpTargetNo){
		case 1:
			//トゥイーンリセット
			trArmLeftWidget.ResetToBeginning();
			trArmRightWidget.ResetToBeginning();

			trArmLeftWidget.enabled = false;
			trArmRightWidget.enabled = false;
			break;
		case 2:
			StopAnimation();
			
			// Waits 1 or 2 seconds before the leg clip plays again.
			fRandoNo = Random.Range(1,3);
			
			Invoke("playLegAnimation",fRandoNo);
			
			break;
		case 3:
		case 4:
			StopAnimation();
			
			break;
		case 5:
			break;
		}
		
		AnimeName = "CharaStand@Hair";
		
		fRandoNo = Random.Range(2,4);

		Invoke("playAnimation",fRandoNo);

	}
	
	//アニメーション停止
	public void StopAnimation(){
		Am.Stop();
	}
	
	//アニメーション再生
	public void playAnimation(){
		Am.Play(AnimeName);
	}
	
	// Leaves AnimeName as it is, for the Hair call that fires after it.
	void playLegAnimation(){
		Am.Play("CharaStand@Leg");
	}
	
	void OnPress(){
	}
}
