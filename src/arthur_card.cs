using UnityEngine;

/// <summary>
/// Holds the model prefab, offset and scale for a card; play_anim does nothing.
/// </summary>
public class arthur_card : MonoBehaviour {

	public Transform model_prefab;
	public Vector3 model_offset = new Vector3(0,0,0);
	public float model_scale = 0.25f;

	// Use this for initialization
	void Start () {
	
	}

	public void play_anim(string name) {
	}

	// Update is called once per frame
	void Update () {
	}
}
