using UnityEngine;
using System.IO;					//per lettura e scrittura dei file.
using System.Text;	   			    //per gestione encoding testi.
using System.Xml.Serialization;

public class missions : MonoBehaviour {
	private game_data _gamedata;					//referenzio il singleton del game record.

	private arthur_shop shop;

	// Awake
	void Awake() {
		// memorizzo per evitare di chiamare il singleton ogni volta che mi serve
		_gamedata = game_data.Instance();		//singleton game_data, inizializzera' se stesso.

		shop = transform.FindChild("canvas_shop").gameObject.GetComponent<arthur_shop>();
	}
	
	// Update is called once per frame
	void Update () {
		shop_item[] si = shop.get_items();
		
		if (si != null) {
			int deployed = 0;
			
			// Checks entries 1 to 3, so the shop list must hold at least four items.
			for(int i=1; i<4; i++) {		//i primi tre.
				if (si[i].descriptor.deployed || si[i].descriptor.completion_percentage >= 1.0f) {
					deployed += 1;
				}
			}

			// Once all three count as deployed or fully complete, the halo on the first entry is
			// shown; it is never hidden here.
			if (deployed >= 3) {
				si[0].transform.FindChild("halo_title").gameObject.SetActive(true);
			}
		}
	}
}
