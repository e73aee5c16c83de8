using UnityEngine;

/// <summary>
/// Crowd audio. Loops a crowd sound that rises with the combo, eases its volume toward a target,
/// and plays one-off cheers and groans over it.
/// </summary>
public class CrowdAudio : MonoBehaviour
{
	/// <summary>
	/// The volume the crowd eases toward. The GameManager lowers it while the clock is frozen.
	/// </summary>
	public float volumeTarget = 0.5f;

	/// <summary>
	/// How fast the volume eases toward its target, in fractions of the gap per second.
	/// </summary>
	public float m_volumeEase = 2f;

	/// <summary>
	/// The looped crowd sounds, from calm to wild, by excitement level.
	/// </summary>
	public AudioClip[] m_excitementLoops;

	/// <summary>
	/// Cheers for a basket.
	/// </summary>
	public AudioClip[] m_cheers;

	/// <summary>
	/// Groans for a miss.
	/// </summary>
	public AudioClip[] m_ohs;

	int m_level = -1;

	/// <summary>
	/// Picks the crowd loop for the excitement level (the combo less one), clamped to the loops
	/// there are, and plays it when it changes.
	/// </summary>
	public void SetDesiredExcitement(int level)
	{
		if (m_excitementLoops == null || m_excitementLoops.Length == 0 || audio == null)
		{
			return;
		}

		level = Mathf.Clamp(level, 0, m_excitementLoops.Length - 1);
		if (level == m_level)
		{
			return;
		}
		m_level = level;

		audio.clip = m_excitementLoops[level];
		audio.loop = true;
		audio.Play();
	}

	/// <summary>
	/// Eases the volume toward the target.
	/// </summary>
	void Update()
	{
		if (audio != null)
		{
			audio.volume = Mathf.Lerp(audio.volume, volumeTarget, Mathf.Clamp01(m_volumeEase * Time.deltaTime));
		}
	}

	/// <summary>
	/// Plays a random cheer.
	/// </summary>
	public void PlayCheer()
	{
		PlayRandom(m_cheers);
	}

	/// <summary>
	/// Plays a random groan.
	/// </summary>
	public void PlayOh()
	{
		PlayRandom(m_ohs);
	}

	/// <summary>
	/// Plays one clip picked at random from the array; nothing when it is empty.
	/// </summary>
	void PlayRandom(AudioClip[] clips)
	{
		if (clips == null || clips.Length == 0 || audio == null)
		{
			return;
		}

		AudioClip clip = clips[Random.Range(0, clips.Length)];
		if (clip != null)
		{
			audio.PlayOneShot(clip);
		}
	}
}
