/*
 * Sends the object along one of three randomly picked named paths, ten seconds per pass, back and
 * forth without end.
 */
using UnityEngine;

public class Fairy : MonoBehaviour {

	// Use this for initialization
	void Start () {
		string Path = "FairyPath" + Random.Range(1, 4).ToString();
		iTween.MoveTo(this.gameObject, iTween.Hash("path", iTweenPath.GetPath(Path), "time", 10, "easetype", "linear" , "looptype", iTween.LoopType.pingPong));
	}
}
