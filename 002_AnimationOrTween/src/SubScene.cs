/*
 * Drives a loading screen that shows either the main UI or the splash. In splash mode it loads the
 * single- or multi-player garage scene asynchronously while stretching the progress bar's x scale.
 * For multiplayer it first makes sure one GameServer object exists, and Awake plays a fullscreen
 * movie only when GameServer.i is null.
 */
using UnityEngine;
using System.Collections;

public class SubScene : MonoBehaviour {
	public UISprite progress_fg;
	public UISprite progress_bg;
	public GameObject gameServerObj;
	private AsyncOperation async;
	public bool bSingleGame;
	public bool bCombine;
	
	Vector3 fgLocalScale = Vector3.one;
	Vector3 lasgFgLocalScale = Vector3.one;

    	void Awake()
    	{
	if (null == GameServer.i){
        		Handheld.PlayFullScreenMovie("zj.avi", Color.black, FullScreenMovieControlMode.Hidden);
			}
    	}
	void Start () 
    	{
		transform.Find("Anchor/Panel/MainUI").gameObject.SetActive( bCombine );
        transform.Find("Anchor/Panel/Splash").gameObject.SetActive(!bCombine);
        transform.Find("Anchor/Panel/Splash/Level/_OFFSET/LabelSINGLE").gameObject.SetActive( bSingleGame );
		
		fgLocalScale = progress_fg.transform.localScale;
		lasgFgLocalScale = fgLocalScale;
		if (!bCombine)
		{
			if (bSingleGame)
			{
				LoadSingleGarage();
			}
			else
			{	
				createGameServer();
				LoadMultiGarage();
			}
		}
	}
	void createGameServer()
	{
			GameObject gameServer=GameObject.Find("GameServer");
			// An existing object named GameServer is reused, so the data is loaded and the prefab
			// instantiated only once.
			if(gameServer==null)
			{
				DataMgr.loadAllData();
				gameServer=GameObject.Instantiate(gameServerObj) as GameObject;
				gameServer.name="GameServer";
			}
	}
	
	// For Step Loading Effect
	void LoadSingleGarage(){
		Debug.LogError("TEST\t\tLoadSingleGarage");
		StartCoroutine( loadGarage("Garage-SingleGame") );
	}
	void LoadMultiGarage(){
		StartCoroutine( loadGarage("Garage-MutiGame") );
	}
	IEnumerator loadGarage( string sceneName ){



		async = Application.LoadLevelAsync(sceneName);
		float sourceScl = fgLocalScale.x;
		float scl = async.progress * sourceScl;
		while (async.progress <= 1.0f)
		{
			scl = async.progress * sourceScl;
			// Bar width is progress times the starting width, floored at 0.01: progress 0.5 on a
			// width of 2 gives 1.
			fgLocalScale.x = (scl <= 0.0f) ? 0.01f : scl;
			// The scale is written only when it changed, which saves a transform update on frames
			// without progress.
			if (!lasgFgLocalScale.Equals( fgLocalScale ))
			{
				progress_fg.transform.localScale = fgLocalScale;
				lasgFgLocalScale = fgLocalScale;
			}


			yield return 0;
		}
		yield return async;
	}
	void LoadTestGarage()
	{
		Application.LoadLevel(6);
	}
}
