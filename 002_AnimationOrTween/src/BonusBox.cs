/*
 * Animates a pickup box that spins and fades the _BlendColor alpha of its materials toward
 * tarAlpha, hands its aura to a callback when a collider on layer 8 or 9 enters its trigger, and
 * destroys itself after fading out. createAura prepares the aura and the texture and can start the
 * lifetime timer, while makeDying starts the fade-out.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("TankLogic/BonusBox")]
public class BonusBox : MonoBehaviour
{
	public int id;

	public float lifeTime = 20f;

	public bool biggerWhenDestroy = true;

	public GameAura.Type auraType;

	public int propTmpl;

	public AuraActiveCallBack callback;

	protected float tarAlpha = 1f;

	protected float curAlpha = 0f;

	protected bool mIsDying = false;

	protected GameAura mAura = new GameAura();

	/// <summary>
	/// Net count of visible child renderers, raised by rendererVisible and lowered by
	/// rendererInvisible; Update only animates while it is above zero.
	/// </summary>
	protected int mRenderCounter = 0;

	public delegate void AuraActiveCallBack( Transform user,
	                                        Transform box, GameAura aura );

	// Use this for initialization
	void Start()
	{
		Renderer[] rds = GetComponentsInChildren<Renderer>();
		foreach ( Renderer rd in rds )
		{
			rd.gameObject.AddComponent<RenderEvent>();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// While nothing is visible the fade is skipped: alpha jumps straight to the target, and a
		// dying box is destroyed at once instead of being animated.
		if ( mRenderCounter <= 0 )
		{
			if ( mIsDying )
				Destroy( gameObject );

			curAlpha = tarAlpha;
			MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
			foreach ( MeshRenderer mr in renderers ) {
				Color c = mr.material.GetColor("_BlendColor");
				c.a = curAlpha;
				mr.material.SetColor("_BlendColor" , c);
			}
			return;
		}  

		transform.RotateAround(Vector3.up, Time.deltaTime);

		if ( curAlpha == tarAlpha )
			return;

		if ( curAlpha > tarAlpha ) 
		{
			// Fades at one alpha unit per second, so going from 1 to 0 takes about a second and
			// grows the scale by about 1.6; the clamp stops alpha passing the target.
			curAlpha -= Time.deltaTime;
			curAlpha = Mathf.Max( curAlpha , tarAlpha );
			if ( biggerWhenDestroy )
			{
				transform.localScale += Vector3.one * Time.deltaTime * 1.6f;
			}
		}
		else if ( curAlpha < tarAlpha ) 
		{
			curAlpha += Time.deltaTime;
			curAlpha = Mathf.Min( curAlpha , tarAlpha );
		}
		if ( curAlpha == 0.0f )
		{
			Destroy( gameObject );
		}

		MeshRenderer[] mrs = GetComponentsInChildren<MeshRenderer>();
		foreach ( MeshRenderer mr in mrs ) 
		{
			Color c = mr.material.GetColor("_BlendColor");
			c.a = curAlpha;
			mr.material.SetColor("_BlendColor" , c);
		}
	}
	
	void OnTriggerEnter( Collider col )
	{
		if ( col.gameObject.layer == 8 || 
		    col.gameObject.layer == 9 )
		{
			// Without an assigned callback, GameMaster's handler is used, and the same aura object
			// is passed on every trigger.
			if ( callback == null ) 
				callback += GameMaster.Instance.onBonusBoxUsed;

			callback( col.transform , transform , mAura );
		}
	}
	
	public void createAura( bool autoDstry )
	{
		// With autoDstry the box starts fading after lifeTime seconds, 20 unless changed.
		if ( autoDstry )
			StartCoroutine( autoDestroy() );
		mAura.type = auraType;
		mAura.caster = transform;
		PropData pd = DataMgr.prop( propTmpl );
		switch ( auraType )
		{
		case GameAura.Type.Restore:
			// Restore gets no duration and the other listed types last 20 seconds; any other type
			// leaves remain unchanged.
			mAura.remain = 0;
			break;
		case GameAura.Type.Powerful:
			mAura.remain = 20f;
			break;
		case GameAura.Type.Invincible:
			mAura.remain = 20f;
			break;
		case GameAura.Type.SpeedUp:
			mAura.remain = 20f;
			break;
		case GameAura.Type.Shotx3:
			mAura.remain = 20f;
			break;
		case GameAura.Type.Stealth:
			mAura.remain = 20f;
			break;
		}

		MeshRenderer[] mrs = GetComponentsInChildren<MeshRenderer>();
		foreach ( MeshRenderer mr in mrs ) {
			Color c = mr.material.GetColor("_BlendColor");
			c.a = curAlpha;
			mr.material.SetColor("_BlendColor" , c);
			mr.material.SetTexture("_MainTex" , pd.icon1 );
		}
	}
	
	IEnumerator autoDestroy()
	{
		yield return new WaitForSeconds( lifeTime );
		biggerWhenDestroy = false;
		makeDying();
	}
	
	public void makeDying()
	{
		// The collider is disabled first so no further pickups happen while the fade runs.
		collider.enabled = false;
		mIsDying = true;
		tarAlpha = 0f;
	}
	
	void rendererVisible( Transform trans )
	{
		++mRenderCounter;
	}
	
	void rendererInvisible( Transform trans )
	{
		--mRenderCounter;
	}

}
