using UnityEngine;

/// <summary>
/// SFX muter. Mutes the sound effects of its object's audio source when the SFX preference is off.
/// </summary>
public class SFXMuter : MonoBehaviour
{
	/// <summary>
	/// Reads the SFX preference on waking, because the toggles only tell the muters that already
	/// exist.
	/// </summary>
	void Awake()
	{
		Change(PlayerPrefs.GetInt("SFX", 1) == 0);
	}

	/// <summary>
	/// Mutes or unmutes this object's audio source.
	/// </summary>
	public void Change(bool mute)
	{
		if (audio != null)
		{
			audio.mute = mute;
		}
	}
}
