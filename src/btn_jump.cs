using UnityEngine;

/// <summary>
/// Jump button component; both methods are empty.
/// </summary>
public class btn_jump : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}




}
