/*
 * Loads four control textures and builds a full-screen TurretUpDaow element that is drawn on every
 * GUI pass.
 */
using UnityEngine;

public class MyGameUI : MonoBehaviour {

	protected TurretUpDaow	turretupdown;

	public  Texture2D  turret_tex1;
	public  Texture2D  turret_tex2;
	
	public  Texture2D  camera_tex1;
	public  Texture2D  camera_tex2;

	// Use this for initialization
	void Start () {
		turret_tex1 = Resources.Load("controllui/Angle1") as Texture2D;
		turret_tex2 = Resources.Load("controllui/Angle2") as Texture2D;
		camera_tex1 = Resources.Load("controllui/Enlarge") as Texture2D;
		camera_tex2 = Resources.Load("controllui/Narrow") as Texture2D;

		turretupdown= new TurretUpDaow();

		turretupdown .visible = true;
		// setLayout has to run before onGui, because it computes the rect that onGui draws into.
		turretupdown.setLayout(0,0,Screen.width,Screen.height,GUIAlign.Center);
		turretupdown.turret_tex1 = turret_tex1;
		turretupdown.turret_tex2 = turret_tex2;
	}
	
	void OnGUI () {
		turretupdown.onGui();
	}
}
