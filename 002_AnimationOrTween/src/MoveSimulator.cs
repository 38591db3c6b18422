/*
 * Moves a rigidbody tank copy from network commands. The run, stop and set methods write the
 * shared speed, direction and turn fields or snap the transform. FixedUpdate then turns and moves
 * the rigidbody from those fields each physics step, rights the tank when it has tipped, and
 * places pooled water splashes while the tank moves fast near the main player. Nothing happens
 * until BotAI.mainPlayer is set.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/MoveSimulator")]
public class MoveSimulator : MonoBehaviour
{
	protected float curMoveSpd;
	protected Vector3 curMoveDir;
	protected float curTurnSpd;

	protected Vector3 targetPos;
	protected Quaternion targetRot;
	protected bool	  isGrounded;
	protected bool	  outOfRange;

	/// <summary>
	/// Position of the first splash point at the last spawn. Because it starts at zero, the first
	/// spawn needs that point to be more than fDis from the origin.
	/// </summary>
	private Vector3 _LPOS = Vector3.zero;
	private Transform _waterTran1;
	private Transform WaterTran1
	{
		get
		{
			if(null == _waterTran1)
			{
				_waterTran1 = transform.Find("body/_WarterEffect/_POS1");
			}
			return _waterTran1;
		}
	}
	
	private Transform _waterTran2;
	private Transform WaterTran2
	{
		get
		{
			if(null == _waterTran2)
			{
				_waterTran2 = transform.Find("body/_WarterEffect/_POS2");
			}
			return _waterTran2;
		}
	}
	
	private float ftime = 0;
	private float lifeTime = 0.2f;
	private float fDis = 10f;

	protected void simRotation()
	{
		// Turn speeds within 0.01 count as no turn. The turn is applied as degrees per physics
		// step about Y and is not scaled by Time.deltaTime.
		if (Mathf.Abs(curTurnSpd)<=0.01f)
		{
			return;			
		}
		Quaternion delta = Quaternion.Euler(0,curTurnSpd, 0);
		rigidbody.MoveRotation (rigidbody.rotation * delta);
		
	}
	
	protected void simulateRun()
	{
		rigidbody.MovePosition (rigidbody.position + curMoveDir * curMoveSpd * Time.deltaTime);
	}
	void Start () 
	{
		curMoveSpd = 0f;
		curMoveDir = Vector3.forward;
		curTurnSpd = 0;

		targetPos = transform.position;
		targetRot = transform.rotation;
		
		isGrounded = true;
		outOfRange = false;
	}
	
	void FixedUpdate () 
	{
		if(null == BotAI.mainPlayer)
			return ;
		
		simRotation();
		simulateRun();
		checkunder();
		
		float dis = Vector3.Distance(BotAI.mainPlayer.position,transform.position);
		
		// Splashes only within 400 units of the main player, after the first splash point has
		// moved over 10 units since the last spawn, at least 0.2 s later, and above speed 5.
		if( dis < 400 && Vector3.Distance(WaterTran1.position,_LPOS)>fDis && (Time.time-ftime) > lifeTime && curMoveSpd > 5 )
		{
			Transform waterobj = GameMaster.Instance.getFreeWatereffect();
			Transform waterobj2 = GameMaster.Instance.getFreeWatereffect();
			
			Vector3 tmppos = WaterTran1.position;
			tmppos.y = GameMaster.Instance.waterEffectPos.position.y;
			WaterTran1.position = tmppos;
			waterobj.position = WaterTran1.position;
			
			tmppos = WaterTran2.position;
			tmppos.y = GameMaster.Instance.waterEffectPos.position.y;
			WaterTran2.position = tmppos;
			waterobj2.position = WaterTran2.position;
			
			Vector3 tmp = transform.eulerAngles;
			waterobj.eulerAngles = tmp;
			waterobj2.eulerAngles = tmp;	
			_LPOS =WaterTran1.position;
			ftime = Time.time;
		}
		

	}
	
	void checkunder()
	{
		Vector3 tmp = transform.localRotation.eulerAngles;
		// Local X or Z angles strictly between 70 and 320 count as tipped, so tilts up to 70 one
		// way or 40 the other are left alone.
		if(( tmp.z > 70 && tmp.z <320) || ( tmp.x > 70 && tmp.x <320) )
		{
			// Lerp clamps its factor to 1, so from 10 seconds of game time on the tank is set
			// fully upright in one step.
			transform.localRotation = Quaternion.Lerp(transform.localRotation,Quaternion.identity,Time.time * 0.1f);
		}
	}
	
	public void runStart(Vector3 fp, Quaternion fr, Vector3 dir, float spd, Vector3 tp, float rotspd)	//send by player avatar.
	{
		//if the distance between player and player avatar is too large, set player correct to his avatar.
		
		Vector3 ppos = transform.position; Vector3 fpos = fp; ppos.y = fpos.y = 0;
		if ( Vector3.SqrMagnitude(ppos-fpos) >= 0.02f)
		{	//sent out of bound,fix.
			// Moves 20% of the way to the reported position, height included. At x 0 with fp at x
			// 1, the tank lands at x 0.2.
			transform.position = transform.position * 0.8f + fp * 0.2f;
		}
		
		// Aims one second of travel past the reported position.
		targetPos = fp  + dir * spd * 1F;//预估包到达时的终点.
		targetRot = fr;
		
		curMoveDir = targetPos - transform.position; curMoveDir.Normalize();
		// targetPos already carries the sign of spd, so the stored speed stays positive. If the
		// target equals the current position, the normalized direction is zero and the tank stays
		// put.
		curMoveSpd = Mathf.Abs(spd);
		curTurnSpd = rotspd;
		
		//send by player.
		transform.rotation = fr;
		transform.forward = dir;
		
		// Sends the signed speed to child handlers such as the track texture scrollers. Nothing
		// fails if no child listens.
		BroadcastMessage("startWheel",spd,SendMessageOptions.DontRequireReceiver);
	}
	
	public void runStop(Vector3 tp, Quaternion tr)	//send by player avatar.
	{
		curMoveSpd = 0;
		curTurnSpd = 0;
		transform.position = tp;
		transform.rotation = tr;
		BroadcastMessage("stopWheel",SendMessageOptions.DontRequireReceiver);
	}
	
	public void setGrounded(Vector3 tp, Quaternion tr)	//send by player avatar.
	{
		Vector3 ppos = transform.position;
		
		ppos.y = tp.y;
		transform.position = ppos;
		transform.rotation = tr;
	}
	
	//send by player.
	public void fixPosition(Vector3 tp, Quaternion tr)
	{
		transform.position = tp;
		transform.rotation = tr;
	}
	
	public void setMoveState(Vector3 tp, Quaternion tr, float spd)
	{
		// The speed is stored as given, unlike in runStart, so a negative value makes isRunning
		// return false.
		curMoveSpd = spd;
		transform.position = tp;
		transform.rotation = tr;
	}
	
	public bool isRunning()
	{
		return curMoveSpd>0;
	}
	
	private void reset()
	{
		curMoveSpd = 0f;
		curTurnSpd = 0;
	}
	
	public void onPlayerDead()
	{
		reset();
	}

	public void onPlayerRespawn()
	{
		enabled = true; 
		Vector3 ppos = transform.position;
		ppos.y = GameMaster.Instance.posTran.position.y;
		transform.position = ppos;
		
	}

	public void runStartSimply(Vector3 fp, Quaternion fr, Vector3 dir, float spd, Vector3 tp, float rotspd)	//send by player avatar.
	{
		//if the distance between player and player avatar is too large, set player correct to his avatar.
		
		Vector3 ppos = transform.position; Vector3 fpos = fp; ppos.y = fpos.y = 0;
		if ( Vector3.SqrMagnitude(ppos-fpos) >= 0.02f)
		{	//sent out of bound,fix.
			transform.position = transform.position * 0.8f + fp * 0.2f;
		}
		
		targetPos = fp  + dir * spd * 1F;//预估包到达时的终点.
		// Keeps the target at the reported height, turns with LookAt instead of using fr, and
		// sends no wheel message.
		targetPos.y = fp.y;
		targetRot = fr;
		
		curMoveDir = targetPos - transform.position; curMoveDir.Normalize();
		curMoveSpd = Mathf.Abs(spd);
		curTurnSpd = rotspd;
		
		transform.LookAt( targetPos );
	}
}
