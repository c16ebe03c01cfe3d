/*
 * At Start, sets its own renderer's material and each direct child's material to one render queue,
 * 4000 by default; deeper descendants are untouched.
 */
using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour {

	//ここで自分の設定を行う
	[SerializeField]
	private int _RenderQueue = 4000;

	// Use this for initialization
	void Start () {
		// 自分のマテリアルにRenderQueueを渡す
		this.renderer.material.renderQueue = this._RenderQueue;

		// 子供を検索し、順番に設定
		Transform childrenTrans = this.transform;
		for (int i = 0; i < childrenTrans.childCount; i++)
		{
		    childrenTrans.GetChild(i).gameObject.renderer.material.renderQueue = this._RenderQueue;
		}
	}
}
