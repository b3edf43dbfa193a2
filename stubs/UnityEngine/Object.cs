// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour),
// with active state, component look-up, Instantiate and Destroy. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName = "";

		internal bool destroyed;
		internal bool keepOnLoad;

		public string name { get { return NameOf(); } set { SetName(value); } }

		internal virtual string NameOf() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public int GetInstanceID() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return id; }
		/// <summary>
		/// Gives the short type name, as "Cube (GameObject)", where Unity prints the full name,
		/// "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		internal Object CloneShallow() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Host.QueueDestroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Host.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		// Only objects that are active in the scene, as the engine does.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			Typed(type, found);
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				typed.SetValue(found[i], i);
			return (Object[])typed;
		}

		// The array comes typed as the engine's does, so it casts to T[].
		static void Typed(Type type, List<Object> found)
		{
			foreach (GameObject go in Host.Live())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled))
						found.Add(c);
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;
		bool selfActive = true;
		Transform cachedTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			cachedTransform = new Transform();
			Attach(cachedTransform);
			Host.Register(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get { return cachedTransform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && !destroyed && (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy); } }
		public bool isStatic { get; set; }

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		/// <summary>
		/// A tag that is not defined simply gives false here, where Unity logs an error.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			selfActive = value;
			Host.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transform.SelfAndDescendants())
				t.gameObject.selfActive = state;
			Host.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Cloner.InitSerialized(c);
			Attach(c);
			Host.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			foreach (Transform t in transform.SelfAndDescendants())
				if (includeInactive || ActiveUpTo(t))
					found.AddRange(t.gameObject.GetComponents(type));
			return found.ToArray();
		}

		bool ActiveUpTo(Transform t)
		{
			for (; t != transform; t = t.parent)
				if (!t.gameObject.activeSelf)
					return false;
			return activeSelf;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= Host.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			// The options argument is ignored, so no error is logged when nothing receives the
			// message, while Unity logs one for RequireReceiver, which the shorter overloads pass.
			foreach (Transform t in transform.SelfAndDescendants())
				if (t.gameObject.activeInHierarchy)
					t.gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		// Active objects only; a name with '/' is a path from a root object.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Host.Live())
				{
					if (go.transform.parent != null || go.name != rootName)
						continue;
					Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return Host.Live().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined gives null or an empty array in these three look-ups, while
		/// Unity throws for it.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return Host.Live().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Live().Where(go => go.tag == tag && go.activeInHierarchy).ToArray(); }
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class Component : Object
	{
		internal GameObject owner;

		internal override string NameOf() { return owner != null ? owner.name : base.NameOf(); }
		internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner != null ? owner.transform : null; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string t) { return owner.tag == t; }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		bool selfEnabled = true;

		public bool enabled
		{
			get { return selfEnabled; }
			set
			{
				if (selfEnabled == value)
					return;
				selfEnabled = value;
				Host.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return selfEnabled && owner != null && owner.activeInHierarchy; } }
	}

	// Copies a hierarchy with its components' fields; references into the copied hierarchy are
	// pointed at the copy, as the engine does.
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			// An Object that is neither a GameObject nor a Component, such as a ScriptableObject,
			// fails this cast, while Unity copies it.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Behaviour> pending = new List<Behaviour>();
			GameObject copy = null;
			Host.Deferred(() =>
			{
				copy = CopyTree(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map);
				if (position.HasValue)
					copy.transform.position = position.Value;
				if (rotation.HasValue)
					copy.transform.rotation = rotation.Value;
			});
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			if (!source.activeSelf)
				go.SetActive(false);
			Transform st = source.transform, t = go.transform;
			if (parent != null)
				t.SetParent(parent, false);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				InitSerialized(n);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in st.children.ToArray())
				CopyTree(child.gameObject, t, map);
			foreach (Component c in go.components)
				if (!(c is Transform))
					Host.ComponentAdded(c);
			return go;
		}

		// The engine's serializer never leaves a script's serialized field null: arrays and lists
		// start empty, strings empty and serializable classes as new instances.
		internal static void InitSerialized(object o, int depth = 0)
		{
			// Nested serializable classes are filled only four levels deep here, while Unity's
			// serializer goes down to ten.
			if (!(o is MonoBehaviour) && depth == 0 || depth > 4)
				return;
			for (Type t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(o) != null)
						continue;
					Type ft = f.FieldType;
					if (ft == typeof(string))
						f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1)
						f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(o, Activator.CreateInstance(ft));
					else if (!typeof(Object).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly && ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object n = Activator.CreateInstance(ft);
						InitSerialized(n, depth + 1);
						f.SetValue(o, n);
					}
				}
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == typeof(Object).Assembly))
						yield return f;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8)
				return v;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			// Delegates are carried into the copy by reference here, while Unity does not
			// serialize plain delegates, so its copy does not carry them over.
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Delegate)
				return v;
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			// Dictionaries are copied into the clone here, while Unity does not serialize them, so
			// its Instantiate leaves their contents out of the copy.
			if (v is IDictionary)
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v)
					d[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
				return d;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly)
						f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}
