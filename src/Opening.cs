/*
 * Plays bgm03 when the scene starts. goTitle and endOpening both fade goSceneFadeOut to full alpha
 * over one second and then load Title, one through Invoke and one as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class Opening : MonoBehaviour {

	[SerializeField]
	GameObject goSceneFadeOut;
	
	// Use this for initialization
	void Start () {
		AudioManager.instance._BGM_SetData("bgm03",false,1f,true);		
		AudioManager.instance._BGM_Play("bgm03");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public IEnumerator endOpening(){
		TweenAlpha.Begin(goSceneFadeOut,1f,1f);
		yield return new WaitForSeconds(1f);
		Application.LoadLevel("Title");
	}
	
	public void goTitle(){
		TweenAlpha.Begin(goSceneFadeOut,1f,1f);
		Invoke("loadTitle",1f);
	}
	
	void loadTitle(){
		Application.LoadLevel("Title");
	}
}
