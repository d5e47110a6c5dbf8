// Stand-in for the Unity engine (not the real engine): the frame loop, messages, scenes, contacts,
// destroys and prefab cloning that Unity itself runs. Engine is stand-in-only, for the host, the
// tests and the other stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> SceneBuilder;
		public static List<GameObject> Roots = new List<GameObject>();
		public static bool quit;

		internal class Pending
		{
			public Object target;
			public string method;
			public float time;
		}

		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Pending> destroys = new List<Pending>();
		internal static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		internal static string pendingScene;
		internal static string activeScene = "";
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static void Step(float dt)
		{
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.down = Input.tapped;
			Input.tapped = false;
			RunStarts();
			// FixedUpdate runs exactly once per Step with the frame's deltaTime, unlike Unity,
			// which runs it on a fixed timestep zero or more times per frame.
			Run("FixedUpdate");
			// Bodies only move by velocity times deltaTime, with no gravity, drag or collision
			// response, unlike Unity's physics.
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
					if (c is Rigidbody r && !r.isKinematic && !r.destroyed && go.activeInHierarchy)
						go.transform.position += r.velocity * Time.deltaTime;
			// Step sends no LateUpdate, while Unity calls it after every Update.
			Run("Update");
			RunInvokes();
			RunDestroys();
			if (pendingScene != null)
				LoadScene();
			Input.down = false;
		}

		public static void Contact(GameObject obj, GameObject other)
		{
			Collider col = other.GetComponent<Collider>(), own = obj.GetComponent<Collider>();
			if ((col && !col.enabled) || (own && !own.enabled))
				return;
			// All three messages go to obj alone, whether or not either collider is a trigger, and
			// the Collision has no contacts; Unity sends either trigger or collision messages, to
			// both objects.
			Send(obj, "OnTriggerEnter", col);
			Send(obj, "OnTriggerStay", col);
			Send(obj, "OnCollisionEnter", new Collision { gameObject = other, collider = col });
		}

		public static void Tap(Vector3 screenPoint)
		{
			Input.tapped = true;
			Input.mousePosition = screenPoint;
		}

		public static GameObject Prefab(GameObject go)
		{
			go.transform.Detach();
			go.prefab = true;
			Refresh(go);
			return go;
		}

		public static void Reset()
		{
			foreach (GameObject go in Roots.ToArray())
				DestroyNow(go);
			Roots.Clear();
			invokes.Clear();
			destroys.Clear();
			pendingStarts.Clear();
			pendingScene = null;
			activeScene = "";
			SceneManager.Clear();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			quit = false;
			Input.tapped = false;
			Input.down = false;
			Input.mousePosition = Vector3.zero;
		}

		internal static void Broadcast(string method, params object[] args)
		{
			foreach (GameObject go in SceneObjects())
				Send(go, method, args);
		}

		internal static void Send(GameObject go, string method, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && b.isOn && !b.destroyed)
					Call(b, method, args);
		}

		// All objects of the scene (prefabs excluded), parents before children.
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject go in Roots.ToArray())
				AddTree(go, all);
			return all;
		}

		static void AddTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children)
				AddTree(child.gameObject, all);
		}

		internal static GameObject GameObjectOf(Object o) => o as GameObject ?? (o as Component)?.gameObject;

		// Lifecycle

		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b)
					UpdateState(b);
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void UpdateState(MonoBehaviour b)
		{
			GameObject go = b.gameObject;
			if (!b.awoken && !b.dying && !b.destroyed && go.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			bool on = b.awoken && !b.dying && !b.destroyed && b.isEnabled && go.activeInHierarchy;
			if (on && !b.isOn)
			{
				b.isOn = true;
				if (!b.started)
					pendingStarts.Add(b);
				Call(b, "OnEnable");
			}
			else if (!on && b.isOn)
			{
				b.isOn = false;
				Call(b, "OnDisable");
			}
		}

		static void RunStarts()
		{
			while (pendingStarts.Count > 0)
			{
				List<MonoBehaviour> list = new List<MonoBehaviour>(pendingStarts);
				pendingStarts.Clear();
				foreach (MonoBehaviour b in list)
				{
					if (b.started || !b.isOn || b.destroyed)
						continue;
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static void Run(string method)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components)
					if (c is MonoBehaviour b && b.isOn && b.started)
						list.Add(b);
			foreach (MonoBehaviour b in list)
				if (b.isOn && !b.destroyed)
					Call(b, method);
		}

		static void RunInvokes()
		{
			List<Pending> due = invokes.FindAll(p => p.time <= Time.time);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (Pending p in due)
			{
				if (!invokes.Remove(p))
					continue;
				if (p.target)
					Call((MonoBehaviour)p.target, p.method);
			}
		}

		static void RunDestroys()
		{
			List<Pending> due;
			while ((due = destroys.FindAll(p => p.time <= Time.time)).Count > 0)
				foreach (Pending p in due)
				{
					destroys.Remove(p);
					DestroyNow(p.target);
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (!o || o.dying)
				return;
			o.dying = true;
			if (o is GameObject go)
			{
				Refresh(go);
				go.transform.Detach();
				MarkDestroyed(go);
			}
			else if (o is Transform)
				o.dying = false;
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
					UpdateState(b);
				Destroyed(c);
				c.gameObject.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				Destroyed(c);
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		// OnDestroy goes to a behaviour that has woken.
		static void Destroyed(Component c)
		{
			if (c is MonoBehaviour b && b.awoken)
				Call(b, "OnDestroy");
			c.destroyed = true;
		}

		static void LoadScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in Roots.ToArray())
				if (!go.persistent)
					DestroyNow(go);
			activeScene = name;
			SceneBuilder?.Invoke(name);
			SceneManager.Loaded(new Scene { name = name });
		}

		// Messages: found by name and parameter count, whatever their visibility, in the class or a base class.

		internal static void Call(MonoBehaviour b, string method, params object[] args)
		{
			// A message is found only if its parameter count matches, so an OnCollisionEnter
			// declared without its parameter is never called here, while Unity allows the
			// Collision argument to be left out.
			MethodInfo m = Find(b.GetType(), method, args.Length);
			if (m == null)
				return;
			try
			{
				m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("[Exception] " + b.GetType().Name + "." + method + ": " + e.InnerException);
			}
		}

		static MethodInfo Find(Type type, string method, int count)
		{
			(Type, string, int) key = (type, method, count);
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == method && m.GetParameters().Length == count)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		// Instantiate: clones the hierarchy of original, then wires and activates the clone.

		internal static T Clone<T>(T original, Transform parent, Vector3 position, Vector3 euler) where T : Object
		{
			GameObject src = GameObjectOf(original);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform))
				{
					CopyFields(c, pair.Value, map);
					if (c is Behaviour b)
						((Behaviour)pair.Value).isEnabled = b.isEnabled;
				}
			root.name = src.name + "(Clone)";
			// A clone of a prefab is active even when the prefab's root is inactive, unlike Unity,
			// where the clone keeps the original's activeSelf.
			root.activeSelf = src.transform.root.gameObject.prefab || src.activeSelf;
			if (parent is null)
			{
				Roots.Add(root);
				root.transform.localPosition = position;
				root.transform.localEuler = euler;
			}
			else
			{
				root.transform.parentT = parent;
				parent.children.Add(root.transform);
			}
			Refresh(root);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.activeSelf = src.activeSelf;
			if (src.transform is RectTransform)
				go.SetTransform(new RectTransform());
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localEuler = src.transform.localEuler;
			t.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = t;
			foreach (Component c in src.components)
				if (!(c is Transform))
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in src.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentT = t;
				t.children.Add(childCopy.transform);
			}
			return go;
		}

		// Game scripts: public and [SerializeField] fields; stand-in types: all their own state.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); !IsBase(t); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
					if (standIn || serialized)
						f.SetValue(to, Map(f.GetValue(from), map));
				}
			}
		}

		static bool IsBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static object Map(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			if (value is Object)
				return map.TryGetValue(value, out object counterpart) ? counterpart : value;
			Type type = value.GetType();
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Map(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(Map(item, map));
				return copy;
			}
			if (type.IsClass && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			// Any other value, such as a Dictionary or a class without [Serializable], is shared
			// by reference with the original, while Unity does not serialize such fields, so its
			// clone does not share them.
			return value;
		}
	}
}
