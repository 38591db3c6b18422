/*
 * Controls a ship's three turrets and a pool of eight Missile objects. Start builds the pool and
 * calls refreshTransform, which finds the turrets and selects turret 0 so fire points exist before
 * any shot. autoFire starts the cooldown and only reports the shot through GameMaster.onFire,
 * while fire and the simulateFire overloads launch pooled missiles locally. Update then advances
 * mFireTimer until it passes fireCDTime and clears the cooldown. Aiming input rotates the selected
 * turret, clamps it per turret and copies its yaw onto GameMaster.scaleHTran. Rotation updates go
 * out at most every 0.1 seconds, through a timer shared by the adjustRoatation overloads.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("TankLogic/FireCtrl")]
public class FireCtrl : MonoBehaviour {
	public Missile missileObj;
	
	public float FireTimer{
		get{
			return mFireTimer;
		}
	}
	
	public float FireCdTime{
		get{
			return this.fireCDTime;
		}
	}
	
	protected Transform mMainMissile = null;
	protected Transform mFirePoint2 = null;
	protected Transform mWarshipBody = null;
	protected Transform mAimTransform = null;
	protected Missile[] mMissiles = null;
	
	public float fireCDTime;
	public float aimCostTime;
	
	protected bool mFiring = false;
	
	protected bool mCDing = false;
	
	protected float mFireTimer = 0;
	protected float mFireAngle = 0.0f;
	/// <summary>
	/// Starts far above the 0.1-second throttle, so the first adjustRoatation call sends a rotation
	/// update at once.
	/// </summary>
	protected float mRPCTimer = 1000f;
	protected Missile.Type mMissileType;
	
	/// <summary>
	/// Shot speed for fire(); shootContinued uses a fixed 400 instead.
	/// </summary>
	float missleSpd = 500;
	
	private static ParticleEmitter bombEmitter;

	ArrayList mTurret = null;
	private Transform selectedTurret = null;
	public Transform _GunMain;
	public Transform _FirePoint1;
	public Transform _FirePoint2;
	public int curSelectTurretNO = 0;            //当前主武器选择(3种武器 0:正常 1：)
	public int numOneShoot = 1;
	//增加多管联射的 功能
	private int shootCounter = 0;

	public float sensityty = 2f;

	Quaternion curRot = Quaternion.identity;
	Quaternion lasRot = Quaternion.identity;
	// Use this for initialization
	void Start () {
		mFiring = false;
		mCDing = false;
		mFireTimer = 0.0f;
		mFireAngle = 0.0f;

		refreshTransform();

		// Pool size caps how many shells can be in flight: once all eight are busy, every firing
		// path that checks missileAllBusy returns early. Each missile keeps its index so
		// explode(index) can address it.
		mMissiles = new Missile[8];
		for(int i = 0 ; i < mMissiles.Length ; i++){
			mMissiles[i] = Instantiate(missileObj) as Missile;
			mMissiles[i].index = i;
			mMissiles[i].creater = this.transform;
			mMissiles[i].busy = false;
			mMissiles[i].name = this.transform.name + "_missile_" + i;
			mMissiles[i].checkRadius = 0.3f;
		}
	}
	
	void Update () {
		rotateAimTrans();
	}
	
	public void setMissileType(Missile.Type t){
		// An unchanged type returns early, so per-missile settings are only rewritten on a change.
		// Cross keeps the current numOneShoot, and Shoot3 leaves the missile settings as they
		// were.
		if(mMissileType == t) return;
		mMissileType = t;
		switch(t){
		case Missile.Type.Normal:
			this.numOneShoot = 1;
			for(int i = 0 ; i < mMissiles.Length ; i++){
				mMissiles[i].maxHitCount = 1;
				mMissiles[i].useGravity = true;
				mMissiles[i].maxLifeTime = 1.0f;
			}
			break;
		case Missile.Type.Cross:
			for(int i = 0 ; i < mMissiles.Length ; i++){
				mMissiles[i].maxHitCount = 100;
				mMissiles[i].useGravity = false;
				mMissiles[i].maxLifeTime = 2.0f;
			}
			break;
		case Missile.Type.Shoot3:
			this.numOneShoot = 3;
			break;
		}
	}
	
	public void refreshTransform(){
		mWarshipBody = this.transform.Find("body/Body");
		if(mTurret == null){
			mTurret = new ArrayList ();
		}
		mTurret.Clear ();
		// The list always holds three entries, so the Count check below always passes and turret 0
		// is selected. A missing child becomes a null entry.
		mTurret.Add(mWarshipBody.Find("Turret_1"));
		mTurret.Add(mWarshipBody.Find("Turret_2"));
		mTurret.Add(mWarshipBody.Find("Turret_3"));

		if (mTurret.Count > 0) {			
			switchTurret(0);
		}
		// Without an assigned main launch point, shootContinued fires from the ship's own
		// transform.
		if(null == mMainMissile){
			//调试用
			mMainMissile = this.transform;
		}
	}

	public void switchTurret(int turretNO){
		curSelectTurretNO = turretNO;
		selectedTurret = mTurret[curSelectTurretNO] as Transform;
		if(turretNO == 1)
			GetComponent<GameData>()._UseCannon = true;
		else
			GetComponent<GameData>()._UseCannon = false;

		_GunMain = selectedTurret.Find("GunMain");
		// A single child gives one fire point. Otherwise the first two children become twin
		// barrels, which makes fire() use two shells per shot.
		if(_GunMain.childCount == 1){
			_FirePoint1 = _GunMain.GetChild(0);
			_FirePoint2 = null;
		} else {
			_FirePoint1 = _GunMain.GetChild(0);
			_FirePoint2 = _GunMain.GetChild(1);
		}
		// Clamping here keeps a newly selected turret inside its own limits, because clamgAngle
		// reads the curSelectTurretNO set above.
		selectedTurret.localEulerAngles = clamgAngle(selectedTurret.localEulerAngles);
		Vector3 temp = selectedTurret.eulerAngles; temp.x = temp.z = 0f;
		GameMaster.Instance.scaleHTran.eulerAngles = temp;
	}

	/// <summary>
	/// Sends the switch to the server before applying it locally, then points the camera at the new
	/// turret; the other two Select methods follow the same order.
	/// </summary>
	public void SelectBackTurret(){
		// 网络同步
		GameServer.i.switchturret (2);
		//本地
		switchTurret (2);
		
		// 摄像机的镜头目标从主炮切换到次炮
		SmoothFollow.i.SetTarTurret (selectedTurret);
	}
	
	public void SelectMiddleTurret(){
		//网络同步
		GameServer.i.switchturret (1);
		//本地
		switchTurret (1);
		
		// 摄像机的镜头目标从主炮切换到次炮
		SmoothFollow.i.SetTarTurret (selectedTurret);
	}
	
	/// <summary>
	/// Picks the turret nearest tarPos; the infinite starting distance lets the first turret win
	/// its comparison. It then turns that turret 40% of the way toward the target on each call and
	/// refreshes its fire points. The direction is measured from the ship's origin, not from the
	/// turret. curSelectTurretNO is left unchanged, so later clamping uses the previous turret's
	/// limits.
	/// </summary>
	public void UpdateTurret(Vector3 tarPos){
		float distance = float.PositiveInfinity;
		foreach(Transform turret in mTurret)
		{
			float tmpDis = Vector3.Distance(tarPos, turret.position); 
			if(tmpDis < distance)
			{
				distance = tmpDis;
				selectedTurret = turret;
			}
		}
		
		if(null != selectedTurret)
		{
			Vector3 vecDir = tarPos - this.transform.position;
			selectedTurret.rotation = Quaternion.Lerp(selectedTurret.rotation, Quaternion.LookRotation(vecDir), 0.4f);
			
			_GunMain = selectedTurret.Find("GunMain");
			if(_GunMain.childCount == 1){
				_FirePoint1 = _GunMain.GetChild(0);
				_FirePoint2 = null;
			} else {
				_FirePoint1 = _GunMain.GetChild(0);
				_FirePoint2 = _GunMain.GetChild(1);
			}
		}
	}

	public void SelectForwardTurret(){
		//网络同步
		GameServer.i.switchturret (0);
		//本地
		switchTurret (0);
		
		// 摄像机的镜头目标从次炮切换到主炮
		SmoothFollow.i.SetTarTurret (selectedTurret);
	}

	/// <summary>
	/// This only runs the cooldown. With fireCDTime 1 at 60 fps, the timer passes 1 after about 60
	/// frames. Because the check comes before the increment, the cooldown clears on the frame after
	/// that.
	/// </summary>
	protected void rotateAimTrans(){
		if(!mCDing) return;
		if(mFireTimer >= fireCDTime){
			mCDing = false;
			mFireTimer = 0;
			return;
		}		
		mFireTimer += Time.deltaTime;
	}

    /**
     * 炮弹全部用完了？
     */ 
    public bool missileAllBusy() {
        // A pool not yet built by Start counts as exhausted, so firing before Start does nothing.
        if (mMissiles == null)
            return true;

        // 子炮弹全部用完
        foreach (Missile m in mMissiles)
            if (!m.busy)
                return false;

        return true;
    }

    /**
     * 自动开火
     */ 
    public void autoFire(Vector3 tp) {
        // Starts the cooldown but spawns nothing here; the shot is sent with the selected turret's
        // rotation through GameMaster.
        if (mCDing || !this.enabled || missileAllBusy())
            return;
        mCDing = true;
        mFireTimer = 0;

		// 发送开火数据包
		GameMaster.Instance.onFire(tp, this.transform, selectedTurret.rotation);
    }

	public Missile getFreeMissile() {
		foreach(Missile m in mMissiles)
			if(!m.busy) return m;
		return null;
	}
	
	public void fire() {
        if (missileAllBusy())
            return;

		// The recoil animation starts before any shell is taken from the pool.
		StartCoroutine ("PlayGunMainEffect");

		// A twin-barrel turret uses two pool shells per shot; with one shell free only the first barrel fires.
		if(_FirePoint1) {
			Missile missile = getFreeMissile();
			// Missiles go two layers above the firing ship's layer.
			missile.gameObject.layer = (transform.gameObject.layer + 2);
			missile.isMine = GameMaster.Instance.needNetWork(this.transform);
			missile.damage = GetComponent<GameData>().template.damage;
			GetComponent<GameData>().playFireEffect1(_FirePoint1.position);
			GetComponent<GameData>().playFireSound();
			missile.shoot(_FirePoint1.position, _FirePoint1.forward * missleSpd);
		}
		if(_FirePoint2 && !missileAllBusy()){
			Missile missile = getFreeMissile();
			missile.gameObject.layer = (transform.gameObject.layer + 2);
			missile.isMine = GameMaster.Instance.needNetWork(this.transform);
			missile.damage = GetComponent<GameData>().template.damage;
			GetComponent<GameData>().playFireEffect2(_FirePoint2.position);
			GetComponent<GameData>().playFireSound();
			missile.shoot(_FirePoint2.position, _FirePoint2.forward * missleSpd);
		}
	}

	//动画 - 本地
	IEnumerator PlayGunMainEffect() {
		// Moves GunMain to the point one local unit behind it, then restores the saved local
		// position after 0.15 seconds, giving a brief recoil kick.
		Vector3 tmpPos = _GunMain.TransformPoint (Vector3.back);
		Vector3 localPos = _GunMain.localPosition;

		_GunMain.position = tmpPos;
		yield return new WaitForSeconds(0.15f);
		_GunMain.localPosition = localPos;
	}

	// shoot x 3
	public void shootContinued() {
		GetComponent<GameData>().playFireEffect1(mMainMissile.position);
		Missile missile = getFreeMissile();
		missile.gameObject.layer = (transform.gameObject.layer + 2);
		missile.isMine = GameMaster.Instance.needNetWork(this.transform);
		missile.damage = GetComponent<GameData>().template.damage;
		missile.shoot(mMainMissile.position, mMainMissile.forward * 400f);

		// Runs as a repeating invoke: each call uses one shell, and the repetition is cancelled
		// once shootCounter reaches zero.
		shootCounter--;
		if(shootCounter <= 0) {
			shootCounter = 0;
			this.CancelInvoke("shootContinued");
		}
	}

	/**
     * 让炮弹爆炸
     */ 
	public void explode(int index) {
		// Out-of-range indices are ignored instead of throwing.
		if(index < 0 || index >= mMissiles.Length) return;
		mMissiles[index].explode();
	}

	public void simulateFire() {
		// Same gate as autoFire, but fires locally instead of reporting the shot.
		if(mCDing || !enabled || missileAllBusy()) return;
		mCDing = true;
		mFireTimer = 0;

		fire();	
	}

	public void simulateFire(Quaternion rot) {
		// Ignores the cooldown and the enabled flag and needs only a free shell. It starts the
		// cooldown without restarting one already in progress.
		if(missileAllBusy()) return;
		
		if(!mCDing) {
			mCDing = true;
			mFireTimer = 0;
		}
		fire();
	}
    
	// 是否在cd中
    public bool cding() {
		return mCDing;
	}
	
	public void resetCD() {
		mFiring = false;
		mCDing = false;
		mFireTimer = 0.0f;
		// Restoring the Normal type resets numOneShoot and the missile settings only if another
		// type was active.
		setMissileType(Missile.Type.Normal);
	}
	
	public void setAimRotation(Quaternion r){
		this.selectedTurret.rotation = r;
	}
	
	public void adjustRoatation(float offsetX, float offsetY) {
		// This overload does not rotate the turret. It only re-sends the current rotation,
		// throttled to once per 0.1 seconds of accumulated frame time. A zero horizontal offset
		// returns without advancing the timer.
		if(Mathf.Abs(offsetX) <= 0f) return;

		if(mRPCTimer >= 0.1f){
			mRPCTimer = 0;
			GameMaster.Instance.rpcAimRotation(this.transform, selectedTurret.rotation);
		} else {
			mRPCTimer += Time.deltaTime;
		}
	}


	public void adjustRoatation(Vector3 deltaPos){	//此处传入的是每次按下手机滑动移动的值
		// Scales the swipe by frame time and sensitivity. Horizontal swipe then becomes yaw and
		// vertical swipe becomes negated pitch, applied in the turret's local space.
		deltaPos *= Time.deltaTime * sensityty;
		float t = deltaPos.y;
		deltaPos.y = deltaPos.x;
		deltaPos.x = -t;
		selectedTurret.Rotate(deltaPos);

		// Clamps after every rotation and copies only the yaw to scaleHTran.
		selectedTurret.localEulerAngles = clamgAngle(selectedTurret.localEulerAngles);
		Vector3 temp = selectedTurret.eulerAngles; temp.x = temp.z = 0f;
		GameMaster.Instance.scaleHTran.eulerAngles = temp;

		if(mRPCTimer >= 0.1f){
			//冲准星是否瞄准敌人
			RaycastHit hit;
			// Casts 1000 units along the barrel against layers 8 and 9. The camera is told whether
			// the hit belongs to an enemy team, and a miss counts as not aimed.
			if(Physics.Raycast(_GunMain.position, _GunMain.forward, out hit, 1000, 1 << 8 | 1 << 9)){					//红色准星
				if(GameMaster.Instance.checkPlayerTeam (hit.transform.root) == PlayerTeam.Enemy) {
					Camera.main.SendMessage("AimedEnemy", true, SendMessageOptions.DontRequireReceiver);
				} else {
					Camera.main.SendMessage("AimedEnemy", false, SendMessageOptions.DontRequireReceiver);
				}
			}else{
				Camera.main.SendMessage("AimedEnemy", false, SendMessageOptions.DontRequireReceiver);
			}
			//降低炮塔转动的发包的频率
			mRPCTimer = 0;
			curRot = selectedTurret.rotation;
			// The rotation update goes out only when the turret has turned more than 3 degrees
			// since the last one sent, so a still turret sends nothing.
			if(Quaternion.Angle(curRot, lasRot) > 3){
				GameMaster.Instance.rpcAimRotation(this.transform, selectedTurret.rotation);
				lasRot = curRot;
			}
		} else {
			mRPCTimer += Time.deltaTime;
		}
	}
	
	private Vector3 clamgAngle(Vector3 angle) {
		// Euler angles arrive in 0..360. Values above 180 are shifted negative so the limits can
		// be compared. Pitch is then held within -20..6 for every turret.
		if (angle.x > 180f) angle.x -= 360f;	if (angle.y > 180f) angle.y -= 360f;

		if (angle.x < -20f) angle.x = -20f;
		if (angle.x > 6f)	angle.x = 6f;

		if (curSelectTurretNO == 0) {
			if (angle.y > 125f)			angle.y = 125f;
			else if (angle.y < -125f)	angle.y = -125f;
		}
		else if (curSelectTurretNO == 2) {
			// Turret 2 may not point within 55 degrees of straight ahead. For example, y=10 snaps
			// to 55, while y=-40 fails the first test and snaps to -55. Turret 1 has no yaw limit.
			if (angle.y < 55f && angle.y > -30f)		angle.y = 55f;
			else if (angle.y > -55f && angle.y < 30f)	angle.y = -55f;
		}

		// Roll is always removed.
		angle.z = 0f;
		return angle;
	}
	
	public void adjustRoatation(Vector3 s, Vector3 e) {
		// Uses the screen-space difference between the start and end points.
		float deltaX = (e.x - s.x);
		float deltaY = (e.y - s.y);
		
		adjustRoatation(deltaX, deltaY);
	}
}
