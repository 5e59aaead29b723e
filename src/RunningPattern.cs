/*
 * Plain data holders with public fields and no behavior: pattern_record keeps flags and counters
 * for one pattern, and coins_pattern allocates a fixed table of coins_row entries, each carrying
 * counts and six heights.
 */
using System.Xml.Serialization;

public class pattern_record
{
	public int meters = 0;
	public float zlim = 0;
	public int zlen = 0;
	/// <summary>
	/// Starts at -1, a value no non-negative pattern number takes.
	/// </summary>
	public int ptn = -1;
	public int gnd_set = 0;
	public int env_set = 0;
	public bool discard = false;
	public bool next_area = false;
	public bool exit_door = false;
	public bool door = false;
	public bool door_passed = false;

	/// <summary>
	/// Re-sets fields to their initializer values; discard, next_area and exit_door keep their
	/// false initializers.
	/// </summary>
	public pattern_record ()
	{
		zlim = 0.0f;
		zlen = 0;
		ptn = -1;
		gnd_set = 0;
		env_set = 0;
		meters = 0;
		door = false;
		door_passed = false;
	}
}

public class coins_row
{
	public float[] heights;
	public short tiles = 0;
	public short coins = 0;
	public short coins_m = 0;
	public short coins_l = 0;
	public short jumps = 0;
	public short extra = 0;
	public short extra_high = 0;
	public short extra_low = 0;

	public coins_row ()
	{
		coins = 0;
		coins_m = 0;
		coins_l = 0;
		jumps = 0;
		extra = 0;
		tiles = 0;
		extra_high = 0;
		extra_low = 0;
		// Every row gets exactly six heights, all zero.
		heights = new float[6];
	}
}

public class coins_pattern
{
	public coins_row[] coins;

	public coins_pattern ()
	{
		// All 120 rows are created here, so no entry is null after construction.
		coins = new coins_row[120];

		for (int i = 0; i < 120; i++) {
			coins [i] = new coins_row ();
		}
	}
}
