using UnityEngine;

/// <summary>
/// A timed effect of a run_object: at frame (30 per second after the activation) prefab is put
/// under parent, sound plays and the camera may tremble. internal_done marks it fired.
/// </summary>
[System.Serializable]
public class efx_event {
	public float		frame;
	public Transform	prefab;
	public Transform	parent;
	public AudioClip	sound;
	public bool			tremble;
	[HideInInspector]
	public bool			internal_done;
}
