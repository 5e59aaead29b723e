/*
 * Loads the scene named runner once five seconds of scaled time have passed.
 */
using UnityEngine;
public class fast_loader : MonoBehaviour {
	
	float timer = 5.0f;

	void Start () {
	
	}
	
	void Update () {
		timer -= Time.deltaTime;
		if(timer <= 0) {
			Application.LoadLevel ("runner");
		}
	}
}
