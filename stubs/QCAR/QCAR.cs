// Stand-in for the AR camera and tracker (QCAR): a device, so a plain stand-in. Whoever plays the camera sets
// LastTracked to the trackable it sees.
using UnityEngine;

/// <summary>
/// The tracker: the trackable the camera sees now, null when none.
/// </summary>
public class TrackerBehaviour : MonoBehaviour
{
	/// <summary>
	/// Initialization errors, all negative.
	/// </summary>
	public enum InitError
	{
		INIT_ERROR = -1,
		INIT_DEVICE_NOT_SUPPORTED = -2,
		INIT_CANNOT_DOWNLOAD_DEVICE_SETTINGS = -3,
	}

	public TrackableBehaviour LastTracked;
}

/// <summary>
/// A printed marker the camera can find.
/// </summary>
public class TrackableBehaviour : MonoBehaviour
{
	public enum Status
	{
		UNKNOWN,
		NOT_FOUND,
		DETECTED,
		TRACKED,
	}
}

public class VirtualButtonBehaviour : MonoBehaviour
{
}

/// <summary>
/// The camera device.
/// </summary>
public class CameraDeviceBehaviour : MonoBehaviour
{
	/// <summary>
	/// Set once autofocus is asked for.
	/// </summary>
	public bool m_autoFocus;

	public void StartAutoFocus()
	{
		m_autoFocus = true;
	}
}
