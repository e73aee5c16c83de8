using UnityEngine;

/// <summary>
/// Net.  This is a static monobehavior to host lookup values for shooting with a net and for sweet spot sound effects.
/// </summary>
public class Net : MonoBehaviour
{
	/// <summary>
	/// A static reference to the single Net that should be in the scene.
	/// </summary>
	public static Net Instance;

    /// <summary>
    /// The radius for net score testing. This is tightly tied to the curve in the GameManager settings used for score calculation.
    /// </summary>
	public float radius = 0.3f;

    /// <summary>
    /// Awake this instance.
    /// </summary>
	void Awake ()
	{
		// The last Net to wake replaces the instance, so the scene should hold only one Net.
		Instance = this;
	}
}
