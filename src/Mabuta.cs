using UnityEngine;

public class Mabuta : MonoBehaviour {

	public Animation Am;	//MabutaAnimation

 	// Use this for initialization
	void Start () {
		// The clip name must match a clip on Am. Playing a name Am does not have leaves Am
		// unchanged.
		Am.Play("MabutaAnimation");
	}

	public void StopAnimation() {
		Am.Stop();
	}

}
