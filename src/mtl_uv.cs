using UnityEngine;

public class mtl_uv : MonoBehaviour {
	public Vector2 uv_speed;
	private Vector2 uv;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		uv.x += uv_speed.x * Time.deltaTime;
		uv.y += uv_speed.y * Time.deltaTime;
		
		// Wrapping at 100 keeps the offset small without a visible jump, as long as the texture
		// tiles across whole units.
		uv.x %= 100.0f;
		uv.y %= 100.0f;
		
		GetComponent<Renderer>().material.mainTextureOffset = uv;
	}
}
