using UnityEngine;

/// <summary>
/// Flashes a full-screen texture after a hit for about two seconds.
/// </summary>
public class PlayEffect : MonoBehaviour {
	public Texture2D effectTex;
	public	Effect eft = Effect.DEFAULT;

	// Use this for initialization
	void Start () {
		effectTex = Resources.Load("controllui/Splash") as Texture2D;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void	OnGUI()
	{
		if(null != effectTex &&eft!= Effect.DEFAULT)
		{
			PlayShootedEffect(eft);
		}
	}

	void	PlayShootedEffect(Effect eft)
	{
		switch (eft) {
		case Effect.DEFAULT:
			break;
		case Effect.SPLASH_SHOOTED:
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),effectTex);
			break;
		default:
			break;
		}
		// Called every GUI pass while the effect is on; one Reset is queued at a time, and it ends
		// the flash.
		if(!IsInvoking("Reset"))
			Invoke("Reset",2);
	}
	void	Reset()
	{
		eft = Effect.DEFAULT;
	}
}
