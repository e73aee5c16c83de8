// Stand-in for the Unity engine's player loop: the world of scene objects and the frame that runs them. The host
// (the example program and the tests) builds scenes, runs frames and plays the player's part through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The one static world: its objects, pending Invokes and the frame loop.
	/// </summary>
	public static class Host
	{
		class Pending
		{
			public Object target;
			public string method;
			public float time;
		}

		static List<GameObject> s_objects = new List<GameObject>();
		static List<Pending> s_invokes = new List<Pending>();
		static List<Pending> s_destroys = new List<Pending>();
		static bool s_building;

		/// <summary>
		/// The level that Application.LoadLevel asked for, until the host builds it.
		/// </summary>
		public static string LevelToLoad;

		/// <summary>
		/// Builds a level by name; Frame calls it when a level was asked for.
		/// </summary>
		public static Action<string> LevelBuilder;

		/// <summary>
		/// Set by Application.Quit.
		/// </summary>
		public static bool QuitRequested;

		/// <summary>
		/// Drops every object, kept ones too, and all that is pending; time runs again from 0.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects)
			{
				MarkDestroyed(go);
			}
			s_objects.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			s_building = false;
			LevelToLoad = null;
			QuitRequested = false;
			Time.timeScale = 1f;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Input.Reset();
			Random.seed = 0;
		}

		/// <summary>
		/// Objects built from here to StartScene wake together when the scene starts.
		/// </summary>
		public static void BeginScene()
		{
			s_building = true;
		}

		/// <summary>
		/// Awake and OnEnable for every active scene object, as at a scene load.
		/// </summary>
		public static void StartScene()
		{
			s_building = false;
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_active)
				{
					Activate(go);
				}
			}
		}

		/// <summary>
		/// Marks a hierarchy as an asset: it runs nothing and is not found until copied.
		/// </summary>
		public static void Prefab(GameObject go)
		{
			go.m_prefab = true;
			foreach (Transform child in go.transform.m_children)
			{
				Prefab(child.gameObject);
			}
		}

		/// <summary>
		/// Runs one frame of dt seconds: Start, FixedUpdate and physics, Update, Invokes, animations, LateUpdate.
		/// </summary>
		public static void Frame(float dt)
		{
			LoadPendingLevel();
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			StartPending();
			if (Time.timeScale > 0f)
			{
				Each("FixedUpdate");
				foreach (Rigidbody body in Live<Rigidbody>())
				{
					body.Step(Time.deltaTime);
				}
			}
			StartPending();
			Each("Update");
			RunDue(s_invokes, true);
			RunDue(s_destroys, false);
			foreach (Animation animation in Live<Animation>())
			{
				animation.Advance(Time.deltaTime);
			}
			Each("LateUpdate");
			LoadPendingLevel();
		}

		static void LoadPendingLevel()
		{
			if (LevelToLoad != null && LevelBuilder != null)
			{
				string level = LevelToLoad;
				LevelToLoad = null;
				LevelBuilder(level);
			}
		}

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		/// <summary>
		/// The scene's active objects, prefabs aside.
		/// </summary>
		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in s_objects)
			{
				if (go.m_active && !go.m_prefab && !go.m_destroyed)
				{
					live.Add(go);
				}
			}
			return live;
		}

		static List<T> Live<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in LiveObjects())
			{
				foreach (Component component in go.m_components)
				{
					T typed = component as T;
					Behaviour behaviour = component as Behaviour;
					if (typed != null && (behaviour == null || behaviour.enabled))
					{
						found.Add(typed);
					}
				}
			}
			return found;
		}

		static void StartPending()
		{
			foreach (MonoBehaviour script in Live<MonoBehaviour>())
			{
				if (script.m_awoken && !script.m_started && script.enabled && script.gameObject.m_active)
				{
					script.m_started = true;
					script.Call("Start");
				}
			}
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour script in Live<MonoBehaviour>())
			{
				if (script.m_started && script.enabled && script.gameObject.m_active && !script.m_destroyed)
				{
					script.Call(method);
				}
			}
		}

		/// <summary>
		/// Awake on first activation, then OnEnable, for each enabled script of an active scene object.
		/// </summary>
		internal static void Activate(GameObject go)
		{
			if (s_building || go.m_prefab || go.m_destroyed)
			{
				return;
			}
			foreach (Component component in go.m_components.ToArray())
			{
				MonoBehaviour script = component as MonoBehaviour;
				if (script == null || !go.m_active)
				{
					continue;
				}
				if (!script.m_awoken)
				{
					script.m_awoken = true;
					script.Call("Awake");
				}
				if (script.enabled && go.m_active && !script.m_onEnabled && !script.m_destroyed)
				{
					script.m_onEnabled = true;
					script.Call("OnEnable");
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component component in go.m_components.ToArray())
			{
				Disable(component as MonoBehaviour);
			}
		}

		internal static void Disable(MonoBehaviour script)
		{
			if (script != null && script.m_onEnabled)
			{
				script.m_onEnabled = false;
				script.Call("OnDisable");
			}
		}

		internal static void WakeHierarchy(GameObject go)
		{
			if (go.m_active)
			{
				Activate(go);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				WakeHierarchy(child.gameObject);
			}
		}

		internal static void AddInvoke(MonoBehaviour script, string method, float delay)
		{
			s_invokes.Add(new Pending { target = script, method = method, time = Time.time + delay });
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			s_destroys.Add(new Pending { target = obj, time = Time.time + delay });
		}

		static void RunDue(List<Pending> pending, bool invoke)
		{
			List<Pending> due = pending.FindAll(p => p.time <= Time.time);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (Pending p in due)
			{
				pending.Remove(p);
				if (p.target == null)
				{
					continue;
				}
				if (invoke)
				{
					if (!((MonoBehaviour)p.target).Call(p.method))
					{
						throw new MissingMethodException(p.target.GetType().Name, p.method);
					}
				}
				else
				{
					DestroyObject(p.target);
				}
			}
		}

		/// <summary>
		/// Destroys an object: a GameObject with all below it, or one component.
		/// </summary>
		internal static void DestroyObject(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (component != null && !(component is Transform))
			{
				component.gameObject.m_components.Remove(component);
			}
			else if (go != null || component != null)
			{
				go = go ?? component.gameObject;
				if (go.transform.m_parent != null)
				{
					go.transform.m_parent.m_children.Remove(go.transform);
				}
				MarkDestroyed(go);
				s_objects.RemoveAll(o => o.m_destroyed);
				return;
			}
			obj.m_destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component component in go.m_components)
			{
				component.m_destroyed = true;
			}
			foreach (Transform child in go.transform.m_children)
			{
				MarkDestroyed(child.gameObject);
			}
		}

		/// <summary>
		/// Drops the scene's objects, those kept by DontDestroyOnLoad aside, and names the level to build.
		/// </summary>
		internal static void LoadLevel(string level)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.transform.root.gameObject.m_keep)
				{
					MarkDestroyed(go);
				}
			}
			s_objects.RemoveAll(o => o.m_destroyed);
			LevelToLoad = level;
		}
	}
}
