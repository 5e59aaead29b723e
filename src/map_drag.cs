using UnityEngine;

/// <summary>
/// Sways the object on two sine/cosine paths with different periods, so the motion only repeats
/// after a long time; z stays fixed at 20.
/// </summary>
public class map_drag : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 newp;
		
		newp.x = Mathf.Sin(Time.realtimeSinceStartup / 5.0f) * 12.0f;
		newp.y = Mathf.Cos(Time.realtimeSinceStartup / 7.2f) * 3.0f;
		newp.z=20.0f;
		
		transform.localPosition = newp;
	}
}
