// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform): only the members the game's scripts use. Objects live in the
// current scene of Host; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return base.Equals(o); }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Clones a GameObject (or a component's object): every component is a new instance, then the
		/// serialised fields are copied, references into the original pointing at the clone's own parts.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = new GameObject(src.name + "(Clone)", false);
			clone.activeSelf = src.activeSelf;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			map[src] = clone;
			map[src.transform] = clone.transform;
			foreach (Component c in src.components)
				if (!(c is Transform))
					map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Component c in src.components)
				if (!(c is Transform))
					Serializer.CopyFields(c, map[c], map);
			// The rotation argument is ignored in this stub, unlike Unity, which applies it to the
			// clone.
			clone.transform.position = position;
			clone.transform.localScale = src.transform.localScale;
			foreach (Component c in clone.components)
				Host.Send(c, "Awake");
			return map[original];
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj) Host.destroyQueue.Add(obj);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		public bool activeSelf = true;
		public readonly Transform transform;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			transform = (Transform)Attach(new Transform());
			if (!prefab) Host.scene.Add(this);
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public bool active { get { return activeSelf; } set { activeSelf = value; } }

		/// <summary>
		/// Changing activeSelf here sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (!isPrefab) Host.Send(c, "Awake");
			return c;
		}

		public Component AddComponent(string className) { return AddComponent(Serializer.FindType(className)); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string className)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == className) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		/// <summary>The first active object of the current scene with this name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.scene)
				if (go.activeSelf && !go.destroyed && go.name == name) return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public Renderer renderer { get { return gameObject.renderer; } }

		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		public Component GetComponent(string className) { return gameObject.GetComponent(className); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the routine to its first yield now, then one step a frame after Update.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			// What the routine yields is ignored in this stub and it advances one step per frame,
			// unlike Unity, which honours WaitForSeconds and other yield instructions.
			if (Host.Guard(this, "coroutine", routine.MoveNext))
				Host.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		/// <summary>
		/// This stub always moves in world space, ignoring rotation and scale, unlike Unity's
		/// Translate, which by default moves in the object's own space.
		/// </summary>
		public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }

		public void Translate(Vector3 v) { position += v; }

		/// <summary>
		/// Angles are added and taken modulo 360, so a turn of -90 reads back as -90, whereas
		/// Unity's eulerAngles would report 270.
		/// </summary>
		public void Rotate(float x, float y, float z)
		{
			eulerAngles = new Vector3((eulerAngles.x + x) % 360f, (eulerAngles.y + y) % 360f, (eulerAngles.z + z) % 360f);
		}
	}

	/// <summary>What the engine serialises, and how Instantiate copies it.</summary>
	static class Serializer
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (!types.TryGetValue(name, out Type found))
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					foreach (Type t in a.GetTypes())
						if (t.Name == name && typeof(Component).IsAssignableFrom(t)) found = t;
				types[name] = found;
			}
			return found;
		}

		static bool Serialisable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialisable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialisable(f.FieldType))
						f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object mine) ? mine : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
				return copy;
			}
			object n = Activator.CreateInstance(v.GetType(), true);
			if (v is IList list)
				foreach (object e in list) ((IList)n).Add(Copy(e, map));
			else
				CopyFields(v, n, map);
			return n;
		}
	}
}
