/*
 * Pooled projectile. shoot places and activates it with a velocity. Each Update then adds gravity
 * and linecasts the frame's path, so hits between frames are still found. Hits spawn an explosion
 * effect chosen by layer and report to GameMaster.onMissileBoom with a hit-position code. Reaching
 * maxHitCount, hitting any layer other than 8 or 9, or outliving maxLifeTime calls explode, which
 * hides, resets and deactivates it. Awake calls explode, so a new missile starts inactive and not
 * busy.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("TankLogic/Missile")]
public class Missile : MonoBehaviour {
	public enum Type{
		Normal = 0,
		Cross,
		Shoot3,
	};
	
	/// <summary>
	/// True from shoot until explode.
	/// </summary>
	public bool busy = false;
	public int  index;
	public bool isMine;
	public Transform creater;
	
	public float damage = 30;
	public bool useGravity = true;
	public float gravity = 20;
	public int   maxHitCount = 1;
	public float checkRadius = 1;
	public float maxLifeTime = 1.0f;
	
	protected float mLifeTime;
	protected Vector3 mImpulse = Vector3.zero;
	/// <summary>
	/// Linecasts skip layers 10, 11, 12 and 24.
	/// </summary>
	protected int mCastMask = ~((1 << 10) | (1 << 11) | (1 << 12) | (1 << 24));
	 
	/// <summary>
	/// Each transform counts once per flight; cleared by both shoot and explode.
	/// </summary>
	protected List<Transform> mHitObjs = new List<Transform>();

	// Use this for initialization
	void Awake () {
		explode();
	}
	
	// Update is called once per frame
	void Update () {
		updateImpulse();

		// The check comes before the increment. With maxLifeTime 1 at 60 fps, the missile explodes
		// on about the 61st frame and reports code 1.
		if (mLifeTime >= maxLifeTime) {
			onCollision();
            return;
        } else {
            mLifeTime += Time.deltaTime;
        }
	}
	
	void onCollision(){
		// Resets and deactivates before reporting the boom.
		explode();
		GameMaster.Instance.onMissileBoom(this, 1);
	}
	
	void onCollision(RaycastHit hit){
		int layer = hit.transform.gameObject.layer;
		
		if (hit.transform == null) {
			Debuger.Log("onCollision   NULL " + hit.point);
			if (maxHitCount > 1) {
            	GameMaster.Instance.onMissileBoom(this, 1);
			}
			else {
				onCollision();
			}
        } else if (!mHitObjs.Contains(hit.transform)) {
            mHitObjs.Add(hit.transform);
			
			Transform effect = null;
			if (layer == 8 || layer == 9) {
				effect = StaticPrefabs.i.getExplode(StaticPrefabs.WFX_EFFECT.EXPLODE);
				effect.position = hit.point;
				effect.rotation = hit.transform.rotation;
				
				// hitPos starts at 1. It keeps that value when the hit is exactly at 90 degrees,
				// because CheckCollisionPos sets nothing there.
				int hitPos = 1;
				CheckCollisionPos(hit, ref hitPos);
				
				GameMaster.Instance.onMissileBoom(this,hitPos);
			} else if(layer == LayerMask.NameToLayer("Hitable")) {
				effect = StaticPrefabs.i.getExplode(StaticPrefabs.WFX_EFFECT.EXPLODE2);
				effect.position = hit.point;
				effect.rotation = hit.transform.rotation;
				
				GameMaster.Instance.onMissileBoom(this, 1);
			} else {
				effect = StaticPrefabs.i.getExplode(StaticPrefabs.WFX_EFFECT.WATEREXPLODE);
				Vector3 temp = hit.point;
				temp.y  = GameMaster.Instance.waterEffectPos.position.y;
				effect.position = temp;
				effect.rotation = hit.transform.rotation;
				
				PlayChineseSound.i.PlayBattleSound(9);
				
				GameMaster.Instance.onMissileBoom(this, 1);
			}
			
			// With maxHitCount 1 the first hit ends the flight. With more, it passes through layer
			// 8 or 9 targets until the count is reached, and stops at the first hit on any other
			// layer.
			if (mHitObjs.Count >= maxHitCount || (hit.transform.gameObject.layer != 8 && hit.transform.gameObject.layer != 9)) {
				transform.position = hit.point;
				explode();
			}
        }
	}

	/// <summary>
	/// Codes where a hit lands relative to the target's facing, by the angle between its forward
	/// and the flat direction from its centre to the hit point. For example, 5° gives 1, 45° gives
	/// 2, 120° gives 4 and 175° gives 3. The root must have a body/Body child with a BoxCollider,
	/// or the lookup throws.
	/// </summary>
	private void CheckCollisionPos(RaycastHit hit, ref int p)
	{
		Vector3 hitObjectSize = hit.transform.root.Find("body/Body").GetComponent<BoxCollider>().size;
		float angleMargin = 10;
		Vector3 objPos = hit.transform.position;
		Vector3 curDir = hit.transform.forward;	

		Vector3 hitPoint = hit.point;
		Vector3 dir = hitPoint - objPos;
		dir.y = 0; 

		float angle = Vector3.Angle(curDir, dir);
		if(angle < 90){
			if(angle < angleMargin){
				p = 1;
			}else{
				p = 2;
			}
		}else if(angle > 90){
			if(180 - angle < angleMargin){
				p = 3;
			}else{
				p = 4;
			}
		}		
	}

	/// <summary>
	/// Sends the horizontal direction from shooter to target, normalized, to the target's impact
	/// effect. This needs both a GameData on the hit transform and a known creater.
	/// </summary>
	void onHitEffect(RaycastHit hit)
	{
		GameData data = hit.transform.GetComponent<GameData>();
		if (data != null && creater != null) {
			Vector3 impulse = hit.transform.position - creater.position;
			impulse.y = 0;
			data.playImpulseEfx(impulse.normalized, hit.point);
		}
		else if(hit.transform.gameObject.layer == 0 && 
			creater == GameMaster.Instance.getMainPlayer())
		{
		}
	}

    private void updateImpulse() {
        // A zero impulse marks an idle missile, since explode clears it and shoot sets it.
        if (mImpulse != Vector3.zero) {
            Vector3 delta = Vector3.zero;
            if (useGravity) {
                // With gravity 20 and deltaTime 0.02, the vertical speed drops by 0.4 per frame.
                mImpulse.y -= gravity * Time.deltaTime;
            }
            delta = mImpulse * Time.deltaTime;
			
			RaycastHit hit;
			// Casting from the current position to the next one catches any collider crossed
			// within the frame.
			if(Physics.Linecast(transform.position, transform.position + delta, out hit, mCastMask)){
				onCollision(hit);
				onHitEffect(hit);
            } 
			transform.position += delta;
        }
    }
    
    /// <summary>
    /// Used both to reset pooled missiles and to end a flight. Meshes and legacy particle renderers
    /// are hidden, and emitters stop, so nothing lingers when the object is reused.
    /// </summary>
    public void explode() {
        mLifeTime = 0;
        mImpulse = Vector3.zero;
        busy = false;
        gameObject.SetActive(false);
        transform.forward = Vector3.forward;
        mHitObjs.Clear();

        MeshRenderer[] meshs = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshs.Length; ++i) {
            meshs[i].enabled = false;
        }

        ParticleRenderer[] renderers = GetComponentsInChildren<ParticleRenderer>();
        for (int i = 0; i < renderers.Length; ++i) {
            renderers[i].enabled = false;
        }

        ParticleEmitter[] emitters = GetComponentsInChildren<ParticleEmitter>();
        for (int i = 0; i < emitters.Length; ++i) {
            emitters[i].emit = false;
        }
    }
    
    /// <summary>
    /// dir is both velocity and facing: (0, 0, 50) flies forward at 50 units per second. Setting
    /// mImpulse non-zero is what lets updateImpulse move the missile.
    /// </summary>
    public void shoot(Vector3 pos, Vector3 dir) {
		
		
        mLifeTime = 0;
        mImpulse = dir;
        busy = true;
        
        gameObject.SetActive(true);
        
        transform.position = pos;
        transform.forward = dir.normalized;
        mHitObjs.Clear();

        MeshRenderer[] meshs = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshs.Length; ++i) {
            meshs[i].enabled = true;
        }

        ParticleRenderer[] renderers = GetComponentsInChildren<ParticleRenderer>();
        for (int i = 0; i < renderers.Length; ++i) {
            renderers[i].enabled = true;
        }

        ParticleEmitter[] emitters = GetComponentsInChildren<ParticleEmitter>();
        for (int i = 0; i < emitters.Length; ++i) {
            emitters[i].emit = true;
        }
    }
}
