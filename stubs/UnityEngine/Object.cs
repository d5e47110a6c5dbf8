// Stand-in for the Unity engine (not the real engine): Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, as far as the scripts use them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;
		internal bool dying;

		public virtual string name
		{
			get { return objName; }
			set { objName = value; }
		}

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a;
			bool bNull = !b;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => name + " (" + GetType().Name + ")";

		public static T Instantiate<T>(T original) where T : Object
		{
			Transform t = Engine.GameObjectOf(original).transform;
			return Engine.Clone(original, null, t.position, t.eulerAngles);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
			=> Engine.Clone(original, parent, Vector3.zero, Vector3.zero);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
			=> Engine.Clone(original, null, position, rotation.eulerAngles);

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
				Engine.destroys.Add(new Engine.Pending { target = obj, time = Time.time + t });
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = Engine.GameObjectOf(target);
			// Unity's DontDestroyOnLoad works only on a root GameObject and ignores any other
			// object with a warning; this stub instead marks the root of whatever hierarchy the
			// target is in as persistent.
			if (go)
				go.transform.root.gameObject.persistent = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t)
							found.Add(t);
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool persistent;
		internal bool prefab;

		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; }

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			activeSelf = true;
			SetTransform(new Transform());
			if (inScene)
				Engine.Roots.Add(this);
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || dying || !activeSelf)
					return false;
				Transform p = transform.parentT;
				return p is null ? !prefab : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			if (typeof(T) == typeof(RectTransform))
			{
				if (!(transform is RectTransform))
					SetTransform(new RectTransform());
				return (T)(Component)transform;
			}
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
				Engine.UpdateState(b);
			return c;
		}

		// Puts t in place of the current transform, keeping its place, children and local values.
		internal void SetTransform(Transform t)
		{
			Transform old = transform;
			t.gameObject = this;
			transform = t;
			if (old is null)
			{
				components.Insert(0, t);
				return;
			}
			components[components.IndexOf(old)] = t;
			t.localPosition = old.localPosition;
			t.localEuler = old.localEuler;
			t.localScale = old.localScale;
			t.parentT = old.parentT;
			t.children = old.children;
			foreach (Transform child in t.children)
				child.parentT = t;
			if (!(t.parentT is null))
				t.parentT.children[t.parentT.children.IndexOf(old)] = t;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(gameObject, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			foreach (Component c in go.components)
				if (c is T t && !c.destroyed)
					found.Add(t);
			foreach (Transform child in go.transform.children)
				if (child.gameObject.activeSelf)
					Collect(child.gameObject, found);
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (this is MonoBehaviour b)
					Engine.UpdateState(b);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool isOn;
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, time = Time.time + time });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(p => ReferenceEquals(p.target, this) && p.method == methodName);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		internal Vector3 localEuler;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// The world position here is only the parent's position plus localPosition, so a
			// parent's rotation and scale have no effect; Unity applies both.
			get { return parentT is null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT is null ? value : value - parentT.position; }
		}

		public Vector3 eulerAngles
		{
			get { return Quaternion.Normalize(WorldEuler()); }
			set { localEuler = parentT is null ? value : value - parentT.WorldEuler(); }
		}

		public Vector3 localEulerAngles
		{
			get { return Quaternion.Normalize(localEuler); }
			set { localEuler = value; }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
			set { eulerAngles = value.eulerAngles; }
		}

		/// <summary>
		/// Adds the Euler angles of every ancestor together; Unity composes the rotations, which
		/// matches the sum only while all of them turn about one axis.
		/// </summary>
		Vector3 WorldEuler() => parentT is null ? localEuler : parentT.WorldEuler() + localEuler;

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value); }
		}

		public Transform root => parentT is null ? this : parentT.root;

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		// Keeps the world position and rotation, as Unity does.
		public void SetParent(Transform p)
		{
			if (ReferenceEquals(p, parentT))
				return;
			Vector3 pos = position;
			Vector3 euler = WorldEuler();
			Detach();
			parentT = p;
			if (!(p is null))
				p.children.Add(this);
			else if (!gameObject.prefab)
				Engine.Roots.Add(gameObject);
			position = pos;
			eulerAngles = euler;
			Engine.Refresh(gameObject);
		}

		internal void Detach()
		{
			if (!(parentT is null))
				parentT.children.Remove(this);
			else
				Engine.Roots.Remove(gameObject);
			parentT = null;
		}
	}

	public class RectTransform : Transform
	{
	}
}
