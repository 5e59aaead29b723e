/*
 * Swings the object about its vertical axis by up to 30 degrees each way. Start gives each
 * instance a random tilt and speed so copies do not move in step.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class void_bonus : MonoBehaviour {


	public int data;
	private float angle = -30;

	private float off_angle;
	private float off_spd = 1;
	public Vector3 offset = new Vector3( 0,0,0 );




	// Use this for initialization
	void Start () 
	{
		off_angle = UnityEngine.Random.value * 30 - 15;
		off_spd = 0.75f + UnityEngine.Random.value * 0.5f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Real time is used, so the swing continues even when timeScale is 0.
		angle = Mathf.Sin( Time.realtimeSinceStartup * ( 5 + off_spd ) ) * 30;
		transform.localRotation = Quaternion.Euler( new Vector3 ( 0,angle+off_angle,0 ) );
	}



}
