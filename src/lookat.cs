/*
 * Each frame moves this object to eye[index]'s world position and aims it at target[index].
 */
using UnityEngine;
using UnityEngine.UI;

public class lookat : MonoBehaviour {

	public Transform[]	eye;
	public Transform[]	target;
	public int			index;
	// Use this for initialization

	void Start () {
	}

	void Update () {
		transform.localPosition = eye[index].transform.position;
		transform.LookAt(target[index]);
	}

}
