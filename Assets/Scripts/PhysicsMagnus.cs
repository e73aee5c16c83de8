/*
 * On every physics step, adds a force equal to the cross product of spin and velocity, scaled per
 * axis by airResistanceCoefficient.
 */
using UnityEngine;
public class PhysicsMagnus : MonoBehaviour
{
	public Vector3 airResistanceCoefficient = new Vector3( 0.1f, 0.1f, 0.1f );
	
	void FixedUpdate()
	{
		if ( rigidbody )
		{
			Vector3 magnusForce =
				Vector3.Scale( airResistanceCoefficient,
				              Vector3.Cross( rigidbody.angularVelocity,
				              rigidbody.velocity ) );
			
			rigidbody.AddForce( magnusForce, ForceMode.Force );
		}
	}
}
