using UnityEngine;

/// <summary>
/// Screen shown before a run goes on after a continue; enter runs each time it opens and plays
/// its animation from the start.
/// </summary>
public class resurrect : MonoBehaviour {

	public void enter() {
		Animation anim = GetComponent<Animation>();
		if (anim != null) {
			anim.Rewind();
			anim.Play();
		}
	}
}
