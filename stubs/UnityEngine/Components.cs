// Stand-in for the Unity engine's built-in components and assets (Rigidbody, AudioSource, Animation, Renderer, Camera,
// clips, materials) and the device bridges (iPhoneUtils, AndroidJavaClass): a plain replacement that lets the game's
// scripts run. No collision solver, renderer or sound output is rebuilt.
using System;
using System.Collections;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Impulse,
	}

	/// <summary>
	/// A body moved by the physics step: a non-kinematic one falls under gravity.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		Vector3 m_force;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					m_force += force;
					break;
				case ForceMode.Impulse:
					velocity += force / mass;
					break;
			}
		}

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += ((useGravity ? Physics.gravity : Vector3.zero) + m_force / mass) * dt;
				transform.position += velocity * dt;
			}
			m_force = Vector3.zero;
		}
	}

	/// <summary>
	/// A contact, as OnCollisionEnter receives it.
	/// </summary>
	public class Collision
	{
		public GameObject gameObject;

		public Collision(GameObject other)
		{
			gameObject = other;
		}
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	/// <summary>
	/// Plays sounds; nothing is heard here, the last clip played is kept for the host to see.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public bool isPlaying;
		public AudioClip lastPlayed;

		public void Play()
		{
			isPlaying = true;
			if (!mute)
			{
				lastPlayed = clip;
			}
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			if (!mute)
			{
				lastPlayed = oneShot;
			}
		}
	}

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
	}

	/// <summary>
	/// One clip's playback in an Animation: its time runs each frame and it switches off at its end.
	/// </summary>
	[Serializable]
	public class AnimationState
	{
		public string name;
		public float length;
		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>
		/// Speed in clip lengths per second.
		/// </summary>
		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}
	}

	/// <summary>
	/// Plays clips by name; the host adds the clips.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		AnimationState[] m_states = new AnimationState[0];

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState[] states = new AnimationState[m_states.Length + 1];
			m_states.CopyTo(states, 0);
			states[m_states.Length] = new AnimationState { name = newName, length = clip.length };
			m_states = states;
		}

		public AnimationState this[string name]
		{
			get { return Array.Find(m_states, s => s.name == name); }
		}

		/// <summary>
		/// Plays the clip from its start and stops the others.
		/// </summary>
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				return false;
			}
			StopOthers(state);
			state.enabled = true;
			state.time = 0f;
			state.weight = 1f;
			return true;
		}

		/// <summary>
		/// Fades to the clip: it goes on if it is playing, else starts; the others stop.
		/// </summary>
		public void CrossFade(string name, float fadeLength)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				StopOthers(state);
				if (!state.enabled)
				{
					state.enabled = true;
					state.time = 0f;
				}
				state.weight = 1f;
			}
		}

		void StopOthers(AnimationState playing)
		{
			foreach (AnimationState state in m_states)
			{
				if (state != playing)
				{
					state.enabled = false;
					state.time = 0f;
					state.weight = 0f;
				}
			}
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState state in m_states)
			{
				if (state.enabled)
				{
					state.time += dt * state.speed;
					if (state.time >= state.length)
					{
						state.enabled = false;
						state.time = 0f;
						state.weight = 0f;
					}
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.GetEnumerator();
		}
	}

	/// <summary>
	/// The phone's vibrator: a device, nothing happens here.
	/// </summary>
	public static class iPhoneUtils
	{
		public static void Vibrate()
		{
		}
	}

	/// <summary>
	/// The Android bridge to Java objects. It is not on these machines: a plain stand-in whose calls do nothing
	/// and answer default values.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public T GetStatic<T>(string fieldName)
		{
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// A Java class named by its full name, through the bridge stand-in.
	/// </summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
