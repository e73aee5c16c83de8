using UnityEngine;

/// <summary>
/// Will activate and deactivate the associated GameObject.
/// </summary>
public class ExternalDeactivate : MonoBehaviour
{
	public GameObject m_target;

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		if(m_target){
			m_target.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		if(m_target){
			m_target.SetActiveRecursively(false);
		}
	}
}
