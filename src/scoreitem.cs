/*
 * A world-space TextMesh leaderboard row. set only stores values, and Update redraws the text
 * every frame, scaling and fading the row by its world height and hiding it when the rank is 0 or
 * less.
 */
using UnityEngine;

public class scoreitem : MonoBehaviour
{
	TextMesh rank;
	TextMesh name;
	TextMesh score;
	Transform icon;
	string _name;
	Texture2D _icon;
	int _score;
	int _rank;
	Texture _nullicon;

	public void set(string __name, Texture2D __icon, int __score, int __rank)
	{
		_name = __name;
		_score = __score;
		_rank = __rank;
		_icon = __icon;
	}

	void Start()
	{
		icon = transform.FindChild("icon");
		rank = transform.FindChild("rank").GetComponent<TextMesh>();
		name = transform.FindChild("name").GetComponent<TextMesh>();
		score = transform.FindChild("score").GetComponent<TextMesh>();
		_nullicon = icon.GetComponent<Renderer>().material.mainTexture;
	}

	// Update is called once per frame
	void Update()
	{
		rank.text = "." + _rank.ToString();
		this.name.text = _name;
		score.text = _score.ToString() + "m";

		//setup text alpha
		float d = 1;
		float alpha = 1;
		float top = 1.5f;
		float bottom = -3;

		// Final scale is 1.125 minus the clamped value (2.5 - y) / 9, e.g. y 2.5 gives 1.125 and y
		// -6.5 gives 0.125.
		transform.localScale = new Vector3 (1, 1, 1);

		// Above 1.5, alpha falls linearly to 0 at 2.5.
		if (transform.position.y > top)
		{
			d = top + 1 - transform.position.y;
			if (d <= 0.0f) d = 0.0f;
			alpha = d;
			transform.localScale = new Vector3 (1 + Mathf.Sin((1.0f - d) * 1.57f), 
				1 + Mathf.Sin((1.0f - d) * 1.57f), 1);
		}
	
		float posdiff = (top + 1 - transform.position.y) / 9;
		if (posdiff < 0.0f)
			posdiff = 0.0f;
		if (posdiff > 1.0f)
			posdiff = 1.0f;

		transform.localScale = new Vector3 (0.125f + (1.0f - posdiff), 
			0.125f + (1.0f - posdiff), 1);


		if (transform.position.y < bottom)
		{
			// Below -3, alpha becomes 5 + y, e.g. y -4 gives 1 and y -5 gives 0.
			d = 1 - (bottom - 1 - transform.position.y);
			if (d <= 0.0f) d = 0.0f;
			alpha = d;
		}

		if (_rank <= 0)
			alpha = 0;

		rank.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		name.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		score.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		// Icons 8 pixels wide or narrower are replaced by the default texture.
		icon.GetComponent<Renderer>().material.mainTexture = _icon != null && _icon.width > 8 ? _icon : _nullicon;
		icon.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, alpha);

	}


}
