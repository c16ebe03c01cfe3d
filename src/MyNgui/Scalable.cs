/*
 * Computes one static offset that shifts NGUI objects when the screen's aspect ratio differs from
 * a base of about 0.56, and applies it on request. getDiffPos measures width/height for a vertical
 * layout or height/width for a horizontal one, and rounds the result to two decimals. If that
 * rounded ratio differs from the base and the exact ratio exceeds the detail base, the excess is
 * multiplied by a coefficient picked by ratio band and target size. execAdjustPos then moves an
 * object by that offset in the named direction. Settings and the result live in static fields that
 * every caller shares.
 */
using UnityEngine;

namespace MyNgui
{
	/// <summary>
	/// Sサイズ解像度もしくはそれ以下端末で使用するスクリプトを記述する
	/// </summary>
	public class Scalable : MonoBehaviour {
		public enum enumDirection
		{
			Vertical,
			Horizontal
		}
		
		public enum enumWidthSize
		{
			Size640,
			Size1080,
			Size1136,
			Size1920
		}
		
		public static bool bScalable = false; //補正するか
		/// <summary>
		/// Judge ratios are compared with the rounded screen ratio; detail ratios are subtracted
		/// from the exact one.
		/// </summary>
		public static float fJudgeScaleVertical = 0.56f; //補正判定の基準比率(縦)
		public static float fJudgeScaleDetailVertical = 0.5633188f;	//補正量算出の基準比率(縦)
		public static float fJudgeScaleHorizontal = 0.56f; //補正判定の基準比率(横)
		public static float fJudgeScaleDetailHorizontal = 0.5626535f;	//補正量算出の基準比率(横)
		
		/// <summary>
		/// Starts at 0 and keeps its last value whenever getDiffPos finds no correction, so later
		/// shifts use that earlier amount or nothing.
		/// </summary>
		public static float fScalableDiffPos = 0.0f; //補正用の移動量
		public static enumDirection E_Direction = enumDirection.Vertical; //補正する方向
		public static enumWidthSize E_WidthSize = enumWidthSize.Size640; //補正する機種サイズ
		
		/// <summary>
		/// 補正する縦の量を求める
		/// </summary>
		/// <returns>縦を調整するための計測値</returns>
		public static float getScalableVerticalCoefficient(float fSplitRatio)
		{
			// Bands are tested in order, so a boundary value such as 0.61 takes the earlier
			// 0.59–0.61 band, and the 0.58 band only catches ratios below 0.59000003. Ratios
			// outside every band reuse the 0.61–0.63 values. Only Size640 and Size1080 have
			// entries; other sizes return 0, which makes the offset 0.
			if (0.66f <= fSplitRatio && fSplitRatio <= 0.68f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size640:return 857.53177f;
					case enumWidthSize.Size1080:return 1451.8114f;
				}
			}
			else if (0.74f <= fSplitRatio && fSplitRatio <= 0.76f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size640:return 756.23267f;
					case enumWidthSize.Size1080:return 1287.5562f;
				}
			}
			else if (0.59000003f <= fSplitRatio && fSplitRatio <= 0.61f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size640:return 969.88245f;
					case enumWidthSize.Size1080:return 1635.714f;
				}
			}
			else if (0.61f <= fSplitRatio && fSplitRatio <= 0.63f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size640:return 916.0003f;
					case enumWidthSize.Size1080:return 1553.8953f;
				}
			}
			else if (0.58f <= fSplitRatio && fSplitRatio <= 0.59999996f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size640:return 961.7992f;
					case enumWidthSize.Size1080:return 1709.0406f;
				}
			}
			else
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size640:return 916.0003f;
					case enumWidthSize.Size1080:return 1553.8953f;
				}
			}
			
			return 0.0f;
		}
		
		/// <summary>
		/// 補正する横の量を求める
		/// </summary>
		/// <returns>横を調整するための計測値</returns>
		public static float getScalableHorizontalCoefficient(float fSplitRatio)
		{
			Debug.Log("fSplitRatio => " + fSplitRatio);
			
			// Same bands as the vertical table, but only Size1136 and Size1920 have entries; other
			// sizes return 0.
			if (0.66f <= fSplitRatio && fSplitRatio <= 0.68f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size1136:return 846.04645f;
					case enumWidthSize.Size1920:return 1448.2483f;
				}
			}
			else if (0.74f <= fSplitRatio && fSplitRatio <= 0.76f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size1136:return 754.2636f;
					case enumWidthSize.Size1920:return 1289.1678f;
				}
			}
			else if (0.59000003f <= fSplitRatio && fSplitRatio <= 0.61f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size1136:return 930.6377f;
					case enumWidthSize.Size1920:return 1633.3508f;
				}
			}
			else if (0.61f <= fSplitRatio && fSplitRatio <= 0.63f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size1136:return 900.6692f;
					case enumWidthSize.Size1920:return 1555.8206f;
				}
			}
			else if (0.58f <= fSplitRatio && fSplitRatio <= 0.59999996f)
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size1136:return 955.51385f;
					case enumWidthSize.Size1920:return 1668.8157f;
				}
			}
			else
			{
				switch(E_WidthSize)
				{
					case enumWidthSize.Size1136:return 900.6692f;
					case enumWidthSize.Size1920:return 1555.8206f;
				}
			}
			
			return 0.0f;
		}
		
		/// <summary>
		/// 移動量を求める
		/// </summary>
		public static void getDiffPos()
		{
			if (E_Direction == enumDirection.Vertical)
			{
				//現在の解像度
				float fSplitRatio = (float)Screen.width / Screen.height;
				//小数点第2位に四捨五入
				float fCutSplitRatio = (float)MyLibrary.MyMethod.ToHalfAdjust(fSplitRatio, 2);
				
				if (fCutSplitRatio != fJudgeScaleVertical)
				{
					float fSubSplitRatio = 0.0f;
					
					// A ratio at or below the detail base returns with the offset unchanged, so
					// narrower screens get no shift.
					if(fJudgeScaleDetailVertical < fSplitRatio)
					{
						fSubSplitRatio = fSplitRatio - fJudgeScaleDetailVertical;
					}
					else
					{
						return;
					}
					
					float fScalableVerticalCoefficient = getScalableVerticalCoefficient(fCutSplitRatio);
					
					fScalableDiffPos = fSubSplitRatio * fScalableVerticalCoefficient;
				}
			}
			else
			{
				//現在の解像度
				float fSplitRatio = (float)Screen.height / Screen.width;
				//小数点第2位に四捨五入
				float fCutSplitRatio = (float)MyLibrary.MyMethod.ToHalfAdjust(fSplitRatio, 2);
				
				if (fCutSplitRatio != fJudgeScaleHorizontal)
				{
					float fSubSplitRatio = 0.0f;
					
					if(fJudgeScaleDetailHorizontal < fSplitRatio)
					{
						fSubSplitRatio = fSplitRatio - fJudgeScaleDetailHorizontal;
					}
					else
					{
						return;
					}
					
					float fScalableHorizontalCoefficient = getScalableHorizontalCoefficient(fCutSplitRatio);
					
					fScalableDiffPos = fSubSplitRatio * fScalableHorizontalCoefficient;
				}
			}
		}
		
		/// <summary>
		/// 補正の実行
		/// </summary>
		/// <param name="goObj">補正を掛けるゲーム・オブジェクト</param>
		/// <param name="strAdjustType">稼動する方向「Top」「Under」「Left」「Right」</param>
		public static void execAdjustPos(GameObject goObj, string strAdjustType)
		{
			// Top moves the object down by the offset, Under moves it up, Left moves it right and
			// Right moves it left. Each of the four cases also forces z to 0; any other string,
			// including an empty one, changes nothing.
			switch(strAdjustType)
			{
				case ("Top"):
					goObj.transform.localPosition = new Vector3(goObj.transform.localPosition.x, goObj.transform.localPosition.y - fScalableDiffPos, 0);
					break;
				case ("Under"):
					goObj.transform.localPosition = new Vector3(goObj.transform.localPosition.x, goObj.transform.localPosition.y + fScalableDiffPos, 0);
					break;
				case ("Left"):
					goObj.transform.localPosition = new Vector3(goObj.transform.localPosition.x + fScalableDiffPos, goObj.transform.localPosition.y, 0);
					break;
				case ("Right"):
					goObj.transform.localPosition = new Vector3(goObj.transform.localPosition.x - fScalableDiffPos, goObj.transform.localPosition.y, 0);
					break;
			}
		}
		
	}
}
