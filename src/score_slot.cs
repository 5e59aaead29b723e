/*
 * A single leaderboard row. set fills in the rank, the name, the score (with an "m" suffix in
 * score mode 1) and the icon. A non-null player marks the row as the local player, and Update
 * tints it with hi_player. Child lookups are cached lazily by initialize, so set works even before
 * Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class score_slot : MonoBehaviour {

	public Color normal;
	public Color hi_player;

	bool initialized;
	game_data _gamedata;


	Text rank;
	Text name;
	Text score;
	Transform icon;
	Texture2D _icon;
	Texture _nullicon;
	public GooglePlayerTemplate player;

	/// <summary>
	/// online true shows the whole icon texture; false selects one face cell from the atlas.
	/// </summary>
	public void set(string __name, Texture2D __icon, int __score, int __rank, int face, GooglePlayerTemplate _player = null, bool online = true)
	{
		initialize();
		_icon = __icon;
		player = _player;
		rank.text = __rank.ToString();
		name.text =  __name;
		score.text =  __score.ToString() + (_gamedata.score_mode == 1 ? "m" : string.Empty);

		if (__icon != null)
		{
			icon.GetComponent<RawImage>().texture = __icon;
		}
		else
		{
			// The fallback is the prefab's original texture, captured in initialize.
			icon.GetComponent<RawImage>().texture = _nullicon;
		}

		if (online)
		{
			icon.GetComponent<RawImage>().uvRect = new Rect(0, 0, 1, 1);
		}
		else
		{
			// Offline faces come from a 32x32 atlas; face % 32 is the column and face / 32 the row,
			// e.g. face 40 gives column 8, row 1.
			icon.GetComponent<RawImage>().uvRect = new Rect((face % 32) * (1 / 32f), (face / 32) * (1 / 32f), 1 / 32f, 1 / 32f);
		}

	}

	public void set_alpha(float a)
	{
	}

	/// <summary>
	/// The guard means the lookups happen once, on whichever of set or Start runs first. The prefab
	/// must have the children icon, rank, name/txt and score/txt.
	/// </summary>
	private void initialize()
	{
		if (!initialized)
		{
			icon = transform.FindChild("icon");
			rank = transform.FindChild("rank").GetComponent<Text>();
			name = transform.FindChild("name").transform.FindChild("txt").GetComponent<Text>();
			score = transform.FindChild("score").transform.FindChild("txt").GetComponent<Text>();
			_nullicon = icon.GetComponent<RawImage>().texture;
			initialized = true;
			_gamedata = game_data.Instance();
		}
	}

	void Start ()
	{
		initialize();
	}

	void Update ()
	{

		// The row's screen height is clamped to 0.25 to 0.75, remapped to 0 to 1 and passed
		// through a sine. This gives about 1 at mid-screen and 0 at the clamp edges, e.g.
		// half-height gives sin(1.57), which is about 1.
		float alpha = (transform.position.y / Screen.height);
		alpha = Mathf.Clamp(alpha, 0.25f, 0.75f);
		alpha -= 0.25f;
		alpha *= 2f;
		alpha = Mathf.Sin(alpha * 3.14f);

		if (player != null)
			transform.FindChild("scroll").gameObject.GetComponent<Image>().color = this.hi_player;
		else transform.FindChild("scroll").gameObject.GetComponent<Image>().color = normal;

		set_alpha(alpha);


	}
}
