using UnityEngine;

/// <summary>
/// Light, fog and sky of an area, and the heights that the run reads from it.
/// </summary>
[System.Serializable]
public class area_ambient {
	public float		far_range = 100f;
	public float		sky_distance = 100f;
	public Color		fog_color = new Color(1, 1, 1, 1);
	public float		fog_factor = 1f;
	public Color		ambient_color = new Color(1, 1, 1, 1);
	public Color		quest_ambient_color = new Color(1, 1, 1, 1);
	public Transform	prefab_sky;
	public Transform	ground_ptc_prefab;
	public bool			ground_shadow = true;
	public float		coins_height;
	public float		high_bonus;
	public float		carpet_height;
	public float		fly_height;
}

/// <summary>
/// The track bend: two wave frequencies per axis, and its limits in ten-thousandths.
/// </summary>
[System.Serializable]
public class area_curve {
	public Vector2		freq_a = new Vector2(1, 1);
	public Vector2		freq_b = new Vector2(1, 1);
	public Vector2		min;
	public Vector2		max;
}

/// <summary>
/// The obstacle prefabs of an area, one set per tile kind of the map.
/// </summary>
[System.Serializable]
public class area_blocks {
	public Transform[]	dash_short;
	public Transform[]	half;
	public Transform[]	dash_tall;
	public Transform[]	tall;
	public Transform[]	ramp;
	public Transform[]	tunnel;
	public Transform[]	falling;
	public Transform[]	vehicle;
	public Transform[]	car_a;
	public Transform[]	car_b;
	public Transform[]	up;
	public Transform[]	tutorial;
	public Transform[]	generic;
}

/// <summary>
/// Ground pieces, and environment pieces in pairs (near and far).
/// </summary>
[System.Serializable]
public class area_env_blocks {
	public Transform[]	ground;
	public Transform[]	environment;
}

/// <summary>
/// The maps of the run and of the side quests, and the checkpoint door.
/// </summary>
[System.Serializable]
public class area_patterns {
	public Transform	runner_map;
	public Transform	side_quests_map;
	public Transform	door;
	public float		door_distance;
}

/// <summary>
/// The camera of an area on the ground, in flight and in a tunnel.
/// </summary>
[System.Serializable]
public class area_cams {
	public camera_descriptor	ground = new camera_descriptor();
	public camera_descriptor	fly = new camera_descriptor();
	public camera_descriptor	tunnel = new camera_descriptor();
}

/// <summary>
/// An area's data, on each area prefab.
/// </summary>
public class area_descriptor : MonoBehaviour {
	public bool				tutorial_area;
	public bool				boss_area;
	public CollectibleType	rare_collectible;
	public AreaType			area_type;
	public AudioClip		music;
	public AudioClip		quest_music;
	public float			game_speed_max;
	public float			game_speed_transition_time;

	public area_ambient		ambient = new area_ambient();
	public area_curve		curve = new area_curve();
	public area_blocks		blocks = new area_blocks();
	public area_env_blocks	env_blocks = new area_env_blocks();
	public area_patterns	patterns = new area_patterns();
	public area_cams		cam = new area_cams();
}
