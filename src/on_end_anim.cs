/*
 * Each frame, hides its game object once any animation state whose name contains the "idle" clip's
 * name has played to its full length.
 */
using System;
using UnityEngine;

public class on_end_anim : MonoBehaviour {
	void Start () {
	}

	void Update () {
		Animation anim = gameObject.GetComponent<Animation>();

		if (anim != null) {
			AnimationClip anim_clip = anim.GetClip("idle");

			foreach (AnimationState state in anim) {
				if (state.name.Contains(anim_clip.name)) {
					if (state.time >= state.length) {
						gameObject.SetActive(false);

						break;
					}
				}
			}
		}
	}
}
