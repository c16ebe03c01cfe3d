/*
 * Builds the title screen by instantiating the background, bat and thunder prefabs under the
 * MainPanel-tagged object, and loads MainScene from goMain. OnDestroy destroys the instances it
 * holds, then stops and removes all audio through AudioManager.
 */
using UnityEngine;

public class Title : MonoBehaviour {

	int iGalleryFlg;

	public GameObject goGalleryButton;
	
	GameObject goUIPanel;
	GameObject goBat;
	GameObject goThunder;
	GameObject goBtn;
	GameObject goBg;
	GameObject goLogo;

	void Awake(){

		goUIPanel = GameObject.FindGameObjectWithTag("MainPanel");
		// The returned objects are kept in fields so that OnDestroy can destroy them.
		goBg = MyLibrary.MyMethod._ObjectInstanceStartRetrun("Prefabs/Title/Bg",goUIPanel.transform);
		goBat = MyLibrary.MyMethod._ObjectInstanceStartRetrun("Prefabs/Title/Bat",goUIPanel.transform);
		goThunder = MyLibrary.MyMethod._ObjectInstanceStartRetrun("Prefabs/Title/Thunder",goUIPanel.transform);

		
	}
	
	void Update () {
	
	}

	public void goMain(){
		Application.LoadLevel("MainScene");
	}

	void OnDestroy(){
		
		Object.Destroy(goBg);
		goBg = null;
		Object.Destroy(goBat);
		goBat = null;
		Object.Destroy(goThunder);
		goThunder = null;
		Object.Destroy(goBtn);
		goBtn = null;
		Object.Destroy(goLogo);
		goLogo = null;

		
		AudioManager.instance._Audio_StopALL();
		
		AudioManager.instance._Audio_DestroyALL();
	}
}
