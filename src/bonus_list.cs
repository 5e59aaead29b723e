/*
 * Groups Transform references to crystals, collectibles and bonus pickups in one object with only
 * public fields and no methods.
 */
using UnityEngine;

/// <summary>
/// Lets Unity serialize this class when it is a field of a serialized object, so the references can
/// be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class bonus_list
{
	public Transform[] crystals;
	public Transform[] collectibles;
	public Transform quest_collectible;
	public Transform bonus_potion;
	public Transform bonus_chest;
	public Transform bonus_treasure;
	public Transform bonus_container;
	public Transform crystal_container;
	public Transform bonus_money_bag;
	public Transform bonus_ammos;
	public Transform bonus_shields;
	public Transform bonus_owls;
	public Transform bonus_armour;
	public Transform bonus_wings;
	public Transform bonus_boss_key;
	public Transform bonus_carpet;
	public Transform bonus_double_coins;
	public Transform bonus_double_score;
	public Transform bonus_magnet;
}
