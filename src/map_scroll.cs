using UnityEngine;

public class map_scroll : MonoBehaviour {
	public float angle_range;
	public float angle_speed;
	
	private float angle_offset;
	private float angle = -5.0f;
	
	// Use this for initialization
	void Start () {
		// A random start phase in about [0, π) keeps several copies from swinging in step.
		angle_offset = Random.value * 3.14f;
	}
	
	// Update is called once per frame
	void Update () {
		// angle_offset grows by real seconds, so angle_speed scales the swing frequency and
		// angle_range is the peak yaw in degrees.
		angle = Mathf.Sin(angle_offset * angle_speed) * angle_range;
		angle_offset += Time.deltaTime;
		
		transform.localRotation = Quaternion.Euler(15, angle, 0.0f);
	}
}
