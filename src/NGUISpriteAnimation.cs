/*
 * Extends NGUI's sprite animation so frames advance only while mAnimationPlay is set, which
 * _AnimationStart, _AnimationPause and _AnimationEnd toggle. Update steps a frame once the
 * unscaled elapsed time passes 1/mFPS. _AnimationEnd(false) arms mAnimationEndFlg, and Update
 * clears playback the next time the index wraps, so the current cycle finishes first.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(UISprite))]
public class NGUISpriteAnimation : UISpriteAnimation {
	//自動で再生するかしないか
	[HideInInspector][SerializeField]
    bool mAnimationPlay = false;
	
	//自動で再生するかしないか
	public bool AwakePlay{

        get { return mAnimationPlay; }
		
        set { mAnimationPlay = value; }
	}
	
	//Mono関数Start　再定義
    protected override void Start ()
    {
        // With snapping off, the MakePixelPerfect call in Update does not run unless mSnap is set
        // elsewhere.
        mSnap = false;

        mAnimationEndFlg = false;

        // Automatically choose the first sprite
		RebuildSpriteList();
    }
	
	//アニメーション再生フラグ監視用
	bool mAnimationEndFlg = false;
	
	//Mono関数Update　再定義
	//不要な部分を省きつつ改造した
	protected override void Update ()
    {
		// Lists of zero or one sprite never animate, and a non-looping run that has wrapped leaves
		// mActive false and stops here.
		if (mAnimationPlay && mActive && mSpriteNames.Count > 1
		    && Application.isPlaying && mFPS > 0f)
        {
			mDelta += RealTime.deltaTime;
			
            // For example, mFPS 10 gives 0.1 s; with mDelta at 0.13 one frame advances and 0.03
            // carries over, and at most one frame advances per Update.
            float rate =  1f / mFPS;

            if (rate < mDelta) {

                mDelta = (rate > 0f) ? mDelta - rate : 0f;

                if (++mIndex >= mSpriteNames.Count) {

                    //アニメーションのインデックス初期化
                    mIndex = 0;
                    
                    //スプライトアニメーション構造にループを設定しているなら、ループ設定時にTrue
                    mActive = loop;
					
					//アニメーション終了
					if(mAnimationEndFlg)
					{
						//監視中アニメーション終了
						mAnimationPlay = false;

						mAnimationEndFlg = false;
					}
                }
                
				//MEMO:アクティブの時点でスプライトを描画　N個ある内の1個だけ配列から取り出し描画
                if (mActive) {
                    mSprite.spriteName = mSpriteNames[mIndex];

                    //スナップが有効ならピクセルをぴったりに描画
					if (mSnap) mSprite.MakePixelPerfect();
                }
            }
        }
    }
	
	//アニメーション再生
	//強制初期化も行う様に変更
	public void _AnimationStart(string NamePrefix = "", bool InitAnimationFlg = true){
		
		//プレフィックスを指定したなら再セットアップを行う
		//プレフィックスを変更した時に、関連で再実行させる為の処理
		if(NamePrefix.Length != 0){
			
			mPrefix = NamePrefix;
			RebuildSpriteList();
		}
		
		//アニメーション開始時に毎回頭から再生
		if(InitAnimationFlg){
			
			//初期化処理
			ResetToBeginning();
		}
		
		//Updateの中でこのスクリプトのアニメーションプレイフラグをオンにする
		mAnimationPlay = true;
	}
	
	//アニメーションポーズ
	public void _AnimationPause(){
		mAnimationPlay = false;
	}
	
	//アニメ終了処理 引数親アニメーション停止フラグ
	//StopType falseで再生が終わってから停止
	//StopType trueで即座に停止
	public void _AnimationEnd(bool StopType = false){
		//動画を一旦停止
		if(StopType)
		{
			mAnimationPlay = false;
			mAnimationEndFlg = false;
			
			//ポジションなど旧態復帰はそれぞれで行う
			ResetToBeginning();
			
		}
		//アニメーションが終了してから終わるのならこちらがいいだろう	
		else
		{
			//アニメーションの終了時にフラグオフ処理1回のみ
			mAnimationEndFlg = true;
		}
	}
}
