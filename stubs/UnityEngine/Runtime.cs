// Stand-in for the Unity engine's runtime services (Time, Input, PlayerPrefs, Application, Physics, Gizmos): a plain
// replacement that lets the game's scripts run. Input and PlayerPrefs live in memory; the host sets the keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Frame time, scaled by timeScale.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public enum KeyCode
	{
		None,
		Escape,
		P,
		Menu,
	}

	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
		FaceDown,
	}

	/// <summary>
	/// Keys held and the device's orientation, as the host sets them.
	/// </summary>
	public static class Input
	{
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

		public static DeviceOrientation deviceOrientation { get; set; }

		public static bool GetKey(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		/// <summary>
		/// The host presses or lets go of a key.
		/// </summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				s_keys.Add(key);
			}
			else
			{
				s_keys.Remove(key);
			}
		}

		internal static void Reset()
		{
			s_keys.Clear();
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}

	/// <summary>
	/// Saved preferences, in memory.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return s_values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static void SetInt(string key, int value)
		{
			s_values[key] = value;
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return s_values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static void SetString(string key, string value)
		{
			s_values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return s_values.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			s_values.Clear();
		}
	}

	/// <summary>
	/// Level loading and quitting; the host builds the level that was named.
	/// </summary>
	public static class Application
	{
		public static string loadedLevelName { get; private set; }

		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			Host.LoadLevel(name);
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}

	/// <summary>
	/// Editor drawing: nothing is drawn here.
	/// </summary>
	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	/// <summary>
	/// AddComponent adds the required component first when it is missing.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_type;

		public RequireComponent(Type type)
		{
			m_type = type;
		}
	}
}
