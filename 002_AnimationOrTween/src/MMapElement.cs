/*
 * Minimap marker. Start puts tex on the material. setMMapColour tints it at alpha 0.4, scales blue
 * markers by 1.5 and hides clear ones. onShowTankBodyMmp toggles visibility but keeps clear
 * markers hidden.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/MMapElement")]
public class MMapElement : MonoBehaviour {
	
	public Texture  tex;
	public Color    col;

	// Use this for initialization
	void Start () {
		renderer.material.SetTexture("_MainTex",tex);
	}
	
	void setMMapColour(Color c){
		// col keeps the caller's full alpha, so the colour comparisons below use the colour as
		// passed, not the 0.4-alpha tint.
		col = c;
		c.a = 0.4f;
		renderer.material.SetColor("_BlendColor", c);
		renderer.enabled = true;
		if(col == Color.blue){
			// Multiplies the current scale, so each further blue call grows the marker again: 1.5,
			// then 2.25.
			transform.localScale  *= 1.5f;
		}
		else if(col == Color.clear){
			renderer.enabled = false;
		}
	}
	
	void onShowTankBodyMmp(bool show){
		if(col == Color.clear){
			renderer.enabled = false;
		}
		else{
			renderer.enabled = show;
		}
		
	}
	
}
