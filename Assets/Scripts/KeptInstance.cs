using UnityEngine;

/// <summary>
/// A manager made once from its prefab and kept across scenes: the first copy stays, later ones are removed.
/// </summary>
public class KeptInstance<T> : MonoBehaviour where T : KeptInstance<T>
{
	/// <summary>
	/// The single kept copy.
	/// </summary>
	public static T Instance;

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

		Instance = (T)this;
		DontDestroyOnLoad(gameObject);
	}
}
