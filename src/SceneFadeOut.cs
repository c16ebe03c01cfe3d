/*
 * Destroys its own GameObject when endSceneFadeOut is called.
 */
using UnityEngine;
using MyLibrary;

public class SceneFadeOut : MonoBehaviour
{
	
	public void endSceneFadeOut()
	{
		Destroy(this.gameObject);
	}

}
