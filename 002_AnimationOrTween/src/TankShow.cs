/*
 * Displays a tank model chosen by a mesh id and skin id, and can hide or show it. Start stores
 * this instance as the static i and takes the first grandchild as the current body. resetTankBody
 * looks up the pair in DataMgr. It replaces the body with a new copy of that pair's mesh when the
 * mesh id changes or no body exists.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/TankShow")]
public class TankShow : MonoBehaviour
{
	protected Transform mTankBody;
	protected int 		mCurMeshID;
	protected int 		mCurSkinID = (int)TankSkinTmpl.TST_Yellow;
	protected bool 		mShow;
	
	public static TankShow i;

	void Start()
	{
		i = this;
		mTankBody = transform.GetChild(0).GetChild(0);
	}
	
	public void hide()
	{
		// mShow starts false, so hide does nothing until show has run once.
		if(mShow == false)
			return ;
		
		mShow = false;
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer mr in renderers)
		{
			mr.enabled = false;
		}		
	}
	
	public void show()
	{
		if(mShow == true)
			return ;
		
		mShow = true;
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer mr in renderers)
		{
			mr.enabled = true;
		}	
	}
	
	public int meshID()
	{
		return mCurMeshID;	
	}
	
	public int skinID()
	{
		return mCurSkinID;	
	}
	
	public void resetTankMesh(int id)
	{
		resetTankBody(id, mCurSkinID);
	}

	public void resetTankSkin(int id)
	{
		resetTankBody(mCurMeshID, id);
	}
	
	public void resetTankBody(int meshTmpl,int skinTmpl)
	{
		// Must be read before the ids are overwritten. A change of skin alone stores the new id
		// but does not rebuild the body.
		bool rebuild = (mCurMeshID != meshTmpl);
		
		mCurMeshID = meshTmpl;
		mCurSkinID = skinTmpl;

		// A zero in either id stores the ids but builds nothing.
		if(mCurMeshID == 0 || mCurSkinID == 0)
			return ;

		TankSkin ts = DataMgr.tank(mCurMeshID,mCurSkinID);
		
		// A pair with no data entry keeps the body shown.
		if(ts == null)
		{
			Debug.LogError("mCurMeshID\tresetTankBody\t"+mCurMeshID);
			return;
		}
		
		if(rebuild || !mTankBody)
		{
			if(mTankBody)//replace
				Object.DestroyImmediate(mTankBody.gameObject);
			
			mTankBody = Object.Instantiate(ts.mesh.transform,Vector3.zero,Quaternion.identity) as Transform;
			mTankBody.GetComponent<AnimationFloat>().enabled = true;
			mTankBody.name = "body";
			mTankBody.parent = transform.GetChild(0);
			mTankBody.localScale = Vector3.one;
			mTankBody.localPosition = Vector3.zero;
			mTankBody.localRotation = Quaternion.identity;
			
			//关闭Lod检测
			LodChecker[] checkers = mTankBody.GetComponentsInChildren<LodChecker>();
			foreach(LodChecker  checker in checkers)
			{
				checker.enabled = false;
			}
		}
	}
}
