/*
 * Waits time_wait seconds, then fades this object's RawImage from opaque white to transparent over
 * the time_fade seconds captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class self_fade : MonoBehaviour {

	public float time_wait;
	public float time_fade = 1;
	private float tmax = 1;



	// Use this for initialization
	void Start () {
		tmax = time_fade;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( time_wait > 0 ) 
		{
			time_wait -= Time.deltaTime;
		}
		else
		{
			// time_fade keeps counting below zero, so the clamp holds alpha at 0; with 0.5 of 1
			// second left, alpha is 0.5.
			float alpha = time_fade / tmax;
			alpha = Mathf.Clamp( alpha,0,1 );
			gameObject.GetComponent<RawImage>().color = new Color( 1,1,1,alpha );
			time_fade -= Time.deltaTime;
		}

	}
}
