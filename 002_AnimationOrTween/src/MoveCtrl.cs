/*
 * Moves a tank from the on-screen left stick. FixedUpdate runs moveDirectly when the template
 * speed is positive. It turns the rigidbody, eases speed toward a stick-scaled target, moves the
 * SmoothFollow camera distance, spawns pooled water wakes, sets engine volume and moves the body.
 * rpcMoveState compares the current speed, turn speed and direction with the old values last sent,
 * throttles move-start packets and sends a stop at once. moveWithChangeForward and
 * moveOutOfControl are CharacterController-based movers, and moveTo sets up the out-of-control
 * target.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/MoveCtrl")]
public class MoveCtrl : MonoBehaviour {
	
	public float ftime = 0;
	
	public Vector3 _POS = Vector3.zero;
	public Vector3 _LPOS = Vector3.zero;
	/// <summary>
	/// lifeTime is the minimum gap between wake spawns and is recomputed every step from maxTime.
	/// </summary>
	public float lifeTime=0.2f, maxTime=1.0f;
	
	public float fDis = 5.0f;
	public float SPD = 2;
	public float speedFactor = 1.0f;
	public float baseGravity = 20;
	public float baseTurnSpeed = 1.0f;
	public float rpcInterval = 0.33f;
	
	/// <summary>
	/// Camera distances eased toward while driving forward, while reversing (moveBackDis is
	/// negated, so -50 gives 50) and while idle.
	/// </summary>
	public float moveForDis = 100.0f;
	public float moveBackDis = -50f;
	public float stopDis = 75f;
	
    public bool  outOfControl;
	/// <summary>
	/// Advances only on steps with a pending change, so the interval counts changed steps, not wall
	/// time.
	/// </summary>
	protected float rpcTimer = 0;
    protected float curMoveSpd;
    /// <summary>
    /// The old values hold what was last put in a packet; rpcMoveState compares the current values
    /// against them.
    /// </summary>
    protected float oldMoveSpd;
    protected float curTurnSpd;
    protected float oldTurnSpd;
    protected Vector3 curMoveDir;
    protected Vector3 oldMoveDir;
    protected bool  isGrounded;
	protected bool  oldGrouned;
    protected float curDropSpd;
    protected Vector3 ofcTargetPosition;
    protected GameUI gameGUI;
	protected GameData gameData;
	
	GameObject _warPos1;
	/// <summary>
	/// On first access, finds child 0 of body/_WarterEffect and deactivates it; later calls return
	/// the cached object.
	/// </summary>
	GameObject WaterPos1{
		get{
			if (null == _warPos1) {
				_warPos1 = transform.Find("body/_WarterEffect").GetChild(0).gameObject;
				_warPos1.SetActive(false);
			}
			return _warPos1;
		}
	}
	GameObject _warPos2;
	GameObject WaterPos2{
		get{
			if (null == _warPos2) {
				_warPos2 = transform.Find("body/_WarterEffect").GetChild(1).gameObject;
				_warPos2.SetActive(false);
			}
			return _warPos2;
		}
	}
	
	Transform _waterTran1;
	/// <summary>
	/// Wake spawn points; the spawn code snaps them to water height when a wake appears.
	/// </summary>
	Transform WaterTran1{
		get{
			if (null == _waterTran1) {
				_waterTran1 = transform.Find("body/_WarterEffect/_POS1");
			}
			return _waterTran1;
		}
	}
	
	Transform _waterTran2;
	Transform WaterTran2{
		get{
			if (null == _waterTran2) {
				_waterTran2 = transform.Find("body/_WarterEffect/_POS2");
			}
			return _waterTran2;
		}
	}
	
	GameObject _warterEffect;

	public AudioSource moveAudio;
	
	/// <summary>
	/// Stick x maps to world x and inverted stick y to world z. The header child is detached while
	/// the body turns, so it keeps its world rotation.
	/// </summary>
	protected void moveWithChangeForward() {
		float x = gameGUI.LeftStickPosition().x;
		float y = -gameGUI.LeftStickPosition().y;
		
		Vector3 inDir;
		inDir.x = x;
		inDir.y = 0;
		inDir.z = y;
		curMoveDir = inDir.normalized;
		// get the current move speed
		if (inDir.sqrMagnitude > 0) {
			curMoveSpd = gameData.template.speed;		
			Transform header = transform.FindChild("header");
			header.parent = null;
			transform.forward = curMoveDir;
			header.parent = transform;
		}
		else {
			curMoveSpd = 0;
		}
		// apply gravity
		if (isGrounded) {
			// Fall speed restarts from zero whenever grounded. With baseGravity 20 and deltaTime
			// 0.02, each step adds -0.4.
			curDropSpd = 0;
		}
		curDropSpd -= baseGravity * Time.deltaTime;
		
		Vector3 impulse = curMoveDir * curMoveSpd;
        impulse.y += curDropSpd;

        impulse *= Time.deltaTime;
        // Network state is compared before Move, using the position before this step's movement.
        rpcMoveState(transform.position);
        CollisionFlags flags = GetComponent<CharacterController>().Move(impulse);
        isGrounded = (flags & CollisionFlags.CollidedBelow) != 0;
        rpcDropState();

        if ((flags & CollisionFlags.CollidedSides) != 0) {
			sendFixPosition();
        }
	}

	Vector3 lastEulerAngle;
	// Set by a pause; the next focus change restores the angle kept then, once.
	bool bPaused;

	void OnApplicationPause()
	{
		lastEulerAngle = transform.localEulerAngles;
		bPaused = true;
		Debug.LogError("TEST\t\t\tOnApplicationPause");
	}

	void OnApplicationFocus()
	{
		if(!bPaused)
			return;
		bPaused = false;
		transform.localEulerAngles = lastEulerAngle;
		Debug.LogError("TEST\t\t\tOnApplicationFocus");
	}

    protected void moveDirectly() {
		float deltaTime = Time.deltaTime;
		
		float x = 0,y = 0;
		if(!SmoothFollow.i.BattleView){
			x = gameGUI.LeftStickPosition().x;
			y = gameGUI.LeftStickPosition().y;
		}

		// Overwritten each step: at deltaTime 0.02, full stick x turns 0.3° per step, which is 15°
		// per second.
		baseTurnSpeed = 15.0f * deltaTime;
		
		// Stick input is zeroed both in battle view and while outOfControl.
		if (outOfControl) {
			x = 0f;
			y = 0f;
		}
		
		SmoothFollow.i.rotRate = Mathf.Abs(x);
		
		// control the turn direction
		curTurnSpd = 0f;
		// Stick x within 0.3 of centre does not turn the tank.
		if (Mathf.Abs(x) > 0.3f) {
			curTurnSpd = baseTurnSpeed * x;
			Quaternion delta = Quaternion.Euler(0, curTurnSpd, 0);
			rigidbody.MoveRotation(rigidbody.rotation * delta);
		}

		curMoveDir = transform.forward;
      	curMoveDir.y = 0;
		
		// Template speed 10, SPD 2 and stick y -0.5 give a target of -10.
		float TargetMoveSpdMax = gameData.template.speed * SPD * y;
		
		if (y != 0) {
			if (SmoothFollow.i.moveMode == 0) {
				SmoothFollow.i.moveMode = 1;
			}
			
			if (y > 0) {
				SmoothFollow.i.distance = Mathf.Lerp(SmoothFollow.i.distance, moveForDis, Time.deltaTime);
	
				// Speed changes by at most 10·deltaTime per step: 0.2 at 0.02, so 0 to 20 takes
				// 100 steps.
				curMoveSpd = Mathf.MoveTowards(curMoveSpd, TargetMoveSpdMax, Time.deltaTime*10);
				
				if (curMoveSpd > 2) {
					WaterPos1.SetActive(true);
					WaterPos2.SetActive(true);
				}
			}
			else {
				SmoothFollow.i.distance = Mathf.Lerp(SmoothFollow.i.distance, -1*moveBackDis, Time.deltaTime);
			
				curMoveSpd = Mathf.MoveTowards(curMoveSpd, TargetMoveSpdMax, Time.deltaTime*10);
				
				if (curMoveSpd < -2) {
					WaterPos1.SetActive(false);
					WaterPos2.SetActive(false);
				}
			}
		}
		else {
			if (SmoothFollow.i.moveMode == 1) {
				SmoothFollow.i.moveMode = 0;
			}
			
			SmoothFollow.i.distance = Mathf.Lerp(SmoothFollow.i.distance, stopDis, Time.deltaTime);
			
			curMoveSpd = Mathf.MoveTowards(curMoveSpd, 0, Time.deltaTime*10);
			
			if (curMoveSpd <= 2) {
				WaterPos1.SetActive(false);
				WaterPos2.SetActive(false);
			}
		}
		
		
		// maxTime 1, speed 10 and target 20 give 1 - 10/400 = 0.975 seconds.
		lifeTime = maxTime * (1 - Mathf.Abs(curMoveSpd) / (TargetMoveSpdMax * TargetMoveSpdMax));
		// A new wake pair spawns only after the emitter has moved fDis, the interval has passed,
		// and, driving forward, speed exceeds 20% of the target.
		if (Vector3.Distance(WaterTran1.position, _LPOS) > fDis && Time.time - ftime > lifeTime  && TargetMoveSpdMax > 0 && (Mathf.Abs(curMoveSpd) > TargetMoveSpdMax * 0.2f)) {
			// Two pooled effects go to the snapped spawn points at water height and take the
			// tank's rotation. _LPOS and ftime then restart the distance and time checks.
			Transform waterEffect1 = GameMaster.Instance.getFreeWatereffect();
			Transform waterEffect2 = GameMaster.Instance.getFreeWatereffect();
			Vector3 temp = WaterTran1.position;
			temp.y = GameMaster.Instance.waterEffectPos.position.y;
			WaterTran1.position = temp;
			waterEffect1.position = WaterTran1.position;
			
			temp = WaterTran2.position;
			temp.y = GameMaster.Instance.waterEffectPos.position.y;
			WaterTran2.position = temp;
			waterEffect2.position = WaterTran2.position;
			
			Vector3 angles = transform.eulerAngles;
			waterEffect1.eulerAngles = angles;
			waterEffect2.eulerAngles = angles;

			_LPOS = WaterTran1.position;
			ftime = Time.time;
		}

		// Volume is speed as a fraction of the maximum: speed 10 against template 10 × SPD 2 gives
		// 0.5.
		moveAudio.volume = Mathf.Abs(curMoveSpd / (gameData.template.speed * SPD));

		rpcMoveState(transform.position);
		rigidbody.MovePosition(rigidbody.position + curMoveDir * curMoveSpd * deltaTime);
	}

	private void moveOutOfControl() {
		// Distances are measured flat. The move ends once the target is within one step (speed ×
		// deltaTime), and the tank then snaps onto it.
		Vector3 curPos = transform.position;
	      Vector3 tarPos = ofcTargetPosition;
	      curPos.y = tarPos.y = 0;
	      if ((curPos - tarPos).sqrMagnitude <= (Time.deltaTime * curMoveSpd) * (Time.deltaTime * curMoveSpd)) {
	          curMoveSpd = 0;
	          transform.position = ofcTargetPosition;
	          outOfControl = false;
	          return;
	      }
	      Vector3 impulse = curMoveDir * curMoveSpd;
	      impulse *= Time.deltaTime;
	      CollisionFlags flags = GetComponent<CharacterController>().Move(impulse);
	      isGrounded = (flags & CollisionFlags.CollidedBelow) != 0;
	      // Hitting a side stops the move and sends a stop packet with the current position.
	      if ((flags & CollisionFlags.CollidedSides) != 0) {
	          curMoveSpd = 0;
				sendMoveStop();
	          outOfControl = false;
	          return;
	      }	}
	
	void Start () {
		gameGUI = Camera.main.GetComponent("GameUI") as GameUI;
		gameData = transform.GetComponent("GameData") as GameData;
		outOfControl = false;
		
		curMoveSpd = 0;
		oldMoveSpd = curMoveSpd;
		curTurnSpd = baseTurnSpeed;
		oldTurnSpd = curTurnSpd;
		curMoveDir = transform.forward;
		oldMoveDir = curMoveDir;
		isGrounded = false;
		oldGrouned = true;
		
		ofcTargetPosition = Vector3.zero;
	}
	
	void FixedUpdate() {
		// A template speed of 0 or less leaves the tank still.
		if (gameData.template.speed > 0) {
			moveDirectly();
		}
	}
	
	public bool isRunning() {
		return curMoveSpd != 0;
	}
	
	/// <summary>
	/// Stores the target and speed, faces the body toward the target on the flat plane, and sends a
	/// start packet with the current position and the target.
	/// </summary>
	public void moveTo(Vector3 tp, float spd) {
		ofcTargetPosition = tp;
		curMoveSpd = spd;
		oldMoveSpd = spd;
		
		curMoveDir = (tp - transform.position).normalized;
		curMoveDir.y = 0;
		oldMoveDir = curMoveDir;
		Transform header = transform.FindChild("header");
		header.parent = null;
		transform.forward = curMoveDir;
		header.parent = transform;
		
		sendMoveStart(transform.position, tp);
	}
    
    public void onPlayerDead() {
        // Disabling the component stops FixedUpdate, so movement halts until onPlayerRespawn
        // enables it.
        enabled = false;
        outOfControl = false;
        curMoveSpd = 0;
        oldMoveSpd = curMoveSpd;
        curTurnSpd = 0;
        oldTurnSpd = curTurnSpd;
        curMoveDir = transform.forward;
        oldMoveDir = curMoveDir;
        isGrounded = false;
        oldGrouned = true;
        ofcTargetPosition = Vector3.zero;
        playMoveSound(false);
    }
	
	public void onPlayerRespawn() {
        enabled = true;
        Vector3 pos = transform.position;
        // Respawn puts the tank at the height of GameMaster's posTran, keeping x and z.
        pos.y = GameMaster.Instance.posTran.position.y;
		transform.position = pos;
        outOfControl = false;
        curMoveSpd = 0;
        oldMoveSpd = curMoveSpd;
        curTurnSpd = 0;
        oldTurnSpd = curTurnSpd;
        curMoveDir = transform.forward;
        oldMoveDir = curMoveDir;
        isGrounded = false;
        oldGrouned = true;
        ofcTargetPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Writes command, player id, speed, position, rotation quaternion, direction, target and turn
	/// speed. The old values are then synced so rpcMoveState sees no change until new input.
	/// </summary>
	private void sendMoveStart(Vector3 fp, Vector3 tp) {
		Packet pkt = new Packet(68);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MOVE_START);
		pkt.writeInt32(GameMaster.Instance.gameServer.myPlyData.id);
		pkt.writeFloat(curMoveSpd);
		pkt.writeVector3(fp.x, fp.y, fp.z);
        pkt.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
		pkt.writeVector3(curMoveDir.x, curMoveDir.y, curMoveDir.z);
		pkt.writeVector3(tp.x, tp.y, tp.z);
		pkt.writeFloat(curTurnSpd);
		GameMaster.Instance.gameServer.sentPacket(pkt);
		oldMoveSpd = curMoveSpd;
		oldMoveDir = curMoveDir;
		oldTurnSpd = curTurnSpd;
	}


	public void sendMoveStop() {
		Debuger.Log("sendMoveStop\t\t" + Time.time);
		Packet pkt = new Packet(36);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MOVE_END);
		pkt.writeInt32(GameMaster.Instance.gameServer.myPlyData.id);
		pkt.writeVector3(transform.position.x, transform.position.y, transform.position.z);
		pkt.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
		GameMaster.Instance.gameServer.sentPacket(pkt);
		// Only speed is synced here; direction and turn speed keep their last sent values.
		oldMoveSpd = curMoveSpd;
	}

	private void sendGrounded() {
		Packet pkt = new Packet(32);
        pkt.writeInt32((int)NetCode.CMD_RELAY.RELAY_GAME_GROUNDED);
		pkt.writeVector3(transform.position.x, transform.position.y, transform.position.z);
        pkt.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
	}
	
	private void sendFixPosition() {
		Packet pkt = new Packet(32);
        pkt.writeInt32((int)NetCode.CMD_RELAY.RELAY_GAME_FIX_POS);
		pkt.writeVector3(transform.position.x, transform.position.y, transform.position.z);
        pkt.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
	}
	
	private void playMoveSound(bool play) {
		// Does nothing without an AudioSource, and does not restart a clip that is already
		// playing.
		if (!audio) {
			return;
		}
		if (!play) {
			audio.Stop();
		} else {
			if (!audio.isPlaying) {
				audio.Play();
			}
		}
	}
	
	private void rpcMoveState(Vector3 fp) {
		bool send = false;
		// A speed change above 0.1 takes priority. Reaching exactly 0 stops the wheels and sound
		// and sends a stop at once, without throttling. Any other change restarts the wheels and
		// queues a start packet.
		if (Mathf.Abs(curMoveSpd - oldMoveSpd) > 0.1f) {
			if (curMoveSpd == 0) {
				BroadcastMessage("stopWheel", SendMessageOptions.DontRequireReceiver);
				playMoveSound(false);
				sendMoveStop();
			} else {
				if (oldMoveSpd == 0) {
					BroadcastMessage("startWheel", curMoveSpd, SendMessageOptions.DontRequireReceiver);
					playMoveSound(true);
					send = true;
				}
				else {
					BroadcastMessage("startWheel", curMoveSpd, SendMessageOptions.DontRequireReceiver);
					playMoveSound(curMoveSpd != 0);
					send = true;
				}
			}
		} else if (Mathf.Abs(curTurnSpd - oldTurnSpd) > 0.1f || Vector3.Angle(curMoveDir, oldMoveDir) > 0.1f) {
			send = true;
		}
		
		if (send) {
			// The old values stay unsynced until a packet goes out, so the change stays pending.
			// With rpcInterval 0.33 and deltaTime 0.02, the timer passes the interval after 17
			// pending steps and sends on the 18th.
			if(rpcTimer >= rpcInterval){
				sendMoveStart(fp, transform.position);
				rpcTimer = 0;
			}else{
				rpcTimer += Time.deltaTime;
			}
		}
	}

	private void rpcDropState() {
		// Acts only on transitions, and only landing builds a grounded packet. Start sets the old
		// value to true, so a tank that starts airborne records the change on its first step.
		if (oldGrouned != isGrounded) {
			if (isGrounded) {
				sendGrounded();
			}
			oldGrouned = isGrounded;
		}
	}	
}
