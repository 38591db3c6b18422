/*
 * Finds PlanarReflection and WaterBase on the parent, or on its own object when it has no parent,
 * then on each render passes its transform and the current camera to whichever was found.
 */
using UnityEngine;

/// <summary>
/// Start and the render callback run in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class WaterTile : MonoBehaviour {
	public PlanarReflection reflection;
	public WaterBase waterBase;
	
	public WaterTile() {}
	public void  Start (){
		AcquireComponents();
	}

	void  AcquireComponents (){
		// References set in the Inspector are kept.
		if (!reflection ) {
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection>();
			}
			else {
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		
		if (!waterBase ) {
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase>();
			}
			else {
				waterBase = transform.GetComponent<WaterBase>();
			}
		}
	}
	
	public void  OnWillRenderObject (){
		if(reflection)
			reflection.WaterTileBeingRendered (transform, Camera.current);
		if(waterBase)		
			waterBase.WaterTileBeingRendered (transform, Camera.current);
	}
}
