// Stand-in for the Unity 4 player loop and scenes (UnityEngine): Host is the host's side (load a
// scene, run frames, quit); Time, Screen, Application and Debug are the engine's own statics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's part of the engine: the player and the tests load scenes and run frames here.
	/// </summary>
	public static class Host
	{
		/// <summary>The folder that holds Resources/ and Scenes/.</summary>
		public static string DataPath = FindDataPath();
		/// <summary>Every line the engine printed (Debug.Log, OpenURL, errors).</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Exceptions thrown by scripts: logged and carried on from, as Unity does.</summary>
		public static readonly List<string> Errors = new List<string>();
		public static TextWriter Output = Console.Out;
		public static string PrefsFile;
		public static string SceneName = "";

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly List<KeyValuePair<Action, double>> afters = new List<KeyValuePair<Action, double>>();
		static string sPendingScene;
		static int iFrame;

		static string FindDataPath()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "Scenes")))
						return d.FullName;
			return Directory.GetCurrentDirectory();
		}

		/// <summary>A fresh engine: no scene, time zero, the prefs read from the file (none: empty).</summary>
		public static void Reset(string prefsFile = null, int width = 640, int height = 1136, int seed = 0)
		{
			foreach (GameObject go in AllObjects().ToList()) MarkDestroyed(go);
			roots.Clear(); destroys.Clear(); afters.Clear(); Log.Clear(); Errors.Clear();
			sPendingScene = null; iFrame = 0; SceneName = "";
			Time.dTime = 0; Screen.width = width; Screen.height = height;
			Random.seed = seed;
			Layout.ClearCache();
			iTweenPath.paths.Clear();
			PrefsFile = prefsFile;
			PlayerPrefs.Load(prefsFile);
		}

		/// <summary>Loads a scene by name (Scenes/NAME.layout) or a layout file's path, at once.</summary>
		public static void LoadScene(string nameOrPath)
		{
			UnloadScene();
			string file = File.Exists(nameOrPath) ? nameOrPath : Path.Combine(DataPath, "Scenes", nameOrPath + ".layout");
			SceneName = Path.GetFileNameWithoutExtension(file);
			List<GameObject> created = Layout.Read(file, false);
			foreach (GameObject go in created) WakeUp(go);
		}

		static void UnloadScene()
		{
			List<GameObject> all = AllObjects().ToList();
			foreach (GameObject go in all)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).bAwoken) CallLife(c, "OnDestroy");
			foreach (GameObject go in all) MarkDestroyed(go);
			roots.Clear(); destroys.Clear(); afters.Clear();
		}

		/// <summary>An object by its full path, or the end of it; active ones first.</summary>
		public static GameObject FindPath(string path)
		{
			var all = AllObjects().Where(go => PathOf(go) == path || PathOf(go).EndsWith("/" + path)).ToList();
			return all.FirstOrDefault(go => go.activeInHierarchy) ?? all.FirstOrDefault();
		}

		/// <summary>NGUI's click: OnClick to an active object whose BoxCollider is enabled.</summary>
		public static bool Click(string path)
		{
			GameObject go = AllObjects().FirstOrDefault(g => g.activeInHierarchy && (PathOf(g) == path || PathOf(g).EndsWith("/" + path)) && g.GetComponent<BoxCollider>() != null && g.GetComponent<BoxCollider>().enabled);
			if (go == null) return false;
			foreach (Component c in go.components.ToArray())
			{
				MethodInfo m = c.bDestroyed ? null : FindMethod(c.GetType(), "OnClick", null);
				if (m != null) Call(c, m, null);
			}
			return true;
		}

		/// <summary>Runs one frame: Start, Update, Invoke, coroutines, OnGUI, then the end of the frame.</summary>
		public static void Frame()
		{
			iFrame++;
			Time.dTime += Time.deltaTime;
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.bStarted && mb.bAwoken && Live(mb))
				{
					mb.bStarted = true;
					CallLife(mb, "Start");
				}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.bStarted && Live(mb)) CallLife(mb, "Update");
			foreach (MonoBehaviour mb in Behaviours())
				foreach (var inv in mb.invokes.ToArray())
					if (inv.Value <= Time.dTime + 1e-6 && !mb.bDestroyed && mb.invokes.Remove(inv))
					{
						MethodInfo m = FindMethod(mb.GetType(), inv.Key, null);
						if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.Key + " couldn't be called.");
						else Invoke(mb, m, null);
					}
			foreach (var after in afters.ToArray())
				if (after.Value <= Time.dTime + 1e-6 && afters.Remove(after)) Guard(after.Key);
			foreach (MonoBehaviour mb in Behaviours())
				foreach (Coroutine co in mb.coroutines.ToArray())
					if (!co.bDone && (co.waitFor != null ? co.waitFor.bDone : co.dResumeAt <= Time.dTime + 1e-6)) Step(co);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.bStarted && Live(mb)) CallLife(mb, "OnGUI");
			EndOfFrame();
		}

		/// <summary>Runs frames until that much game time has passed.</summary>
		public static void Wait(float seconds)
		{
			double end = Time.dTime + seconds - 1e-6;
			do Frame(); while (Time.dTime < end);
		}

		/// <summary>OnApplicationQuit on every component, then the prefs are written.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Behaviours()) if (mb.bAwoken) CallLife(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Runs the action once that much game time has passed (used by the stand-ins).</summary>
		public static void After(float seconds, Action action)
		{
			afters.Add(new KeyValuePair<Action, double>(action, Time.dTime + seconds));
		}

		static void EndOfFrame()
		{
			for (bool bAny = true; bAny; )
			{
				var due = destroys.Where(d => d.Value <= Time.dTime + 1e-6).ToList();
				bAny = due.Count > 0;
				foreach (var d in due) { destroys.Remove(d); DestroyNow(d.Key); }
			}
			if (sPendingScene != null)
			{
				string s = sPendingScene;
				sPendingScene = null;
				LoadScene(s);
			}
		}

		internal static void RequestScene(string name) { sPendingScene = name; }

		static bool Live(MonoBehaviour mb) { return !mb.bDestroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		/// <summary>Every live object of the scene, parents before children, in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root)) yield return go;
		}
		public static IEnumerable<GameObject> Roots() { return roots.Where(r => !r.bDestroyed).ToList(); }
		internal static IEnumerable<GameObject> Walk(GameObject go)
		{
			if (go.bDestroyed) yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Walk(child.gameObject)) yield return g;
		}
		static List<MonoBehaviour> Behaviours()
		{
			return AllObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		internal static string PathOf(GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		internal static void AddRoot(GameObject go) { if (!go.bTemplate && !roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		/// <summary>Awake for every component that comes to life under an active object.</summary>
		internal static void WakeUp(GameObject go)
		{
			if (go.bTemplate) return;
			foreach (GameObject g in Walk(go).ToList())
				foreach (Component c in g.components.ToArray())
					if (g.activeInHierarchy && !c.bDestroyed) Awake(c);
		}
		internal static void Awake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.bAwoken) return;
			mb.bAwoken = true;
			CallLife(mb, "Awake");
		}

		/// <summary>A deactivated object's coroutines stop, as in Unity.</summary>
		internal static void Deactivated(GameObject go)
		{
			foreach (GameObject g in Walk(go))
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>()) mb.StopAllCoroutines();
		}

		internal static void QueueDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, double>(obj, Time.dTime + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.bDestroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> all = Walk(go).ToList();
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).bAwoken) CallLife(c, "OnDestroy");
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
				MarkDestroyed(go);
				return;
			}
			Component comp = (Component)obj;
			if (comp is Transform) return;
			if (comp is MonoBehaviour && ((MonoBehaviour)comp).bAwoken) CallLife(comp, "OnDestroy");
			comp.gameObject.components.Remove(comp);
			Kill(comp);
		}
		static void MarkDestroyed(GameObject go)
		{
			foreach (GameObject g in Walk(go).ToList())
			{
				foreach (Component c in g.components) Kill(c);
				g.bDestroyed = true;
			}
		}
		static void Kill(Component c)
		{
			c.bDestroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
		}

		// Methods are found by name on any visibility, the most derived first.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo none = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (value != null && ps.Length >= 1 && ps.Skip(1).All(p => p.IsOptional) && Fits(ps[0].ParameterType, value)) return m;
					if (ps.All(p => p.IsOptional) && none == null) none = m;
				}
			return none;
		}
		static bool Fits(Type t, object value)
		{
			return t.IsInstanceOfType(value) || value is IConvertible && t.IsPrimitive;
		}

		internal static object Invoke(object target, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (i == 0 && value != null && Fits(ps[0].ParameterType, value))
					args[0] = ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType);
				else args[i] = ps[i].IsOptional ? ps[i].DefaultValue : null;
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
		}

		/// <summary>SendMessage's call: a method that returns IEnumerator starts as a coroutine.</summary>
		internal static void Call(Component c, MethodInfo m, object value)
		{
			object r = Invoke(c, m, value);
			if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartNamed((IEnumerator)r, m.Name);
		}

		static void CallLife(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, null);
			if (m != null) Call(c, m, null);
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Fail(e); }
		}

		static void Fail(Exception e)
		{
			string s = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			Errors.Add(s);
			Print(s);
		}

		internal static void Print(string line)
		{
			Log.Add(line);
			if (Output != null) Output.WriteLine(line);
		}

		/// <summary>Runs a coroutine to its next yield.</summary>
		internal static void Step(Coroutine co)
		{
			co.waitFor = null;
			bool bMore;
			try { bMore = co.routine.MoveNext(); }
			catch (Exception e) { Fail(e); bMore = false; }
			if (!bMore || co.bDone)
			{
				co.bDone = true;
				co.owner.coroutines.Remove(co);
				return;
			}
			object y = co.routine.Current;
			if (y is WaitForSeconds) co.dResumeAt = Time.dTime + ((WaitForSeconds)y).fSeconds;
			else if (y is Coroutine) co.waitFor = (Coroutine)y;
			else co.dResumeAt = Time.dTime + 1e-5;
		}
	}

	public static class Time
	{
		internal static double dTime;
		/// <summary>A fixed frame step.</summary>
		public static float deltaTime = 1f / 30f;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		/// <summary>The scene changes at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.RequestScene(name); }
		public static void OpenURL(string url) { Host.Print("OpenURL: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Host.Print("Error: " + message); }
	}
}
