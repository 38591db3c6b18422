/*
 * Tracks one timed buff or debuff. update counts remain down by frame time and calls the callback
 * once when it reaches zero; after that it does nothing.
 */
using UnityEngine;

public class  GameAura {
	
	public enum Type
	{
		Empty = 0,  //无属性
		Restore,
		Powerful,
		Invincible,
		/// <summary>
		/// Explicit values leave gaps, so Max is 13 and not a member count.
		/// </summary>
		SpeedUp= 8,	//航速提升
		Shotx3 = 11,//三连发
		Stealth = 12, //隐身
		Max,
	}
	
	public delegate void callbackOnDead(GameAura buff);
	
	protected float mTimer = 0;	
	public Type type;
	public float remain = 0.0f;
	public bool debuffer = false;
	public Transform caster = null;		
	public callbackOnDead callback = null;
	
	public GameAura() {
		type = Type.Empty;
		remain = 0.0f;
		debuffer = false;
		caster = null;
		callback = null;
		
		mTimer = 0;
	}
	
	public void update() {
		if(remain <= 0.0f || type == Type.Empty) return;		
		remain -= Time.deltaTime;

		if (remain <= 0.0f) {
			if (callback != null) callback(this);
			return;
		}
	}
	
}
