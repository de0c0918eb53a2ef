/*
 * Tracks whether this tile can be played, tints it each frame from the shared selection and hint,
 * and handles taps passed in by the touch code. Freedom is tested with short rays from four marker
 * transforms. Anything just above blocks the tile; otherwise it is free when one whole side is
 * open.
 */
using System;
using UnityEngine;

[Serializable]
public class tile : MonoBehaviour {
    public Transform[] topTrans;
    public Transform[] side1Trans;
    public Transform[] side2Trans;
    public bool free;
    public float rayLength;
    public int type;
    public game gs;

    public virtual void Awake() {
        gs = GameObject.Find("game").GetComponent<game>();
    }
    public virtual void Update() {
        // free is refreshed here every frame, and game's CountMoves and Hint read this field
        // rather than calling IsFree.
        free=IsFree();
        if (gs.selected!=gameObject){ 
            if (free) renderer.material.color=new Color(0.8f,1f,0.8f); else renderer.material.color=Color.white;
        }else renderer.material.color=new Color(1f,0.8f,0.8f);
        // Checked last so the hint tint overrides both the selection tint and the free tint.
        if (gs.hintObject==gameObject)renderer.material.color=new Color(0.8f,0.8f,1f);
    }
    public virtual bool IsFree() {
        int rayCount=0;
        int rayCount2=0;
        if (Physics.Raycast(topTrans[0].position,topTrans[0].up,0.02f)) return (false);
        if (Physics.Raycast(topTrans[1].position,topTrans[1].up,0.02f))return (false);
        if (Physics.Raycast(topTrans[2].position,topTrans[2].up,0.02f))return (false);
        if (Physics.Raycast(topTrans[3].position,topTrans[3].up,0.02f))return (false);        
        if (Physics.Raycast(topTrans[0].position,-topTrans[0].right,0.02f))rayCount++;
        if (Physics.Raycast(topTrans[1].position,-topTrans[1].right,0.02f))rayCount++;
        if (Physics.Raycast(topTrans[2].position,topTrans[2].right,0.02f))rayCount2++;
        if (Physics.Raycast(topTrans[3].position,topTrans[3].right,0.02f))rayCount2++;
        // For example, if a left ray hits while both right rays miss, rayCount2 stays 0 and the
        // tile is free.
        if (rayCount==0 || rayCount2==0) return true;
        return (false);
    }
    public virtual void OnFinger() {
        // Taps on blocked tiles are ignored. Tapping the selected tile again deselects it, and
        // tapping any other free tile sends it to Compare.
        if (free){
            if (gs.selected==null){
                gs.selected=this.gameObject;
                gs.PlaySound(1);
            }else if (gs.selected==this.gameObject){
                gs.selected=null;
                gs.PlaySound(1);
            }else if (gs.selected !=null && gs.selected !=this.gameObject){
                gs.Compare(this.gameObject);
            }
        }
    }

}
