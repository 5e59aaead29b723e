/*
 * Stops a particle system's emission while the object is more than clip_distance ahead of the main
 * camera on z, and restarts it once it is back in range; clipped records which side it was on.
 */
using UnityEngine;

public class clip_renderer : MonoBehaviour {

	public float clip_distance = 200;
		
	private bool clipped = false;
	
	private Renderer renderer;
	private ParticleRenderer ptc_renderer;
	private ParticleSystem ptc_system;
	
	private MeshRenderer[] _mr;
	private int num_mr;
	
	private SkinnedMeshRenderer[] _smr;
	private int num_smr;
	
	// Use this for initialization
	void Start () {
		ptc_system = gameObject.GetComponent<ParticleSystem>();
    }
    
    // Update is called once per frame
    void Update () {
		// A clip_distance of 200 or more turns the check off.
		if (clip_distance < 200) 
		{
			if (Camera.main != null) 
			{
				if (transform.position.z > Camera.main.transform.position.z + clip_distance) {
					if (!clipped) 
					{
			            
					}
					if (ptc_system != null) {
						ptc_system.enableEmission = false;
					}
					clipped = true;
				} else {
					if (clipped) 
					{
			            
					}
					if (ptc_system != null) 
					{
						ptc_system.enableEmission = true;
					}
					clipped = false;
				}
			}
        }
	}
}
