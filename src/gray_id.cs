using UnityEngine;

/// <summary>
/// The item id of a shop or collection slot, read back when the slot is touched.
/// </summary>
public class gray_id : MonoBehaviour {
	public int _id;
}
