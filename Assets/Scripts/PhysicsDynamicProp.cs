using UnityEngine;

/// <summary>
/// Physics dynamic prop. A physics as the inital position to reset to.
/// </summary>
public class PhysicsDynamicProp : MonoBehaviour
{
	Vector3 initialPosition;
	Quaternion initialRotation;
	Vector3 initialScale;
	Transform initialParent;
	
	// Use this for initialization
	void Start ()
	{
		// The local transform and parent are captured at Start, so Reset restores where the prop
		// was first placed and not where it is at reset time.
		initialPosition = transform.localPosition;
		initialRotation = transform.localRotation;
		initialScale = transform.localScale;
		initialParent = transform.parent;
		
		rigidbody.isKinematic = true;
	}

    /// <summary>
    /// Release this ball to go dynamic and normal physics step.
    /// </summary>
	public void Release()
	{
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		// Detaching from the parent lets the ball fly in world space instead of following the
		// player's hand.
		transform.parent = null;
	}

    /// <summary>
    /// Reset this physics object.
    /// </summary>
	public void Reset()
	{
		// Made kinematic before the transform is restored, so physics does not fight the move.
		rigidbody.isKinematic = true;
		transform.parent = initialParent;
		transform.localPosition = initialPosition;
		transform.localRotation = initialRotation;
		transform.localScale = initialScale;
	}
}
