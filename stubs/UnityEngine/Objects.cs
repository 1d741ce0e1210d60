// Stand-in for the Unity engine (UnityEngine): not Unity itself, a plain headless replacement
// with only the members the game's scripts call. This file: objects, game objects, components,
// behaviours, messages, instantiation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class HideInInspector : Attribute { }

	/// <summary>
	/// Only the one-type constructor exists here, whereas Unity's RequireComponent also takes two
	/// or three types.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	/// <summary>
	/// The menu name is ignored here, whereas Unity's attribute keeps it for the editor's component
	/// menu.
	/// </summary>
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	/// <summary>
	/// The bounds are dropped in this stub, whereas Unity's RangeAttribute keeps them in its min
	/// and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	/// <summary>Base of everything the engine owns. A destroyed object compares equal to null.</summary>
	public class Object
	{
		internal bool destroyed;
		string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static implicit operator bool(Object exists) { return Alive(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool ax = Alive(x), ay = Alive(y);
			if (!ax || !ay) return ax == ay;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Copy of a non-scene object (asset) for Instantiate.</summary>
		internal virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, default(Vector3), default(Quaternion)); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		/// <summary>Destroys at the end of the current frame (the next one when called between frames).</summary>
		public static void Destroy(Object obj) { PlayerLoop.QueueDestroy(obj); }

		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

		/// <summary>The object (with its root and hierarchy) survives the next non-additive scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if (g == null && target is Component) g = ((Component)target).gameObject;
			if (g == null) return;
			Transform t = g.transform;
			while (t.parentT != null) t = t.parentT;
			t.go.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Scan(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Scan(type)).ToArray(); }

		static IEnumerable<Object> Scan(Type type)
		{
			foreach (GameObject g in GameObject.live.ToArray())
			{
				if (!g.Running) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public Transform transform { get { return go != null ? go.transform : null; } }
		public GameObject gameObject { get { return go; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		/// <summary>Copy for Instantiate: engine components copy their state, scripts their serialised fields (see Cloner).</summary>
		internal virtual Component CloneComponent() { var c = (Component)MemberwiseClone(); c.destroyed = false; c.go = null; return c; }
	}

	public class Behaviour : Component
	{
		internal bool disabled;   // false by default, so a script made without running a constructor starts enabled

		public bool enabled
		{
			get { return !disabled; }
			set { if (value == disabled) { disabled = !value; EnabledChanged(); } }
		}

		internal virtual void EnabledChanged() { }
	}

	/// <summary>Base of the game's scripts. The player loop (PlayerLoop) calls their messages by name.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override Component CloneComponent()
		{
			var c = (MonoBehaviour)Cloner.Create(GetType());
			c.disabled = disabled;
			return c;
		}

		internal override void EnabledChanged()
		{
			if (go == null || !go.Running || !awoken) return;
			PlayerLoop.CallHook(this, disabled ? "OnDisable" : "OnEnable");
		}

		internal void Wake()
		{
			if (!awoken) { awoken = true; PlayerLoop.CallHook(this, "Awake"); }
			if (!disabled && !destroyed && go.Running) PlayerLoop.CallHook(this, "OnEnable");
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Begin(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)PlayerLoop.Call(this, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return Coroutine.Begin(this, routine, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(string methodName) { Coroutine.Stop(this, methodName); }

		public void StopAllCoroutines() { Coroutine.Stop(this, null); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
			PlayerLoop.invokes.Add(new PlayerLoop.Repeat { owner = this, method = m, next = Time.time + time, rate = repeatRate });
		}
	}

	public class GameObject : Object
	{
		/// <summary>Every GameObject not yet destroyed, in creation order (prefabs included, see isAsset).</summary>
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		readonly Transform _transform;
		internal bool inactive;   // !activeSelf
		internal bool isAsset;    // a registered prefab: outside the scene, never updated nor found
		internal bool keepOnLoad; // DontDestroyOnLoad

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			live.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return !inactive; } }

		/// <summary>Active itself and all its parents.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.parentT)
					if (t.go.inactive) return false;
				return !destroyed;
			}
		}

		/// <summary>In the scene and active: gets updates, coroutine steps and messages, can be found.</summary>
		internal bool Running { get { return !isAsset && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (value != inactive) return;
			ChangeActivation(() => inactive = !value);
		}

		/// <summary>Applies a change and then runs Awake/OnEnable/OnDisable where the running state of the subtree changed.</summary>
		internal void ChangeActivation(Action change)
		{
			var tree = new List<GameObject>();
			Collect(tree);
			var was = tree.ConvertAll(g => g.Running);
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject g = tree[i];
				if (g.destroyed || was[i] == g.Running) continue;
				foreach (Component c in g.components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (!was[i]) { if (g.Running) mb.Wake(); }
					else
					{
						if (mb.awoken && !mb.disabled) PlayerLoop.CallHook(mb, "OnDisable");
						Coroutine.Stop(mb, null);
					}
				}
			}
		}

		internal void Collect(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform c in _transform.children.ToArray()) c.go.Collect(list);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Components on this object and its descendants, depth first, active objects only.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var tree = new List<GameObject>();
			Collect(tree);
			var found = new List<T>();
			foreach (GameObject g in tree)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components)
					if (!c.destroyed && c is T) found.Add((T)c);
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component (and the ones it requires); its Awake and OnEnable run at once if the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.type != null && GetComponent(rc.type) == null) AddComponent(rc.type);
			Component c = Cloner.Create(componentType);
			if (c == null) return null;
			c.go = this;
			components.Add(c);
			var mb = c as MonoBehaviour;
			if (mb != null && Running) mb.Wake();
			return c;
		}

		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, false, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, true, value, options); }

		/// <summary>Calls the method of that name (public or not) on every script of an active object.</summary>
		void Send(string methodName, bool hasValue, object value, SendMessageOptions options)
		{
			bool received = false;
			if (Running)
			{
				foreach (Component c in components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					MethodInfo m = PlayerLoop.FindMethod(c.GetType(), methodName, hasValue ? 1 : 0);
					if (m == null) continue;
					received = true;
					PlayerLoop.Call(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				bool rootOnly = name.StartsWith("/");
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string first = cut < 0 ? path : path.Substring(0, cut);
				foreach (GameObject g in live.ToArray())
				{
					if (!g.Running || g.name != first || (rootOnly && g._transform.parentT != null)) continue;
					if (cut < 0) return g;
					Transform t = g._transform.Find(path.Substring(cut + 1));
					if (t != null && t.go.Running) return t.go;
				}
				return null;
			}
			foreach (GameObject g in live.ToArray())
				if (g.Running && g.name == name) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that is not defined matches nothing here, so this gives an empty array and
		/// FindGameObjectWithTag gives null, whereas Unity throws for such a tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return live.FindAll(g => g.Running && g.tag == tag).ToArray();
		}
	}

	/// <summary>Instantiate's deep copy and the creation of components.</summary>
	static class Cloner
	{
		/// <summary>Creates a component as the engine does: through its parameterless constructor, public or not, else without a constructor.</summary>
		internal static Component Create(Type t)
		{
			try
			{
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				return (Component)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t));
			}
			catch (TargetInvocationException e)
			{
				PlayerLoop.Report(e.InnerException);
				return null;
			}
		}

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).gameObject;
			if (src == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			root.name = src.name + "(Clone)";
			root.transform.position = place ? position : src.transform.position;
			root.transform.rotation = place ? rotation : src.transform.rotation;
			var tree = new List<GameObject>();
			root.Collect(tree);
			foreach (GameObject g in tree)
			{
				if (!g.Running) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && g.Running) ((MonoBehaviour)c).Wake();
			}
			return original is Component ? map[original] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name);
			g.inactive = src.inactive;
			g.tag = src.tag;
			g.layer = src.layer;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.CopyLocal(src.transform);
			if (parent != null) g.transform.Attach(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = c.CloneComponent();
				if (copy == null) continue;
				copy.go = g;
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) CloneTree(child.go, g.transform, map);
			return g;
		}

		static bool Serialised(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		/// <summary>Copies the serialised fields (public or [SerializeField]) declared below the engine's own classes.</summary>
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!Serialised(f)) continue;
					object v;
					if (CopyValue(f.GetValue(src), f.FieldType, map, depth, out v)) f.SetValue(dst, v);
				}
			}
		}

		/// <summary>The copy of a serialised value; false for types the engine does not serialise (the field keeps its initial value).</summary>
		static bool CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = v;
			if (v == null) return true;
			var o = v as Object;
			if (o != null) { Object r; if (map.TryGetValue(o, out r)) copy = r; return true; }
			Type t = v.GetType();
			// Every struct is copied as it is here, whereas Unity serialises only its own structs
			// and ones marked [Serializable], so other struct fields of a Unity copy keep their
			// initial values.
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
			if (depth > 7) return false;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1, out e)) na.SetValue(e, i); }
				copy = na;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)v;
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object item in l) { object e; CopyValue(item, t.GetGenericArguments()[0], map, depth + 1, out e); nl.Add(e); }
				copy = nl;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(v is IEnumerable))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null) try { n = ctor.Invoke(null); } catch (TargetInvocationException) { }
				CopyFields(v, n, t, map, depth + 1);
				copy = n;
				return true;
			}
			return false;
		}
	}
}
