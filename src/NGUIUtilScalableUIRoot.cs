/*
 * Configures an NGUI UIRoot at Awake from inspector settings. When correction is on, it also
 * shifts the listed objects by the offset that MyNgui.Scalable computes. It first copies its flag,
 * direction and size into Scalable's static fields, because getDiffPos and the coefficient tables
 * read them from there. A vertical layout also switches the root to constrained scaling with a
 * height derived from the screen; a horizontal layout only runs the shift step.
 */
using UnityEngine;

public class NGUIUtilScalableUIRoot : MonoBehaviour
{
	//補正対象解像度フラグ
	public bool bScalable = false; //補正するか
	public MyNgui.Scalable.enumDirection E_Direction = MyNgui.Scalable.enumDirection.Vertical; //補正する方向
	public MyNgui.Scalable.enumWidthSize E_WidthSize = MyNgui.Scalable.enumWidthSize.Size640; //補正する機種サイズ
	//Uiroot取得用
	private UIRoot gcUiRoot;
	
	//Transformコンポーネント
	private Transform mTrans;
	
	public int manualWidth = 640;
    public int manualHeight = 1;
	
	//補正対象リスト
	public GameObject[] goArrTopAdjust = new GameObject[0]; //Top補正
	public GameObject[] goArrUnderAdjust = new GameObject[0]; //Under補正
	public GameObject[] goArrLeftAdjust = new GameObject[0]; //Left補正
	public GameObject[] goArrRightAdjust = new GameObject[0]; //Right補正
	
    void Awake()
	{
		MyNgui.Scalable.bScalable = bScalable;
		MyNgui.Scalable.E_Direction = E_Direction;
		MyNgui.Scalable.E_WidthSize = E_WidthSize;
		
		//Uiroot取得用
		gcUiRoot = GetComponent<UIRoot>();
		
		//補正方向によって処理を分ける
		if (E_Direction == MyNgui.Scalable.enumDirection.Vertical)
		{
			manualHeight = 1;
			setSize(ref manualWidth);
		}
		else
		{
			manualWidth = 1;
			setSize(ref manualHeight);
		}
		
		//補正するか
		if (MyNgui.Scalable.bScalable == true)
		{
			if (E_Direction == MyNgui.Scalable.enumDirection.Vertical)
			{
				if (!gcUiRoot || manualWidth <= 0 || manualHeight <= 0) return;
				
				int height = manualHeight;
				
				// Try to either keep the width I've set or keep the height, whichever gives me a bigger picture
				float val = (float)(Screen.height * manualWidth) / (Screen.width * manualHeight);
				if (val > 1f) height = (int)(height * val);
				
				// Change the values only if they differ to prevent resolution changes from happening
				if (gcUiRoot.scalingStyle != UIRoot.Scaling.Constrained)
				{
					gcUiRoot.scalingStyle = UIRoot.Scaling.Constrained;
				}
				
				if (gcUiRoot.manualHeight != height)
				{
					gcUiRoot.manualHeight = height;
				}
	
				// Widening the minimum and maximum to 1 and int.MaxValue keeps these limits from
				// clamping the computed height.
				if (gcUiRoot.minimumHeight > 1)
				{
					gcUiRoot.minimumHeight = 1;
				}
	
				if (gcUiRoot.maximumHeight < int.MaxValue)
				{
					gcUiRoot.maximumHeight = int.MaxValue;
				}
				
				// This must run after the static fields above are set. The offset is computed once
				// per Awake and applied to each non-null entry in the lists.
				MyNgui.Scalable.getDiffPos();
				
				//Top補正
				if (goArrTopAdjust.Length != 0)
				{
					for(int i = 0; goArrTopAdjust.Length > i; i++)
					{
						if(goArrTopAdjust[i] != null)
						{
							MyNgui.Scalable.execAdjustPos(goArrTopAdjust[i], "Top");
						}
					}
				}
				
				//Under補正
				if (goArrUnderAdjust.Length != 0)
				{
					for(int i = 0; goArrUnderAdjust.Length > i; i++)
					{
						if(goArrUnderAdjust[i] != null)
						{
							MyNgui.Scalable.execAdjustPos(goArrUnderAdjust[i], "Under");
						}
					}
				}
			}
			else if(E_Direction == MyNgui.Scalable.enumDirection.Horizontal)
			{
				// This direction makes no UIRoot changes; it only computes and applies the offset.
				MyNgui.Scalable.getDiffPos();
				
				//Left補正
				if (goArrLeftAdjust.Length != 0)
				{
					for(int i = 0; goArrLeftAdjust.Length > i; i++)
					{
						if(goArrLeftAdjust[i] != null)
						{
							MyNgui.Scalable.execAdjustPos(goArrLeftAdjust[i], "Left");
						}
					}
				}
				
				//Right補正
				if (goArrRightAdjust.Length != 0)
				{
					for(int i = 0; goArrRightAdjust.Length > i; i++)
					{
						if(goArrRightAdjust[i] != null)
						{
							MyNgui.Scalable.execAdjustPos(goArrRightAdjust[i], "Right");
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 補正用解像度を判定
	/// </summary>
	/// <returns>なし</returns>
	/// <param name="iTarget">解像度渡す用</param>
	private void setSize(ref int iTarget)
	{
		// Maps the size enum to its pixel count.
		switch(E_WidthSize)
		{
			case MyNgui.Scalable.enumWidthSize.Size640:
				iTarget = 640;
			break;
			
			case MyNgui.Scalable.enumWidthSize.Size1080:
				iTarget = 1080;
			break;
		
			case MyNgui.Scalable.enumWidthSize.Size1136:
				iTarget = 1136;
			break;
			
			case MyNgui.Scalable.enumWidthSize.Size1920:
				iTarget = 1920;
			break;
		}
	}
}
