/*
 * Turns short taps into tile presses. Only the first touch is followed, and its hold time is
 * counted from Began. On Ended under 0.2 seconds, a ray from the main camera, up to 1000 units
 * long, finds the tile under the finger and calls its OnFinger.
 */
using UnityEngine;

[System.Serializable]
public class touchcontroll : MonoBehaviour {  
    public Touch[] touch;
    public float tTime;
    public bool count;

    public virtual void Update() {
        touch=Input.touches;
        if (touch.Length > 0){
            if (touch[0].phase == TouchPhase.Began){
                count = true;
                tTime = 0;
            }else if (touch[0].phase == TouchPhase.Ended){
                if (tTime < 0.2f){
                    Ray ray=Camera.main.ScreenPointToRay(touch[0].position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray,out hit,1000f)){
                        tile t = hit.collider.GetComponent<tile>();
                        if (t) t.OnFinger();                
                    }                
                }
                count = false;
            }else if (touch[0].phase == TouchPhase.Canceled){
                count = false;
            }
        }
        // Time is added only between Began and Ended or Canceled, so a longer drag does not count
        // as a tap.
        if (count)tTime += Time.deltaTime;
    }
}
