using UnityEngine;

/// <summary>
/// Links a character's store entry to its skin transforms and the naked model.
/// </summary>
public class arthur_character : MonoBehaviour {

    public shop_item_descriptor shop_item;
	public Transform[] skins;
	public Transform naked;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
