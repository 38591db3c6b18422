/*
 * Shows a ship model under root, where resetBody swaps root's first child for the yellow skin mesh
 * of the given id.
 */
using UnityEngine;

public class WarShipShow : MonoBehaviour {
	
	public Transform root;
	
	public void resetBody(int meshid)
	{
		Transform old = root.GetChild(0);
		if(null != old)
		{
			Destroy(old.gameObject);
			old = null;
		}
		
		TankSkin ts = DataMgr.tank(meshid,(int)TankSkinTmpl.TST_Yellow);
		old = (Instantiate(ts.mesh) as GameObject).transform;
		old.parent = root;
		// The local transform is reset so the new model sits exactly at root.
		old.localScale = Vector3.one;
		old.localRotation = Quaternion.identity;
		old.localPosition = Vector3.zero;
	}
	
	public void Show()
	{
		root.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		root.gameObject.SetActive(false);
	}
}
