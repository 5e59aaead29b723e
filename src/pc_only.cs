/*
 * Destroys its own game object as soon as Start runs.
 */
using UnityEngine;

public class pc_only : MonoBehaviour {
	void Start () {
	    Destroy(gameObject);
	}

	void Update () {
	}
}
