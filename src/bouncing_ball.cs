/*
 * Moves the object like a ball: gravity lowers its vertical speed by 0.98 per second, it is
 * relaunched upward whenever y drops below 0.1, and it is pushed back when it passes the screen
 * edge at its depth. acc_x and acc_y act as velocities. Rotation drifts with sines scaled by a
 * random speed for each axis.
 */
using UnityEngine;

public class bouncing_ball : MonoBehaviour {

    private float x_walls;
    public Vector2 y_walls;
    public float radius;

    private Vector3 angular_speed;
    private Vector3 r;
    
    private float acc_y;
    private float acc_x;
    private Vector3 _pos;

    void Start() {
        _pos = transform.position;
        angular_speed = new Vector3(-1+Random.value*2, -1+Random.value*2, -1+Random.value*2);
        acc_y = 0f;
        acc_x = 0f;
    }

	// Update is called once per frame
	void Update () {
        Vector3 screenPosition;

        // Projects the top-right screen corner to the ball's depth; the absolute x of that point
        // is used as the same bound on both sides.
        Vector3 vec = new Vector3(Screen.width, Screen.height, _pos.z - Camera.main.transform.localPosition.z);
        screenPosition = Camera.main.ScreenToWorldPoint(vec);

        x_walls = Mathf.Abs(screenPosition.x);

        _pos.y += acc_y*Time.deltaTime;
        _pos.x += acc_x * Time.deltaTime;

        if(_pos.y < 0.1) {
            // A relaunch picks an upward speed of 0.5–1 and a sideways speed of -0.5–0.5.
            float offset_y = 0.5f+Random.value*0.5f;
            float offset_x = (-1+Random.value*2)*0.5f;
            acc_y = offset_y;
            acc_x = offset_x;
        }

        if (_pos.x > x_walls) {
            acc_x = -Random.value*0.5f;
        }

        if(_pos.x < -x_walls) {
            acc_x = Random.value*0.5f;
        }

        acc_y -= 0.98f * Time.deltaTime;

        r.x += Mathf.Sin(Time.realtimeSinceStartup/5f)*angular_speed.x*4f;
        r.y += Mathf.Sin(Time.realtimeSinceStartup/7.3f)*angular_speed.y*4f;
        r.z += Mathf.Sin(Time.realtimeSinceStartup/9.2f)*angular_speed.z*4f;
        transform.localPosition = _pos;
        transform.rotation = Quaternion.Euler(r.x, r.y, r.z);
	}
}
