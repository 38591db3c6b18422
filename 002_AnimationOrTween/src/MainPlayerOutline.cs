/*
 * On each fixed step, casts a ray from the camera toward the main player, limited to 20 units. If
 * the first hit's name contains Tree or Plant, the body, turret and gun get an outline material
 * that shares the body's main texture. Any other hit puts the body's material back. When nothing
 * is hit within 20 units, the materials are left as they are.
 */
using UnityEngine;

public class MainPlayerOutline : MonoBehaviour {
	public Material  outline_Mat;
	public Material mainplayer_Mat;

	public Transform mMainPlayer;

	public Transform camera_tran;

	// Use this for initialization
	void Start () {
		outline_Mat = new Material(Shader.Find("Custom/OutlineShader"));
		// All three parts are restored to this body material, not to their own materials.
		mainplayer_Mat = transform.Find("body/Body").renderer.material;
		outline_Mat.SetTexture("_MainTex",mainplayer_Mat.GetTexture("_MainTex"));

		mMainPlayer	= GameMaster.Instance.getMainPlayer();
		camera_tran = Camera.main.transform;
	}
	
	void FixedUpdate () {
		if(!mMainPlayer)
		{
			mMainPlayer	= GameMaster.Instance.getMainPlayer();
			if(!mMainPlayer)
				return;
		}
		if(!camera_tran)
		{
			camera_tran = Camera.main.transform;
		}
		RaycastHit hit;
		// The direction is not normalized; the raycast uses it only for direction, and the length
		// limit is 20.
		Vector3 dir = mMainPlayer.position - camera_tran.position;

		if (Physics.Raycast(camera_tran.position, dir, out hit,20)) 
		{
			if(hit.transform.name.Contains("Tree")||hit.transform.name.Contains("Plant"))
			{
				if(mMainPlayer.Find("body/Body").renderer)
					mMainPlayer.Find("body/Body").renderer.material = outline_Mat;
				if(mMainPlayer.Find("body/Turret").renderer)
					mMainPlayer.Find("body/Turret").renderer.material = outline_Mat;
				if(mMainPlayer.Find("body/Turret/GunMain").renderer)
					mMainPlayer.Find("body/Turret/GunMain").renderer.material = outline_Mat;
			}
			else {
				if(mMainPlayer.Find("body/Body").renderer)
					mMainPlayer.Find("body/Body").renderer.material = mainplayer_Mat;
				if(mMainPlayer.Find("body/Turret").renderer)
					mMainPlayer.Find("body/Turret").renderer.material = mainplayer_Mat;
				if(mMainPlayer.Find("body/Turret/GunMain").renderer)
					mMainPlayer.Find("body/Turret/GunMain").renderer.material = mainplayer_Mat;
			}

			if(!hit.transform.name.Contains("Player"))
				print("llllllllllllllllllllllllllllllll  "+hit.transform.name);
		
		}
		Debug.DrawRay(camera_tran.position,dir*10,Color.yellow);
	}
}
