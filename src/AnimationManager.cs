/*
 * Plays a named clip on the assigned Animation after a delay; the coroutine's string array holds
 * the seconds first, then the clip name.
 */
using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour {

	public Animation Am;

	public IEnumerator playAnimation(string[] argumentArr) {
		float fDelayTime = float.Parse(argumentArr[0]);
		string AnimeName = argumentArr[1];
		yield return new WaitForSeconds(fDelayTime);
		Am.Play(AnimeName);
	}

	public void StopAnimation() {
		Am.Stop();
	}

}
