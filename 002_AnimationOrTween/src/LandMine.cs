/*
 * Drives a trigger-based land mine. While its mesh renderer is enabled and isMine is set, each
 * frame it fades alpha and red on material slot 1's _BlendColor and resets both to 1 below alpha
 * 0.3. When a collider on layer 8 or 9 enters, it reports that collider, its own transform, owner
 * and layer to a callback. Visibility is forwarded to a LodChecker, whose Update does the hiding.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/LandMine")]
public class LandMine : MonoBehaviour {
	
	public int id;
	public int tmpl;
	public int owner;
	public int layer;
	
	public bool isMine = false;
	public LodChecker lodChecker;
	
	public MeshRenderer meshRender;
	public Texture[] textures; 
	
	public delegate void CollideCallback(Transform user, Transform box, int owner, int layer);
	/// <summary>
	/// Bound lazily: if nothing is assigned before the first trigger, GameMaster's onLandMineUsed
	/// is added then and kept for later hits.
	/// </summary>
	public CollideCallback callback;
	
	/// <summary>
	/// Filled in Start from meshRender.materials, so LateUpdate needs at least two materials on
	/// that renderer.
	/// </summary>
	protected Material[] mats;
	
	// Use this for initialization
	void Start () {
		mats = meshRender.materials;
	}
	
	void LateUpdate(){
		if (meshRender.enabled && isMine) {
			// Alpha and red both fall by deltaTime each frame. From 1 at 60 fps, alpha reaches 0.3
			// after about 42 frames (0.7 s), then both jump back to 1.
			Color c = mats[1].GetColor("_BlendColor");
			c.a -= Time.deltaTime;
			c.r -= Time.deltaTime;
			if(c.a <= 0.3f){
				c.r = 1;
				c.a = 1;
			}
			mats[1].SetColor("_BlendColor",c);
		}
	}
	
	void OnTriggerEnter(Collider col) {
		if (col.gameObject.layer == 8 ||
			col.gameObject.layer == 9) {
			// Only in a single game, a mine ignores the player whose GameData playerID equals
			// owner; otherwise the owner triggers it too.
			if(col.transform.GetComponent<GameData>().playerID == owner && GameMaster.Instance.singleGame){
					return;
			}
		    if (callback == null) {
		        callback += GameMaster.Instance.onLandMineUsed;
		    }
		    callback(col.transform, transform, owner, layer);
		} 
	}
	
	public void setVisible(bool visible){
		// LodChecker.Update turns the renderer off on every frame while this is false.
		lodChecker.visible = visible;
	}
	
	public bool isVisible(){
		return lodChecker.visible;
	}
}
