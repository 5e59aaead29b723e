/*
 * Bobs an object up to 0.05 units vertically and swings its yaw up to 30 degrees, each instance
 * starting at its own random phase.
 */
using UnityEngine;
public class diorama : MonoBehaviour {

    private Vector3 _start;    
    private float off_t;
    void Start() {
        _start = transform.localPosition;
        off_t = Random.value*1000;
    }

    void Update() {
        // Real time since startup keeps the motion going even when the time scale is zero.
        float p = Time.realtimeSinceStartup + off_t;
        transform.localPosition = new Vector3(_start.x, _start.y + (Mathf.Sin((p/2.5f))*Mathf.Cos(p/1.7f))*0.05f, _start.z);
        transform.rotation = Quaternion.Euler (0, Mathf.Sin ((p / 5.5f)) * Mathf.Cos(p/3.7f)* 30, 0);
    }
}
