/*
 * Orbits this transform around a target at a fixed distance, and turns one-finger drags into yaw
 * and pitch. Start seeds the angles from the current rotation and places the camera once. After
 * that, LateUpdate reads the touches each frame and calls RotateCam only while exactly one finger
 * is down, so two-finger gestures leave the camera still.
 */
using UnityEngine;

[System.Serializable]
public class MouseOrbit : MonoBehaviour {

    public Transform target;
    public float distance = 1.15f;
    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;
    public int yMinLimit = 50;
    public int yMaxLimit = 89;
    private float x;
    private float y;
    public game gameScript;
    public GUISkin gSkin;

    public Touch[] touch;

    public virtual void Start() {
        gameScript = GameObject.Find("game").GetComponent<game>();
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        UpdateZoom();
    }
    public virtual void UpdateZoom (){        
        y = ClampAngle (y, yMinLimit, yMaxLimit);
        Quaternion rotation  =   Quaternion.Euler (y, x, 0.0f);
        // Rotating (0,0,-distance) places the camera behind the target along the camera's own
        // forward axis, so it always faces the target.
        Vector3 position = rotation * new Vector3 (0.0f, 0.0f, -distance ) + target.position;
        transform.rotation = rotation;
        transform.position = position;
    }
    public virtual void LateUpdate() {
        touch=Input.touches;
        if (target && touch.Length==1)RotateCam();
    }
    public virtual void RotateCam (){
        // An 8-pixel horizontal drag gives 8/4*250*0.01 = 5 degrees of yaw. The same vertical drag
        // gives 2.4 degrees of pitch, and that is subtracted.
        x += touch[0].deltaPosition.x / 4 * xSpeed * 0.01f;
        y -= touch[0].deltaPosition.y / 4 * ySpeed * 0.01f;
        y = ClampAngle (y, yMinLimit, yMaxLimit);
        Quaternion rotation =  Quaternion.Euler (y, x, 0.0f);
        Vector3 position = rotation * new Vector3 (0.0f, 0.0f, -distance ) + target.position;
        transform.rotation = rotation;
        transform.position = position;
    }
    /// <summary>
    /// Wraps the angle by at most one turn before clamping. With limits 50..89, a pitch of 400
    /// becomes 40 and is then clamped to 50.
    /// </summary>
    public static float ClampAngle (float angle, float min, float max){
        if (angle < -360) angle += 360;
        if (angle > 360) angle -= 360;
        return Mathf.Clamp (angle, min, max);
    }

}
