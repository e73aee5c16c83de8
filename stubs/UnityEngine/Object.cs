// Stand-in for the Unity engine's objects (Object, GameObject, Component, Behaviour, MonoBehaviour): a plain replacement that lets the game's scripts run.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Base of all that the engine owns. A destroyed object equals null and is false as a bool.
	/// </summary>
	public class Object
	{
		public string name;

		[NonSerialized]
		internal bool m_destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.m_destroyed;
			bool yNull = ReferenceEquals(y, null) || y.m_destroyed;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>
		/// Copies a GameObject, or a component's GameObject, with its whole hierarchy, and returns the copy's match
		/// of original. References that pointed inside the original point inside the copy. The copy is active,
		/// gets Awake and OnEnable at once and Start before its first update.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			return Instantiate(original, source.transform.position, source.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = source.CopyHierarchy(map, null);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			copy.m_active = true;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.WakeHierarchy(copy);
			return map[original];
		}

		/// <summary>
		/// Copies each field that the engine would serialize, remapping references.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsDefined(typeof(NonSerializedAttribute), false))
					{
						field.SetValue(to, CopyValue(field.GetValue(from), map));
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
			{
				return null;
			}
			Object asset = value as Object;
			if (!ReferenceEquals(asset, null))
			{
				Object mapped;
				return map.TryGetValue(asset, out mapped) ? mapped : asset;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			Type type = value.GetType();
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(value is string) && !(value is Delegate) && type.Assembly != typeof(object).Assembly)
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj)
		{
			Host.DestroyObject(obj);
		}

		public static void Destroy(Object obj, float delay)
		{
			Host.DestroyLater(obj, delay);
		}

		public static void DestroyImmediate(Object obj)
		{
			Host.DestroyObject(obj);
		}

		/// <summary>
		/// Keeps the object's whole hierarchy across level loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.m_keep = true;
		}

		/// <summary>
		/// Every active scene object of type, as an array of that element type.
		/// </summary>
		public static Object[] FindSceneObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.LiveObjects())
			{
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component component in go.m_components)
				{
					if (type.IsInstanceOfType(component))
					{
						found.Add(component);
					}
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// A scene object: a transform and components. Its active flag is its own, as in Unity 3.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized]
		internal List<Component> m_components = new List<Component>();
		[NonSerialized]
		internal bool m_active = true;
		[NonSerialized]
		internal bool m_prefab;
		[NonSerialized]
		internal bool m_keep;
		[NonSerialized]
		Transform m_transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Host.Register(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public Renderer renderer
		{
			get { return GetComponent(typeof(Renderer)) as Renderer; }
		}

		public bool active
		{
			get { return m_active; }
			set
			{
				if (m_active != value)
				{
					m_active = value;
					if (value)
					{
						Host.Activate(this);
					}
					else
					{
						Host.Deactivate(this);
					}
				}
			}
		}

		/// <summary>
		/// Sets this object and all below it active or inactive.
		/// </summary>
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in m_components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds the component, and first each one it requires that is missing.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_type) == null)
				{
					AddComponent(required.m_type);
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.m_gameObject = this;
			m_components.Add(component);
			if (m_active)
			{
				Host.Activate(this);
			}
			return component;
		}

		/// <summary>
		/// Calls the named method on every script of this object that has it, with arg when it takes one.
		/// </summary>
		public void SendMessage(string methodName, object arg)
		{
			foreach (Component component in m_components.ToArray())
			{
				MonoBehaviour script = component as MonoBehaviour;
				if (script != null)
				{
					script.Call(methodName, arg);
				}
			}
		}

		internal GameObject CopyHierarchy(Dictionary<Object, Object> map, Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.m_active = m_active;
			map[this] = copy;
			map[m_transform] = copy.m_transform;
			foreach (Component component in m_components)
			{
				if (component != m_transform)
				{
					Component copied = (Component)Activator.CreateInstance(component.GetType(), true);
					copied.m_gameObject = copy;
					copy.m_components.Add(copied);
					map[component] = copied;
				}
			}
			if (parent != null)
			{
				copy.m_transform.m_parent = parent;
				parent.m_children.Add(copy.m_transform);
			}
			foreach (Transform child in m_transform.m_children)
			{
				child.gameObject.CopyHierarchy(map, copy.m_transform);
			}
			return copy;
		}
	}

	/// <summary>
	/// A part of a GameObject.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized]
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent(typeof(Rigidbody)) as Rigidbody; }
		}

		public AudioSource audio
		{
			get { return GetComponent(typeof(AudioSource)) as AudioSource; }
		}

		public Renderer renderer
		{
			get { return GetComponent(typeof(Renderer)) as Renderer; }
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}
	}

	/// <summary>
	/// A component that can be switched off.
	/// </summary>
	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					if (!m_gameObject.m_active)
					{
						return;
					}
					if (value)
					{
						Host.Activate(m_gameObject);
					}
					else
					{
						Host.Disable(this as MonoBehaviour);
					}
				}
			}
		}
	}

	/// <summary>
	/// Base of the game's scripts. The engine calls their Awake, OnEnable, Start, FixedUpdate, Update,
	/// LateUpdate and OnDisable by name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal bool m_awoken;
		[NonSerialized]
		internal bool m_onEnabled;
		[NonSerialized]
		internal bool m_started;

		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// Calls the named method, private ones too, after time seconds of scaled time.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			Host.AddInvoke(this, methodName, time);
		}

		/// <summary>
		/// Calls the named method if this script has it; false when it has none.
		/// </summary>
		internal bool Call(string methodName, object arg = null)
		{
			Type type = GetType();
			string key = type.FullName + "." + methodName;
			MethodInfo method;
			if (!s_methods.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (candidate.Name == methodName && candidate.GetParameters().Length <= 1)
						{
							method = candidate;
							break;
						}
					}
				}
				s_methods[key] = method;
			}
			if (method == null)
			{
				return false;
			}
			object[] args = method.GetParameters().Length == 1 ? new object[] { arg } : null;
			method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
			return true;
		}
	}
}
