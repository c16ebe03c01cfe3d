using UnityEngine;
using System.Collections.Generic;
using MyLibrary;

/// <summary>
/// Plays the game's sounds, one in each scene. Sounds are kept in three groups (BGM, SE, VOICE):
/// each sound is an AudioSource on a child object named after it under its group's object. BGM and
/// SE load from "Audio/", voices from "Voice/". With sound set off (GameDataMng.bSoundFlg on the
/// GameManager object, where the scene has one) BGM and SE are set up but not played.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	GameObject goBGM;
	GameObject goSE;
	GameObject goVOICE;

	// The live sounds of each group by name. A destroyed sound leaves its group at once, though its
	// object goes at the end of the frame.
	Dictionary<string, AudioSource> dicBGM = new Dictionary<string, AudioSource>();
	Dictionary<string, AudioSource> dicSE = new Dictionary<string, AudioSource>();
	Dictionary<string, AudioSource> dicVOICE = new Dictionary<string, AudioSource>();

	void Awake()
	{
		// The latest instance to wake replaces the static reference.
		instance = this;

		goBGM = getGroup("BGM");
		goSE = getGroup("SE");
		goVOICE = getGroup("VOICE");
	}

	#region BGM

	/// <summary>
	/// Sets up a BGM; VoiceFlg is handed to _AudioClipLoadRetrun (true loads from "Voice/").
	/// </summary>
	public void _BGM_SetData(string name, bool VoiceFlg, float volume = 1f, bool loop = true)
	{
		AudioSource asBGM = getSource(dicBGM, goBGM, name, VoiceFlg);
		asBGM.volume = volume;
		asBGM.loop = loop;
	}

	// Plays a BGM set up by _BGM_SetData.
	public void _BGM_Play(string name)
	{
		AudioSource asBGM = findSource(dicBGM, name);
		if (asBGM && isSoundOn()) asBGM.Play();
	}

	// bUnusedFlg is kept for the callers' signature; nothing reads it.
	public void _BGM_StopALL(bool bUnusedFlg = false)
	{
		stopAll(dicBGM);
	}

	// bUnusedFlg is kept for the callers' signature; nothing reads it.
	public void _BGM_DestroyALL(bool bUnusedFlg = false)
	{
		destroyAll(dicBGM);
	}

	#endregion

	#region SE

	public void _SE_Play(string name, bool loop = false)
	{
		_SE_PlayVolume(name, 1f, loop);
	}

	public void _SE_PlayVolume(string name, float volume, bool loop = false)
	{
		AudioSource asSE = getSource(dicSE, goSE, name, false);
		asSE.volume = volume;
		asSE.loop = loop;

		if (isSoundOn()) asSE.Play();
	}

	public void _SE_Stop(string[] names)
	{
		stop(dicSE, names);
	}

	public void _SE_Destroy(string[] names)
	{
		destroy(dicSE, names);
	}

	public void _SE_StopALL()
	{
		stopAll(dicSE);
	}

	public void _SE_DestroyALL()
	{
		destroyAll(dicSE);
	}

	#endregion

	#region VOICE

	// Voices play whatever the sound setting; the callers check it.
	public void _VOICE_Play(string name)
	{
		AudioSource asVoice = getSource(dicVOICE, goVOICE, name, true);
		asVoice.loop = false;
		asVoice.Play();
	}

	/// <summary>
	/// The voice's length in seconds, 0 with no clip. A voice not set up is loaded only to measure.
	/// </summary>
	public float _VOICE_ReturnAudioLength(string name)
	{
		AudioSource asVoice = findSource(dicVOICE, name);
		AudioClip acVoice = asVoice ? asVoice.clip : MyMethod._AudioClipLoadRetrun(name, true);

		return acVoice ? acVoice.length : 0f;
	}

	public void _VOICE_Destroy(string[] names)
	{
		destroy(dicVOICE, names);
	}

	public void _VOICE_DestroyALL()
	{
		destroyAll(dicVOICE);
	}

	#endregion

	#region ALL

	public void _Audio_StopALL()
	{
		stopAll(dicBGM);
		stopAll(dicSE);
		stopAll(dicVOICE);
	}

	public void _Audio_DestroyALL()
	{
		destroyAll(dicBGM);
		destroyAll(dicSE);
		destroyAll(dicVOICE);
	}

	#endregion

	// The group's child object.
	GameObject getGroup(string groupName)
	{
		GameObject goGroup = new GameObject(groupName);
		goGroup.transform.parent = transform;
		return goGroup;
	}

	// The sound's source, or null.
	AudioSource findSource(Dictionary<string, AudioSource> dicGroup, string name)
	{
		AudioSource asSound;
		if (dicGroup.TryGetValue(name, out asSound) && asSound) return asSound;
		return null;
	}

	// The sound's source, made on a child of the group (with its clip) if it is not there.
	AudioSource getSource(Dictionary<string, AudioSource> dicGroup, GameObject goGroup, string name, bool VoiceFlg)
	{
		AudioSource asSound = findSource(dicGroup, name);
		if (asSound) return asSound;

		GameObject goSound = new GameObject(name);
		goSound.transform.parent = goGroup.transform;
		asSound = goSound.AddComponent<AudioSource>();
		asSound.clip = MyMethod._AudioClipLoadRetrun(name, VoiceFlg);
		dicGroup[name] = asSound;
		return asSound;
	}

	void stop(Dictionary<string, AudioSource> dicGroup, string[] names)
	{
		foreach (string name in names)
		{
			AudioSource asSound = findSource(dicGroup, name);
			if (asSound) asSound.Stop();
		}
	}

	void destroy(Dictionary<string, AudioSource> dicGroup, string[] names)
	{
		foreach (string name in names)
		{
			AudioSource asSound = findSource(dicGroup, name);
			if (asSound) Destroy(asSound.gameObject);
			dicGroup.Remove(name);
		}
	}

	void stopAll(Dictionary<string, AudioSource> dicGroup)
	{
		foreach (AudioSource asSound in dicGroup.Values)
		{
			if (asSound) asSound.Stop();
		}
	}

	void destroyAll(Dictionary<string, AudioSource> dicGroup)
	{
		foreach (AudioSource asSound in dicGroup.Values)
		{
			if (asSound) Destroy(asSound.gameObject);
		}
		dicGroup.Clear();
	}

	// Sound is on unless the scene's GameManager says it is off.
	bool isSoundOn()
	{
		GameObject goGameManager = GameObject.FindGameObjectWithTag("GameManager");
		if (!goGameManager) return true;

		GameDataMng gDM = goGameManager.GetComponent<GameDataMng>();
		return !gDM || gDM.bSoundFlg;
	}
}
