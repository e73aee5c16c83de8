// Stand-in for EZ GUI (controls and input): a small working replacement written from this project's callers.
using UnityEngine;

/// <summary>A GUI control.</summary>
public interface IUIObject
{
}

/// <summary>Called when a control's value changes.</summary>
public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>Called with each input event on a control.</summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

/// <summary>One pointer event on a control.</summary>
public struct POINTER_INFO
{
	/// <summary>The kinds of pointer event.</summary>
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }

	/// <summary>What happened.</summary>
	public INPUT_EVENT evt;
}

/// <summary>The knob of a slider.</summary>
public class UIScrollKnob : SpriteRoot
{
}

/// <summary>A slider with a value from 0 to 1.</summary>
public class UISlider : SpriteRoot, IUIObject
{
	/// <summary>The knob, set by the host.</summary>
	public UIScrollKnob knob;

	float m_value;
	EZValueChangedDelegate m_changed;
	EZInputDelegate m_input;

	/// <summary>The value, clamped to 0..1; setting it calls the value-changed delegate.</summary>
	public float Value
	{
		get { return m_value; }
		set
		{
			m_value = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (m_changed != null)
			{
				m_changed(this);
			}
		}
	}

	/// <summary>Sets the delegate called when the value changes.</summary>
	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_changed = del;
	}

	/// <summary>Sets the delegate called with input events.</summary>
	public void SetInputDelegate(EZInputDelegate del)
	{
		m_input = del;
	}

	/// <summary>The slider's knob.</summary>
	public UIScrollKnob GetKnob()
	{
		return knob;
	}

	/// <summary>Host action: sends one pointer event to the input delegate.</summary>
	public void Touch(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		if (m_input != null)
		{
			m_input(ref ptr);
		}
	}
}

/// <summary>A button toggling between the states "On" and "Off".</summary>
public class UIStateToggleBtn : MonoBehaviour, IUIObject
{
	bool m_off;
	EZValueChangedDelegate m_changed;

	/// <summary>The current state's name.</summary>
	public string StateName
	{
		get { return m_off ? "Off" : "On"; }
	}

	/// <summary>Sets the state by name, without calling the delegate.</summary>
	public void SetToggleState(string name)
	{
		m_off = name == "Off";
	}

	/// <summary>Sets the delegate called when the state changes.</summary>
	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_changed = del;
	}

	/// <summary>Host action: toggles to the other state and calls the delegate.</summary>
	public void Tap()
	{
		m_off = !m_off;
		if (m_changed != null)
		{
			m_changed(this);
		}
	}
}

/// <summary>The scene's GUI manager.</summary>
public class UIManager : MonoBehaviour
{
	/// <summary>While true, the game ignores its own input.</summary>
	public bool blockInput;

	static UIManager s_instance;

	/// <summary>The scene's UIManager, created when there is none.</summary>
	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
			{
				Object[] found = FindSceneObjectsOfType(typeof(UIManager));
				s_instance = found.Length > 0 ? (UIManager)found[0] : new GameObject("UIManager").AddComponent<UIManager>();
			}
			return s_instance;
		}
	}
}
