// Stand-in for Unity 4's MonoBehaviour (UnityEngine): coroutines, Invoke and the yield
// instructions. The frame loop that drives them is in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction {}

	public class WaitForSeconds : YieldInstruction
	{
		internal float fSeconds;
		public WaitForSeconds(float seconds) { fSeconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string sName;
		internal IEnumerator routine;
		internal double dResumeAt;
		internal Coroutine waitFor;
		internal bool bDone;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal bool bAwoken, bStarted;
		[NonSerialized]
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		[NonSerialized]
		internal readonly List<KeyValuePair<string, double>> invokes = new List<KeyValuePair<string, double>>();

		/// <summary>Runs to the first yield at once; later steps run in the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return StartNamed(routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Host.FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = Host.Invoke(this, m, value) as IEnumerator;
			return routine == null ? null : StartNamed(routine, methodName);
		}

		internal Coroutine StartNamed(IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = this, sName = name, routine = routine };
			coroutines.Add(co);
			Host.Step(co);
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines) if (co.sName == methodName) co.bDone = true;
			coroutines.RemoveAll(co => co.bDone);
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines) co.bDone = true;
			coroutines.Clear();
		}

		/// <summary>Calls the method after time seconds of game time, on a later frame.</summary>
		public void Invoke(string methodName, float time)
		{
			invokes.Add(new KeyValuePair<string, double>(methodName, Time.dTime + time));
		}
		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.Key == methodName); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); }
		public void CancelInvoke() { invokes.Clear(); }
	}
}
