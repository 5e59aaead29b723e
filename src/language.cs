/*
 * Decodes the language_pack resource as a JSON array and feeds it to game_data in rows of six
 * strings. Element 0 holds the row count, and rows start at index 6; row 2, for example, reads
 * indices 18 to 23. Each row goes out through BroadcastMessage to the two handlers at the bottom.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;


public class language : MonoBehaviour {

	string[] array;
	string json_output;
	ArrayList str_array;

	// Use this for initialization
	void Start () {
		object asset = Resources.Load("language_pack");
		if (asset != null){
			string json_txt = asset.ToString();

			ArrayList tempArray = new ArrayList();
			tempArray = (ArrayList)MiniJSON.jsonDecode(json_txt);

			int num_entries = int.Parse(tempArray[0].ToString());

			int source_offset = 6;
			int top = source_offset;

			BroadcastMessage("init_language_strings" , num_entries*source_offset+10);

			for (int i=0; i<num_entries; i++){
				// Only the first six of the nine slots are filled, and the rest keep their
				// placeholder letters.
				string[] entry = new string[]{"a","b","c","d","e","f","g","h","i"};
				for (int o=0; o<source_offset; o++){
					entry[o] = tempArray[top+i*source_offset+o].ToString();
				}
				BroadcastMessage("add_language_string" , entry);
			}

		}else{
			Debug.Log("missing language_pack !!");
		}

	}

	void init_language_strings(int capacity) {game_data.Instance().init_strings(capacity);}

	void add_language_string(string[] entry) {game_data.Instance().add_string(entry);}

}
