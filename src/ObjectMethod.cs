/*
 * Creates full-screen fade overlays from Resources prefabs under the object tagged MainPanel and
 * tweens their alpha with NGUI. Each fade-in coroutine reuses an existing overlay or creates one,
 * fades it to transparent, waits, and then destroys it. Each fade-out method creates a fresh
 * overlay, fades it to opaque and leaves it in place. Black fades share goBlackIn and white fades
 * share goWhiteIn, so a following fade-in removes the overlay that the matching fade-out left.
 */
using System.Collections;
/// <summary>
/// 特定のシーンでのみ使用するスクリプト群
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using System;
using MyLibrary;

public class ObjectMethod : MonoBehaviour
{
	[System.NonSerialized]
	public GameObject goBlack;
	[System.NonSerialized]
	public UITweener twBlack;
	
	[System.NonSerialized]
	public GameObject goUIPanel;
	
	[System.NonSerialized]
	public GameObject goWhite;
	[System.NonSerialized]
	public UITweener twWhite;
	
	[System.NonSerialized]
	public GameObject goWhiteIn;
	[System.NonSerialized]
	public GameObject goBlackIn;
	void Start()
	{
	}
	
	public IEnumerator WaitForBlackIn(float waitTime = 1.3f)
	{
        if (goBlackIn == null)
        {
            goBlackIn = MyMethod._ObjectInstanceStartRetrun("Prefabs/BlackIn", GameObject.FindGameObjectWithTag("MainPanel").transform);
        }

        TweenAlpha.Begin(goBlackIn, waitTime, 0.0f);
        
        // Waits 20% longer than the tween before destroying, which is 1.56 s with the default.
        yield return new WaitForSeconds(waitTime * 1.2f);
        
        Destroy(goBlackIn);
		goBlackIn = null;
    }
    
    public void WaitForBlackOut(float waitTime = 0.5f)
	{
        goBlackIn = MyMethod._ObjectInstanceStartRetrun("Prefabs/Black", GameObject.FindGameObjectWithTag("MainPanel").transform);
        TweenAlpha.Begin(goBlackIn, waitTime, 1.0f);
    }
    
    IEnumerator WaitForWhiteIn(float waitTime = 0.5f)
	{
        if (goWhiteIn == null)
        {
            goWhiteIn = MyLibrary.MyMethod._ObjectInstanceStartRetrun("Prefabs/WhiteIn", GameObject.FindGameObjectWithTag("MainPanel").transform);
        }

        TweenAlpha.Begin(goWhiteIn, waitTime, 0.0f);
        
        yield return new WaitForSeconds(waitTime);
        
        Destroy(goWhiteIn);
        goWhiteIn = null;
    }
    
    public void WaitForWhiteOut(float waitTime = 0.5f)
	{
        goWhiteIn = MyLibrary.MyMethod._ObjectInstanceStartRetrun("Prefabs/WhiteOut", GameObject.FindGameObjectWithTag("MainPanel").transform);
        TweenAlpha.Begin(goWhiteIn, waitTime, 1.0f);
    }
}
