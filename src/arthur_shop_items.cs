/*
 * Holds the inspector-set shop catalog: the store descriptors, prefab arrays for each category,
 * and the item_recharge references for wings, shields, weapons and owls.
 */
using UnityEngine;

public class arthur_shop_items : MonoBehaviour {

	public shop_item_descriptor[] store;

    public Transform[] characters;
    public Transform[] armours;
    public Transform[] shields;
    public Transform[] weapons;
    public Transform[] owls;
    public Transform[] cards;

	public item_recharge shop_wings_recharge;
	public item_recharge shop_shields_recharge;
	public item_recharge shop_weapons_recharge;
	public item_recharge shop_owls_recharge;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}
}
