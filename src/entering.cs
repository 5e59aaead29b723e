/*
 * Slides a UI element from start plus the offset back to its anchored start over time seconds,
 * slowing as it arrives. It also keeps the element wobbling by up to wray on each axis.
 */
using UnityEngine;
public class entering : MonoBehaviour {

	public float 		wray = 5.0f;
	public float offset_x;
	public float offset_y;
	public float 		time;
	RectTransform 		rectTransform;
	float timer;
	float sin_timer;
	Vector2 off;
	Vector2 start;
	
	void Start () {
		timer = time;
		off = new Vector2(offset_x, offset_y);
		rectTransform = GetComponent<RectTransform>();
		start = rectTransform.anchoredPosition;
		sin_timer = Random.value*100.0f;
	}

	void Update () {
		if(timer > 0) {
			timer -= Time.deltaTime;
			if(timer <= 0) {
				timer = 0;
			}
		}
		// Takes the sine of the remaining fraction times about a quarter turn: with time 1 and
		// timer 0.5, srange is sin(0.785), about 0.71 of the offset. A zero time skips the slide
		// and avoids dividing by zero.
		float srange = time > 0 ? Mathf.Sin((timer/time)*1.57f) : 0;
		off = new Vector2(offset_x*srange, offset_y*srange);
		off.x += Mathf.Sin(sin_timer*3.5f)*wray;
		off.y += Mathf.Cos(sin_timer*2.7f)*wray;
		sin_timer += Time.deltaTime;
		rectTransform.anchoredPosition = start + off;
			
	}
}
