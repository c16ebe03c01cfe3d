// Stand-in for iTween (the tween library) and its iTweenPath editor component: Hash, MoveTo,
// ShakePosition, Stop, and the named paths. Only what the scripts call. Easing is always linear.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween, as a component on the object it moves. Disabling it pauses it; at its end
/// it destroys itself.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum LoopType
	{
		none,
		pingPong,
	}

	// Every tween alive, so Stop and a new move can find the ones on an object.
	static List<iTween> liveTweens = new List<iTween>();

	bool bShakeFlg;             // shake, else move
	bool bStartedFlg;           // delay over, start read
	bool bDoneFlg;
	bool bLocalFlg;
	float fTime = 1f;
	float fDelay;
	float fElapsed;
	LoopType ltLoop = LoopType.none;

	// Move: a path, or a target whose missing axes keep the start's.
	Vector3[] v3Path;
	float?[] fTarget = new float?[3];
	Vector3[] v3Nodes;

	// Shake: amounts, and the local position it shakes around.
	Vector3 v3Amount;
	Vector3 v3Origin;
	bool bOriginFlg;

	/// <summary>
	/// Pairs of key, value into a Hashtable; keys lower-cased.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable htArgs = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			htArgs[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return htArgs;
	}

	/// <summary>
	/// Moves target to x/y/z (or along path) in time seconds after delay; isLocal moves the local
	/// position, else the world position. Replaces a move already running on target.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		if (target == null) return;
		args = lowerKeys(args);

		Vector3[] v3Path = null;
		if (args.ContainsKey("path"))
		{
			v3Path = args["path"] as Vector3[];
			if (v3Path == null || v3Path.Length == 0)
			{
				Debug.Log("iTween.MoveTo " + target.name + ": no path nodes, no move");
				return;
			}
		}

		foreach (iTween itOld in tweensOn(target))
		{
			if (!itOld.bShakeFlg) itOld.finish();
		}

		iTween itMove = add(target);
		itMove.v3Path = v3Path;
		itMove.fTarget[0] = readFloat(args, "x");
		itMove.fTarget[1] = readFloat(args, "y");
		itMove.fTarget[2] = readFloat(args, "z");
		itMove.bLocalFlg = readBool(args, "islocal");
		itMove.ltLoop = readLoop(args);
		itMove.setTiming(args);
	}

	/// <summary>
	/// Shakes target by up to x/y/z each way (world units, local ones with isLocal), every frame for
	/// time seconds after delay, then puts it back where it started. A new shake takes over a
	/// running one (and its start, so shakes do not drift).
	/// </summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		if (target == null) return;
		args = lowerKeys(args);

		bool bOriginFlg = false;
		Vector3 v3Origin = Vector3.zero;
		foreach (iTween itOld in tweensOn(target))
		{
			if (!itOld.bShakeFlg) continue;
			if (itOld.bOriginFlg)
			{
				v3Origin = itOld.v3Origin;
				bOriginFlg = true;
			}
			itOld.finish();
		}

		iTween itShake = add(target);
		itShake.v3Origin = v3Origin;
		itShake.bOriginFlg = bOriginFlg;
		itShake.bShakeFlg = true;
		itShake.v3Amount = new Vector3(readFloat(args, "x") ?? 0f, readFloat(args, "y") ?? 0f, readFloat(args, "z") ?? 0f);
		itShake.bLocalFlg = readBool(args, "islocal");
		itShake.setTiming(args);
	}

	/// <summary>
	/// Ends every tween on target where it is.
	/// </summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween itOld in tweensOn(target)) itOld.finish();
	}

	void OnDestroy()
	{
		liveTweens.Remove(this);
	}

	void Update()
	{
		if (bDoneFlg) return;

		fElapsed += Time.deltaTime;
		if (!bStartedFlg)
		{
			if (fElapsed < fDelay) return;
			fElapsed -= fDelay;
			begin();
		}

		if (bShakeFlg) stepShake();
		else stepMove();
	}

	void setTiming(Hashtable args)
	{
		fTime = readFloat(args, "time") ?? 1f;
		fDelay = readFloat(args, "delay") ?? 0f;
		// Without a delay the start is read now, as the call sees it.
		if (fDelay <= 0f) begin();
	}

	void begin()
	{
		bStartedFlg = true;

		if (bShakeFlg)
		{
			if (!bOriginFlg) v3Origin = transform.localPosition;
			bOriginFlg = true;
			return;
		}

		if (v3Path != null)
		{
			v3Nodes = (Vector3[])v3Path.Clone();
			return;
		}

		Vector3 v3Start = bLocalFlg ? transform.localPosition : transform.position;
		Vector3 v3End = new Vector3(fTarget[0] ?? v3Start.x, fTarget[1] ?? v3Start.y, fTarget[2] ?? v3Start.z);
		v3Nodes = new Vector3[] { v3Start, v3End };
	}

	void stepMove()
	{
		if (fTime <= 0f)
		{
			setPosition(pointAt(1f));
			finish();
			return;
		}

		float fRate = fElapsed / fTime;
		switch (ltLoop)
		{
		case LoopType.pingPong:
			float fLeg = fRate % 2f;
			setPosition(pointAt(fLeg > 1f ? 2f - fLeg : fLeg));
			break;
		default:
			setPosition(pointAt(Mathf.Min(fRate, 1f)));
			if (fRate >= 1f) finish();
			break;
		}
	}

	void stepShake()
	{
		if (fElapsed >= fTime)
		{
			transform.localPosition = v3Origin;
			finish();
			return;
		}
		Vector3 v3Shake = new Vector3(randomWithin(v3Amount.x), randomWithin(v3Amount.y), randomWithin(v3Amount.z));
		transform.localPosition = v3Origin;
		if (bLocalFlg) transform.localPosition += v3Shake;
		else transform.position += v3Shake;
	}

	// The point at rate (0..1) of the way along the nodes, at an even speed.
	Vector3 pointAt(float fRate)
	{
		float fTotal = 0f;
		for (int i = 1; i < v3Nodes.Length; i++) fTotal += Vector3.Distance(v3Nodes[i - 1], v3Nodes[i]);
		if (fTotal <= 0f) return v3Nodes[v3Nodes.Length - 1];

		float fLeft = fRate * fTotal;
		for (int i = 1; i < v3Nodes.Length; i++)
		{
			float fSeg = Vector3.Distance(v3Nodes[i - 1], v3Nodes[i]);
			if (fLeft <= fSeg && fSeg > 0f)
				return Vector3.Lerp(v3Nodes[i - 1], v3Nodes[i], fLeft / fSeg);
			fLeft -= fSeg;
		}
		return v3Nodes[v3Nodes.Length - 1];
	}

	void setPosition(Vector3 v3Pos)
	{
		if (bLocalFlg) transform.localPosition = v3Pos;
		else transform.position = v3Pos;
	}

	void finish()
	{
		bDoneFlg = true;
		enabled = false;
		liveTweens.Remove(this);
		Destroy(this);
	}

	static float randomWithin(float fAmount)
	{
		fAmount = Mathf.Abs(fAmount);
		return fAmount > 0f ? UnityEngine.Random.Range(-fAmount, fAmount) : 0f;
	}

	static iTween add(GameObject target)
	{
		// Tweens gone without an OnDestroy (never awoken) drop out here.
		liveTweens.RemoveAll(it => it == null);
		iTween itNew = target.AddComponent<iTween>();
		liveTweens.Add(itNew);
		return itNew;
	}

	static List<iTween> tweensOn(GameObject target)
	{
		List<iTween> lsOn = new List<iTween>();
		foreach (iTween it in liveTweens)
		{
			if (it != null && !it.bDoneFlg && it.gameObject == target) lsOn.Add(it);
		}
		return lsOn;
	}

	static Hashtable lowerKeys(Hashtable args)
	{
		Hashtable htArgs = new Hashtable();
		if (args == null) return htArgs;
		foreach (DictionaryEntry de in args) htArgs[de.Key.ToString().ToLowerInvariant()] = de.Value;
		return htArgs;
	}

	static float? readFloat(Hashtable args, string key)
	{
		if (!args.ContainsKey(key) || args[key] == null) return null;
		return Convert.ToSingle(args[key], System.Globalization.CultureInfo.InvariantCulture);
	}

	static bool readBool(Hashtable args, string key)
	{
		if (!args.ContainsKey(key) || args[key] == null) return false;
		return Convert.ToBoolean(args[key], System.Globalization.CultureInfo.InvariantCulture);
	}

	static LoopType readLoop(Hashtable args)
	{
		if (!args.ContainsKey("looptype") || args["looptype"] == null) return LoopType.none;
		object oLoop = args["looptype"];
		if (oLoop is LoopType) return (LoopType)oLoop;
		return (LoopType)Enum.Parse(typeof(LoopType), oLoop.ToString(), true);
	}
}

/// <summary>
/// A named path of nodes, set in the layout; registered under its lower-cased name on Awake.
/// </summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	void Awake()
	{
		if (!string.IsNullOrEmpty(pathName)) paths[pathName.ToLowerInvariant()] = this;
	}

	// The nodes of the path called requestedName, or null when there is none.
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath itpFound;
		if (requestedName != null && paths.TryGetValue(requestedName.ToLowerInvariant(), out itpFound) && itpFound != null)
			return itpFound.nodes.ToArray();

		Debug.Log("iTweenPath: no path named " + requestedName);
		return null;
	}
}
