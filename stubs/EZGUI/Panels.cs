// Stand-in for EZ GUI (panels): a small working replacement written from this project's callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A panel transition (instant here, so no data).</summary>
public class EZTransition
{
}

/// <summary>A panel that a UIPanelManager can bring in and dismiss.</summary>
public class UIPanelBase : MonoBehaviour
{
	/// <summary>Called when a panel's transition runs.</summary>
	public delegate void TransitionDelegate(UIPanelBase panel, EZTransition transition);

	[System.NonSerialized]
	List<TransitionDelegate> m_tempDelegates = new List<TransitionDelegate>();

	/// <summary>Adds a delegate called once, at the next bring-in transition, then dropped.</summary>
	public void AddTempTransitionDelegate(TransitionDelegate del)
	{
		if (del != null)
		{
			m_tempDelegates.Add(del);
		}
	}

	/// <summary>Runs the bring-in transition: calls and drops the temporary delegates.</summary>
	internal void RunTransition()
	{
		TransitionDelegate[] pending = m_tempDelegates.ToArray();
		m_tempDelegates.Clear();
		EZTransition transition = new EZTransition();
		foreach (TransitionDelegate del in pending)
		{
			del(this, transition);
		}
	}
}

/// <summary>A plain panel.</summary>
public class UIPanel : UIPanelBase
{
}

/// <summary>Shows one panel at a time and remembers the panels shown before.</summary>
public class UIPanelManager : MonoBehaviour
{
	UIPanelBase m_current;
	[System.NonSerialized]
	List<UIPanelBase> m_history = new List<UIPanelBase>();

	/// <summary>The panel shown now, null before the first BringIn.</summary>
	public UIPanelBase CurrentPanel
	{
		get { return m_current; }
	}

	/// <summary>Dismisses the current panel onto the history and brings in the given one, unless already current.</summary>
	public void BringIn(UIPanelBase panel)
	{
		if (panel == null || panel == m_current)
		{
			return;
		}
		if (m_current != null)
		{
			m_history.Add(m_current);
		}
		Show(panel);
	}

	/// <summary>Returns to the previous panel, if any.</summary>
	public void MoveBack()
	{
		while (m_history.Count > 0)
		{
			UIPanelBase previous = m_history[m_history.Count - 1];
			m_history.RemoveAt(m_history.Count - 1);
			if (previous != null)
			{
				Show(previous);
				return;
			}
		}
	}

	/// <summary>Deactivates the current panel, then activates the new one and runs its transition.</summary>
	void Show(UIPanelBase panel)
	{
		if (m_current != null)
		{
			m_current.gameObject.SetActiveRecursively(false);
		}
		m_current = panel;
		panel.gameObject.SetActiveRecursively(true);
		panel.RunTransition();
	}
}
