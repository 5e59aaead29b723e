/*
 * Each frame gives this object the main camera's forward and up directions, so it faces the same
 * way.
 */
using UnityEngine;
using UnityEngine.UI;

public class lookatcam : MonoBehaviour {
	
	void Start () {
	}


	void Update () {
		transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,

			Camera.main.transform.rotation * Vector3.up);	
	}
}
