using UnityEngine;

/// <summary>
/// Animation events of the intro scene, handed on to receiver (the game object).
/// </summary>
public class AnimEvents : MonoBehaviour {
	public Transform receiver;

	public void play_music_intro() {
		receiver.SendMessage("play_music_intro");
	}

	public void end_cutscene() {
		receiver.SendMessage("end_cutscene");
	}
}
