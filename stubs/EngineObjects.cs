// Stand-in for Unity 4's object model (UnityEngine): Object with its null rules, GameObject,
// Component, Behaviour and Transform. The frame loop and scenes live in EngineHost.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized]
		internal bool bDestroyed;
		[NonSerialized]
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool Dead(Object o) { return (object)o == null || o.bDestroyed; }
		public static bool operator ==(Object a, Object b) { if (Dead(a) || Dead(b)) return Dead(a) && Dead(b); return ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && bDestroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Acts at the end of the frame, or after t seconds. Null does nothing.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (Dead(obj)) return;
			Host.QueueDestroy(obj, t);
		}

		public static Object Instantiate(Object original)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go == null) go = ((Component)original).gameObject;
			GameObject clone = Layout.Clone(go);
			clone.name = go.name + "(Clone)";
			Host.AddRoot(clone);
			Host.WakeUp(clone);
			if (original is Component) return clone.GetComponent(original.GetType());
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool bActiveSelf = true;
		internal bool bTemplate;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true)
		{
			Host.AddRoot(this);
		}
		internal GameObject(string name, bool bDetached)
		{
			this.name = name;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return bActiveSelf; } }
		public bool activeInHierarchy { get { return bActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (bActiveSelf == value) return;
			bool bWas = activeInHierarchy;
			bActiveSelf = value;
			if (bWas && !activeInHierarchy) Host.Deactivated(this);
			if (!bWas && activeInHierarchy) Host.WakeUp(this);
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.bDestroyed) return c;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Layout.NewComponent(this, type);
			if (!bTemplate && activeInHierarchy) Host.Awake(c);
			return c;
		}

		/// <summary>
		/// Calls the method on every component of an active object; a method that returns an
		/// IEnumerator starts as a coroutine. With no receiver an error line is logged.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool bFound = false;
			foreach (Component c in components.ToArray())
			{
				if (c.bDestroyed) continue;
				var m = Host.FindMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				bFound = true;
				Host.Call(c, m, value);
			}
			if (!bFound)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string sPath = name.TrimStart('/');
			foreach (GameObject go in Host.AllObjects())
			{
				string sFull = Host.PathOf(go);
				if (go.activeInHierarchy && (sFull == sPath || !name.StartsWith("/") && sFull.EndsWith("/" + sPath)))
					return go;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined finds nothing and gives null in this stub, unlike Unity, which
		/// throws a UnityException for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Host.AllObjects()) if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
	}

	public class Component : Object
	{
		[NonSerialized]
		GameObject mGameObject;
		internal void Attach(GameObject go) { mGameObject = go; }

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public T GetComponent<T>() where T : class { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public void SendMessage(string methodName, object value = null) { mGameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[NonSerialized]
		bool mEnabled = true;
		/// <summary>
		/// Setting this only stores the flag, while Unity also calls OnEnable or OnDisable on a
		/// script of an active object when the value changes.
		/// </summary>
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
	}

	/// <summary>
	/// Position, rotation and scale against the parent; setting the parent keeps the world
	/// position, as Unity does.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform mParent;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			// Only the world position is kept: localRotation and localScale stay as they were, so
			// the world rotation and scale change with the new parent, whereas Unity keeps all
			// three.
			set
			{
				Vector3 v3World = position;
				bool bWasActive = gameObject.activeInHierarchy;
				if (mParent != null) mParent.children.Remove(this); else Host.RemoveRoot(gameObject);
				mParent = value;
				if (mParent != null) mParent.children.Add(this); else Host.AddRoot(gameObject);
				position = v3World;
				if (!bWasActive && gameObject.activeInHierarchy) Host.WakeUp(gameObject);
			}
		}
		internal void SetParentRaw(Transform p) { mParent = p; if (p != null) p.children.Add(this); }

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A relative path of child names; inactive children are found too.</summary>
		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.gameObject.bDestroyed && c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return mParent == null ? v : mParent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (mParent != null) p = mParent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
