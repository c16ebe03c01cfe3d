// Stand-in for Unity 4's scene and prefab loading and its serializer (UnityEngine). Scenes and
// prefabs are plain layout files of this stand-in's own (see README.md), not Unity files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Reads layouts, makes components as the serializer leaves them, and clones for Instantiate.
	/// </summary>
	public static class Layout
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void ClearCache() { cache.Clear(); }

		/// <summary>
		/// Each object line: "PATH [#Tag] [-] [: Component ...]" ("-" inactive). Each indented line
		/// below it: "Component.member = value", the member may hold [index] and .field steps.
		/// Values: numbers, text, true/false, enum names, comma lists and vectors, @path (an object
		/// of this file; "@path:Component" for a component), res:path (a resource), null.
		/// </summary>
		public static List<GameObject> Read(string file, bool bTemplate)
		{
			var created = new List<GameObject>();
			var byPath = new Dictionary<string, GameObject>();
			var sets = new List<Tuple<GameObject, string, string, int>>();
			GameObject current = null;
			string[] lines = File.ReadAllLines(file);
			for (int n = 0; n < lines.Length; n++)
			{
				string line = lines[n];
				string t = line.Trim();
				if (t.Length == 0 || t.StartsWith("//")) continue;
				if (char.IsWhiteSpace(line[0]))
				{
					if (current == null) throw new FormatException(file + ":" + (n + 1) + ": a value before any object");
					sets.Add(Tuple.Create(current, t, file, n + 1));
					continue;
				}
				string[] comps = new string[0];
				int iColon = t.IndexOf(" : ");
				if (iColon >= 0)
				{
					comps = t.Substring(iColon + 3).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					t = t.Substring(0, iColon).TrimEnd();
				}
				bool bInactive = false;
				string tag = null;
				for (bool bMore = true; bMore; )
				{
					bMore = false;
					if (t.EndsWith(" -")) { bInactive = true; t = t.Substring(0, t.Length - 2).TrimEnd(); bMore = true; }
					int iHash = t.LastIndexOf(" #");
					if (iHash >= 0 && t.IndexOf(' ', iHash + 1) < 0) { tag = t.Substring(iHash + 2); t = t.Substring(0, iHash).TrimEnd(); bMore = true; }
				}
				current = Ensure(t, byPath, created, bTemplate);
				if (tag != null) current.tag = tag;
				current.bActiveSelf = !bInactive;
				foreach (string c in comps) NewComponent(current, FindType(c, file, n + 1));
			}
			foreach (var s in sets) Set(s.Item1, s.Item2, byPath, s.Item3, s.Item4);
			return created;
		}

		static GameObject Ensure(string path, Dictionary<string, GameObject> byPath, List<GameObject> created, bool bTemplate)
		{
			GameObject go;
			if (byPath.TryGetValue(path, out go)) return go;
			int iSlash = path.LastIndexOf('/');
			GameObject parent = iSlash < 0 ? null : Ensure(path.Substring(0, iSlash), byPath, created, bTemplate);
			go = new GameObject(path.Substring(iSlash + 1), true);
			go.bTemplate = bTemplate;
			if (parent != null) go.transform.SetParentRaw(parent.transform);
			else
			{
				created.Add(go);
				Host.AddRoot(go);
			}
			byPath[path] = go;
			return go;
		}

		static Type FindType(string name, string file, int line)
		{
			// The game's scripts, as Unity builds them, may not be loaded yet.
			try { Assembly.Load("Assembly-CSharp"); } catch (IOException) {}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type t in types)
					if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return t;
			}
			throw new FormatException(file + ":" + line + ": no component " + name);
		}

		static void Set(GameObject go, string text, Dictionary<string, GameObject> byPath, string file, int line)
		{
			int iEq = text.IndexOf('=');
			if (iEq < 0) throw new FormatException(file + ":" + line + ": no '='");
			string member = text.Substring(0, iEq).Trim();
			string value = text.Substring(iEq + 1).Trim();
			int iDot = member.IndexOf('.');
			string compName = member.Substring(0, iDot);
			Component comp = go.components.FirstOrDefault(c => c.GetType().Name == compName);
			if (comp == null) throw new FormatException(file + ":" + line + ": " + go.name + " has no " + compName);
			try { SetPath(comp, member.Substring(iDot + 1), value, byPath); }
			catch (Exception e) when (!(e is FormatException)) { throw new FormatException(file + ":" + line + ": " + e.Message, e); }
		}

		// Walks "a[1].b" on the target, growing arrays and lists and making their elements.
		static void SetPath(object target, string path, string value, Dictionary<string, GameObject> byPath)
		{
			string head = path, rest = null;
			int iDot = path.IndexOf('.');
			if (iDot >= 0) { head = path.Substring(0, iDot); rest = path.Substring(iDot + 1); }
			int index = -1;
			int iBr = head.IndexOf('[');
			if (iBr >= 0) { index = int.Parse(head.Substring(iBr + 1, head.IndexOf(']') - iBr - 1)); head = head.Substring(0, iBr); }
			Type type;
			Func<object> get;
			Action<object> set;
			Member(target, head, out type, out get, out set);
			if (index < 0)
			{
				if (rest == null) { set(Convert(value, type, byPath)); return; }
				object inner = get() ?? Activator.CreateInstance(type, true);
				SetPath(inner, rest, value, byPath);
				set(inner);
				return;
			}
			Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			IList list = (IList)get();
			if (type.IsArray)
			{
				Array arr = Array.CreateInstance(elem, Math.Max(index + 1, list == null ? 0 : list.Count));
				if (list != null) ((Array)list).CopyTo(arr, 0);
				list = arr;
			}
			else
			{
				if (list == null) list = (IList)Activator.CreateInstance(type);
				while (list.Count <= index) list.Add(elem.IsValueType ? Activator.CreateInstance(elem) : null);
			}
			if (rest == null) list[index] = Convert(value, elem, byPath);
			else
			{
				object inner = list[index] ?? Activator.CreateInstance(elem, true);
				SetPath(inner, rest, value, byPath);
				list[index] = inner;
			}
			set(list);
		}

		static void Member(object target, string name, out Type type, out Func<object> get, out Action<object> set)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, ALL);
				if (f != null) { type = f.FieldType; get = () => f.GetValue(target); set = v => f.SetValue(target, v); return; }
				PropertyInfo p = t.GetProperty(name, ALL);
				if (p != null && p.CanWrite) { type = p.PropertyType; get = () => p.CanRead ? p.GetValue(target) : null; set = v => p.SetValue(target, v); return; }
			}
			throw new MissingMemberException(target.GetType().Name + " has no " + name);
		}

		static float F(string s) { return float.Parse(s.Trim(), CultureInfo.InvariantCulture); }

		static object Convert(string value, Type type, Dictionary<string, GameObject> byPath)
		{
			if (value == "null") return null;
			if (type == typeof(string)) return value.Replace("\\n", "\n");
			if (type.IsEnum) return Enum.Parse(type, value, true);
			if (type == typeof(bool)) return bool.Parse(value);
			if (type.IsPrimitive) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			string[] p = value.Split(',');
			if (type == typeof(Vector3)) return new Vector3(F(p[0]), F(p[1]), p.Length > 2 ? F(p[2]) : 0f);
			if (type == typeof(Quaternion)) return Quaternion.Euler(F(p[0]), F(p[1]), F(p[2]));
			if (type == typeof(Color)) return new Color(F(p[0]), F(p[1]), F(p[2]), p.Length > 3 ? F(p[3]) : 1f);
			if (type == typeof(Rect)) return new Rect(F(p[0]), F(p[1]), F(p[2]), F(p[3]));
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string[] parts = value.Length == 0 ? new string[0] : p.Select(x => x.Trim()).ToArray();
				IList list = type.IsArray ? (IList)Array.CreateInstance(elem, parts.Length) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < parts.Length; i++)
				{
					object o = Convert(parts[i], elem, byPath);
					if (type.IsArray) list[i] = o; else list.Add(o);
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o;
				string compName = null;
				if (value.StartsWith("res:")) o = Resources.Load(value.Substring(4));
				else if (value.StartsWith("@"))
				{
					string path = value.Substring(1);
					int iColon = path.LastIndexOf(':');
					if (iColon >= 0) { compName = path.Substring(iColon + 1); path = path.Substring(0, iColon); }
					GameObject go;
					if (!byPath.TryGetValue(path, out go)) throw new FormatException("no object " + path);
					o = go;
				}
				else throw new FormatException("not an object: " + value);
				GameObject g = o as GameObject;
				if (g != null && compName != null) o = g.components.First(c => c.GetType().Name == compName);
				else if (g != null && typeof(Component).IsAssignableFrom(type)) o = g.GetComponent(type);
				if (o == null) throw new FormatException(value + " gives no " + type.Name);
				return o;
			}
			throw new FormatException("can't set a " + type.Name);
		}

		/// <summary>Finds the file under Resources/ case-insensitively and loads it once.</summary>
		internal static Object LoadResource(string path)
		{
			string key = path.ToLowerInvariant();
			Object o;
			if (cache.TryGetValue(key, out o)) return o;
			string dir = Path.Combine(Host.DataPath, "Resources");
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
			string file = dir == null || !Directory.Exists(dir) ? null : Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase));
			// Any file that isn't a layout becomes a TextAsset of its text here, where Unity loads
			// images and sounds as textures and audio clips.
			if (file == null) o = null;
			else if (file.EndsWith(".layout")) o = Read(file, true)[0];
			else o = new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
			cache[key] = o;
			return o;
		}

		// Unity's serializer: public or [SerializeField] fields, not [NonSerialized], of types it keeps.
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(ALL))
					if (!f.IsStatic && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Kept(f.FieldType))
						yield return f;
		}

		static bool Kept(Type t)
		{
			// A list or array whose elements are lists or arrays is kept here if its innermost
			// type is kept, where Unity's serializer keeps no nested list or array.
			if (t.IsArray) return t.GetArrayRank() == 1 && Kept(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Kept(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine" || Plain(t);
		}
		static bool Plain(Type t) { return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string); }

		// Strings "", arrays and lists empty, plain serializable classes made.
		static void FillDefaults(object o)
		{
			foreach (FieldInfo f in o is Component ? SerializedFields(o.GetType()) : o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => !x.IsNotSerialized && (x.IsPublic || x.IsDefined(typeof(SerializeField), false)) && Kept(x.FieldType)))
			{
				if (f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType) f.SetValue(o, Activator.CreateInstance(t));
				else if (Plain(t)) { object inner = Activator.CreateInstance(t, true); FillDefaults(inner); f.SetValue(o, inner); }
			}
		}

		/// <summary>A new component as Unity leaves it, after the components it requires.</summary>
		internal static Component NewComponent(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.m_Type0) == null) NewComponent(go, r.m_Type0);
			if (type == typeof(Transform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(go);
			go.components.Add(c);
			FillDefaults(c);
			return c;
		}

		/// <summary>
		/// Instantiate's copy: the whole hierarchy, each component's serialized fields, and
		/// references into the original pointed at the clone's parts.
		/// </summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<object, object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneObjects(original, null, map, pairs);
			foreach (var p in pairs)
			{
				foreach (FieldInfo f in SerializedFields(p.Key.GetType())) f.SetValue(p.Value, Copy(f.GetValue(p.Key), map));
				Behaviour b = p.Key as Behaviour;
				if (b != null) ((Behaviour)p.Value).enabled = b.enabled;
			}
			return clone;
		}

		static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, true);
			go.tag = src.tag;
			go.bActiveSelf = src.bActiveSelf;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			go.transform.SetParentRaw(parent);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.bDestroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(go);
				go.components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children) CloneObjects(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList)
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) l.Add(Copy(o, map));
				return l;
			}
			if (Plain(t))
			{
				object n = Activator.CreateInstance(t, true);
				// Every instance field of a plain class is copied here, [NonSerialized] and
				// unmarked private ones too, where Unity's Instantiate carries over only the
				// serialized fields.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(n, Copy(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}
}
