using UnityEngine;

/// <summary>
/// Score display.  Given a game mode it will instantiate and set the display with that mode's player stats.
/// </summary>
public class ScoresDisplay : MonoBehaviour
{
    /// <summary>
    /// The stats display.
    /// </summary>
	public SessionStatsDisplay m_statsDisplay;

    /// <summary>
    /// Easy this instance.
    /// </summary>
	public void Easy()
	{
		Setup ("Easy");
	}

    /// <summary>
    /// Medium this instance.
    /// </summary>
	public void Medium()
	{
		Setup ("Medium");
	}    

    /// <summary>
    /// Hard this instance.
    /// </summary>
	public void Hard()
	{
		Setup ("Hard");
	}

    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start()
	{
		// Easy is shown by default when the scores panel starts.
		Easy ();
	}

    /// <summary>
    /// Setup the specified modeName.
    /// </summary>
    /// <param name="modeName">Mode name.</param>
	void Setup(string modeName)
	{
		// A fresh SessionStats is loaded on each call, so switching modes never mixes values
		// between modes.
		SessionStats stats = new SessionStats ();
		stats.RetrieveStats (modeName);

		m_statsDisplay.SetUp (stats);
	}
}
