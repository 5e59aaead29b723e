using UnityEngine;

/// <summary>
/// The game's own state and settings: one instance, reached through Instance(), that every
/// screen and the run share.
/// </summary>
public class game_data {
	static game_data	_instance;

	public float		fade_white = 1f;
	public int			music = 1;
	AudioSource			music_source;

	public static game_data Instance() {
		if (_instance == null) {_instance = new game_data();}
		return _instance;
	}

	/// <summary>
	/// Starts clip on the music player, looped when loop is set; it is heard only while the music
	/// setting is on.
	/// </summary>
	public void set_music(AudioClip clip, bool loop) {
		if (music_source == null) {
			music_source = new GameObject("music").AddComponent<AudioSource>();
		}
		music_source.clip = clip;
		music_source.loop = loop;
		if (music != 0 && clip != null) {music_source.Play();} else {music_source.Stop();}
	}
}
