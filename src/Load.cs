/*
 * On start, loads the Title scene at once; Update is empty.
 */
using UnityEngine;

public class Load : MonoBehaviour {
	void Start () {
		
		Application.LoadLevel("Title");
	}

	void Update () {
	
	}
}
