using UnityEngine;

public class Rotate : MonoBehaviour {

	// Use this for initialization
	public Vector3 axis = Vector3.right;
	public float speed = 0.1f;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Scaled by deltaTime so the spin rate is per second, not per frame.
		transform.RotateAroundLocal(axis, speed * Time.deltaTime);
	}
}
