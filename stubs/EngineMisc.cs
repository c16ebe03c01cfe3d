// Stand-in for the rest of Unity 4 that the scripts touch (UnityEngine): attributes, PlayerPrefs,
// Resources, TextAsset, and the device and renderer parts, which only hold their values:
// AudioSource, AudioClip, Camera, Renderer, Material, Animation, BoxCollider, GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	/// <summary>
	/// Kept in a plain file that the host names: one line a key, "int|string TAB key TAB value".
	/// Written by Save() and on quit.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		internal static void Load(string file)
		{
			prefs.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] p = line.Split('\t');
				if (p.Length < 3) continue;
				string v = string.Join("\t", p.Skip(2));
				if (p[0] == "int") prefs[p[1]] = int.Parse(v, CultureInfo.InvariantCulture);
				else prefs[p[1]] = v;
			}
		}

		/// <summary>Each key with its value, for the host's listing.</summary>
		public static IEnumerable<string> Lines()
		{
			foreach (var kv in prefs.OrderBy(k => k.Key, StringComparer.Ordinal))
				yield return (kv.Value is int ? "int" : "string") + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
		}

		public static void Save()
		{
			if (Host.PrefsFile != null) File.WriteAllLines(Host.PrefsFile, Lines());
		}

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	/// <summary>
	/// Loads from the Resources folder, case-insensitively like Unity: a layout file gives a prefab
	/// (a GameObject), another file a TextAsset, no file null. No art ships, so sounds are null.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path) { return Layout.LoadResource(path); }
		public static void UnloadUnusedAssets() {}
	}

	public class TextAsset : Object
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>No device: it records the clip, volume, loop and whether it was told to play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[NonSerialized]
		bool bPlaying;
		public bool isPlaying { get { return bPlaying; } }
		public void Play() { bPlaying = true; }
		public void Stop() { bPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
	}

	public class Material : Object
	{
		public int renderQueue = 2000;
	}

	/// <summary>No renderer: it holds its material's values.</summary>
	public class Renderer : Component
	{
		[NonSerialized]
		Material mMaterial;
		public Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }
	}

	/// <summary>Holds its clip names (from the layout) and plays one; an unknown name changes nothing.</summary>
	public class Animation : Behaviour
	{
		public string[] clips = new string[0];
		[NonSerialized]
		string sPlaying = "";
		public bool Play(string animation)
		{
			if (Array.IndexOf(clips, animation) < 0) return false;
			sPlaying = animation;
			return true;
		}
		public void Stop() { sPlaying = ""; }
		public bool isPlaying { get { return sPlaying != ""; } }
		public bool IsPlaying(string name) { return sPlaying == name; }
	}

	public class Collider : Behaviour {}
	public class BoxCollider : Collider {}

	public static class GUI
	{
		public static string TextField(Rect position, string text) { return text; }
	}
}
