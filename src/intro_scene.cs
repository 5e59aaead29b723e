/*
 * Sets the intro's global shader values: white ambient and fog colours, fog factor 1, and both
 * curve values at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class intro_scene : MonoBehaviour {
	
	
	void Start () {
		Shader.SetGlobalColor("amb_color" , new Color(1f,1f,1f,1f));

		Shader.SetGlobalColor("fog_color" , new Color(1f,1f,1f,1f));
		Shader.SetGlobalFloat("fog_factor" , 1f);

		Shader.SetGlobalFloat("curve_x" , 0f);
		Shader.SetGlobalFloat("curve_y" , 0f);
	}
	
	void Update () {
		
	}
}
