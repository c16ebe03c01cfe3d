/*
 * Runs the title screen's lightning. Each strike enables the flash tween, picks one of three
 * thunder objects and sounds at random, and shows that object for half a second. The next strike
 * comes only after startThunder is called; it waits 1 to 2 seconds and then starts the strike. The
 * third strike fades in the logo and, through btnActive, the buttons.
 */
using UnityEngine;
using System.Collections;

public class ThunderAct : MonoBehaviour {

	//雷オブジェを子を持たせ、そこに点滅カバーを入れる。
	//すると２段階で点滅したように効果を出せる

	[SerializeField]
	int iThunderState = 1;
	
	[SerializeField]
	int iThunderCount;
	
	[SerializeField]
	GameObject goThunder1;
	[SerializeField]
	GameObject goThunder2;
	[SerializeField]
	GameObject goThunder3;
	
	[SerializeField]
	TweenAlpha twaThunderFlush;
	
	GameObject goBtn;
	
	TweenAlpha twaBtn;
	
	GameObject goLogo;
	
	TweenAlpha twaLogo;
	
	[System.NonSerialized]
	public GameObject goBtnGallery;

	float fWaitTime;

	// Use this for initialization
		
	void Start () {
		//サンダー開始タイミング
		StartCoroutine("setThunderAct");
		
		goBtn = GameObject.Find("Btn");
		
		twaBtn = goBtn.GetComponent<TweenAlpha>();
		
		goLogo = GameObject.Find("Logo");
		
		twaLogo = goLogo.GetComponent<TweenAlpha>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	//本来のサウンドコールタイミング
	public void startThunder(){
		StartCoroutine("endThunderAct");
	}
	
	public IEnumerator setThunderAct(){
		
		//画面赤点滅再生
		twaThunderFlush.enabled=true;
		
		// The integer range excludes 4, so the state is 1, 2 or 3, matching the three cases.
		iThunderState = Random.Range(1,4);
		
		switch(iThunderState){
		case 1:
			AudioManager.instance._SE_PlayVolume("thunder1",0.3f,false);
			goThunder1.SetActive(true);
			goThunder2.SetActive(false);
			goThunder3.SetActive(false);

			yield return new WaitForSeconds(0.5f);
			
			goThunder1.SetActive(false);
			break;
		case 2:
			AudioManager.instance._SE_PlayVolume("thunder2",0.3f,false);
			goThunder1.SetActive(false);
			goThunder2.SetActive(true);
			goThunder3.SetActive(false);

			yield return new WaitForSeconds(0.5f);
			
			goThunder2.SetActive(false);
			break;
		case 3:
			AudioManager.instance._SE_PlayVolume("thunder3",0.3f,false);
			goThunder1.SetActive(false);
			goThunder2.SetActive(false);
			goThunder3.SetActive(true);

			yield return new WaitForSeconds(0.5f);
			
			goThunder3.SetActive(false);
			break;
		}
		
		iThunderCount++;
		
		// This is an equality test, so only the third strike shows the UI; later strikes keep
		// counting without repeating it.
		if(iThunderCount == 3)
		{
			twaLogo.enabled=true;
			StartCoroutine("btnActive");
		}
	}
	
	public IEnumerator btnActive(){
		int iGalleryOkFlg = PlayerPrefs.GetInt("GalleryOkFlg",0);
		
		// The gallery button appears only when the saved flag is 1; the flag reads 0 when the key
		// is absent.
		if(iGalleryOkFlg == 1)
		{
			goBtnGallery = goBtn.transform.FindChild("Gallery").gameObject;
			
			goBtnGallery.SetActive(true);
		}
		
		yield return new WaitForSeconds(1.5f);
		
		twaBtn.enabled=true;
	}
	
	public IEnumerator endThunderAct(){
		
		fWaitTime = Random.Range(1f,2f);
		
		//誤差修正は待機し次を呼ぶ
		yield return new WaitForSeconds(fWaitTime);
		
		StartCoroutine("setThunderAct");

		//初期化
		twaThunderFlush.ResetToBeginning();
	}

	//見出し画像全表示用　デバッグメソッド
	private void skipEffect(){
		//ユーザーインターフェースを表示
		twaLogo.enabled=true;
		StartCoroutine("btnActive");

	}
}
