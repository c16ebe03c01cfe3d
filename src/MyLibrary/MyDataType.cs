/*
 * Holds a shared icon zoom depth and a static key count.
 */
namespace MyLibrary
{
	using UnityEngine;

	public class MyDataType : MonoBehaviour {
		
		//アイテムアイコン拡大時の深度
		public const int ITEM_ICON_ZOOM_DEPTH = 100;

		//カギ所持数
		public static int _intDoorKeyNum = 0;
		
	}
}
