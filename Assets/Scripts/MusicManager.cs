using UnityEngine;

/// <summary>
/// Music manager. Made once from its prefab by the menu and kept across scenes; it plays the music
/// and flips the Music and SFX preferences.
/// </summary>
public class MusicManager : KeptInstance<MusicManager>
{
	/// <summary>
	/// Starts the music, muted when the Music preference is off.
	/// </summary>
	void Start()
	{
		// A second copy is only removed at the end of the frame, so it must not start the music.
		if (Instance != this || audio == null)
		{
			return;
		}

		audio.mute = PlayerPrefs.GetInt("Music", 1) == 0;
		audio.loop = true;
		audio.Play();
	}

	/// <summary>
	/// Flips and saves the Music preference and mutes or unmutes the music to match.
	/// </summary>
	public void ToggleMusic()
	{
		int val = (PlayerPrefs.GetInt("Music", 1) == 1) ? 0 : 1;
		PlayerPrefs.SetInt("Music", val);

		if (audio != null)
		{
			audio.mute = val == 0;
		}
	}

	/// <summary>
	/// Flips and saves the SFX preference and tells every sound-effect muter in the scene.
	/// </summary>
	public void ToggleSFX()
	{
		int val = (PlayerPrefs.GetInt("SFX", 1) == 1) ? 0 : 1;
		PlayerPrefs.SetInt("SFX", val);

		foreach (Object obj in FindSceneObjectsOfType(typeof(SFXMuter)))
		{
			SFXMuter muter = obj as SFXMuter;
			if (muter != null)
			{
				muter.Change(val == 0);
			}
		}
	}
}
