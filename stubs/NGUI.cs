// Stand-in for NGUI (the UI kit the scenes are built with): widgets, sprite animation, tweens,
// UIRoot, UIAtlas and RealTime. Only the members the scripts call. Nothing is drawn: widgets hold
// what a screen would show (sprite name, fill, colour and alpha, label text).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of everything drawn: colour (alpha is its a) and depth.
/// </summary>
public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}
}

/// <summary>
/// A sprite: a name in an atlas, filled from 0 to 1.
/// </summary>
public class UISprite : UIWidget
{
	[SerializeField] protected string mSpriteName = "";
	[SerializeField] protected float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	// Sizes come from the art, which does not ship.
	public void MakePixelPerfect()
	{
	}
}

/// <summary>
/// A text label.
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected int mMaxLineCount = 0;

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = value; }
	}
}

/// <summary>
/// Flips the UISprite on its object through its frames at mFPS frames a second, then loops or
/// stops. The frames are the layout's mFrames that start with mPrefix, in the layout's order
/// (the layout stands in for the atlas).
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	[SerializeField] protected bool mSnap = true;
	[SerializeField] protected string[] mFrames = new string[0];

	protected UISprite mSprite;
	protected float mDelta = 0f;
	protected int mIndex = 0;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public bool loop
	{
		get { return mLoop; }
		set { mLoop = value; }
	}

	protected virtual void Start()
	{
		RebuildSpriteList();
	}

	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;

		mDelta += RealTime.deltaTime;
		float fRate = 1f / mFPS;

		// One frame step per elapsed frame time; the leftover carries to the next Update.
		while (mActive && mDelta > fRate)
		{
			mDelta -= fRate;

			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}

			if (mActive) showFrame();
		}
	}

	// Takes the sprite and the frames that match the prefix.
	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();

		mSpriteNames.Clear();
		if (mFrames == null) return;

		string sPrefix = mPrefix ?? "";
		foreach (string sFrame in mFrames)
		{
			if (!string.IsNullOrEmpty(sFrame) && sFrame.StartsWith(sPrefix, StringComparison.Ordinal))
				mSpriteNames.Add(sFrame);
		}
	}

	// Back to frame 0, running again.
	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		if (mSpriteNames.Count > 0) showFrame();
	}

	void showFrame()
	{
		if (mSprite == null) return;
		mSprite.spriteName = mSpriteNames[mIndex];
		if (mSnap) mSprite.MakePixelPerfect();
	}
}

/// <summary>
/// Base of the tweens: runs a factor from 0 to 1 over duration seconds of game time while
/// enabled and samples the tween there. Once stops at the end (disables itself and tells
/// eventReceiver's callWhenFinished); PingPong runs back and forth.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		PingPong,
	}

	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished = "";

	float mFactor = 0f;
	// +1 forward, -1 back (PingPong's way home).
	float mDirection = 1f;

	void Update()
	{
		float fStep = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor += fStep * mDirection;

		if (style == Style.Once)
		{
			if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
			{
				mFactor = Mathf.Clamp01(mFactor);
				Sample(mFactor);
				enabled = false;
				if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
					eventReceiver.SendMessage(callWhenFinished, this);
				return;
			}
		}
		else
		{
			// Turn at either end, reflecting the overshoot.
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -1f;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = 1f;
			}
			mFactor = Mathf.Clamp01(mFactor);
		}

		Sample(mFactor);
	}

	// Back to the start value (does not enable).
	public void ResetToBeginning()
	{
		mFactor = 0f;
		mDirection = 1f;
		Sample(mFactor);
	}

	// Runs forward from where it is.
	public void PlayForward()
	{
		mDirection = 1f;
		enabled = true;
	}

	// Writes the value at factor f (0 = from, 1 = to).
	protected abstract void Sample(float f);

	// Restarts a Once tween at 0 for Begin.
	protected void restart(float fDuration)
	{
		duration = fDuration;
		style = Style.Once;
		mFactor = 0f;
		mDirection = 1f;
		enabled = true;
	}
}

/// <summary>
/// Tweens the alpha of the UIWidget on its object; with no widget it holds the value itself.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	[SerializeField] float mAlpha = 1f;

	public float value
	{
		get
		{
			UIWidget uiwTarget = GetComponent<UIWidget>();
			return uiwTarget != null ? uiwTarget.alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIWidget uiwTarget = GetComponent<UIWidget>();
			if (uiwTarget != null) uiwTarget.alpha = value;
		}
	}

	protected override void Sample(float f)
	{
		value = Mathf.Lerp(from, to, f);
	}

	// Fades go from its current alpha to alpha over duration seconds (at once if duration <= 0).
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha twa = go.GetComponent<TweenAlpha>();
		if (twa == null) twa = go.AddComponent<TweenAlpha>();

		twa.from = twa.value;
		twa.to = alpha;
		twa.restart(duration);

		if (duration <= 0f)
		{
			twa.Sample(1f);
			twa.enabled = false;
		}
		return twa;
	}
}

/// <summary>
/// Tweens transform.localRotation between two sets of euler angles.
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void Sample(float f)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, f));
	}
}

/// <summary>
/// Tweens transform.localScale.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float f)
	{
		transform.localScale = Vector3.Lerp(from, to, f);
	}
}

/// <summary>
/// The root of a UI: scales itself to the screen's height.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		Constrained,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	void Awake()
	{
		Update();
	}

	// The screen is 2 world units high, so the positions under the root are pixels.
	void Update()
	{
		float fHeight = scalingStyle == Scaling.FixedSize || scalingStyle == Scaling.Constrained ? manualHeight : Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		transform.localScale = Vector3.one * (2f / fHeight);
	}
}

/// <summary>
/// A sprite atlas; no art ships, so it holds nothing.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}

/// <summary>
/// NGUI's clock that ignores time scale; the stand-in has no time scale.
/// </summary>
public static class RealTime
{
	public static float deltaTime
	{
		get { return Time.deltaTime; }
	}
}
