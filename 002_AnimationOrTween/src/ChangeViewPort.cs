/*
 * Places the main camera behind and above the player's turret while the static turret-view flag is
 * set, and hides the enemy bar, tank sign and player bar overlays while any changed view is on.
 * Start caches the main player, its turret spin transform and the camera. Each Update clears the
 * turret flag when there is no spin transform, sets the three overlay flags from bChangeViewPort,
 * and then TurretViewPort copies bUseTurretViewPort into bChangeViewPort and moves the camera. The
 * static flags are read and written by other classes, and ResetViewport clears them together.
 */
using UnityEngine;

public class ChangeViewPort : MonoBehaviour {

	private	Transform mMainPlayer;
	private	Transform	mSpinTran;
	private	Vector3		mBodySize;
	private BoxCollider boxCollider;
	public	static bool bChangeViewPort	=false;
	public	static bool bUseTurretViewPort	= false;

	private	Vector3 _forwardPosition;
	private Vector3 _backPosition;
	private Transform _camera;

	//height delta
	public float rate_y	= 1.5f;
	//depth delta
	public float rate_z	= 6.5f;

	// Use this for initialization
	void Start () {
	
		mMainPlayer	= GameMaster.Instance.getMainPlayer();
		mSpinTran	= mMainPlayer.Find("body/Turret/Spin");
		_camera = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {

		// A tank without a turret spin transform has no turret view; it is switched off every frame.
		if(null == mSpinTran)
		{
			bUseTurretViewPort	= false;
		}
		// This reads bChangeViewPort before TurretViewPort sets it below, so the overlays follow
		// the value from the previous frame.
		if(bChangeViewPort)
		{
			if(EnemyBloodUI.bVisible)
				EnemyBloodUI.bVisible=false;
			if(TankSign.bVisible)
				TankSign.bVisible=false;
			if(BloodUI.bVisible)
				BloodUI.bVisible=false;				
		}
		else {
			if(!EnemyBloodUI.bVisible)
				EnemyBloodUI.bVisible=true;
			if(!TankSign.bVisible)
				TankSign.bVisible=true;
			if(!BloodUI.bVisible)
				BloodUI.bVisible = true;	
		}
		TurretViewPort();
	}

	private void TurretViewPort()
	{
		if(bUseTurretViewPort)
		{
				bChangeViewPort	= true;
				UseTurretViewPort();
		}
		else {
				bChangeViewPort = false;
		
		}
	}

	private void UseTurretViewPort()
	{
		// The first call only caches the collider size, so the camera starts moving on the second
		// call.
		if(boxCollider == null)
		{
			boxCollider	= mMainPlayer.gameObject.GetComponent<BoxCollider>();
			mBodySize	= boxCollider.size;
			Debuger.Log("+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++: "+mBodySize);
		}
		else {
			Transform _turretTr = mMainPlayer.Find("body/Turret");

			// The camera sits mBodySize.z + rate_z behind the turret along its forward and
			// mBodySize.y + rate_y above it. With a size of (3,2,5) and the default rates, that is
			// 11.5 back and 3.5 up.
			Vector3 _target	=_turretTr.position - _turretTr.forward *mBodySize.z + Vector3.up*mBodySize.y 
							-_turretTr.forward*rate_z+Vector3.up*rate_y;

			_camera.position = _target;
			// The look target is one unit ahead of the camera along the turret's forward, so the
			// camera faces the way the turret faces.
			_target	+= _turretTr.forward;
			_camera.rotation = Quaternion.LookRotation(_target-_camera.position,Vector3.up);

		}
	}

	/// <summary>
	/// While 1 is held, the camera moves to a point 10 units ahead of the player at its own height.
	/// While 2 is held, it turns toward a point 100 units behind. On release, it jumps to that back
	/// point and faces away from it.
	/// </summary>
	private void ForwardOrBackViewPort()
	{
		_forwardPosition = mMainPlayer.position+mMainPlayer.forward * 10;
		_backPosition = mMainPlayer.position-mMainPlayer.forward*100;
		_backPosition = new Vector3(_backPosition.x, _camera.position.y, _backPosition.z);

		if(Input.GetKey(KeyCode.Alpha1))
		{
			bChangeViewPort = true;
			_camera.position = new Vector3(_forwardPosition.x, _camera.position.y, _forwardPosition.z);
			print(mMainPlayer.gameObject.name);
		}
		else if(Input.GetKey(KeyCode.Alpha2))
		{
			bChangeViewPort = true;
			_camera.rotation = Quaternion.LookRotation(_backPosition-_camera.position);
			print(mMainPlayer.gameObject.name);
		}
		else	if(Input.GetKeyUp(KeyCode.Alpha2)||Input.GetKeyUp(KeyCode.Alpha1))
		{
			_camera.rotation = Quaternion.LookRotation(-_backPosition+_camera.position);
			_camera.position = _backPosition;
			bChangeViewPort = false;
		}
	}
	/// <summary>
	/// Clears the telescope, changed-view, turret-view and turret Y-rotation flags in one call.
	/// </summary>
	public static void ResetViewport()
	{
		TelescopeViewport.bUseTelescope = false;
		bChangeViewPort	=false;
		bUseTurretViewPort	= false;
		TurrentRotate.bUseRotateY = false;
	}
}
