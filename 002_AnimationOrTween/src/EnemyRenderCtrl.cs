using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Turns off the mesh renderers of other tanks beyond the player's view distance and turns them
/// back on inside it.
/// </summary>
public class EnemyRenderCtrl : MonoBehaviour {

	public	static	Dictionary<int,GameMaster.Player>	mPlayers;
	public 	static	ArrayList  	mTransform = null;
	public		ArrayList		mRenderPlayer;

	protected	Transform	mMainPlayerTran;
	protected	PlayerNetData		myPlyData;
	// Use this for initialization
	void Start () {
		mRenderPlayer	= new ArrayList();
	}
	
	// Update is called once per frame
	void Update () {
		if(null == mMainPlayerTran)
			mMainPlayerTran = GameMaster.Instance.getMainPlayer();
		if(myPlyData == null)
		{
			myPlyData	= GameServer.i.myPlyData;
		}
		// mTransform is the list of tanks GameMaster hands on in its Start.
		foreach(Transform ti in mTransform)
		{
			if(ti != mMainPlayerTran)
			{
				// The player's own tank is skipped so it is never hidden.
				if(Vector3.Distance(ti.position,mMainPlayerTran.position)<myPlyData.viewFar)
				{
					foreach(MeshRenderer re in ti.GetComponentsInChildren<MeshRenderer>())
					{
						re.enabled = true;
					}
				}
				else {
					foreach(MeshRenderer re in ti.GetComponentsInChildren<MeshRenderer>())
					{
						re.enabled = false;
					}
				}
			}
		}
	}
}
