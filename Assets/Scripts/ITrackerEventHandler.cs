using UnityEngine;

/// <summary>
/// An interface for receiving tracking events.
/// </summary>
public interface ITrackerEventHandler
{
	/// <summary>
	/// Called when tracking information is updated.
	/// </summary>
	void OnTrackablesUpdated();
}
