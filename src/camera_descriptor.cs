using UnityEngine;

/// <summary>
/// How the run camera follows the player: offsets, damping times, and the height it never passes.
/// </summary>
[System.Serializable]
public class camera_descriptor {
	public float	y;
	public float	z;
	public float	x_damp;
	public float	y_damp;
	public float	distance;
	public float	roll;
	public float	roll_damp;
	public float	height_limit;
	public float	angle_damp;
	public float	y_angle;
	public Vector3	eye_offset;
}
