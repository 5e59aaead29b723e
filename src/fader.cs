/*
 * Runs a screen transition from the shared game_data. fade_white, eased by a sine and clamped to
 * 0..1, sets how opaque the tinted White image is and how far the Quad's texture is zoomed.
 * fade_idx picks the colour and the texture, so it must index both arrays. Start sets fade_white
 * to 1, so the transition begins at full strength.
 */
using UnityEngine;
using UnityEngine.UI;

public class fader : MonoBehaviour {
	
	GameObject 			quad;
	GameObject 			white;
	float 				fade_value;
	public Color[]		colors;
	public Texture[]	textures;
	
	game_data			_gamedata;
	
	void Start () {
		_gamedata = game_data.Instance();
		
		_gamedata.fade_white = 1.0f;
		quad = null;
		white = null;
	}
	
	void Awake() {
	}
	
	void Update () {
		if(_gamedata == null) {return;}
		// Looks the two objects up by name on each frame until they are found, so they may appear
		// after this script starts.
		if(quad == null) {quad = GameObject.Find("Quad");}
		if(white == null) {white = GameObject.Find("White");}
		
		if(quad) {quad.GetComponent<Image>().material.mainTexture = textures[_gamedata.fade_idx];}
		
		fade_value = Mathf.Sin(_gamedata.fade_white * 1.57f);
		fade_value = Mathf.Clamp(fade_value, 0, 1);
		
		if(fade_value <= 0){
			if(quad) {quad.GetComponent<Image>().enabled = false;}		
			if(white) {white.GetComponent<RawImage>().enabled = false;}	
			if(quad) {quad.GetComponent<Image>().material.mainTexture = textures[_gamedata.fade_idx];}  
		} else {
			if(quad) {quad.GetComponent<Image>().enabled = true;}		
			if(white) {white.GetComponent<RawImage>().enabled = true;}	
			
			// At a fade of 1 the texture scale is 8 and the offset is -3.5; at 0.5 the scale is 4
			// and the offset is -1.5.
			if(quad) {quad.GetComponent<Image>().material.mainTextureScale = new Vector2(fade_value*8, fade_value*8);}					
			if(quad) {quad.GetComponent<Image>().material.mainTextureOffset = new Vector2(-fade_value*4+0.5f, -fade_value*4+0.5f);}					
				
			Color srccol = colors[_gamedata.fade_idx];

				if(white) {white.GetComponent<RawImage>().color = new Color(
			 	                  srccol.r
				,srccol.g
				,srccol.b
			,fade_value
			);}
		}

	}
}
