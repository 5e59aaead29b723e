using UnityEngine;

/// <summary>
/// An area on the map; area_prefab is the area's prefab, which carries its area_descriptor.
/// </summary>
public class areainfo : MonoBehaviour {
	public Transform	area_prefab;
}
