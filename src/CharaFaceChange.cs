/*
 * Drives a character's face sprite. SwitchFace maps a face name to an entry of C_Face. When that
 * entry lists more than one sprite, it starts a blink coroutine that steps through the sprites and
 * then calls SwitchFace again, so blinking repeats while that face stays selected. FaceIndex and
 * FaceType are the state that SwitchSprite and the coroutine share. A face with a single sprite
 * stops the loop and just shows sprite 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UISprite))]
public class CharaFaceChange : MonoBehaviour {

	//キャラ顔配列変数
	[SerializeField]
	ClassFaceName[] C_Face;
	//表情番号
	int FaceIndex;
	//現在の表情名称
	string FaceType;
	//切り替えのスプライト格納変数
	UISprite uisCharaFace;
	
	//表情番号名称呼び出し
	static Dictionary<string, int> dicFaceNo;
	

	// Use this for initialization
	void Awake () {
	
		uisCharaFace = GetComponent<UISprite>();
	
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

	//画像差し替え番号メソッド　ReturnFaceNo　Integer型
	private int ReturnFaceNo(string FaceName){

		// Unknown names fall to index 0, the same as "Ft_01", and C_Face needs an element at every
		// index returned here.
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
		// Integer Random.Range excludes its upper bound, so this wait is always 1 second; the
		// later Range(2, 4) gives 2 or 3.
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
		
		FaceType = F_Type;
		
		FaceIndex = ReturnFaceNo(FaceType);
		
		// Only faces with two or more sprites can blink; the restart goes through the string name
		// so that StopCoroutine with the same name can end it.
		if(1 < C_Face[FaceIndex].stSpriteName.Length)
		{
			StopCoroutine("MabatakiAnime");
			
			StartCoroutine("MabatakiAnime");
		}
		else
		{
			StopCoroutine("MabatakiAnime");
			
			//瞬きアニメ中の画像があるとおかしくなる為、引数を冗長してあるなし
			SwitchSprite(0);
		}
	}

	//各Coordの配列構造
	[System.Serializable]
	private class ClassFaceName {
		public string[] stSpriteName;
	}
}
