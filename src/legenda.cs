using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides items in along z from 4 to 8 as each timer runs from 1 to 0.
/// </summary>
public class legenda : MonoBehaviour {

	public Transform[]	items;
	runner		_game;
	game_data	_gamedata;

	float[]		timers;
	float[]		speeds;
		

	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();
		_game = GameObject.Find("game").GetComponent<runner>();

		// Fixed at 20 timers; items beyond 20 would index out of range.
		timers = new float[20];
		speeds = new float[20];

	}
		
	// start legenda animation
	public void enter(){
		for (int i=0; i<20; i++){
			timers[i] = 1f;
			// Item i slows by 5% each: item 0 takes 1 s, item 10 takes 2 s.
			speeds[i] = 1f-(0.05f*(float)i);
		}
	}
	
	// Update is called once per frame
	void Update () {

		// legenda items State update
		for (int i=0; i<items.Length; i++){
			Vector3 temp = items[i].transform.localPosition;
			temp.z = 8f-4f*timers[i];
			items[i].transform.localPosition = temp;

		}


		// items timers
		for (int i=0; i<20; i++){
			if (timers[i] > 0){
				timers[i]-= (Time.deltaTime*speeds[i]);
				if (timers[i]<=0){
					timers[i] = 0f;
				}
			}
		}
			

	}
}
