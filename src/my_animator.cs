/*
 * Drives scale, position and alpha of its object from AnimationCurves sampled at timer/time, so
 * the curves are authored over 0 to 1. The first sample stores the starting localScale and
 * localPosition, which the scale curve multiplies and movement is added to. Alpha goes to
 * whichever of MeshRenderer material, Image, Text or RawImage are present. With play_once the
 * timer stops at time and done is set; otherwise it wraps and loops.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * Classe usata per animare attori, eventi d'interfaccia, etc.
 * Unico punto d'accesso di animazioni dei vari gameobject, serve a centralizzare.
 * campi:
 *  
 *  - time : durata animazione
 *  - scale : anim of scale
 *  - alpha : anim of alpha
 *  - movement : anim movement
 * 
 */

public class my_animator : MonoBehaviour {
	public float time = 1.0f;
	public float speed = 1.0f;
	
	private Animation x;
	
	public bool play_once;
	public bool done;

	public Vector3 movement;
	public AnimationCurve scale;
	public AnimationCurve alpha;
	public AnimationCurve move;

	private float current_alpha = 1.0f;
	
	private float timer;
	
	private Renderer renderer;
	private Image image;
	private Text text;
	private RawImage raw_image;
	
	private Vector3 ratio;
	private Vector3 startp;
	private bool got_values;
	
	// Use this for initialization
	void Start () {
		renderer = gameObject.GetComponent<MeshRenderer>();
		image = gameObject.GetComponent<Image>();
		text = gameObject.GetComponent<Text>();
		raw_image = gameObject.GetComponent<RawImage>();
		
		reset_my_animator();
	}
	
	/// <summary>
	/// Rewinds to the first frame and applies it at once, so it also restarts a finished play_once
	/// animation.
	/// </summary>
	public void reset_my_animator() {
		timer = 0.0f;
		done = false;
		read_frame();
		
		if (alpha.keys.Length > 0) {
			Color c;
			
			if (renderer != null) {
				c = renderer.material.color;
				c.a = current_alpha;
				renderer.material.color = c;
			}
			if (image != null) {
				c = image.color;
				c.a = current_alpha;
				image.color = c;
			}
			if (text != null) {
				c = text.color;
				c.a = current_alpha;
				text.color = c;
			}
			if (raw_image != null) {
				c = raw_image.color;
				c.a = current_alpha;
				raw_image.color = c;
			}
		}
	}

	private void read_frame() {
		if (!got_values) {
			ratio = transform.localScale;
			startp = transform.localPosition;
			got_values = true;
		}
		
		float time_ = timer;
		
		// A zero timer is nudged just above zero before sampling.
		if (time_ <= 0.0f) {
			time_ = 0.0001f;
		}
		
		if (scale.keys.Length > 0) {
			float val = scale.Evaluate(time_ / time);
			transform.localScale = new Vector3(val * ratio.x, val*ratio.y, val*ratio.z);
		}
		if (move.keys.Length > 0) {
			transform.localPosition = startp + movement * move.Evaluate(time_ / time);
		}
		if (alpha.keys.Length > 0) {
			float val = alpha.Evaluate(time_ / time);
			current_alpha = val;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// A non-positive time or speed freezes the animation and keeps read_frame from dividing by
		// zero.
		if (time <= 0.0f || speed <= 0.0f) {
			return;
		}
		
		read_frame();
		
		if (!done || !play_once) {
			timer += Time.deltaTime;
		}

		// With time 1, a timer of 1.02 is capped to 1 and done is set; looping then wraps it to 0,
		// while play_once keeps 1 so the last frame holds.
		if (timer >= time) {
			timer = time;
			done = true;
		}

		if (!done || !play_once) {
			timer %= time;
		}

		if (alpha.keys.Length > 0) {
			Color c;
			
			if (renderer != null) {
				c = renderer.material.color;
				c.a = current_alpha;
				renderer.material.color = c;
			}
			if (image != null) {
				c = image.color;
				c.a = current_alpha;
				image.color = c;
			}
			if (text != null) {
				c = text.color;
				c.a = current_alpha;
				text.color = c;
			}
			if (raw_image != null) {
				c = raw_image.color;
				c.a = current_alpha;
				raw_image.color = c;
			}
		}
	}
}
