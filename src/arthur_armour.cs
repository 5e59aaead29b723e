using UnityEngine;

/// <summary>
/// Armour item: its store entry and whether it attracts coins.
/// </summary>
public class arthur_armour : MonoBehaviour {

	public shop_item_descriptor shop_item;
	public bool has_magnet = false;
}
