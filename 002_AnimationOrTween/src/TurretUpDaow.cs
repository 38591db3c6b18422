/*
 * A GUI element that draws one turret texture in a 72-pixel square placed from its layout rect.
 * setLayout must be called before onGui, because it fills turret_rect and viewfield_rect, which is
 * placed relative to turret_rect.
 */
using UnityEngine;

public class TurretUpDaow : UIElement {

	public			Rect	turret_rect;
	public			Rect	viewfield_rect;

	public Texture2D turret_tex1;
	public Texture2D turret_tex2;
	public Texture2D camera_tex1;
	public Texture2D camera_tex2;
	public	override void setLayout(float x,float y,float w,float h,GUIAlign a)
	{
		base.setLayout (x, y, w,h,a);
		turret_rect		= rector(GUIAlign.RightTop,new Rect(-Screen.width/3,5,72,72),rect);
		
		viewfield_rect	= rector(GUIAlign.Right,new Rect(82,0,72,72),turret_rect);

	}


	public void onGui()
	{
		GUI.DrawTexture(turret_rect,turret_tex1);

	}

	public delegate void OnClickedScreenEvent();
}
