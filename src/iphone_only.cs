using UnityEngine;
using UnityEngine.UI;

public class iphone_only : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Removes its own GameObject as soon as it starts.
		Destroy( gameObject );
	}

	// Update is called once per frame
	void Update () {
	}
}
