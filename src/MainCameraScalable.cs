/*
 * Fits the camera's viewport to a fixed 9:16 shape at Awake, adding bars top and bottom or at the
 * sides so the picture keeps that ratio on any screen.
 */
using UnityEngine;

public class MainCameraScalable: MonoBehaviour
{
	//Device Information
	public Camera camera;

	private float m_Width_Aspect = 9.0f;
	private float m_Height_Aspect = 16.0f;

	void Awake()
	{
		CameraSizeChanging();
	}

	private void CameraSizeChanging()
	{
		if ( null == camera ) {
			camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		}
		
		//Changed Camera Value
		camera.rect 			= calcAspect ( m_Width_Aspect, m_Height_Aspect );
	}
	/// <summary>
	/// 幅＆縦の比からカメラの表示領域を求める
	/// </summary>
	/// <returns>The aspect.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	Rect calcAspect(float width, float height) {
		// 指定された解像度の幅、高さの比
		float target_aspect = width / height;
		
		// そのときのデバイスのアスペクト比
		float window_aspect = (float)Screen.width / Screen.height;
		
		// Example: a 1080x2160 screen gives 0.5 / 0.5625 = 0.889, below 1, so the screen is
		// narrower than 9:16 and rows are trimmed: y = 0.056, height = 0.889.
		float scale_height = window_aspect / target_aspect;

		Rect rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);	//ベースとなるrect
		
		if (1.0f > scale_height)
		{
			rect.x 		= 0;
			rect.y 		= (1.0f - scale_height) / 2.0f;
			rect.width 	= 1.0f;
			rect.height = scale_height;
		}
		else	// 枠を横に付ける場合
		{
			// Example: a 1536x2048 screen gives scale_height 1.333, so scale_width = 0.75 and x =
			// 0.125, centring a column three quarters wide.
			float scale_width = 1.0f / scale_height;
			rect.x 		= ( 1.0f - scale_width ) / 2.0f;
			rect.y 		= 0;
			rect.width 	= scale_width;
			rect.height = 1.0f;
		}
		return rect;
	}
}
