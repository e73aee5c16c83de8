// Stand-in for EZ GUI (animations): a small working replacement written from this project's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A timed change of a transform value, stepped on scaled time by a hidden driver. A new one replaces one of the same kind on the same subject.</summary>
public abstract class EZAnimation
{
	/// <summary>FromTo goes from start to dest; By applies dest to the value at the start.</summary>
	public enum ANIM_MODE { FromTo, By }

	/// <summary>Gives the value at time, going from start by delta over duration.</summary>
	public delegate float Interpolator(float time, float start, float delta, float duration);

	/// <summary>Called when an animation starts or ends.</summary>
	public delegate void CompletionDelegate(EZAnimation anim);

	/// <summary>The animated object.</summary>
	protected internal GameObject m_subject;
	/// <summary>The values at the start and at the end.</summary>
	protected Vector3 m_start, m_end;
	/// <summary>The mode given to Do.</summary>
	protected ANIM_MODE m_mode;
	/// <summary>The dest given to Do.</summary>
	protected Vector3 m_to;
	/// <summary>Length in seconds, after the delay.</summary>
	protected float m_duration;

	Interpolator m_interpolator;
	float m_delay, m_time;
	CompletionDelegate m_startDelegate, m_endDelegate;

	/// <summary>True once the delay is over.</summary>
	internal bool m_started;

	/// <summary>Exponential ease out.</summary>
	public static float expOut(float time, float start, float delta, float duration)
	{
		return time >= duration ? start + delta : start + delta * (1f - (float)Math.Pow(2.0, -10.0 * time / duration));
	}

	/// <summary>Exponential ease in and out.</summary>
	public static float expInOut(float time, float start, float delta, float duration)
	{
		if (time <= 0f || time >= duration)
		{
			return time <= 0f ? start : start + delta;
		}
		float t = 2f * time / duration - 1f;
		return start + delta * 0.5f * (t < 0f ? (float)Math.Pow(2.0, 10.0 * t) : 2f - (float)Math.Pow(2.0, -10.0 * t));
	}

	/// <summary>The transform value driven.</summary>
	protected abstract Vector3 Value { get; set; }

	/// <summary>Sets m_start and m_end when the delay is over: FromTo goes start to dest, By goes value to value + dest.</summary>
	protected virtual void Begin()
	{
		m_end = m_mode == ANIM_MODE.FromTo ? m_to : Value + m_to;
		m_start = m_mode == ANIM_MODE.FromTo ? m_start : Value;
	}

	/// <summary>The value at the given time: the interpolator on each component.</summary>
	protected virtual Vector3 Evaluate(float time)
	{
		Vector3 d = m_end - m_start;
		return new Vector3(Ease(time, m_start.x, d.x), Ease(time, m_start.y, d.y), Ease(time, m_start.z, d.z));
	}

	float Ease(float time, float start, float delta)
	{
		if (m_interpolator != null)
		{
			return m_interpolator(time, start, delta, m_duration);
		}
		return m_duration > 0f ? start + delta * time / m_duration : start + delta;
	}

	/// <summary>Sets up and registers an animation; with no delay it starts at once.</summary>
	protected static T Run<T>(T anim, GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del) where T : EZAnimation
	{
		anim.m_subject = sub;
		anim.m_mode = mode;
		anim.m_start = start;
		anim.m_to = dest;
		anim.m_interpolator = interp;
		anim.m_duration = duration;
		anim.m_delay = delay;
		anim.m_startDelegate = startDel;
		anim.m_endDelegate = del;
		EZAnimator.Add(anim);
		if (delay <= 0f)
		{
			anim.StartNow();
		}
		return anim;
	}

	void StartNow()
	{
		m_started = true;
		Begin();
		Value = Evaluate(0f);
		if (m_startDelegate != null)
		{
			m_startDelegate(this);
		}
	}

	/// <summary>Advances by dt seconds; false once finished or when the subject is gone.</summary>
	internal bool Step(float dt)
	{
		if (m_subject != null && !m_started)
		{
			m_delay -= dt;
			if (m_delay > 0f)
			{
				return true;
			}
			dt = -m_delay;
			StartNow();
		}
		if (m_subject == null)
		{
			return false;
		}
		m_time += dt;
		if (m_time < m_duration)
		{
			Value = Evaluate(m_time);
			return true;
		}
		Value = m_end;
		if (m_endDelegate != null)
		{
			m_endDelegate(this);
		}
		return false;
	}
}

/// <summary>Animates localPosition.</summary>
public class AnimatePosition : EZAnimation
{
	/// <summary>Starts a position animation.</summary>
	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Run(new AnimatePosition(), sub, mode, start, dest, interp, duration, delay, startDel, del);
	}

	/// <summary>The subject's localPosition.</summary>
	protected override Vector3 Value
	{
		get { return m_subject.transform.localPosition; }
		set { m_subject.transform.localPosition = value; }
	}
}

/// <summary>Animates localEulerAngles, interpolating the euler vector.</summary>
public class AnimateRotation : EZAnimation
{
	/// <summary>Starts a rotation animation.</summary>
	public static AnimateRotation Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Run(new AnimateRotation(), sub, mode, start, dest, interp, duration, delay, startDel, del);
	}

	/// <summary>The subject's localEulerAngles.</summary>
	protected override Vector3 Value
	{
		get { return m_subject.transform.localEulerAngles; }
		set { m_subject.transform.localEulerAngles = value; }
	}
}

/// <summary>Animates localScale from its current value: FromTo to dest, By to it scaled by dest.</summary>
public class AnimateScale : EZAnimation
{
	/// <summary>Starts a scale animation.</summary>
	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Run(new AnimateScale(), sub, mode, Vector3.zero, dest, interp, duration, delay, startDel, del);
	}

	/// <summary>The subject's localScale.</summary>
	protected override Vector3 Value
	{
		get { return m_subject.transform.localScale; }
		set { m_subject.transform.localScale = value; }
	}

	/// <summary>Starts from the current scale.</summary>
	protected override void Begin()
	{
		m_start = Value;
		m_end = m_mode == ANIM_MODE.FromTo ? m_to : Vector3.Scale(m_start, m_to);
	}
}

/// <summary>Swells localScale by a magnitude (a half sine) and returns exactly to its start.</summary>
public class PunchScale : AnimateScale
{
	/// <summary>Starts a punch from the given scale.</summary>
	public static PunchScale Do(GameObject sub, Vector3 start, Vector3 magnitude, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		return Run(new PunchScale(), sub, ANIM_MODE.By, start, magnitude, null, duration, delay, startDel, del);
	}

	/// <summary>Starts a punch from the current scale, or from the start of a punch still running on it (so punches never drift).</summary>
	public static PunchScale Do(GameObject sub, Vector3 magnitude, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		PunchScale running = EZAnimator.Find(typeof(PunchScale), sub) as PunchScale;
		return Do(sub, running != null ? running.m_start : sub.transform.localScale, magnitude, duration, delay, startDel, del);
	}

	/// <summary>Ends where it starts.</summary>
	protected override void Begin()
	{
		m_end = m_start;
	}

	/// <summary>The start plus magnitude times a half sine.</summary>
	protected override Vector3 Evaluate(float time)
	{
		return m_start + m_to * (m_duration > 0f ? (float)Math.Sin(Math.PI * time / m_duration) : 0f);
	}
}

/// <summary>The hidden driver, created on demand: steps all running animations each frame.</summary>
internal class EZAnimator : MonoBehaviour
{
	static EZAnimator s_driver;
	List<EZAnimation> m_running = new List<EZAnimation>();

	/// <summary>Registers an animation, replacing one of the same kind on the same subject.</summary>
	internal static void Add(EZAnimation anim)
	{
		if (s_driver == null)
		{
			GameObject go = new GameObject("EZAnimator");
			DontDestroyOnLoad(go);
			s_driver = go.AddComponent<EZAnimator>();
		}
		s_driver.m_running.RemoveAll(a => a.GetType() == anim.GetType() && ReferenceEquals(a.m_subject, anim.m_subject));
		s_driver.m_running.Add(anim);
	}

	/// <summary>The running animation of the given kind on the subject, or null.</summary>
	internal static EZAnimation Find(Type kind, GameObject sub)
	{
		return s_driver == null ? null : s_driver.m_running.Find(a => a.GetType() == kind && ReferenceEquals(a.m_subject, sub));
	}

	void Update()
	{
		foreach (EZAnimation anim in m_running.ToArray())
		{
			if (m_running.Contains(anim) && !anim.Step(Time.deltaTime))
			{
				m_running.Remove(anim);
			}
		}
	}
}
