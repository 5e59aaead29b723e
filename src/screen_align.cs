/*
 * At start, treats local x and y as -1 to 1 screen coordinates and maps them to pixels, then to
 * world space via the main camera, e.g. x 1 is the right edge.
 */
using UnityEngine;


public class screen_align : MonoBehaviour
{
	Vector3 scale;
	Vector3 pos;
	Vector3 wpos;

	void Start()
	{
		scale = transform.localScale;
		pos = transform.localPosition;
		Vector3 mpos = pos;

		mpos.x *= 0.5f;
		mpos.x += 0.5f;
		mpos.y *= 0.5f;
		mpos.y += 0.5f;		
		mpos.x *= Screen.width;
		mpos.y *= Screen.height;
		wpos = Camera.main.ScreenToWorldPoint(mpos);

		transform.position = wpos;
	}
	void Update()
	{
	}

}
