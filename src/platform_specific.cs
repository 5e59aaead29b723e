/*
 * Keeps its game object only when android is set; the other flags are never read.
 */
using UnityEngine;

public class platform_specific : MonoBehaviour {
	public bool editor;
	public bool ios;
	public bool android;
	public bool wp8;

	void Start () {
		if (!android) {
			Destroy(gameObject);
		}
	}

	void Update () {
	}
}
