/*
 * Empty behaviour with no members; attaching it has no effect.
 */
using UnityEngine;

public class ios_gamecenter : MonoBehaviour {
}
