/*
 * Keeps the object's AudioSource enabled only while the game's sounds setting is nonzero, checked
 * every frame. Awake may turn it on early but leaves it as it is when sounds is zero.
 */
using UnityEngine;

public class sound_opt_check : MonoBehaviour {
	private AudioSource	audio_source;
	
	private game_data	_gamedata;

	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();
		audio_source = this.gameObject.GetComponent<AudioSource>();
	}

	void Awake() {
		if(!this.enabled) return;

		_gamedata = game_data.Instance();
		audio_source = this.gameObject.GetComponent<AudioSource>();

		if(_gamedata.sounds==0) {
		} else {
			audio_source.enabled = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_gamedata.sounds==0) {
			audio_source.enabled = false;
		} else {
			audio_source.enabled = true;
		}
	}
}
