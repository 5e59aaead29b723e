/*
 * Holds quest settings whose target and prize grow linearly with current_multiplier_step; the
 * sidequest component only carries one of these.
 */
using UnityEngine;

[System.Serializable]
public class quest_descriptor {
	public QuestType	type;
	public int			id;
	public int			action_count;
	public int			action_multiplier = 2;
	public QuestPrizeType prize_type;
	public int			prize_count;
	public int			prize_multiplier = 2;
	public int			current_multiplier_step;

	/// <summary>
	/// With prize_count 10, prize_multiplier 2 and step 3: 10 + 2 * 3 * 10 = 70.
	/// </summary>
	public int get_prize() {
		return prize_count + prize_multiplier * current_multiplier_step * prize_count;	
	}

	public int get_target() {
		return action_count + action_multiplier * current_multiplier_step * action_count;	
	}
}


public class sidequest : MonoBehaviour {
	public quest_descriptor quest;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
