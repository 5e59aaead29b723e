using UnityEngine;

/// <summary>
/// Store entry and effect duration for an owl item.
/// </summary>
public class arthur_owl : MonoBehaviour {

    public shop_item_descriptor shop_item;
    public float duration_time = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
