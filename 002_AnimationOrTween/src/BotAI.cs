/*
 * Drives one tank, either AI-controlled or player-controlled, in single or networked play. Each
 * frame Update advances the death state and, for a live AI tank with a nonzero aiLevel, runs a
 * decision tick every aiInterval seconds. The tick picks path nodes from PathManager, sets
 * tarRotation for a per-frame heading lerp, and issues moves through MoveSimulator and shots
 * through FireCtrl, usually aimed at the static mainPlayer. Net-tester bots instead run lv2AI,
 * which scans the static players map and sends move packets over the tester connection. mDead runs
 * 0 (alive), 1 (wreck, from onDead) and 2 (ghost, from beGhost), and onRespawn restores physics
 * and components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotAI : MonoBehaviour
{
	
	public Material smashMaterial;
	public int aiLevel;
	public int rank;
	public int playerID;
	public bool isPlayerCtrled;
	public bool isMainPlayer;
	public bool isSingleGame;
	public bool isNetTester;
	public int testerIndex;
	
	public MoveCtrl moveCtrl;
	public MoveSimulator moveSimulator;
	public FireCtrl fireCtrl;
	public GameData gameData;
	
	/// <summary>
	/// Read by lv2AI: unless it equals 2, a player on this tank's own layer is skipped as a target.
	/// </summary>
	public static int winMode;
	/// <summary>
	/// Static, so it is shared by every BotAI; lv2AI does nothing while it holds one entry or
	/// fewer.
	/// </summary>
	public static Dictionary<int, GameMaster.Player> players;
	
	protected float sightRange = 1000.0f;
	/// <summary>
	/// Decision ticks run about three times a second, while the rotation lerp in AIForSingleMode2
	/// still runs every frame.
	/// </summary>
	protected float aiInterval = 0.333f;
	
	protected float mAITimer;
	
	protected Transform mTargetPlayer;
	protected Transform mLastKiller;
	
	/// <summary>
	/// 0 while alive, 1 from onDead until beGhost, 2 as a ghost until respawn or onRespawn resets
	/// it.
	/// </summary>
	protected int mDead;
	protected float mDeathTimer;
	/// <summary>
	/// Seconds spent in state 1 before updateDeath calls beGhost, or ends a single game for the
	/// main player.
	/// </summary>
	public float deadBodyTime = 4.0f;
	/// <summary>
	/// Start forces this back to 20. It is measured from the moment of death, because beGhost does
	/// not reset mDeathTimer: a ghost respawns 20 s after dying, not 20 s after becoming a ghost.
	/// </summary>
	public float respawnTime = 20.0f;
	protected Vector3 mTargetPosition = Vector3.zero;
	
	protected bool mPaused;
	
	/// <summary>
	/// Static and dereferenced without a null check by FireAI, FindPathNode and ZJAI2, so it must
	/// be assigned before any level 1 to 3 bot ticks.
	/// </summary>
	public static Transform mainPlayer = null;
	public Transform   smash_prefab;
	public Transform   smoke_prefab;
	
	private BoxCollider _boxcollider;
	/// <summary>
	/// Looks up the child "body/Body" once and caches it for the single-game collision damage.
	/// </summary>
	public BoxCollider BOXCOLLIDER
	{
		get
		{
			if(null == _boxcollider)
			{
				_boxcollider = transform.Find("body/Body").GetComponent<BoxCollider>();
			}
			
			return _boxcollider;
		}
	}
	
	/// <summary>
	/// fadeOutTempSmashImpl lowers it by 0.02 per call from 1 to 0.
	/// </summary>
	public float curFadeOutTempSmashAlpha = 1.0f;
	
	/// <summary>
	/// deltarate is the per-frame Quaternion.Lerp factor. ZJAI2 sets it to 2 to 5 times the base,
	/// so the turn gets faster when stopping, charging or retreating.
	/// </summary>
	public float baseDeltaRate = 0.001f;
	public float deltarate = 0.001f;
	/// <summary>
	/// Engagement radius: chase below 450, stop and turn below 270 (0.6×), fire below 427.5
	/// (0.95×).
	/// </summary>
	private float warnDis = 450.0f;
	public float disToMainPlayer;
	private float reFindMainPlayerSpan = 30.0f;
	/// <summary>
	/// Shared between ticks. The per-frame rotation lerp only runs once a tick has set it to a
	/// nonzero vector.
	/// </summary>
	private Vector3 dir=new Vector3();
	public Quaternion tarRotation=Quaternion.identity;
    /// <summary>
    /// Chooses whether ZJAI2 steps to a node's m_next or its m_parent on arrival.
    /// </summary>
    enum MOVEDIRECTION{
		BACK=0,
		FORWARD=1
	}
	MOVEDIRECTION CURMOVEDIR=MOVEDIRECTION.FORWARD;

	/// <summary>
	/// trackSpan is how long a SetTarget chase lasts. trackTimer is the wait after a chase ends
	/// before a rank-0 bot locks on to the main player again: 60 at first, then 30 to 300 from
	/// ResetTrackEnemyTimer.
	/// </summary>
	private float trackSpan=30;
	private float trackTimer=60;
	private float lastFireTime=0;
	private float lastRotateTurretTime=0;
	private float farAwayTime=0;
	/// <summary>
	/// Retreat mode: set by ZJAI2 at low health, cleared only in onRespawn.
	/// </summary>
	public bool bFarAway=false;
	public bool bReFindPath=false;
	private bool bMainPlayerDead=false;
	private float mainPlayerDeadTime=0;
	void Start ()
	{
		mTargetPosition = Vector3.zero;
		respawnTime = 20.0f;
		deltarate = baseDeltaRate;
	}

	/// <summary>
	/// Pause returns first, so a paused wreck's death timer does not advance. updateDeath still
	/// runs for player-controlled tanks, which then return before the AI.
	/// </summary>
	void Update ()
	{
		if (mPaused) {
			return;
		}
		updateDeath ();
		
		if (mDead != 0 || isPlayerCtrled || aiLevel == 0) {
			return;
		}
		AIForSingleMode2 ();
		
	}
	
	private Transform _target;
	private bool bTrackAtt=false;
	float attTime=0;
	float endTrackTime=0;
	
	public Transform _TARGET
	{
		get{ return _target;}
		set{_target=value;}
	}
	
	/// <summary>
	/// bTrackAtt makes ZJAI2 chase mainPlayer at any distance until trackSpan elapses. The stored
	/// _target is what randomAction aims at.
	/// </summary>
	public void SetTarget(Transform target)
	{
		_target=target;
		bTrackAtt=true;
		attTime=Time.time;
	}
	
	void ResetTrackEnemyTimer()
	{
		trackTimer=UnityEngine.Random.Range(30f, 300f);
	}
	
	/// <summary>
	/// Rotation is eased every frame, but the decisions below run only when mAITimer passes
	/// aiInterval; at 60 fps that is roughly every 20th frame.
	/// </summary>
	void AIForSingleMode2()
	{
		if (dir != Vector3.zero) {		
			transform.rotation=Quaternion.Lerp(transform.rotation,tarRotation,deltarate);
		}
		if (mAITimer < aiInterval) {
			mAITimer += Time.deltaTime;
			return;
		}
		mAITimer = 0;
		// A load-test bot of this host's NetTester runs the test AI, its moves sent on its own connection.
		if(isNetTester){
			lv2AI();
			return;
		}
		// aiLevel 2 only moves, 1 only fires and 3 does both; 0 is filtered out in Update. A tick
		// that had to pick a node does not also move, so movement starts on the next tick.
		if(aiLevel==2 || aiLevel==3){
			if((null==curNode || bReFindPath)){
				curNode =FindPathNode();
			}
			else{
				ZJAI2();
			}
		}
		if(aiLevel==1 || aiLevel==3){
			FireAI();
		}
	}
	

	void FireAI()
	{
		// No shots or turret turns while the main player is dead.
		bool dead = mainPlayer.GetComponent<GameData> ().dead;
		if (dead) {
			return;
		}
		float distance = Vector3.Distance (mainPlayer.position, transform.position);
		// Random.Range(0,100) on ints yields 0 to 99, so the chance check passes on 69 of 100
		// values. The shot is also held until template.htime seconds have passed since
		// lastFireTime.
		if (distance < warnDis * 0.95f && UnityEngine.Random.Range (0, 100) > 30f && lastFireTime + gameData.template.htime < Time.time) {
			fireCtrl.autoFire (transform.position);
			lastFireTime = Time.time;
		}
		// The turret tracks the main player over a slightly larger radius than the firing one,
		// with the same 69% chance.
		if (distance < warnDis && UnityEngine.Random.Range (0, 100) > 30f) {
			fireCtrl.UpdateTurret (mainPlayer.position);
			lastRotateTurretTime = Time.time;
		}
	}
	
	/// <summary>
	/// A null curNode makes the next tick call FindPathNode instead of moving.
	/// </summary>
	public PathNode curNode=null;
	public PathNode lastNode=null;
	
	//无自己，去寻找一个路网节点
	PathNode FindPathNode(){
		//一定范围内的节点
		Vector3 cur=transform.position;
		PathNode rstNode=null;
		Vector3 cp=Vector3.zero;
		//能看到主角的路网
		Vector3 dirMainPlayerTurret=transform.position-mainPlayer.position;
		
		// Starting from 0 makes the loop keep the node farthest from the main player (retreat).
		// Starting from infinity makes it keep the nearest node to this tank.
		float maxDis=0;
		if(bFarAway){
			maxDis=0;
		}else{
			maxDis=float.PositiveInfinity;
		}
		// Only paths built for this tank's rank are candidates.
		foreach(BuildPath bp in PathManager.i.pathManager){
			if(bp.tarRank!=rank){
				continue;
			}
			foreach(PathNode pn in bp.pathNodeList){
				//检测链接
				cp=pn.transform.position;
				// The node is flattened to the tank's height, so the linecast is horizontal; a
				// blocked node is skipped.
				cp.y=cur.y;
				if(Physics.Linecast(cur,cp,67109632)){
					continue;
				}
				if(bFarAway){
					float dis=Vector3.Distance(mainPlayer.position,pn.transform.position);
					if(dis>maxDis){
						
						rstNode=pn;
						maxDis=dis;

						//及去找除了能看到主角的路网节点 和 相邻节点外的路网节点。
						Vector3 dirMainPlayerPoint=pn.transform.position-mainPlayer.position;
						// For a node within 90° of the tank's own bearing from the main player,
						// CURMOVEDIR keeps its previous value. Otherwise the tank walks toward
						// whichever neighbour lies farther from the player; both m_next and
						// m_parent must exist here.
						float angle=Vector3.Angle(dirMainPlayerTurret,dirMainPlayerPoint);
						if(Mathf.Abs(angle)<90.0F){
							continue;	
						}
						float disC1=Vector3.Distance(mainPlayer.position,pn.m_next.transform.position);
						float disC2=Vector3.Distance(mainPlayer.position,pn.m_parent.transform.position);
						if(disC1>disC2){
							CURMOVEDIR=MOVEDIRECTION.FORWARD;
						}else{
							CURMOVEDIR=MOVEDIRECTION.BACK;
						}
					}
				}else{
					float dis=Vector3.Distance(transform.position,pn.transform.position);
					if(dis<maxDis){
						
						rstNode=pn;
						maxDis=dis;
					}
				}
			}
		}
		// Clears the request, and turns the tank to face directly away from the main player; the
		// guard avoids LookRotation on a zero vector.
		bReFindPath=false;
		if(Vector3.zero!=dirMainPlayerTurret){
		tarRotation=Quaternion.LookRotation(dirMainPlayerTurret);
		}
		// Null when no node of this rank is in clear view; the next tick simply searches again.
		return rstNode;
	}

	/// <summary>
	/// Stops within 500 of the main player. Otherwise it heads for curNode at 5× template speed,
	/// advances to m_next within 65, and asks for a new path when something is hit 300 ahead.
	/// </summary>
	void MoveAI(){
		dir= mainPlayer.position-transform.position;
		dir.y=0;
		disToMainPlayer=dir.magnitude;
		if(disToMainPlayer<500){
			moveSimulator.runStop(transform.position, transform.rotation);
		}else{
			Vector3 p=curNode.transform.position;
			dir= p-transform.position;
			dir.y=0;
			float dis=dir.magnitude;
			if(dis<65){
				curNode=curNode.m_next;
			}
			else{
				tarRotation=Quaternion.LookRotation(dir);
				moveSimulator.runStartSimply(transform.position, transform.rotation, transform.forward, gameData.template.speed*5, p, 0);
				if(Physics.Raycast(transform.position,transform.TransformDirection(Vector3.forward), 300, 768)){
					bReFindPath=true;
				}
			}
		}
	}

	void FindPathWithAILevel(){
		
	}
	
	/// <summary>
	/// Same throttling as AIForSingleMode2, but every tick goes straight to ZJAI2 regardless of
	/// aiLevel.
	/// </summary>
	void AIForSingleMode1 ()
	{
		if (dir != Vector3.zero) {		
			transform.rotation=Quaternion.Lerp(transform.rotation,tarRotation,deltarate);
		}
		if (mAITimer < aiInterval) {
			mAITimer += Time.deltaTime;
			return;
		}
		mAITimer = 0;
		ZJAI2 ();
	}
	
	/// <summary>
	/// Same selection as FindPathNode, but over every path regardless of rank. It leaves
	/// bReFindPath and tarRotation unchanged.
	/// </summary>
	PathNode FindPath()
	{
		float maxDis=0;
		if(bFarAway){
			maxDis=0;
		}else{
			maxDis=float.PositiveInfinity;
		}

		PathNode rstNode=null;
		Vector3 cp=Vector3.zero;
		
		Vector3 cur=transform.position;

		Vector3 dirMainPlayerTurret=transform.position-mainPlayer.position;
		foreach(BuildPath bp in PathManager.i.pathManager){
			foreach(PathNode pn in bp.pathNodeList){
				//检测链接
				cp=pn.transform.position;
				cp.y=cur.y;
				if(Physics.Linecast(cur,cp,67109632)){
					continue;
				}
				if(bFarAway){
					float dis=Vector3.Distance(mainPlayer.position,pn.transform.position);
					if(dis>maxDis){
						
						rstNode=pn;
						maxDis=dis;

						//及去找除了能看到主角的路网节点 和 相邻节点外的路网节点。
						Vector3 dirMainPlayerPoint=pn.transform.position-mainPlayer.position;
						float angle=Vector3.Angle(dirMainPlayerTurret,dirMainPlayerPoint);
						if(Mathf.Abs(angle)<90.0F){
							continue;	
						}
						float disC1=Vector3.Distance(mainPlayer.position,pn.m_next.transform.position);
						float disC2=Vector3.Distance(mainPlayer.position,pn.m_parent.transform.position);
						if(disC1>disC2){
							CURMOVEDIR=MOVEDIRECTION.FORWARD;
						}else{
							CURMOVEDIR=MOVEDIRECTION.BACK;
						}
					}
				}else{
					float dis=Vector3.Distance(transform.position,pn.transform.position);
					if(dis<maxDis){
						
						rstNode=pn;
						maxDis=dis;
					}
				}
			}
		}

		return rstNode;
	}
	
	/// <summary>
	/// Main path-following tick. It either picks a node, or steers toward curNode and then chooses
	/// between chasing, retreating and patrolling.
	/// </summary>
	void ZJAI2(){
		if(bReFindPath || null==curNode){
			 curNode =FindPathNode();
			bReFindPath=false;
			if(bFarAway){
				// farAwayTime records when the retreat path was chosen.
				farAwayTime=Time.time;
			}
		}
		else{
			//先行路径节点
			Vector3 dest=curNode.transform.position;
			//当前方向
			dir=dest-transform.position;
			dir.y=0;
			tarRotation=Quaternion.LookRotation(dir);
			float dis=dir.magnitude;
			// Within 20 units the next node is taken in CURMOVEDIR; dest still holds the reached
			// node for this tick's move.
			if(dis<20){
				if(CURMOVEDIR==MOVEDIRECTION.FORWARD){
					curNode=curNode.m_next;
				}else{
					curNode=curNode.m_parent;
				}
			}	
			float dis2_main_player=Vector3.Distance(mainPlayer.position,transform.position);
			
			// Example: SetTarget at t=100 ends the chase on the first tick after t=130 and
			// requests a new path. With trackTimer 60, a rank-0 bot locks on again after about
			// t=190.
			if(bTrackAtt && attTime+trackSpan<Time.time){
				bTrackAtt=false;
				bReFindPath=true;
				endTrackTime=Time.time;
			}else if(rank==0 && endTrackTime+trackTimer<Time.time){
				//重新锁定主角
				SetTarget(mainPlayer);
				ResetTrackEnemyTimer();
			}
			
			//追着主角打
			bool dead = mainPlayer.GetComponent<GameData> ().dead;
			// Chase while close or tracking, unless retreating or the main player is dead. The
			// heading points at the player, but movement still targets the path node dest.
			if((dis2_main_player<warnDis || bTrackAtt) && !bFarAway && !dead){
					dir=mainPlayer.position-transform.position;
					dir.y=0;
					tarRotation=Quaternion.LookRotation(dir);
					// Below 270 the tank halts and only turns. Otherwise it turns faster and runs
					// at 5× speed, re-pathing if a wall lies within 150 ahead.
					if(dis2_main_player<warnDis*0.6f){
						deltarate=baseDeltaRate*2;
						moveSimulator.runStop(transform.position, transform.rotation);
					}
					else{
						deltarate=baseDeltaRate*3;
						if(Physics.Raycast(transform.position,transform.forward, 150, 67109632)){
							bReFindPath=true;
						}
						moveSimulator.runStartSimply(transform.position, transform.rotation, transform.forward, gameData.template.speed*5, dest, 0);
					}
			}
			else if(bFarAway){
				// Retreat runs at 5 × 0.4 = 2× template speed and re-paths if anything is within
				// 500 along dir.
				if(Physics.Raycast(transform.position,dir, 500, 67109632)){
					bReFindPath=true;
				}
				moveSimulator.runStartSimply(transform.position, transform.rotation, transform.forward, gameData.template.speed*5*0.4f, dest, 0);
				
			}else{
				if(dead){
					deltarate=baseDeltaRate*4;
				}else{
					deltarate=baseDeltaRate*2;
				}
				// Patrol at plain template speed. The turn is faster while the main player is
				// dead.
				moveSimulator.runStartSimply(transform.position, transform.rotation, transform.forward, gameData.template.speed, dest, 0);
			}	
			
			// Example: maxHealth 100 and health 29 switches to retreat once, with the fastest turn
			// and a fresh far-away path. The mode then stays on until onRespawn.
			PlayerTmpl tempPT= GetComponent<GameData>().template;
			if(tempPT.health<tempPT.maxHealth*0.3f&&!bFarAway){
				deltarate=baseDeltaRate*5;
				bFarAway=true;
				bReFindPath=true;
			}
			if(dead)
				return;
		}
	}
	//路点AI
	void ZJAI ()
	{
		Vector3 curPos=transform.position;
		
		// Re-picks the globally nearest node other than curNode when there is none, when a new
		// path is requested, or once more than 6 nodes have been walked.
		if (null == curNode || bReFindPath || nodeCount > 6) {
			mTargetPosition=Vector3.zero;
			float maxDis=float.PositiveInfinity;
			
			foreach(BuildPath p in PathManager.i.pathManager){
				//选择当前的周围距离为0的路线
				if(null!=curdPath && curNode==p){
					continue;
				}
				foreach(PathNode pn in p.pathNodeList){
					//露着节点
					if(pn==curNode){
						continue;
					}
					float dis=Vector3.Distance(transform.position,pn.transform.position);
					if(dis<maxDis){
						curNode=pn;
						maxDis=dis;
					}else{
						continue;
					}
					
					
					
				}
			}
			//选择最近的
			lastNode=curNode;
			curdPath=(curNode.transform.parent).GetComponent<BuildPath>();
			mTarPos=curNode.transform.position;
			mTarPos.y=curPos.y;
			bStop=false;
			findPathTime=Time.time;
			if(bReFindPath){
				bReFindPath=false;
				bMoveAlongNewPath=true;
			}
		} else {
			Vector3 targetPositionMainPlayer=mainPlayer.position-transform.position;

			float sqr_main_player=targetPositionMainPlayer.sqrMagnitude;
			//远离主角
			if(sqr_main_player>300.0F*300.0F||bMoveAlongNewPath){

				if(bMoveAlongNewPath && findPathTime+10.0f<Time.time){
					bMoveAlongNewPath=false;
				}
				Vector3 dirTarCur=mTarPos-transform.position;
				dirTarCur.y= transform.position.y;
				
				moveTester(mTarPos,dirTarCur);
				float dis=dirTarCur.magnitude;
				if(dis<20.0f){
					//3D运动到达这个节点
					//此时更换指引节点
					lastNode=curNode;
					curNode=curNode.m_next;
					mTarPos=curNode.transform.position;
					nodeCount++;
					mTarPos.y=curPos.y;
					bStop=false;
				}
			}
			//看到了主角
			else if(sqr_main_player>250.0F*250.0F){
				//浏览主角
				targetPositionMainPlayer.y=mainPlayer.position.y;
				moveTester(mainPlayer.position,targetPositionMainPlayer);
				
				bStop=false;
				
			}else if (!bStop){
				stopTester();
				bStop=true;
				stopTime=Time.time;
			}
			else if(stopTime+300<Time.time && !bReFindPath){
				bReFindPath=true;
			}
			// The turret turns at 50% odds within 500 units, and autoFire is attempted on every
			// tick.
			if(UnityEngine.Random.Range(0, 100) > 50 && sqr_main_player <= 500 * 500) {
				fireCtrl.UpdateTurret (mainPlayer.position);
			}
			fireCtrl.autoFire (transform.position);
		}
	}
	
	/// <summary>
	/// Components are toggled only while alive, so a wreck's components stay as onDead left them;
	/// mPaused alone gates Update.
	/// </summary>
	public void onPaused (bool b)
	{
		mPaused=b;
		
		if (mDead == 0) {
			fireCtrl.enabled = !b;
			gameData.enabled = !b;
			moveSimulator.enabled = !b;
			if (isMainPlayer) {
				moveCtrl.enabled = !b;
			}
		}
	}
	
	public void onDead(Transform killer)
	{
		mDead = 1;
		if (rigidbody) {
			rigidbody.isKinematic = true;
		}
		// The float animation is removed and the body collider disabled, so the wreck no longer
		// bobs or collides.
		Destroy(transform.Find ("body").GetComponent<AnimationFloat> ());

		transform.Find ("body/Body").GetComponent<BoxCollider> ().enabled = false;
		
		SetTankBlack ();
		mDeathTimer = 0;
		mLastKiller=killer;
		
		// Shared cleanup comes before the branch: the main player's input stops through moveCtrl,
		// and a bot's stops through moveSimulator.
		gameData.onPlayerDead ();
		fireCtrl.resetCD ();
		fireCtrl.enabled = false;
		if (isMainPlayer) {
			moveCtrl.onPlayerDead ();
			PlayChineseSound.i.PlayBattleSound(11);
		}
		else{
			moveSimulator.onPlayerDead();
		}
		// Passes on 11 of the 100 possible values (89 to 99).
		if(UnityEngine.Random.Range(0, 100) > 88){
			useLandMine();
		}
	}
	
	public void hideBloodViewport(){
		//为主角子弹支持
		if(transform==GameMaster.Instance.getMainPlayer()){
			ChangeViewPort.ResetViewport();
		}
	}
	
	/// <summary>
	/// Burning死亡用协程来实现控制坦克的变黑效果。
	/// </summary>
	/// <returns>The dead effect.</returns>
	IEnumerator PlayDeadEffect()
	{
		SetTankBlack();
		
		yield return new WaitForSeconds(0.5F);
	}
	
	/// <summary>
	/// Swaps every material on child MeshRenderers to smashMaterial's shader with a
	/// half-transparent grey, skipping the shield, shadow, name and "Mark" objects.
	/// Renderer.materials hands back per-renderer instances, so other tanks keep their look.
	/// </summary>
	public void SetTankBlack(){
		//1. 设置自己的坦克变灰
		MeshRenderer[] meshRenderArray = transform.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in meshRenderArray) {
			if (mr.gameObject.name == "shield" || mr.gameObject.name == "shadow" ||
			    mr.gameObject.name == "name" || mr.gameObject.tag == "Mark") {
				continue;
			}
			foreach (Material m in mr.materials) {
				smashMaterial.mainTexture = m.mainTexture;
				m.shader = smashMaterial.shader;
				Color c = new Color (0.23529412f, 0.23529412f, 0.23529412f);
				c.a = 0.5F;
				m.SetColor ("_Color", c);
			}
		}
	}
	
	//持续5秒缓慢淡出残骸的alpha，由1到0.	
	public void fadeOutTempSmash() {
		// Cancelling first makes a repeated call restart the fade from 1 instead of running two
		// repeats at once.
		CancelInvoke("fadeOutTempSmashImpl");
		
		curFadeOutTempSmashAlpha = 1.0f;
		
		InvokeRepeating("fadeOutTempSmashImpl", 0f, 0.1f);
	}
	
	/// <summary>
	/// Called every 0.1 s: 50 calls of 0.02 take the alpha from 1 to 0 in about 5 s, then it
	/// cancels itself. It only updates the field.
	/// </summary>
	public void fadeOutTempSmashImpl() {
		curFadeOutTempSmashAlpha -= (float)0.02;
		
		curFadeOutTempSmashAlpha = Mathf.Max(0, curFadeOutTempSmashAlpha);
		
		if (curFadeOutTempSmashAlpha <= 0) {
			CancelInvoke("fadeOutTempSmashImpl");
		}
	}
	
	/// <summary>
	/// Enters state 2, starts the sinking animation, sleeps the body and reports the ghost along
	/// with mLastKiller to GameMaster.
	/// </summary>
	public void beGhost()
	{
		mDead = 2;
		transform.Find("body").GetComponent<AnimationSink>().enabled=true;
		if(isMainPlayer){
			PlayChineseSound.i.PlayBattleSound(10);
		}
		gameData.onPlayerGhost();
		rigidbody.Sleep();
		
		GameMaster.Instance.onPlayerGhost(transform,mLastKiller);
	}
	
	/// <summary>
	/// Clearing bFarAway and curNode makes the AI start a fresh path search in normal mode.
	/// Velocities are zeroed before mDead returns to 0.
	/// </summary>
	public void onRespawn()
	{
		bFarAway=false;
		curNode=null;
		if (rigidbody) {
			rigidbody.isKinematic = false;
		}
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		
		mDead = 0;
		mDeathTimer = 0.0f;
		
		transform.rigidbody.WakeUp();
		transform.rigidbody.useConeFriction = false;
		
		fireCtrl.enabled = true;
		
		gameData.onPlayerRespawn();
		if(isMainPlayer){
			moveCtrl.onPlayerRespawn();
		}else{
			moveSimulator.onPlayerRespawn();
		}
		BroadcastMessage("stopWheel",null,SendMessageOptions.DontRequireReceiver);
	}
	
	public void respawn()
	{
		mDead = 0;
		mDeathTimer = 0.0f;
		
		GameMaster.Instance.onPlayerRespawn(transform);
	}
	
	/// <summary>
	/// Example in a networked game: the wreck becomes a ghost once the timer passes 4 s and
	/// respawns at 20 s. In a single game only the main player's death acts, ending the game, and
	/// the timer keeps counting.
	/// </summary>
	protected void updateDeath()
	{
		if(mDead==0){
			return;
		}
		if (mDeathTimer >= deadBodyTime && mDead==1) {
			if (GameMaster.Instance.singleGame) {
				if(mainPlayer == transform){
					GameMaster.Instance.onGameOver ();
				}
			} else {
				beGhost();
			}
		}
		if (!GameMaster.Instance.singleGame && mDeathTimer >= respawnTime && mDead==2) {
			respawn();
		} else {
			mDeathTimer += Time.deltaTime;	
		}
	}	
	
	/// <summary>
	/// Picks up to childCount random road points, repeats possible, and keeps the first one farther
	/// than 500 with a clear line. If none qualifies, the old target stays.
	/// </summary>
	protected void randomAction()
	{
		const int mask = -769;
		RaycastHit hit;

		Vector3 distance = mTargetPosition - transform.position;
		distance.y = 0.0f;
		if (mTargetPosition.sqrMagnitude == 0 || distance.sqrMagnitude <= 80.0f * 80.0f) 
		{
			Vector3 targetPosition = Vector3.zero;
			Vector3 myPosition = transform.position;
			for (int i=0; i<GameMaster.Instance.RoadPoint.childCount; ++i) {
                int index = UnityEngine.Random.Range(0, GameMaster.Instance.RoadPoint.childCount);
				targetPosition = GameMaster.Instance.RoadPoint.GetChild(index).position;
				targetPosition.y = myPosition.y;
				if ((targetPosition - transform.position).sqrMagnitude <= 500.0f * 500.0f) {
					continue;
				}
				if (!Physics.Linecast(myPosition, targetPosition, out hit, mask)) {
					mTargetPosition = targetPosition;
					break;
				}
			}
		}

		Vector3 distance2 = _target.position - transform.position;

		bool bCanFire = false;
		bool bCanMove = false;
		const float fireDistance = 800.0f;
		const float moveDistance = 600.0f;
		const float stopDistance = 350.0f;

		// 140 is taken off the range: a target 700 away gives dis 560, so the turret aims and
		// autoFire may shoot. The tank stops once the target is nearer than 490 (dis below 350).
		// _target must be set.
		float dis = distance2.magnitude - 140.0f;

		if (dis < fireDistance) {
			mTargetPosition = _target.position;
			bCanFire = true;
		}
		if (dis < moveDistance) {
			bCanMove = true;
		}
		
		if(bCanFire && UnityEngine.Random.Range(0, 100) > 50) 
		{
			fireCtrl.UpdateTurret(_target.position);
		}
		if(bCanMove && UnityEngine.Random.Range(0, 100) > 50) 
		{
			fireCtrl.autoFire(mTargetPosition);
		}
		
		if (mTargetPosition.sqrMagnitude != 0) {
			Vector3 targetDirection = mTargetPosition - transform.position;
			targetDirection.y = 0.0f;

			if(dis < stopDistance) {
				stopTester();
			}else {
				moveSimulator.runStartSimply(transform.position, transform.rotation, targetDirection.normalized, gameData.template.speed, mTargetPosition, 0.0f);
			}
		}
	}

	/// <summary>
	/// Earlier variant: it re-picks road points only on arrival within 1 unit, needs them 180 away,
	/// and fires straight ahead without a target.
	/// </summary>
	protected void randomAction_OLD()
	{
		const int mask = -769;
		RaycastHit hit;

		Vector3 distance = mTargetPosition - transform.position;
		distance.y = 0.0f;
		if (mTargetPosition.sqrMagnitude == 0 || distance.sqrMagnitude <= 1.0) 
		{
			Vector3 targetPosition = Vector3.zero;
			Vector3 myPosition = transform.position;
			for (int i=0; i<GameMaster.Instance.RoadPoint.childCount; ++i) {
				int index = UnityEngine.Random.Range(0, GameMaster.Instance.RoadPoint.childCount);
				targetPosition = GameMaster.Instance.RoadPoint.GetChild(index).position;
				targetPosition.y = myPosition.y=0.6f;
				if ((targetPosition - transform.position).sqrMagnitude <= 180.0f * 180.0f) {
					continue;
				}
				if (!Physics.Linecast(myPosition, targetPosition, out hit, mask)) {
					mTargetPosition = targetPosition;
					break;
				}
			}
		}

		if(UnityEngine.Random.Range(0, 100) > 50) 
		{
			fireCtrl.autoFire(transform.position + transform.forward*10f);
		}

		if (mTargetPosition.sqrMagnitude != 0) {
			Vector3 targetDirection = mTargetPosition - transform.position;
			targetDirection.y = 0.0f;
			moveSimulator.runStartSimply(transform.position, transform.rotation, targetDirection.normalized, gameData.template.speed, mTargetPosition, 0.0f);
		}
	}

	/// <summary>
	/// Engages the first enemy the enumeration yields that is alive, not this tank, on another
	/// layer (unless winMode is 2), not stealthed, within sightRange, and clear of a radius-1
	/// sphere cast from 1.5 above the tank.
	/// </summary>
	protected void lv2AI() {
		if (players.Count <= 1) {
			return;
		}
		const int mask = -769;
		GameData playerGameData = null;
		Vector3 myPos = transform.position + new Vector3(0.0f, 1.5f, 0.0f), distance = Vector3.zero;
		foreach(KeyValuePair<int, GameMaster.Player> p in players) {
			playerGameData = p.Value.ts.GetComponent<GameData>();
            if(playerGameData.dead || p.Value.ts == transform) {
				continue;
			}
			if(winMode != 2 && p.Value.ts.gameObject.layer == transform.gameObject.layer) {
				continue;
			}
			if(playerGameData.hasAura(GameAura.Type.Stealth)) {
				continue;
			}
			
			distance = p.Value.ts.position - transform.position;
            if(distance.sqrMagnitude > sightRange * sightRange) {
                continue;
			}
			if(Physics.SphereCast(new Ray(myPos, distance.normalized), 1.0f, distance.magnitude, mask)) {
				continue;
			}
			//看见了敌军，上去打一炮
			if(distance.sqrMagnitude > 250.0f * 250.0f) {
				moveTester(p.Value.ts.position, distance);
			}else {
				stopTester();
			}
			if(UnityEngine.Random.Range(0, 100) > 50 && distance.sqrMagnitude <= 600 * 600) {
				fireCtrl.UpdateTurret (p.Value.ts.position);
			}
			fireCtrl.autoFire (p.Value.ts.position);
				
			return;
		}
		
		// With no enemy in sight the bot wanders between road points.
		randomTestAction();
	}

	/// <summary>
	/// Picks a new road point only when there is none or the tank is within 1 unit of the current
	/// one. The point must be farther than 180 with a clear sphere cast.
	/// </summary>
	protected void randomTestAction()
	{
		int mask = -769;

		Vector3 distance = mTargetPosition - transform.position;
		distance.y = 0.0f;
		if (mTargetPosition.sqrMagnitude == 0 || distance.sqrMagnitude <= 1) 
		{
			Vector3 targetPosition = Vector3.zero;
			Vector3 myPosition = transform.position;
			for (int i=0; i<GameMaster.Instance.RoadPoint.childCount; ++i) {
                int index = UnityEngine.Random.Range(0, GameMaster.Instance.RoadPoint.childCount);
				targetPosition = GameMaster.Instance.RoadPoint.GetChild(index).position;
				targetPosition.y = myPosition.y=1.5f;
				if ((targetPosition - transform.position).sqrMagnitude <= 180.0f * 180.0f) {
					continue;
				}
				if (!Physics.SphereCast(new Ray(myPosition, (targetPosition - myPosition).normalized), 1, (targetPosition - myPosition).magnitude, mask)) {
					mTargetPosition = targetPosition;
					break;
				}
			}
		}

		if (mTargetPosition.sqrMagnitude != 0) {
			Vector3 targetDirection = mTargetPosition - transform.position;
			targetDirection.y = 0.0f;
			// A single game moves the local simulator; otherwise the move is sent as a packet.
			if(isSingleGame) {
				moveTester(mTargetPosition, targetDirection);
				return;
			}
			sendMoveStart(transform.position, transform.rotation, targetDirection.normalized, gameData.template.speed, mTargetPosition, 0.0f);
		}
	}
	//坦克测试移动
	private void moveTester(Vector3 p, Vector3 d) {
		// Net testers never drive their local simulator here; the move goes out as a packet at
		// plain speed.
		if(isNetTester) {
			sendMoveStart(transform.position, transform.rotation, d.normalized, gameData.template.speed, p, 0.0f);
			return;
		}
		//赋予20倍速度确保移动不会被拦住
		moveSimulator.runStartSimply(transform.position, transform.rotation, d.normalized, gameData.template.speed * 20, p, 0.0f);
	}
	
	private void moveMainPlayer(Vector3 p, Vector3 d) {
		moveSimulator.runStartSimply(transform.position, transform.rotation, d.normalized, gameData.template.speed, p, 0.0f);
	}
	
	
	
	private void stopTester() {
		moveSimulator.runStop(transform.position, transform.rotation);
	}
	
	private void useLandMine()
	{
	}
	
	protected void debugDraw() {
		if(mainPlayer==null){
			return;
		}
		Vector3 startPos=transform.position;
		startPos.y+=1.5f;
		Debug.DrawRay(startPos, transform.forward*30.0f,Color.red);
	}
	
	/// <summary>
	/// Field order: command, playerID, speed, start position, rotation as x,y,z,w, direction,
	/// target point, turn speed. It is sent on the tester connection chosen by testerIndex.
	/// </summary>
	void sendMoveStart(Vector3 fp, Quaternion fq, Vector3 curMoveDir, float curMoveSpd, Vector3 tp, float curTurnSpd)
	{
		if(isSingleGame) {
			return;
		}
		Packet _msg = new Packet(68);

		_msg.writeInt32((int)NetCode.CMD_SEND.USER_MOVE_START);
		_msg.writeInt32(playerID);
		_msg.writeFloat(curMoveSpd);

		_msg.writeVector3(fp.x, fp.y, fp.z);
		_msg.writeVector4(fq.x, fq.y, fq.z, fq.w);
		
		_msg.writeVector3(curMoveDir.x, curMoveDir.y, curMoveDir.z);
		
		_msg.writeVector3(tp.x, tp.y, tp.z);
		_msg.writeFloat(curTurnSpd);
		
		GameMaster.Instance.gameServer.tester.sentPacket(_msg, testerIndex);
	}

	/// <summary>
	/// While touching a rigidbody tagged Boundary, both bodies are put to sleep every physics step.
	/// </summary>
	private void OnCollisionStay(Collision c)
	{
		if (null == c.rigidbody || "Boundary" != c.gameObject.tag) {
			return;
		}
		rigidbody.Sleep();
		c.rigidbody.Sleep();
	}
	
	/// <summary>
	/// The fields below hold ZJAI's walk state. collisionTime is the shared 10 s cooldown for
	/// collision reports and collision damage.
	/// </summary>
	protected Vector3 mTarPos=Vector3.zero;
	//	cur node path
	private BuildPath curdPath;
	private int nodeCount=0;
	private bool bStop=false;
	private float stopTime=0;
	private float collisionTime=0;
	private bool bMoveAlongNewPath=false;
	private float findPathTime=0;
	/// <summary>
	/// Wrecks ignore collisions. For the main player, any boundary, IgnoreCollision-layer or
	/// rigidbody hit shakes the camera and vibrates the device.
	/// </summary>
	private void OnCollisionEnter(Collision c)
	{
		if (mDead != 0) {
			return;
		}
		if ("Boundary" == c.gameObject.tag || c.gameObject.layer == LayerMask.NameToLayer("IgnoreCollision") || null != c.rigidbody) {
			if(isMainPlayer) {
				Camera.main.transform.SendMessage("shake", SendMessageOptions.DontRequireReceiver);
				if(!isSingleGame && null != c.rigidbody&&collisionTime+10.0f<Time.time) {
					GameData ownerData = c.gameObject.GetComponent<GameData>();
					GameData myData = gameObject.GetComponent<GameData>();
					//按角色id先处理碰撞
					float v = rigidbody.velocity.magnitude;
					// Only the side with the higher playerID reports, so a pair is sent once:
					// between ids 7 and 3, only 7 sends.
					if(myData.playerID > ownerData.playerID && !myData.dead && !ownerData.dead) {
						GameServer.i.SendCollision(myData.playerID, ownerData.playerID, v, c.contacts[0].point);
						collisionTime=Time.time;
					}
				}
				Handheld.Vibrate();
			}else{
				// A bot in a single game asks for a new path after hitting a boundary or the
				// Hitable layer.
				if("Boundary" == c.gameObject.tag || c.gameObject.layer==LayerMask.NameToLayer("Hitable")){
					if(isSingleGame){
						bReFindPath=true;
					}
				}
			}
		}
		if(null == c.rigidbody) {
			return;
		}
		
		//碰撞会导致血量下降
		if(isSingleGame && collisionTime+10.0f<Time.time) 
		{
			Vector3 bxs = BOXCOLLIDER.size;
			Vector3 cPos = BOXCOLLIDER.ClosestPointOnBounds (c.contacts[0].point);
			float dis = Vector3.Distance (transform.position, cPos);
			float m = (1.0f - dis / bxs.z);
			gameData.onDamaged(c.transform, gameData.template.armor * 1.2f, m);
			collisionTime=Time.time;
		}
		// Both bodies are put to sleep after any rigidbody contact, even during the damage
		// cooldown.
		rigidbody.Sleep();
		c.rigidbody.Sleep();
		if (isPlayerCtrled) {
			return;
		}
	}
}
