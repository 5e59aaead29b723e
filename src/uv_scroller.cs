using UnityEngine;



public class uv_scroller : MonoBehaviour {

	private Vector2 uv = new Vector2();

	public Vector2 uv_spd;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Offset builds up with no wrap, so it keeps growing for as long as the object lives.
		uv += uv_spd * Time.deltaTime;
		gameObject.GetComponent<Renderer>().material.mainTextureOffset = uv;
	}
}
