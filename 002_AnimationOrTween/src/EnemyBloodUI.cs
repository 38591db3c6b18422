/*
 * Draws a health bar with a percent label above a tank through OnGUI. FixedUpdate projects a point
 * just above the tank to GUI coordinates and works out its distance and angle from the main
 * player. Update spreads the body's LOD visibility to the child LOD checkers. OnGUI draws the bar
 * only when the shared bVisible flag is on (ChangeViewPort switches it), the tank is inside the
 * player's forward cone, its body renderer is enabled and its health is above 0.
 */
using UnityEngine;
public class EnemyBloodUI : MonoBehaviour {

	public static bool bVisible =false;
	public Vector2 pos2;
	
	public float size_y;
	public float size_z;
	public float localScale_y;
	public float height;
	public Texture2D blood_green;
	public Texture2D blood_red;
	public Texture2D blood_black;
	public Texture2D blood;
	public float blood_height = 12f;
	public float blood_width = 50f;

	public float blood_Scale=1.0f;

	public float distance;

	private	GameData gameData;

	private float disappearWaitTime = 3f;
	public float curHealth;
	public float maxHealth;
	
	private float oldHealth;	
	private float offsetY;
	
	private float lostBloodTime;
	
	private bool bStart;
	
	private float displayData;
	
	public float visibleForMaxDistance = 100f;
	
	private Vector3 worldPosition;
	
	private Transform mainPlayer;

	public	Transform	bodyTran;

	public bool bshow;

	private	LodChecker	lodChecker;

	public	bool	bAngleVisible;

	public	float angles;
	// Use this for initialization
	void Start () {
		blood_black = Resources.Load("ui/EmptySlot") as Texture2D;
		blood_red = Resources.Load("ui/blood_red") as Texture2D;
		blood_green = Resources.Load("ui/blood_green") as Texture2D;

		gameData = this.transform.gameObject.GetComponent<GameData>();
		maxHealth = gameData.template.maxHealth;

		curHealth = gameData.template.health;
		oldHealth = curHealth;
		
		// The bar height is the collider height plus 1.3, multiplied by the local Y scale at the
		// height line below.
		size_y = this.transform.gameObject.collider.bounds.size.y+1.3f;
		size_z = this.transform.gameObject.collider.bounds.size.z;
		
		localScale_y = transform.localScale.y;
		height = size_y*localScale_y;

		bodyTran	= transform.Find("body/Body");

		lodChecker	= bodyTran.gameObject.GetComponent<LodChecker>();
	}

	void FixedUpdate()
	{
		// Until GameMaster has a main player, each step only retries the lookup.
		if(null == mainPlayer)
		{
			mainPlayer	= GameMaster.Instance.getMainPlayer();
			return;
		}
		worldPosition = new Vector3(transform.position.x,transform.position.y+height,transform.position.z);
		pos2 = Camera.main.WorldToScreenPoint(worldPosition);
		// Screen points have a bottom-left origin and GUI rects a top-left one, so Y is flipped.
		// At a screen height of 720, a point at y 700 is drawn at y 20.
		pos2 =new Vector2(pos2.x,Screen.height-pos2.y);
		if(mainPlayer)
			distance = Vector3.Distance(worldPosition,mainPlayer.position);
		
		Vector3 dir = this.transform.position - mainPlayer.position;
		angles = Vector3.Angle(dir,mainPlayer.forward);
		// Out of the forward 60 degree cone only this tank's bar is hidden.
		if(angles> 60 )
		{
			bAngleVisible =false;
		}
		else {
			bAngleVisible = true;
		}
	}

	// Update is called once per frame
	void Update () {
		// Every fifth frame, each child LodChecker copies the body LodChecker's visibility.
		if(Time.frameCount%5==0)
		{
		foreach(LodChecker _lod in GetComponentsInChildren<LodChecker>())
		{
			_lod.visible =lodChecker.visible;
		}
		}


	}
	void OnGUI()
	{
		if(!bVisible)
			return;
		if(!bAngleVisible)
			return;

		if(null==bodyTran)
		{
			bodyTran	= transform.Find("body/Body");
			return;
		}
		// This equals distance × (1 + factor / 2). A distance of 100 with a factor of 0.4 gives
		// 120.
		visibleForMaxDistance = lodChecker.distance+lodChecker.distance*LodChecker.factor*0.5f;

		curHealth			= gameData.template.health;

		// The bar is drawn only while the body renderer is enabled. Tanks whose renderers are
		// switched off, such as those hidden by distance, lose their bar as well.
		bshow	= (bodyTran.renderer.enabled);
		if(bshow && curHealth>0)
			ShowBlood();
	}
	
	void ShowBlood(){

		var myTeam = GameMaster.Instance.checkPlayerTeam(this.gameObject.transform);

		if ( myTeam == PlayerTeam.Enemy)
		{
			blood = blood_red;
		}
		else 
		{
			blood = blood_green;
		}

		// The colour is picked before this check, but friends return here, so only non-friend
		// teams are drawn.
		if ( myTeam == PlayerTeam.Friend)
		{
			return;
		}

		// The percent is health over max health. With 30 of 120 health, it is 25.
		float _blood_percent =curHealth/maxHealth*100;
		if(_blood_percent<=0)
			_blood_percent = 1;

		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.skin.label.normal.textColor = Color.white;
		GUI.skin.label.fontStyle = FontStyle.Normal;
		
		// A black full-width bar is drawn first, then a coloured fill scaled by the health ratio,
		// both centred on pos2. With a width of 50 and 25% health, the fill is 12.5 pixels wide.
		GUI.DrawTexture(new Rect (pos2.x-blood_width/2, pos2.y-blood_height/2, blood_width,blood_height), blood_black, ScaleMode.StretchToFill, true, 10);
		GUI.DrawTexture(new Rect (pos2.x-blood_width/2, pos2.y-blood_height/2, (curHealth/maxHealth)*blood_width,blood_height), blood, ScaleMode.StretchToFill, true, 10);
		GUI.Label(new Rect (pos2.x-blood_width/2, pos2.y-10, blood_width,20), _blood_percent.ToString("0")+"%");
	}
	
	void ShowLostBlood(){
		
		// Any drop in health restarts a 3-second red "-N" label that rises 0.08 pixels each call.
		// The difference is truncated toward zero, so a drop from 47.6 to 40 shows -7.
		int difference = (int)(curHealth-oldHealth);
		
		if(difference<0)
		{
			if(!bStart)
			{
				
				bStart=true;
			}
			lostBloodTime=Time.time;
			oldHealth = curHealth;
			displayData = difference;
			
		}
		if(Time.time>lostBloodTime+disappearWaitTime)
		{
			bStart = false;
			displayData =0;
			offsetY = 0;
		}
		
		if(bStart)
		{
			GUI.skin.label.normal.textColor = Color.red;
			GUI.skin.label.fontStyle = FontStyle.Bold;
			GUI.Label(new Rect (pos2.x-blood_width/2, pos2.y-offsetY, blood_width,20), "-"+displayData.ToString("0"));
			offsetY+=0.08f;
		}
	}
}
