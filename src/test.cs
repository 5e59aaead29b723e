using UnityEngine;
using UnityEngine.UI;


public class test : MonoBehaviour {

	public Canvas canvas;
	public Camera camera;

	public Transform point;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		RectTransform rt = point.GetComponent<RectTransform>();

		Vector3 pos;

		pos = point.transform.position;
		// Viewport and back gives the same world point, which is then turned into camera-local
		// space.
		pos = camera.WorldToViewportPoint( pos ); // pos 0..1
		pos = camera.ViewportToWorldPoint( pos );
		pos = camera.transform.InverseTransformPoint(pos);
		transform.localPosition = pos;

	}

}
