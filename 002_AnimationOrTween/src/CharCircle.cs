/*
 * Fades a renderer's "_BlendColor" alpha in a loop while it is visible. setMMapColour shows the
 * renderer in red for Color.clear and hides it otherwise, and disables LodChecker in both cases.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/CharCircle")]
public class CharCircle : MonoBehaviour {
	public Color col;
	public float distance = 90.0f;	
	public Vector3 range = Vector3.up * 0.5f;		
	protected Vector3 mDis = Vector3.zero;	
	protected float factor = 1.0f;

	void Start(){
	}
	
	void LateUpdate () {
		if(this.renderer.enabled
		  && gameObject.layer != 16){
			Color col = renderer.material.GetColor("_BlendColor");		
			// Alpha drops by one per second of frame time and jumps back to 1 at zero, giving a
			// one-second fade loop; renderers on layer 16 are skipped.
			col.a -= Time.deltaTime;
			if(col.a <= 0) col.a = 1;
			renderer.material.SetColor("_BlendColor", col);
		}
	}
	
	private void setMMapColour(Color c){
		if(c == Color.clear){
			renderer.material.SetColor("_BlendColor", Color.red);
			renderer.enabled = true;
			GetComponent<LodChecker>().enabled = false;
		}else{
			renderer.enabled = false;
			GetComponent<LodChecker>().enabled = false;
		}
	}
}
