/*
 * Holds shield settings and, in Awake, adds the optional idle and shop clips to the Animation
 * component under the names "idle" and "shop", which play_anim then starts by name.
 */
using UnityEngine;

public class arthur_shield : MonoBehaviour {

	public float duration_time = 5f;
    public shop_item_descriptor shop_item;

	public bool has_magnet = false;
	public bool never_loose = false;

	public AnimationClip idle_clip;
	public AnimationClip shop_clip;

	private Animation anim;

	void Awake() {
		Animation _anim = GetComponent<Animation>();
		if(idle_clip != null) _anim.AddClip(idle_clip, "idle");
		if(shop_clip != null) _anim.AddClip(shop_clip, "shop");
	}

	public void play_anim(string name) {
		Animation _anim = GetComponent<Animation>();
		_anim.Play(name);
	}

	// Update is called once per frame
	void Update () {
	}
}
