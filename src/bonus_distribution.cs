/*
 * Holds inspector values: a bonus type, an every count, and external and enabled flags.
 */
using UnityEngine;

public class bonus_distribution : MonoBehaviour {

	public BonusType type = BonusType.Coins;
	public int every = 0;
	public bool external = false;

	public bool enabled = true;
}
