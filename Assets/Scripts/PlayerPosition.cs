/*
 * Stores one Inspector-editable number, sweetSpot, defaulting to 0.5.
 */
using UnityEngine;

public class PlayerPosition : MonoBehaviour
{
	public	float	sweetSpot = 0.5f;
}
