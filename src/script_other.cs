/*
 * Holds plain data types for recharge prices, high score rows, localized text, bonuses, missions
 * and areas. player_data keeps progress in ObscuredTypes values, stores owned cards, bought items
 * and completed areas as bit flags in ushort arrays, and keeps a rolling list of recent pattern
 * numbers. It saves and loads itself by reflection through ObscuredPrefs, using keys made of
 * "plr_" and each field name.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class item_recharge_single {
	public 	int		cost;
	public 	int		units;
}
[System.Serializable]
public class item_recharge {
	public 	item_recharge_single[]	charges;
}

public class hiscore_item {
	public string 		name;
	public int			score;
	public int			face;
	public bool			player;
	
	/// <summary>
	/// name starts empty rather than null, so the Contains calls in set work on a new item.
	/// </summary>
	public hiscore_item () {name = string.Empty; score = 0; face = 0; player = false;}
	
	/// <summary>
	/// Overwrites all four fields with the given values.
	/// </summary>
	public void set(string _name, int sc, int fc, bool plr) {
		if(name.Contains("Me") || name.Contains("me") || name.Contains("ME") || plr) {
			int alert = 1;
		}
		name = _name;
		score = sc;
		face = fc;
		player = plr;
	}
}
class locale_string {
 	public string 	name;
 	public string[]	text;
   
	/// <summary>
	/// An ordinary method, not a constructor, so get_text fails until it has been called. It makes
	/// eight slots but fills only 0 to 4, so 5 to 7 stay null.
	/// </summary>
	public void _locale_string(string nn, string text0, string text1, string text2, string text3, string text4) {
		name = nn;
		text = new string[8];
		text[0] = text0;
 		text[1] = text1;
 		text[2] = text2;
	  	text[3] = text3;
		text[4] = text4;
	}
    
	/// <summary>
	/// Returns the slot directly, so lng must be within the array.
	/// </summary>
	public string get_text(int lng) {return text[lng];}
                                   
                                   
                                   
}

public class bonus_data {
 	public BonusType 			type;
 	public int					units;
 	public int					subtype;
 	public Transform			prefab;
 	public float				scale;
}

[System.Serializable]
public class player_data {
 	public ObscuredInt[]			collectibles;
 	public ObscuredInt				potions = 5;
 	public ObscuredInt				hi_score;
 	
 	public ObscuredInt				coins;
	
		public ObscuredInt				spent_coins;
	
 	public ObscuredInt				lives = 10;
 	public ObscuredInt				ammos = 10;
 	public ObscuredInt				chests = 0;
 	public ObscuredInt				shields = 3;
 	public ObscuredInt				wings = 10;
 
 	public ObscuredInt				owls = 3;
 
 	public ObscuredInt				current_character;
 	public ObscuredInt				current_shield;
 	public ObscuredInt				current_weapon;
 	public ObscuredInt				current_armour;
 	public ObscuredInt				current_owl;
 	public ObscuredInt				current_area;
 
 	public ObscuredInt				purchased_something;
 
 	public ObscuredInt				current_day;
 	public ObscuredInt				current_daily;
 	public ObscuredInt				prizes;
 
 	public ObscuredInt				current_checkpoint_offset;
 
 	/// <summary>
 	/// The value 255 marks an unused slot. The debug methods print the other values plus one.
 	/// </summary>
 	public ObscuredByte[] 			exclusion_ring_patterns;	
		public ObscuredByte[] 			initial_patterns;

 	public int 						tutorial_done;
 	public int 						easy_done;
	
 	public ObscuredShort			current_crystal;
 	public ObscuredShort			deployed_daily;
 	public ushort[] 				daily_crystals;	
	
 	public ObscuredInt 				earned_coins;
	
 	public ushort[]					cards_mask;
 	public ushort[]					bought_mask;
 	public ushort[]					area_mask;
 	public ObscuredBool				unlives;
 	public ObscuredBool				x2coins;
	
 	public ObscuredInt 				rare_counter;
	
	public ObscuredInt				current_score_multiplier = 1;
	
	public ObscuredBool				first_checkpoint;
	
	public ObscuredInt[]			current_quest_multiplier;
	public ObscuredInt				quest_mission;
	
 	/// <summary>
 	/// The array lengths set the capacity of each flag set: cards hold ids 0 to 63, areas 0 to 127
 	/// and bought items 0 to 1023. load writes into these same arrays, so their lengths also cap
 	/// how many saved values come back.
 	/// </summary>
 	public player_data() {
 		collectibles = new ObscuredInt[32];
 		
 		cards_mask = new ushort[4];
 		area_mask = new ushort[8];
		
 		daily_crystals = new ushort[5];
		
		
		current_quest_multiplier = new ObscuredInt[8];
		
 		bought_mask = new ushort[64];
		
 		exclusion_ring_patterns = new ObscuredByte[40];
 		for(int i=0;i<exclusion_ring_patterns.Length;i++) {
 			exclusion_ring_patterns[i] = 255;
 		}
		
 		initial_patterns = new ObscuredByte[5];
 		for(int i=0;i<initial_patterns.Length;i++) {
 			initial_patterns[i] = 255;
 		}
	}
 	
 	/// <summary>
 	/// Prints up to the first unused slot. For example, [0, 3, 255, ...] logs "initial: 1-4-".
 	/// </summary>
 	public void debug_initial_patterns() {
		string debug_string = "initial: ";
 		for(int i=0;i<initial_patterns.Length;i++) {
 			if(initial_patterns[i] != 255) {debug_string += ((int)initial_patterns[i]+1).ToString()+"-";} 
			else {break;}
		}
		Debug.Log(debug_string);
	}

 	public void debug_exlusion_ring() {
		string debug_string = "exclude: ";
        for(int i=0;i<exclusion_ring_patterns.Length; i++) {
 			if(exclusion_ring_patterns[i] != 255) {debug_string += ((int)exclusion_ring_patterns[i]+1).ToString()+"-";} 
			else {break;}
		}
		Debug.Log(debug_string);
	}

 	/// <summary>
 	/// Ignores a pattern that is already listed, then fills the first empty slot. When all 40 slots
 	/// are full, it shifts every entry down one, drops the oldest at index 0 and puts the new one
 	/// last.
 	/// </summary>
 	public void push_to_exclusion_ring(byte ptn) {
 		bool found = false;

  		for(int i=0;i<exclusion_ring_patterns.Length;i++) {
 			if(exclusion_ring_patterns[i] == ptn) {return;}
		}

 		for(int i=0;i<exclusion_ring_patterns.Length;i++) {
 			if(exclusion_ring_patterns[i] == 255) {
				exclusion_ring_patterns[i] = ptn;
				return;
 			}
		}
		for(int i=1;i<exclusion_ring_patterns.Length;i++){
 			exclusion_ring_patterns[i-1] = exclusion_ring_patterns[i];}
 		exclusion_ring_patterns[exclusion_ring_patterns.Length-1] = ptn;
	}
	
 	/// <summary>
 	/// The id's top bits pick the ushort and its low four bits pick the bit: id 37 is word 2, bit
 	/// 5. An id beyond the array throws IndexOutOfRangeException.
 	/// </summary>
 	public bool check_area_completed(int _id) {
 		if((area_mask[_id >> 4]&(1<<(_id & 15))) != 0) {return true;} 
 		return false;
	}
 	public void complete_area(int _id) {
 		area_mask[_id >> 4] |= (ushort)(1<<(_id&0xf));
	}
 	public bool check_card_owned(int _id) {
 		if((cards_mask[_id >> 4]&(1<<(_id & 15))) != 0) {return true;} 	
 		return false;}	
 	public void obtain_card(int _id) {cards_mask[_id >> 4] |= (ushort)(1<<(_id & 15));}
 
 	public bool check_bought(int _id) {
 		if((bought_mask[_id >> 4]&(1<<(_id & 15))) != 0) {return true;} 	
 		return false;
	}
 	public void buy(int _id) {
 		bought_mask[_id >> 4] |= (ushort)(1<<(_id & 15));
	}
 	public void load() {
		// Reads back, through ObscuredPrefs, every field that save wrote ("plr_" and its name); a
		// field never saved keeps its value.
		foreach (System.Reflection.FieldInfo f in GetType().GetFields()) {
			string key = "plr_" + f.Name;
			if (!ObscuredPrefs.HasKey(key)) continue;
			object v = f.GetValue(this);
			// Copies the saved items into the existing array. Extra saved items are ignored, and
			// slots without a saved item keep their value. An empty array saved as "" is never
			// parsed, since the loop stops at length zero.
			if (v is System.Array) {
				System.Array a = (System.Array)v;
				string[] items = ObscuredPrefs.GetString(key).Split(',');
				for (int i = 0; i < a.Length && i < items.Length; i++) {a.SetValue(from_int(a.GetType().GetElementType(), int.Parse(items[i])), i);}
			} else {
				f.SetValue(this, from_int(f.FieldType, ObscuredPrefs.GetInt(key)));
			}
		}

		// Turns a stored int back into the field's type. Obscured short and byte go through a
		// narrowing cast; plain types such as ushort go through Convert.ChangeType, which throws
		// OverflowException when the value is out of range.
		object from_int(System.Type t, int n) {
			if (t == typeof(ObscuredInt)) return (ObscuredInt)n;
			if (t == typeof(ObscuredShort)) return (ObscuredShort)(short)n;
			if (t == typeof(ObscuredByte)) return (ObscuredByte)(byte)n;
			if (t == typeof(ObscuredBool)) return (ObscuredBool)(n != 0);
			return System.Convert.ChangeType(n, t);
		}
	}
 	public void save() {
		// Writes every field through ObscuredPrefs: numbers and flags as ints, arrays as their
		// values joined by commas.
		foreach (System.Reflection.FieldInfo f in GetType().GetFields()) {
			object v = f.GetValue(this);
			if (v is System.Array) {
				string[] items = new string[((System.Array)v).Length];
				// For example, daily_crystals of [3,0,0,0,0] is stored as "3,0,0,0,0".
				for (int i = 0; i < items.Length; i++) {items[i] = to_int(((System.Array)v).GetValue(i)).ToString();}
				ObscuredPrefs.SetString("plr_" + f.Name, string.Join(",", items));
			} else {
				ObscuredPrefs.SetInt("plr_" + f.Name, to_int(v));
			}
		}
		ObscuredPrefs.Save();

		// Obscured values convert to their plain number, and flags to 1 or 0. Plain fields such as
		// ushort and int go through Convert.ToInt32.
		int to_int(object o) {
			if (o is ObscuredInt) return (ObscuredInt)o;
			if (o is ObscuredShort) return (ObscuredShort)o;
			if (o is ObscuredByte) return (ObscuredByte)o;
			if (o is ObscuredBool) return (ObscuredBool)o ? 1 : 0;
			return System.Convert.ToInt32(o);
		}
	}
}

public class mission_data {
	public string			name;
	public string			short_description;
	public string			long_description;		
 	public ItemCounter				type;
	public int 				count;
 	public int 				id;
 	public bool				completed;
 	public int 				cost;
 
}

public class area_data {
 	public int 					total_patterns;
 	public string				prefab_name;
	public string				localized_name;
 	/// <summary>
 	/// A new area defaults to 200 patterns and empty names.
 	/// </summary>
 	public area_data() {total_patterns = 200; prefab_name = string.Empty; localized_name=string.Empty;}
}
