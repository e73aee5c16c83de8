using UnityEngine;

/// <summary>
/// Propogates active state throught the scene graph to another predefined target.
/// </summary>
public class PanelMirror : MonoBehaviour
{
	public Transform m_target;
	Transform m_transform;

    /// <summary>
    /// Cache the parent transform.
    /// </summary>
	void Awake()
	{
		m_transform = transform;
	}

    /// <summary>
    /// Update the target transform so that it is always a mirror.
    /// </summary>
	void LateUpdate()
	{
		// The target is offset by the negated local position, so moving this object by +1 on x
		// moves the target by -1.
		m_target.localPosition = -m_transform.localPosition;
	}

    /// <summary>
    /// When enabled set all the mirrored objects inner GameObjects to active.
    /// </summary>
	void OnEnable()
	{
		if(m_target){
            m_target.gameObject.SetActiveRecursively(true);
		}
	}

    /// <summary>
    /// When disable set all the mirrored objects inner GameObjects to in active.
    /// </summary>
	void OnDisable()
	{
		if(m_target){
            m_target.gameObject.SetActiveRecursively(false);
		}
	}
}
