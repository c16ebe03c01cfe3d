/*
 * Plays looping background music and one-shot or looping sound effects through two AudioSource
 * components that Awake adds to its own GameObject. The most recently awakened instance is
 * published in a static field for other code to reach. Each play call stops the source, loads the
 * clip by name from the Bgm or SE resource folder, and starts it.
 */
using UnityEngine;

public class AudioManagerBk : MonoBehaviour
{

	public static AudioManagerBk instance;
	[System.NonSerialized]
	public AudioSource BGMsource;
	AudioSource SEsource;
    void Awake()
	{
		instance = this;
        
        //初めてなら実行
        if (!BGMsource)
        {
			BGMsource = gameObject.AddComponent<AudioSource>();
		}

        //初めてなら実行
        if (!SEsource)
        {
			SEsource = gameObject.AddComponent<AudioSource>();
		}
	}
	
	public void stopSound()
	{
	}
	
    /// <summary>
	/// BGMsourceで音楽を鳴らす
	/// </summary>
	public void playBGM(string strSoundName = "")
	{
		stopSound();
	    BGMsource.loop = true;
	    BGMsource.Stop();
	    BGMsource.clip = Resources.Load("Bgm/" + strSoundName) as AudioClip;
	    BGMsource.Play();
	}
    
    /// <summary>
	/// SEsource で音楽を鳴らす
	/// </summary>
	public void playSE(string strSEName = "", bool isLoop = false)
	{
        //ループの管理
        if(isLoop == true)
        {
            SEsource.loop = true;
        }
        else
        {
            SEsource.loop = false;
        }
        
        SEsource.Stop();
        SEsource.clip = Resources.Load("SE/" + strSEName) as AudioClip;
        SEsource.Play();
    }
}
