using UnityEngine;

/// <summary>
/// Telemetry manager. Made once from its prefab and kept across scenes; it counts the finished
/// rounds in the player preferences, where the game keeps its other records.
/// </summary>
public class TelemetryManager : KeptInstance<TelemetryManager>
{
	/// <summary>
	/// Counts one finished round under "Sessions".
	/// </summary>
	public void AddSession()
	{
		PlayerPrefs.SetInt("Sessions", PlayerPrefs.GetInt("Sessions", 0) + 1);
	}
}
