/*
 * Turns touches into an on-screen joystick and a camera pan. A touch that begins on this object's
 * collider becomes the stick finger, and dragging it moves the DIR_FG knob. A second touch that
 * begins on the right half of the screen pans the view by its per-frame movement. Each frame the
 * knob offset either aims the main player's FireCtrl in battle view or rotates DIR_BG. Pausing,
 * focus changes and Home or Escape clear both fingers.
 */
using UnityEngine;

public class JoyStickNGUI : MonoBehaviour {
	public Transform DIR_FG;
	public Transform DIR_BG;
	private float radius = 10f;
	public float spd = 10f;
	
	private bool bPressed;
	private float rate;
	
	public Vector3 joystickPos;
	public Vector3 rTemp;
	
	private float sensityty = 1f;
	
	public float _SENSITYTY
	{
		get
		{
			return sensityty;
		}
		set
		{
			sensityty = value;
		}
	}
	
	
	public static JoyStickNGUI i;
	private void Awake()
	{
		i = this;
	}
	
	private void Start()
	{		
		// The stick radius is half the knob's local y scale, so a scale of 100 gives a radius of
		// 50.
		radius = DIR_FG.localScale.y * 0.5f;
	}
	
	/// <summary>
	/// A value of -1 means no finger is tracked.
	/// </summary>
	private int fingerId = -1;
	private int finger2Id = -1;
	private Vector2 finger2Pos = Vector3.zero;
	
	RaycastHit hit;					//!!! the hit variable
	
	private void ResetJoyStick()
	{
		Debug.LogError("TEST\t\t\t\t\t\tResetJoyStick\t\t\t"+Time.time);
		DIR_FG.localPosition = Vector3.zero;
		joystickPos = Vector3.zero;
		fingerId = -1;finger2Id = -1;
	}
	
	private void OnApplicationPause ()
	{
		Debug.LogError("TEST\t\t\tOnApplicationPause");
		ResetJoyStick();
	}
	
	private void OnApplicationFocus ()
	{
		Debug.LogError("TEST\t\t\tOnApplicationFocus");
		ResetJoyStick();
	}
	
	private void Update() {		
		//** for test
		if(Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
		{
			ResetJoyStick();
			return;
		}
		
		if (Input.touchCount > 0) {
			//** multi-touch support
			foreach(Touch t in Input.touches){
				int Id = t.fingerId;
				
				if(t.phase== TouchPhase.Began){
					//Check the Hit of the Finger touch
					if (fingerId == -1 && collider.Raycast(UICamera.currentCamera.ScreenPointToRay(t.position), out hit, 100f))
					{
						// A finger is taken as the stick only if no stick finger is held yet and
						// its ray hits this collider within 100 units.
						fingerId = Id;
						continue;
					}
					
					//find another finger
					if (finger2Id == -1 && Id != fingerId)
					{
						// A second finger is taken only if it starts on the right half of the
						// screen, away from the stick.
						if(t.position.x > Screen.width * 0.5f)
						{
							finger2Id = Id;
							finger2Pos = t.position;
							continue;
						}
					}
					
				}else if(t.phase == TouchPhase.Moved){
					if(Id == fingerId)
					{
						Vector3 pos =new Vector3 (0f, 0f, 0f);
						// The knob moves only while the ray still hits the collider, so it stays
						// where it was when the finger slides off.
						if (collider.Raycast(UICamera.currentCamera.ScreenPointToRay(t.position), out hit, 100f))
						{
							pos = hit.point;
							// The z value is kept so the knob stays in its own plane.
							pos.z = DIR_FG.transform.position.z;
							DIR_FG.position = pos;
							
							//!!! if longer than the 
							pos = DIR_FG.localPosition;
							float magnitude = pos.magnitude;
							// A knob at local (100,0,0) with radius 50 is clamped to (50,0,0), so
							// joystickPos becomes (1,0,0).
							if (magnitude > radius)
							{
								DIR_FG.localPosition = (pos/(pos.magnitude))*radius;
							}
							
							// The rate is the knob's x offset over the radius with its sign
							// flipped, so dragging left gives a positive turn rate.
							rate = pos.x/radius * -1;
							joystickPos = DIR_FG.localPosition / radius;
							continue;
						}
						
						
					}else if(Id == finger2Id)
					{						
						Vector2 tempPosition = t.position;
						if( tempPosition.x > Screen.width * 0.5f)
						{
							// The pan applies only while the finger is on the right half. finger2Pos
							// still updates, so coming back to the right half causes no jump.
							SmoothFollow.i.slipviewport(tempPosition - finger2Pos);
						}
						finger2Pos = tempPosition;
					}
					
				}else if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled){
					if(Id == fingerId)
					{
						// Lifting the stick finger re-centres the knob and zeroes its output.
						DIR_FG.localPosition = Vector3.zero;
						joystickPos = Vector3.zero;
						fingerId = -1;
						continue;
					}else if(Id == finger2Id)
					{
						finger2Id = -1;
						finger2Pos = Vector2.zero;

					}
				}
			}

		}
		
		
		//!!! if the FLAG mark this touch HIT, then start this procedure
		if (fingerId != -1)
		{
			// In battle view the stick aims the player's weapon and does not turn DIR_BG.
			if(SmoothFollow.i.BattleView)
			{
				GameMaster.Instance.getMainPlayer().GetComponent<FireCtrl>().adjustRoatation(joystickPos);
				return;
			}
			else if (DIR_FG.localPosition.x > 0)
			{
				DIR_BG.Rotate(Vector3.forward * spd * Time.deltaTime * rate);
			}
			else 
			{
				DIR_BG.Rotate(Vector3.forward * spd * Time.deltaTime * rate );
			}
		}
	}
}
