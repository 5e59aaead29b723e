/*
 * Spins the object about the vertical axis at 360 degrees per second from a random start angle. It
 * stops while the runner reports pause time or the Pause state, or when no "game" object is found.
 * With lookatcam, it first faces the main camera and then adds the spin on top.
 */
using UnityEngine;

public class spin : MonoBehaviour {
		public bool lookatcam;
		private runner _game;
		
		// Use this for initialization
		void Start () {	
			angle = Random.value * 360.0f;
			GameObject go = 	GameObject.Find("game");
			if(go)	_game = 	go.GetComponent<runner>();
		}
		private float angle;
		private float angz;
		private Vector3 euler;
		// Update is called once per frame
		void LateUpdate () {
			if(_game!=null && _game.get_pause_time() <= 0 && _game.get_state()!=GameState.Pause) {
				angle += Time.deltaTime*360.0f;
				transform.rotation = Quaternion.Euler(0, angle, 0);
			}
			
			if(lookatcam) {
				if(Camera.main != null) transform.LookAt(Camera.main.transform.position);
				
				euler = transform.eulerAngles;
				
				Quaternion _nq = Quaternion.Euler(0, angle, 0);
				
				
				transform.rotation = Quaternion.Euler(euler);
				transform.rotation *= _nq;
			}
		}
}
