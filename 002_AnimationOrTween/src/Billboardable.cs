/*
 * Each frame turns the object to face along the main camera's view direction, optionally kept
 * horizontal, and optionally rescales it with its distance from the camera.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/Billboardable")]
public class Billboardable : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	public bool		 reversed	 = false		;
	public bool		 horizontal= true			;
	public bool		 scaleable= true			;
	public float	depth		 = 12.0f		;
	// Update is called once per frame
	void Update () {
		if(renderer && !renderer.enabled)return;
		Vector3 forward=Camera.main.transform.forward;
				if(horizontal)	forward.y = 0;
				if(!reversed)	forward *= -1;
				transform.forward = forward;
		if(!scaleable)
		{
			Vector3 pos2d=Camera.main.WorldToScreenPoint(transform.position);
			// Distance beyond depth enlarges the object: a screen z of 24 with depth 12 gives
			// scale 2, and anything closer than 12 stays at 1.
			float scale=Mathf.Max( 1f , pos2d.z/depth);
			transform.localScale = new Vector3(scale , scale, 0);
		}
	}
}
