using UnityEngine;

/// <summary>
/// Telemetry manager. Made once from its prefab and kept across scenes; it counts the finished
/// rounds in the player preferences, where the game keeps its other records.
/// </summary>
public class TelemetryManager : MonoBehaviour
{
	/// <summary>
	/// The single kept telemetry manager.
	/// </summary>
	public static TelemetryManager Instance;

	/// <summary>
	/// Keeps the first copy across scenes and removes any later one.
	/// </summary>
	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Counts one finished round under "Sessions".
	/// </summary>
	public void AddSession()
	{
		PlayerPrefs.SetInt("Sessions", PlayerPrefs.GetInt("Sessions", 0) + 1);
	}
}
