/*
 * Draws the title screen as a full 800x480 texture with one button; one frame after the button is
 * pressed, scene index 1 loads.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class title : MonoBehaviour {
    public GUISkin mjSkin;
	public Texture2D titleTexture;
	
	public virtual void OnGUI () {
		GUI.skin=mjSkin;
		GUI.DrawTexture(new Rect(0f,0f,800f,480f),titleTexture,ScaleMode.StretchToFill,true,0f);
        if (GUI.Button(new Rect(245f,260f,310f,63f),string.Empty,"playdemo")){
            StartCoroutine(LoadGame());
        }
	}
    public virtual IEnumerator LoadGame() {
        yield return null;
        Application.LoadLevel(1);
    }
	
}
