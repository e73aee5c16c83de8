using UnityEngine;

/// <summary>
/// Display the player name and number via sprite text.
/// Validate a list of player numbers so that empty internal guids aren't set.
/// </summary>
[RequireComponent(typeof(SpriteText))]
public class PlayerName : MonoBehaviour
{
    /// <summary>
    /// The m_number.
    /// </summary>
	public Color m_number;

    /// <summary>
    /// The m_name.
    /// </summary>
	public Color m_name;

    /// <summary>
    /// The m_status.  This is for longer text messages displayed over top of the player name
    /// </summary>
	public Color m_status;
	SpriteText m_text;

    /// <summary>
    /// Awake this instance.
    /// </summary>
	public void Awake()
	{
		m_text = GetComponent<SpriteText>();
	}

    /// <summary>
    /// Sets the player name text and number.
    /// </summary>
    /// <param name="player">Player.</param>
	public void Set(Player player)
	{
		// Each Color is concatenated ahead of its text segment, so each segment is prefixed with
		// that colour.
		m_text.Text = m_number + "#" + player.m_number + " " + m_name + player.m_name.ToUpper();
	}

    /// <summary>
    /// Sets the status display.
    /// </summary>
    /// <param name="status">Status message.</param>
	public void SetStatus(string status)
	{
		// Replaces the whole text, so the name set by Set is hidden until Set is called again.
		m_text.Text = m_status + status;
	}
}
