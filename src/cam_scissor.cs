/*
 * Draws the camera into a sub-rectangle of the screen while keeping the full-screen projection, so
 * the rect crops the image instead of squeezing it. Before each render, scissorRect is clipped to
 * the unit square, and the full-viewport projection is scaled and shifted to match it.
 */
using UnityEngine;

public class cam_scissor : MonoBehaviour {
	
	
	public Rect scissorRect = new Rect(0,0,1,1); 
	
	public static void SetScissorRect(Camera cam, Rect r) {
    // A negative origin shrinks the size by the overhang: x -0.2 with width 0.5 becomes x 0 with
    // width 0.3.
    if (r.x < 0) {
        r.width += r.x;
        r.x = 0;
    }
    if (r.y < 0) {
        r.height += r.y;
        r.y = 0;
    }
    r.width = Mathf.Min(1-r.x, r.width);
    r.height = Mathf.Min(1-r.y, r.height);
    cam.rect = new Rect(0, 0, 1, 1);
    cam.ResetProjectionMatrix();

    Matrix4x4 m1 = cam.projectionMatrix;
    cam.rect = r;
    Matrix4x4 m2 = Matrix4x4.TRS(new Vector3(r.x, r.y, 0), Quaternion.identity, new Vector3(r.width, r.height, 1));
    Matrix4x4 m3 = Matrix4x4.TRS(new Vector3(1f/r.width - 1, 1f/r.height - 1, 0), Quaternion.identity, new Vector3(1f/r.width, 1f/r.height, 1));
    Matrix4x4 m4 = Matrix4x4.TRS(new Vector3(-r.x * 2f/r.width, -r.y * 2f/r.height, 0), Quaternion.identity, Vector3.one);

    cam.projectionMatrix = m4 * m3 * m1;
}

void OnPreRender(){
	
    	SetScissorRect(GetComponent<Camera>(), scissorRect);
    }
}
