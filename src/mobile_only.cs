using UnityEngine;

/// <summary>
/// Has no behaviour of its own; it does nothing while attached.
/// </summary>
public class mobile_only : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
