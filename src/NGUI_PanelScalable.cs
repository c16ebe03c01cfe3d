/*
 * Shifts the main, header and footer panels at Awake when the screen is shorter than the UI root's
 * maximum height, so the layout fits the shorter screen.
 */
using UnityEngine;

public class NGUI_PanelScalable : MonoBehaviour {

	//Device Information
	public UIRoot C_UIRoot;
	public Transform tfMainPanel;			//キャラ及び背景の親 ： 移動する
	public Transform tfHeaderBar;			//ヘッダーの画像を含める ： 移動する
	public Transform tfFooterBar;			//フッターの画像を含める ： 移動する

	private float Screen_Hight;
	private float Max_Hight;
	private float Min_Hight;
	private float Set_Hight;
	public int manualWidth			= 960;
	public int manualHeight			= 1136;
	/// メイン画面に表示されている状態
	void Awake()
	{
		Screen_Hight 	 = Screen.height;
		Max_Hight		 = C_UIRoot.maximumHeight;
		Min_Hight		 = C_UIRoot.minimumHeight;
		
		// When the screen is at least the maximum height nothing moves. Otherwise the main panel
		// is placed at half the gap, the header drops by the full gap and the footer by a fixed 13
		// units, each with x and z set to 0.
		if (Max_Hight > Screen_Hight)	//例：1536-120 = 1416
		{
			//各パネルの位置をずらす
			
			Set_Hight = Max_Hight - Screen_Hight;	// 1536 - 1416 = 120
			//iPhoneSE および iPhone6からだったら、中央寄せなので半分の値を代入する。
			tfMainPanel.localPosition = new Vector3(0f, Set_Hight/2, 0f);
			tfHeaderBar.localPosition = new Vector3(0f, tfHeaderBar.localPosition.y - Set_Hight, 0f);
			tfFooterBar.localPosition = new Vector3(0f, tfFooterBar.localPosition.y - 13f, 0f);
		}
	}
}
