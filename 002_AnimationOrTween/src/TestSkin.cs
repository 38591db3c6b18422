/*
 * Draws one button with the given skin's button style, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestSkin : MonoBehaviour {
	public GUISkin guiSkin;
	
	void OnGUI(){
		GUI.Button(new Rect(10,10,100,50),"Hello World", guiSkin.button);
    }
}
