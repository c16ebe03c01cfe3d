/*
 * Switches a character's face and fades between faces. It uses a front sprite and a back sprite,
 * both set in the inspector, plus a TweenAlpha on the back one. SwitchFace reads the previous and
 * the new face index before overwriting FaceType. When the new face has one sprite, the
 * two-argument SwitchSprite shows the old face in front and the new one behind, then plays the
 * alpha tween. A face with several sprites skips that fade and starts the blink coroutine, which
 * ends by calling SwitchFace with the same name and so repeats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharaFaceChange_2 : MonoBehaviour {

	//キャラ顔配列変数
	[SerializeField]
	ClassFaceName[] C_Face;
	//表情番号
	int FaceIndex;
	//現在の表情名称
	string FaceType;
	//切り替えのスプライト格納変数
	[SerializeField]
	UISprite uisCharaFace;
	//背面格納変数
	[SerializeField]
	UISprite uisCharaBackFace;
	//背面格納変数 タイムアルファUI
	[SerializeField]
	TweenAlpha TwACharaBackFace;
	
	//表情番号名称呼び出し
	static Dictionary<string, int> dicFaceNo;
	

	// Use this for initialization
	void Awake () {
		
	}
	
	//シーン終了時に実行
	void OnDestroy() {
		
		//配列をNULLにしないと参照がそのままシーン遷移先より前では残ってしまう為
		for(int i = 0;i < C_Face.Length;i++)
		{
			C_Face[i] = null;
		}
		
		uisCharaFace = null;
	}
	
	//スプライト切り替え
	private void SwitchSprite(int No){
		
		if(null != uisCharaFace)
		{
			uisCharaFace.spriteName = C_Face[FaceIndex].stSpriteName[No];
		}
	}
	
	//背面スプライト切り替え
	private void SwitchSprite(int NowNo, int NextNo){
		
		if(null != uisCharaFace && null != uisCharaBackFace)
		{
			//開始時点でリセットしておく
			TwACharaBackFace.ResetToBeginning();
			
			//一時的に有効化
			uisCharaBackFace.enabled = true;
			
			//背面キャラにアルファを0にした次の表情をセット
			uisCharaBackFace.spriteName = C_Face[NextNo].stSpriteName[0];
			
			//スプライト切り替え
			uisCharaFace.spriteName = C_Face[NowNo].stSpriteName[0];
			
			//タイムアルファ始動
			TwACharaBackFace.PlayForward();
		}
	}

	//終了時にコール
	public void TweenAlphaEnd(){
	}
	
	//画像差し替え番号メソッド　ReturnFaceNo　Integer型
	private int ReturnFaceNo(string FaceName){
		
		switch(FaceName){
			
			//通常表情
		case "Ft_01":
			return 0;
			
		case "Ft_02":
			return 1;
			
		case "Ft_03":
			return 2;
			
		case "Ft_04":
			return 3;
			
		case "Ft_05":
			return 4;
			
		case "Ft_06":
			return 5;
			
		case "Ft_07":
			return 6;
			
		case "Ft_08":
			return 7;
			
		case "Ft_09":
			return 8;
			
		case "Ft_10":
			return 9;
			
		default :
			return 0;
		}
		
	}
	private IEnumerator MabatakiAnime(){
		//0.08fづつ表情画像を切り替える
		float WaitTime = 0.08f;
		// Integer Range(1, 2) always yields 1 and Range(2, 4) below yields 2 or 3, so one cycle
		// lasts 1 s, two blinks with a 0.13 s gap, then 2 or 3 s.
		int X = Random.Range(1, 2);
		int IndexLength = C_Face[FaceIndex].stSpriteName.Length;
		
		//開始時は瞬きはしない　通常のまま
		//通常の表情画像を表示
		SwitchSprite( 0 );
		
		yield return new WaitForSeconds(X);
		
		//瞬きアニメ１回目
		for(int i = 1;i < IndexLength ;i++){
			SwitchSprite( i );
			
			yield return new WaitForSeconds(WaitTime);
		}

		//通常表情
		SwitchSprite( 0 );
		
		//最初の瞬きの間の通常表情期間 瞬きの時間分時間をあける
		yield return new WaitForSeconds(WaitTime+0.05f);
		
		//瞬きアニメ２回目
		for(int i = 1;i < IndexLength ;i++){
			SwitchSprite( i );
			
			yield return new WaitForSeconds(WaitTime );
		}
		//通常表情
		SwitchSprite( 0 );
		
		X = Random.Range(2, 4);
		
		yield return new WaitForSeconds(X);
		
		//瞬きアニメ_End
		SwitchFace(FaceType);
		
	}
	
	//表情切り替え処理　引数に対応する部位　表情名称対象
	public void SwitchFace(string F_Type){

		//切り替え先の表情番号取得
		int NextFaceNo = ReturnFaceNo(F_Type);
		
		//切り替え前の表情番号取得
		int NowFaceNo = ReturnFaceNo(FaceType);
		
		FaceType = F_Type;
		
		FaceIndex = NextFaceNo;
		
		// The blinking branch uses the one-argument SwitchSprite, so the crossfade only happens
		// when the target face has a single sprite.
		if(1 < C_Face[FaceIndex].stSpriteName.Length)
		{
			StopCoroutine("MabatakiAnime");
			
			StartCoroutine("MabatakiAnime");
		}
		else
		{
			StopCoroutine("MabatakiAnime");
			
			SwitchSprite(NowFaceNo, NextFaceNo);
		}
	}
	
	//各Coordの配列構造
	[System.Serializable]
	private class ClassFaceName {
		public string[] stSpriteName;
	}
}
