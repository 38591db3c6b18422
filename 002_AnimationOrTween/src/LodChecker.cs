/*
 * Culls a renderer by distance to the main camera. Start fixes a base radius, either from the
 * renderer's bounds when auto is set or from the dises table at index level. Update scales that
 * radius by the static factor shared by every instance, and forces the renderer off while visible
 * is false.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/LodChecker")]
public class LodChecker : MonoBehaviour {
	
	public float temp;
	public bool visible = true;

	public float distance = 99999f;
	public bool auto = true;
	public int level = 2;
	
	public float[] dises = {10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 120, 140, 160, 180, 200, 240, 260, 300};

	static public float factor = 1.0f;
	
	void Start () {
		if(auto){
			// A bounds diagonal of 3 gives a base radius of 30.
			distance = renderer.bounds.size.magnitude * 10;
		}
		else{
			// level must index dises (0 to 17); the default level 2 gives 30.
			distance = dises[level];
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!visible){
			renderer.enabled = false;
			return;
		}
		
		// With factor 1 a base of 30 becomes 45; factor 0 keeps 30. Squared lengths are compared,
		// so no square root is needed.
		float d = distance + distance * factor * 0.5f;
		temp = Mathf.Pow(d,2);
		renderer.enabled = (transform.position - Camera.main.transform.position).sqrMagnitude <=  Mathf.Pow(d,2);
	}
}
