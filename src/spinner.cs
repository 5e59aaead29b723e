using UnityEngine;

/// <summary>
/// Rotates each frame by speed, in degrees per second per axis. The angle builds up unbounded and
/// is never wrapped.
/// </summary>
public class spinner : MonoBehaviour {

	public Vector3 speed;
	private Vector3 angle;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		angle.x += speed.x*Time.deltaTime;
		angle.y += speed.y*Time.deltaTime;
		angle.z += speed.z*Time.deltaTime;
		
		transform.localRotation = Quaternion.Euler(angle.x, angle.y, angle.z);
	}
}
