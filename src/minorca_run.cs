/*
 * Paces the object back and forth along a short arc of radius distance in its parent's XZ plane,
 * alternating idle and run phases of random length. A countdown flips running, switches the
 * Animator between Idle and Run, toggles the child "ptc" particle emission, and reverses direction
 * at each new run.
 */
using UnityEngine;

public class minorca_run : MonoBehaviour {
	public float distance = 6.0f;
	
	private float angle;
	private float angle_speed = 0.25f;
	
	private float verse = 1.0f;
	private float timer;
	private bool running;
	private ParticleSystem ptc;
	
	private float rot;
	private float rot_dmp;
	
	protected Animator animator;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		animator.Play("Idle");
		running = false;
		timer = 2.0f  + Random.value * 2.0f;
		
		ptc = transform.FindChild("ptc").gameObject.GetComponent<ParticleSystem>();
		ptc.enableEmission = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (timer > 0) {
			timer -= Time.deltaTime;
			
			if (timer <= 0.0f) {
				running ^= true;
				
				if (!running) {
					animator.Play("Idle");
					ptc.enableEmission = false;
				}
				else {
					animator.Play("Run");
					verse *= -1.0f;
					ptc.enableEmission = true;
				}
				
				// Runs last 0.5 to 2 seconds; the doubling below makes idles last 1 to 4.
				timer = 0.5f + Random.value * 1.5f;
				
				if (!running) {
					timer *= 2.0f;
				}
			}
		}
		
		if (running) {
			angle += Time.deltaTime * angle_speed * verse;
		}
		
		// The clamp bounds travel, and the 1.57 shift is undone afterwards so the next frame
		// clamps the unshifted angle.
		angle = Mathf.Clamp(angle, -0.3925f, 0.3925f);
		
		angle += 1.57f;
		transform.localPosition = new Vector3(Mathf.Cos(angle) * distance, 0.0f, Mathf.Sin(angle) * distance);
		rot = Mathf.SmoothDamp(rot, -angle * 57.32484f + 90.0f + (running ? (-verse * -90.0f) : 0.0f), ref rot_dmp, 0.25f, 500f);
		
		transform.rotation = Quaternion.Euler(0, rot, 0);
		angle -= 1.57f;
	}
}
