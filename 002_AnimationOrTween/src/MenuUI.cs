/*
 * Runs the menu scene from one MonoBehaviour. Start sets up the platform SDK hooks, builds the
 * hidden legacy GUI panels, finds or creates the shared GameServer and subscribes to its result
 * events. Button handlers send requests to gameServer and change screens through
 * DataManager.i.ShowUI or InfoUIManage.i.ShowUI, and each server callback then picks the next
 * screen. Timed changes go through mSplash: a handler sets mSplash.MSG, starts the splash and
 * Invokes BeginSplash after mSplash.NeedTime, which acts on the message and clears it. clear()
 * must remove every handler createGameServer added before the menu leaves for a game scene.
 * Purchases go through Recharge, which builds an order id and passes it to the payment path that
 * isTno selects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lists the component as TankUI/MenuUI in the editor's Add Component menu.
/// </summary>
[AddComponentMenu("TankUI/MenuUI")]
public class MenuUI : MonoBehaviour
{
    /// <summary>
    /// Screen passed to DataManager.i.ShowUI in Awake, so it is the first UI shown, before Start
    /// runs.
    /// </summary>
    public UIINDEX	testUIndex;
	/// <summary>
	/// Kept playing by Update: while garage music is enabled and this source has stopped, it
	/// restarts about ten seconds later.
	/// </summary>
	public AudioSource bgMusic;
	public AudioSource bgSmallMusic;

    public Texture backgroundTex;
    /// <summary>
    /// Handed to mLoadFrame in Start; this component does not read the textures itself.
    /// </summary>
    public Texture[] loadTex;
    public Texture soundTex;
    public Texture exitTex;
    public GameObject gameServerObj;
    /// <summary>
    /// Indexed by onMapSelected and by loadScene through myPlyData.map; each entry's name is the
    /// scene name passed to gameServer.loadScene.
    /// </summary>
    public MapDesc[] gameScenes;

    /// <summary>
    /// Name of the scene to load next; an empty string means nothing has been picked yet.
    /// </summary>
    protected string currentSelected = string.Empty;
    /// <summary>
    /// Assigned only in createGameServer; most methods use it without a null check, so they assume
    /// Start has already run.
    /// </summary>
    protected GameServer gameServer;

    protected LoadFrame mLoadFrame;
    protected MainMenu mMainMenu;
    protected SubMenu mSubMenu;
    protected AboutFrame mAboutFrame;
    protected OptionMenu mOptionMenu;
    protected ProfileFrame mProfileFrame;
    protected RoomList mRoomList;
    protected Top10Frame mTop10Frame;
    protected ModeSelect mModeSelect;
    protected Shop mShop;

	/// <summary>
	/// Reset to 0 on connection failure and when returning to the main menu.
	/// </summary>
	public  int  bgtype = 0;
	/// <summary>
	/// Platform selector. Start overwrites it with 9 whatever the Inspector holds, and Update,
	/// ExitGame and Recharge read it to choose their behavior.
	/// </summary>
	public  int  isTno;
	public  bool Inputlogin = false;
	
    #region SDK

    /// <summary>
    /// Android bridge: jarc is the UnityPlayer class and jaro its currentActivity, both set at the
    /// top of Start. Every jaro.Call in this component calls a method by name on that activity.
    /// </summary>
    private AndroidJavaClass jarc;
    private AndroidJavaObject jaro;

    #endregion

    /// <summary>
    /// Static handle to the running instance, assigned in Start; reuqestshopbuy and the user-info
    /// login handler go through it.
    /// </summary>
    public static MenuUI i;

    /// <summary>
    /// Drives the timed transitions; its MSG string decides what BeginSplash does when the Invoke
    /// fires.
    /// </summary>
    private Splash mSplash;
    private ChatSystem mChatSystem;

    /// <summary>
    /// Purchase confirmation template with #name# and #money# placeholders. Start fills it for
    /// platform 1, or with a default when it is still empty. mzmsg is set only for platform 3.
    /// </summary>
    public string ydmsg = string.Empty;
    public string mzmsg = string.Empty;

    /// <summary>
    /// Runs before Start, so DataManager.i must already exist when this object wakes.
    /// </summary>
    void Awake()
    {
        DataManager.i.ShowUI(testUIndex);
    }
    void Start()
    {
        // The activity is fetched first because the platform branches below call jaro.
        jarc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jaro = jarc.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Must exist before onChatSystemMsgHandler receives its first message.
		mChatSystem = new ChatSystem();
		
        #region 平台版本发布设定位置处
	
		//isTno = 0 => 无聊吧
		//isTno = 1 => 移动平台
		//isTno = 2 => 电信平台
		//isTno = 3 => 网游平台
		//isTno = 4 => 联通91平台
		//isTno = 5 => 无聊吧精简版
		//isTno = 6 => 营运商
		//isTno = 7 => 假联通SDK
		//isTno = 8 => 电信SDK
		//isTno = 9 => 联通91Mm Sdk 

		isTno = 9;
		
        // Only the isTno value assigned just above decides which branch runs, and with 9 none of
        // these does. Each branch initializes its own platform's SDK. Platform 1 also mutes all
        // audio when the billing SDK reports music disabled.
        if (isTno == 1)
        {
            CmBillingAndroid.Instance.InitializeApp();
            if (!CmBillingAndroid.Instance.IsMusicEnabled())
            {
                AudioListener.volume = 0;
            }
			
            ydmsg = "\n尊敬的客户,您即将购买的是示例科技有限公司提供的#name#(等同于#money#元),不含通信费.点击确认购买,中国移动.";
        }
        else if (isTno == 3)
        {
            mzmsg = "\n免责声明:本游戏的版权归（示例科技）所有，\n游戏中的文字、图片均为游戏版权所有者的\n个人态度或立场，中国电信对此不承担任何\n法律责任。";
        }
        else if (isTno == 4)
        {
            
            jaro.Call("initSDK");
        }
        else if (isTno == 7)
        {
            jaro.Call("initPay",new object[]{string.Empty});
        }
        #endregion

        // Any platform that did not set ydmsg above gets this default template.
        if (ydmsg.Length == 0)
        {
            ydmsg = "\n尊敬的客户,您即将购买的是示例科技有限公司提供的#name#(等同于#money#元),不含通信费.点击确认购买";
        }

        // Keeps the player loop running when the app loses focus, so network callbacks and Invoke
        // timers go on.
        Application.runInBackground = true;
        i = this;
		
        // Runs before createGameServer, which may call DataMgr.loadAllData when it has to create
        // the server.
        DataMgr.preConfig();
		
        //加载界面
        mLoadFrame = new LoadFrame();
        // Every panel below is built the same way: hidden, wired to onBtnClicked, and laid out
        // from the current screen size. The main menu and mode select get 40% by 80% of the
        // screen, the others the full screen. They must exist before createGameServer, which
        // writes lan, ver and gs into them.
        mLoadFrame.visible = false;
        mLoadFrame.loadTexs = loadTex;
        mLoadFrame.onBtnClicked += onBtnClicked;
        mLoadFrame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        mMainMenu = new MainMenu();
        mMainMenu.visible = false;
        mMainMenu.onBtnClicked += onBtnClicked;
        mMainMenu.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);

        mSubMenu = new SubMenu();
        mSubMenu.visible = false;
        mSubMenu.maps = gameScenes;
        mSubMenu.onBtnClicked += onBtnClicked;
        mSubMenu.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        mAboutFrame = new AboutFrame();
        mAboutFrame.mode = 0;
        mAboutFrame.imgTex = soundTex;
        mAboutFrame.visible = false;
        mAboutFrame.onBtnClicked += onBtnClicked;
        mAboutFrame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        mProfileFrame = new ProfileFrame();
        mProfileFrame.mode = 0;
        mProfileFrame.visible = false;
        mProfileFrame.onBtnClicked += onBtnClicked;
        mProfileFrame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        mRoomList = new RoomList();
        mRoomList.visible = false;
        mRoomList.onBtnClicked += onBtnClicked;
        mRoomList.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        mTop10Frame = new Top10Frame();
        mTop10Frame.visible = false;
        mTop10Frame.onBtnClicked += onBtnClicked;
        mTop10Frame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        mModeSelect = new ModeSelect();
        mModeSelect.visible = false;
        mModeSelect.onBtnClicked += onBtnClicked;
        mModeSelect.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);

        mShop = new Shop();
        mShop.visible = false;
        mShop.onBtnClicked += onBtnClicked;
        // Only the shop also reports equip actions; onItemEquiped forwards them to
        // gameServer.equipItem.
        mShop.onItemEquiped += onItemEquiped;
        mShop.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        // The splash gets no click handler. OnGUI draws it, and MSG plus Invoke drive it.
        mSplash = new Splash();
        mSplash.visible = false;
        mSplash.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);
		
		// Must follow panel construction. In mode 1 it also hides the panels and shows the garage,
		// and in mode 2 it loads another scene.
		createGameServer();

        // Only mode 0 picks a start screen here. The isTno == 100 branch chooses between the about
        // frame and the main menu by Bool_SoundOnGUI; with isTno 9 the else branch runs.
        if (this.gameServer.mode == 0)
        {
            //播放大厅背景音乐
			if(isTno == 100)
			{
				if(!gameServer.Bool_SoundOnGUI)
				{
		            gameServer.SelectBackGround(0);
		            mAboutFrame.visible = true;
				}
				else
				{
					gameServer.logout();
					
					gameServer.SelectBackGround(2);
         		   	mMainMenu.visible = true;
				}
			}
			else
			{
	            gameServer.SelectBackGround(2);
	            // The global listener volume follows the saved sound volume.
	            AudioListener.volume = gameServer.cfg.soundVolume;
	            // Already online: BeginSplash later opens the garage without reconnecting.
	            // Offline: the loading screen shows and BeginSplash starts startConnect.
	            if (this.gameServer.online)
	            {
	                this.mSplash.MSG = "SHOW_CHECKCOUNTRY";
	                this.mSplash.BeginJoint();
	                // BeginSplash is called by name after the splash time, so renaming that method
	                // breaks this Invoke without a compile error.
	                this.Invoke("BeginSplash", this.mSplash.NeedTime);
	            }
	            else
	            {
	                DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
	                this.mSplash.MSG = "START_CONNECT";
	                this.mSplash.BeginJoint();
	                this.Invoke("BeginSplash", this.mSplash.NeedTime);
	            }
			}
        }
    }
	
    /// <summary>
    /// Receives clicks from every legacy panel and from BackToSubMenu; the body is empty, so those
    /// clicks change nothing here.
    /// </summary>
    void onBtnClicked(string btnName)
    {
        
    }

    /// <summary>
    /// A negative index or one at or past gameScenes.Length clears the selection instead of
    /// throwing. Example: with 3 scenes, index 3 gives an empty name.
    /// </summary>
    void onMapSelected(int index)
    {
        if (index >= 0 && index < gameScenes.Length)
        {
            currentSelected = gameScenes[index].name;
        }
        else
        {
            currentSelected = string.Empty;
        }
    }

	/// <summary>
	/// StopTime records when bgMusic was first seen stopped; bMusicStop marks that this wait is in
	/// progress.
	/// </summary>
	private float StopTime=0.00f;
	private bool bMusicStop=false;
    // Update is called once per frame
	void Update() {
		// Update returns early until createGameServer has set gameServer. Restart rule: on the
		// first frame the music is found stopped, the time is stored. Once Time.time passes
		// StopTime + 10, playback restarts from the start and the flag resets. Example: stop seen
		// at 42.0 s, restart on the first frame after 52.0 s.
		if(this.gameServer == null) { return; }
		
		if(gameServer.cfg.bOpenGarageMusic) {
			if(!this.bgMusic.isPlaying)
			{
				if(!this.bMusicStop)
				{
					StopTime = Time.time;
					this.bMusicStop = true;
				}
				
				if(this.bMusicStop && (this.StopTime+10<Time.time))
				{
					this.playBgMusic(true, 0);
					this.bMusicStop = false;
				}
			}
		}

        // Escape, which is also the Android back key, exits on every platform except 1, whose exit
        // goes through its billing UI instead.
        if ((isTno!=1)&&(Input.GetKey(KeyCode.Escape)))
        {
            ExitGame();
        }
    }

    /// <summary>
    /// Platform 1 skips the logout and hands the exit to CmBillingAndroid.ExitWithUI. Other
    /// platforms log out when online and then call Application.Quit; platform 3 and the rest behave
    /// the same.
    /// </summary>
    public void ExitGame()
    {
        //退出游戏，断开连接
        if (gameServer.online && isTno!=1)
        {
            gameServer.logout();
        }

        if (isTno == 1)
        {
            CmBillingAndroid.Instance.ExitWithUI();
        }
        else if (isTno == 3){
            Application.Quit();
        }
		else
		{
            Application.Quit();
		}
    }

    /// <summary>
    /// false stops playback; true seeks to time seconds and plays. onLoginOK passes 10, so the
    /// music then starts ten seconds into the clip.
    /// </summary>
    public void playBgMusic(bool bTrue, float time = 0.0f)
    {
		if (!bTrue) { bgMusic.Stop(); return; }
		bgMusic.time = time;
		bgMusic.Play();
	}

    /// <summary>
    /// Draws only the splash, once per GUI event, with the skin from gameServer.lan; the other
    /// legacy panels are not drawn by this method.
    /// </summary>
    void OnGUI()
    {
        mSplash.ongui(gameServer.lan.skin());
    }

    /// <summary>
    /// Hides the legacy panels and clears their messages and the submenu page and selection.
    /// mProfileFrame and mSplash are left alone, so callers that want the profile frame set it
    /// visible afterwards.
    /// </summary>
    public void hideAll()
    {
        mLoadFrame.msg = string.Empty;
        mLoadFrame.visible = false;
        mMainMenu.visible = false;
        mAboutFrame.visible = false;
        mRoomList.visible = false;
        mSubMenu.visible = false;
        mTop10Frame.visible = false;
        mModeSelect.visible = false;
        mShop.visible = false;

        mSubMenu.pageIndex = 0;
        mSubMenu.selected = 0;
        mSubMenu.msg = string.Empty;
        mMainMenu.msg = string.Empty;
        mShop.msg = string.Empty;
        mAboutFrame.msg = string.Empty;
    }

    /// <summary>
    /// Mirrors the subscriptions in createGameServer one for one. Any event added there must be
    /// removed here, or gameServer keeps a reference to this component and calls it after clear.
    /// </summary>
    public void clear()
    {
        gameServer.onConnectedFailed -= onConnectedFailed;
        gameServer.onConnected -= onConnected;
        gameServer.onJoinRoom -= onJoinRoom;
        gameServer.onNetDataChanged -= onNetDataChanged;
        gameServer.onLoginOK -= onLoginOK;
        gameServer.onLoginFailed -= onLoginFailed;

        //tank online
        gameServer.onRoomListChanged -= onRoomListChanged;
        gameServer.onRoomPlayerChanged -= onRoomPlayerChanged;
        gameServer.onMyItemsChanged -= onMyItemsChanged;
        gameServer.onShopChanged -= onShopChanged;
        gameServer.onShopBuy -= onShopBuy;
        gameServer.onAbandonItems -= onAbandonItems;
        gameServer.onSvrMsgRec -= onSvrMsgRec;
        gameServer.onIStoreChanged -= onIStoreChanged;
        gameServer.onIStoreBuy -= onIStoreBuy;
        gameServer.onTop10List -= onTop10List;
        gameServer.onFindPassEnd -= onFindPassEnd;
        gameServer.onResearchChanged -= onResearchChanged;
        gameServer.onBuyComponentSuccess -= onGarageBuySuccess;
        gameServer.onBuyComponentError -= onGarageBuyError;
        gameServer.onUseComponentSuccess -= onGarageUseSuccess;
        gameServer.onUseComponentError -= onGarageUseError;
        gameServer.onChangeUserNameSuccess -= onChangeUserNameSuccess;
        gameServer.onChangeUserNameError -= onChangeUserNameError;
        gameServer.OnGetRoomInfoSuccess -= OnGetRoomInfoSuccess;
        gameServer.OnGetRoomInfoError -= OnGetRoomInfoError;

        #region notice

        gameServer.onGetInfoNewsSuccess -= onGetInfoNewsSuccess;
        gameServer.onGetInfoNewsFailed -= onGetInfoNewsFailed;
        gameServer.onGetInfoActivitiesSuccess -= onGetInfoActivitiesSuccess;
        gameServer.onGetInfoActivitiesFailed -= onGetInfoActivitiesFailed;

        #endregion

        #region arm group

        gameServer.onCreateArmyGroupSuccess -= onCreateArmyGroupSuccess;
        gameServer.onCreateArmyGroupFailed -= onCreateArmyGroupFailed;
        gameServer.onGetSingleArmyGroupInfoSuccess -= onGetSingleArmyGroupInfoSuccess;
        gameServer.onGetSingleArmyGroupInfoFailed -= onGetSingleArmyGroupInfoFailed;
        gameServer.onGetArmyGroupListSuccess -= onGetArmyGroupListSuccess;
        gameServer.onGetArmyGroupListFailed -= onGetArmyGroupListFailed;
        gameServer.onGetArmyGroupRankSuccess -= onGetArmyGroupRankSuccess;
        gameServer.onGetArmyGroupRankFailed -= onGetArmyGroupRankFailed;
        gameServer.onJoinArmyGroupSuccess -= onJoinArmyGroupSuccess;
        gameServer.onJoinArmyGroupFailed -= onJoinArmyGroupFailed;
        gameServer.onDeleteArmyGroupSuccess -= onDeleteArmyGroupSuccess;
        gameServer.onDeleteArmyGroupFailed -= onDeleteArmyGroupFailed;
        gameServer.onExitArmyGroupSuccess -= onExitArmyGroupSuccess;
        gameServer.onExitArmyGroupGroupFailed -= onExitArmyGroupGroupFailed;
        gameServer.onKickArmyGroupSuccess -= onKickArmyGroupSuccess;
        gameServer.onKickArmyGroupFailed -= onKickArmyGroupFailed;
        gameServer.onApplyJoinArmyGroupSuccess -= onApplyJoinArmyGroupSuccess;
        gameServer.onApplyJoinArmyGroupFailed -= onApplyJoinArmyGroupFailed;
        gameServer.onGetToJoinArmyGroupInfoSuccess -= onGetToJoinArmyGroupInfoSuccess;
        gameServer.onGetToJoinArmyGroupInfoFailed -= onGetToJoinArmyGroupInfoFailed;

        gameServer.onGetUserRankSuccess -= onGetUserRankSuccess;
        gameServer.onGetUserRankFailed -= onGetUserRankFailed;
        gameServer.onGetUserBattleInfoSuccess -= onGetUserBattleInfoSuccess;
        gameServer.onGetUserBattleInfoFailed -= onGetUserBattleInfoFailed;

        #endregion
        
        gameServer.onGetAttributeSuccess -= onGetAttributeSuccess;
        gameServer.onGetAttributeFailed -= onGetAttributeFailed;

        gameServer.onSignUpSuccess -= SignUpSuccess;
        gameServer.onGetSignUpInfoSuccess -= onGetSignUpInfoSuccess;

        // Stops pending request coroutines started on this component. Invoke timers such as the
        // one for loadScene are not affected.
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Looks up the object named GameServer. Only when none exists does it load all data and
    /// instantiate gameServerObj, so a second call reuses the same instance and its data.
    /// </summary>
    private void createGameServer()
    {
        GameObject gameServerHolder = GameObject.Find("GameServer");
        if (gameServerHolder == null)
        {
            //数据管理器类的初始化工作
            DataMgr.loadAllData();

            //创建游戏逻辑处理父物体
            gameServerHolder = Instantiate(gameServerObj) as GameObject;
            // The name must match the Find above so later lookups find this instance.
            gameServerHolder.name = "GameServer";
        }
        gameServer = gameServerHolder.GetComponent<GameServer>();

        // Each += here needs a matching -= in clear.
        gameServer.onConnectedFailed += onConnectedFailed;
        gameServer.onConnected += onConnected;
        gameServer.onJoinRoom += onJoinRoom;
        gameServer.onNetDataChanged += onNetDataChanged;
        gameServer.onLoginOK += onLoginOK;
        gameServer.onLoginFailed += onLoginFailed;

        //tank online
        gameServer.onRoomListChanged += onRoomListChanged;
        gameServer.onRoomPlayerChanged += onRoomPlayerChanged;

        gameServer.onMyItemsChanged += onMyItemsChanged;
        gameServer.onShopChanged += onShopChanged;
        gameServer.onShopBuy += onShopBuy;
        gameServer.onAbandonItems += onAbandonItems;
        gameServer.onSvrMsgRec += onSvrMsgRec;

        gameServer.onIStoreChanged += onIStoreChanged;
        gameServer.onIStoreBuy += onIStoreBuy;

        gameServer.onTop10List += onTop10List;
        gameServer.onFindPassEnd += onFindPassEnd;
        gameServer.onResearchChanged += onResearchChanged;

        gameServer.onBuyComponentSuccess += onGarageBuySuccess;
        gameServer.onBuyComponentError += onGarageBuyError;
        gameServer.onUseComponentSuccess += onGarageUseSuccess;
        gameServer.onUseComponentError += onGarageUseError;
        gameServer.onChangeUserNameSuccess += onChangeUserNameSuccess;
        gameServer.onChangeUserNameError += onChangeUserNameError;

        gameServer.OnGetRoomInfoSuccess += OnGetRoomInfoSuccess;
        gameServer.OnGetRoomInfoError += OnGetRoomInfoError;

        #region notice

        gameServer.onGetInfoNewsSuccess += onGetInfoNewsSuccess;
        gameServer.onGetInfoNewsFailed += onGetInfoNewsFailed;
        gameServer.onGetInfoActivitiesSuccess += onGetInfoActivitiesSuccess;
        gameServer.onGetInfoActivitiesFailed += onGetInfoActivitiesFailed;

        #endregion

        #region arm group

        gameServer.onCreateArmyGroupSuccess += onCreateArmyGroupSuccess;
        gameServer.onCreateArmyGroupFailed += onCreateArmyGroupFailed;
        gameServer.onGetSingleArmyGroupInfoSuccess += onGetSingleArmyGroupInfoSuccess;
        gameServer.onGetSingleArmyGroupInfoFailed += onGetSingleArmyGroupInfoFailed;
        gameServer.onGetArmyGroupListSuccess += onGetArmyGroupListSuccess;
        gameServer.onGetArmyGroupListFailed += onGetArmyGroupListFailed;
        gameServer.onGetArmyGroupRankSuccess += onGetArmyGroupRankSuccess;
        gameServer.onGetArmyGroupRankFailed += onGetArmyGroupRankFailed;
        gameServer.onJoinArmyGroupSuccess += onJoinArmyGroupSuccess;
        gameServer.onJoinArmyGroupFailed += onJoinArmyGroupFailed;
        gameServer.onDeleteArmyGroupSuccess += onDeleteArmyGroupSuccess;
        gameServer.onDeleteArmyGroupFailed += onDeleteArmyGroupFailed;
        gameServer.onExitArmyGroupSuccess += onExitArmyGroupSuccess;
        gameServer.onExitArmyGroupGroupFailed += onExitArmyGroupGroupFailed;
        gameServer.onKickArmyGroupSuccess += onKickArmyGroupSuccess;
        gameServer.onKickArmyGroupFailed += onKickArmyGroupFailed;
        gameServer.onApplyJoinArmyGroupSuccess += onApplyJoinArmyGroupSuccess;
        gameServer.onApplyJoinArmyGroupFailed += onApplyJoinArmyGroupFailed;
        gameServer.onGetToJoinArmyGroupInfoSuccess += onGetToJoinArmyGroupInfoSuccess;
        gameServer.onGetToJoinArmyGroupInfoFailed += onGetToJoinArmyGroupInfoFailed;

        gameServer.onGetUserRankSuccess += onGetUserRankSuccess;
        gameServer.onGetUserRankFailed += onGetUserRankFailed;
        gameServer.onGetUserBattleInfoSuccess += onGetUserBattleInfoSuccess;
        gameServer.onGetUserBattleInfoFailed += onGetUserBattleInfoFailed;

        #endregion

        gameServer.onGetAttributeSuccess += onGetAttributeSuccess;
        gameServer.onGetAttributeFailed += onGetAttributeFailed;
        gameServer.onSignUpSuccess += SignUpSuccess;
        gameServer.onGetSignUpInfoSuccess += onGetSignUpInfoSuccess;

        // Gives the panels the server's language, version and data lists, which they read later
        // while drawing.
        mMainMenu.ver = gameServer.ver;
        mMainMenu.lan = gameServer.lan;

        mSubMenu.lan = gameServer.lan;
        mSubMenu.ver = gameServer.ver;
        mSubMenu.istores = gameServer.istores;
        mSubMenu.items = gameServer.items;
        mSubMenu.rooms = gameServer.rooms;
        mSubMenu.smsitems = gameServer.smsitems;

        mLoadFrame.lan = gameServer.lan;

        mAboutFrame.lan = gameServer.lan;
        mAboutFrame.ver = gameServer.ver;

        mModeSelect.lan = gameServer.lan;

        mTop10Frame.gs = gameServer;
        mShop.gs = gameServer;
        mLoadFrame.gs = gameServer;

        // DataManager works against the same server instance as this menu.
        DataManager.i.gameServer = gameServer;
        Debuger.LogError(gameServer.mode + "\tgameServer\t\t" + Time.time + "\t\t\t" + gameServer.online);
        // Mode 1 shows the garage directly with fresh item data and joins chat room 1. Mode 2
        // switches to the single-game garage scene. Mode 0 leaves the choice to Start.
        if (this.gameServer.mode == 1)
        {
            hideAll();
            mSubMenu.mode = 0;   //显示房间界面
            mSubMenu.visible = false;

            mSubMenu.plyNum =gameServer.myPlyData.playerNum;
            mSubMenu.rmNum = gameServer.myPlyData.roomNum;
            mSubMenu.plyName = gameServer.myPlyData.name;
            mSubMenu.registed = gameServer.myPlyData.registed;
            mSubMenu.money = gameServer.myPlyData.money;
            mSubMenu.kills = gameServer.myPlyData.kills;

            DataManager.i.refreshMyItems();
            DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
            gameServer.EnterChatRoom(1);
        }
        else if (gameServer.mode == 2)
        {
            Application.LoadLevel("Garage-SingleGame");
        }
    }

    //在线处理回调方法库
    void onItemEquiped(int on, int off)
    {
        // Passes the ids of the item being equipped and the one being removed.
        gameServer.equipItem(on, off);
    }

    /// <summary>
    /// Marks the login as lost, drops the connection and returns to the main menu screen.
    /// </summary>
    private void onConnectedFailed(string msg)
    {
		this.gameServer.isLoginOK = false;
		
		bgtype = 0;
		
        gameServer.disconnect();
		Debuger.LogError ("onConnectedFailed\t\t" + Time.time);
			
        DataManager.i.ShowUI(UIINDEX.U_INDEX_MAINMENU);
    }

    /// <summary>
    /// Ends the splash and at once logs in or registers through Login.
    /// </summary>
    private void onConnected(string msg)
    {
		mSplash.BeginSeparate();
        Debuger.LogError("onConnected: " + gameServer.cfg.userName);
        Login();
    }

    private void Login()
    {
        // A stored name means log in. No name means register a new account with a random password of
        // its own; the server picks the name when the name is empty.
        if (gameServer.cfg.userName.Length > 0)
        {
            // When isValidName rejects the stored name, it shows the profile frame with a message
            // and no login is sent.
            if (isValidName(gameServer.cfg.userName))
                gameServer.loginAccount(gameServer.cfg.userName, gameServer.cfg.userPass,isTno);
        }
        else
        {
            // Guid format "N" gives 32 hex digits without dashes. It is kept in cfg.userPass so
            // the same password goes with the registration.
            gameServer.cfg.userPass = System.Guid.NewGuid().ToString("N");
            //random user name 
            gameServer.registerAccount(string.Empty, gameServer.cfg.userPass, string.Empty);
        }
    }


    private void onGetSignUpInfoSuccess(string msg)
    {
        // After sign-up info arrives, the garage screen is shown.
        DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
    }

    private void onLoginOK(string msg)
    {
        // Order matters. Garage music starts ten seconds in when enabled (playBgMusic stops it
        // otherwise), the login flag is set, and loading shows. Then sign-in, activities and news
        // are requested, and the player joins chat room 1. The notice replies fill the lists
        // through onGetInfo*Success.
        this.playBgMusic(gameServer.cfg.bOpenGarageMusic, 10);
        this.gameServer.isLoginOK = true;
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.gameServer.UserSignINS();

        #region notice
        this.gameServer.GetInfoActive();
        this.gameServer.GetInfoNews();
        #endregion

        gameServer.EnterChatRoom(1);
    }

    private void onLoginFailed(string msg)
    {
		// The configured name is copied into myPlyData before DataManager shows the server's
		// message.
		this.gameServer.isLoginOK = false;
        this.gameServer.myPlyData.name = this.gameServer.cfg.userName;
        DataManager.i.ShowLoginOrRegisterMsg(msg);
    }

    private void onNetDataChanged(string msg)
    {
        // Mirrors the player's counts, name, money and kills into the submenu. The flag comes from
        // lan.ctryFlag for the player's country.
        mSubMenu.plyNum =gameServer.myPlyData.playerNum;
        mSubMenu.rmNum = gameServer.myPlyData.roomNum;
        mSubMenu.plyName = gameServer.myPlyData.name;
        mSubMenu.registed = gameServer.myPlyData.registed;
        mSubMenu.money = gameServer.myPlyData.money;
        mSubMenu.kills = gameServer.myPlyData.kills;
        mSubMenu.flag = gameServer.lan.ctryFlag(gameServer.myPlyData.country);
    }

    private void loadScene()
    {
        // Invoked by name from onJoinRoom after the splash time. It clears the previous
        // statistics, then loads gameScenes[myPlyData.map]; a map index outside gameScenes throws.
        if (gameServer.mStatistics != null)
        {
            gameServer.mStatistics.Clear();
        }
        currentSelected = gameScenes[gameServer.myPlyData.map].name;
        gameServer.loadScene(currentSelected);
    }

    private void onJoinRoom(string msg)
    {
        // clear() runs before the delayed loadScene so no server callback reaches this menu during
        // the change. StopAllCoroutines inside clear does not cancel Invoke, so loadScene still
        // runs.
        this.mSplash.BeginSeparate();
        clear();
        this.Invoke("loadScene", this.mSplash.NeedTime);
    }

    private void onRoomListChanged(string msg)
    {
        // A new room list switches the submenu to mode 1 and shows it.
        hideAll();
        mSubMenu.mode = 1;
        mSubMenu.visible = true;
    }

    private void onRoomPlayerChanged(string msg)
    {

    }

    private void onMyItemsChanged(string msg)
    {
        // Item changes only refresh DataManager's item view; the screen stays as it is.
        Debuger.LogError("onMyItemsChanged\t\t" + Time.time);
        DataManager.i.refreshMyItems();
    }

    private void onShopChanged(string msg)
    {
        // Shop data has arrived; this is where the shop screen appears after the loading shown by
        // the shop buttons.
        DataManager.i.ShowUI(UIINDEX.U_INDEX_SHOP);
    }
	
	public void showSmsMarkRsponse()
	{
        // selected -1 clears the item choice; mode 3 opens with the first SMS entry selected.
        hideAll();
        mSubMenu.selected = -1;
		mSubMenu.iSmsSelected = 0;
		mSubMenu.mode = 3;
		mSubMenu.visible = true;
	}

    private void onShopBuy(string msg)
    {
        // The delayed requestMyItems falls back to the main menu if the connection dropped in the
        // meantime.
        DataManager.i.ShowBuyMsg(msg);
        // The goods bought join my items.
        this.StartCoroutine(requestMyItems());
    }

    private void onAbandonItems(string msg)
    {
    }

    private void onSvrMsgRec(int lvl, string msg)
    {
        // Shows the text as a label message whatever lvl is.
        DataManager.i.ShowLabelMessage(msg);
    }

    private void onIStoreChanged(string msg)
    {
        // Both store events translate the server's key through lan.str and show submenu mode 4; a
        // purchase also refreshes the money shown.
        hideAll();

        mSubMenu.msg = gameServer.lan.str(msg);
        mSubMenu.mode = 4;
        mSubMenu.visible = true;
    }

    private void onIStoreBuy(string msg)
    {
        hideAll();

        mSubMenu.msg = gameServer.lan.str(msg);
        mSubMenu.money =gameServer.myPlyData.money;
        mSubMenu.mode = 4;
        mSubMenu.visible = true;
    }

    private void onTop10List(string msg)
    {
        hideAll();
    }

    private void onFindPassEnd(string msg)
    {
        hideAll();
    }

    public void backToMainmenu()
    {
        // The fallback of every request coroutine when the server is missing or offline;
        // background 2 is the one Start uses for the menu.
        hideAll();
		bgtype = 0;
        gameServer.SelectBackGround(2);
        mMainMenu.visible = true;
    }
	
	IEnumerator startConnect()
	{
        // Connects only when gameServer exists and is not yet online; if already online or
        // gameServer is null, it returns to the main menu.
        yield return new WaitForSeconds(.1f);
        if (gameServer != null && !gameServer.online){
            gameServer.connect();
        }else{
            backToMainmenu();
		}
	}
	
	IEnumerator requestRoomList()
	{
        // Requests one page of rooms, from pageSize * pageIndex up to pageSize * (pageIndex + 1).
        // Example: pageSize 8 and pageIndex 2 ask for 16 to 24.
        yield return new	WaitForSeconds(1f);
        if (gameServer != null && gameServer.online){
            gameServer.requestRoomList(mSubMenu.pageSize * mSubMenu.pageIndex,mSubMenu.pageSize * (mSubMenu.pageIndex + 1));
        }else{
            backToMainmenu();
		}
	}
	
	IEnumerator requestMyItems()
	{
        // Same pattern as the other request coroutines: wait one second, send only if still
        // online, otherwise go back to the main menu.
        yield return new	WaitForSeconds(1f);
        if (gameServer != null && gameServer.online){
            gameServer.requestMyItems();
        }else{
            backToMainmenu();
		}
	}
	
	IEnumerator requestShop()
	{
        yield return new	WaitForSeconds(1f);
        if (gameServer != null && gameServer.online){
            gameServer.requestShop();
        }else{
            backToMainmenu();
		}
	}
	
	IEnumerator requestShopBuy(int index)
	{
        yield return new	WaitForSeconds(1f);
		// Buys one unit of the Item at index in gameServer.items; index must lie inside that list.
		Item item = gameServer.items[index] as Item;
        if (gameServer != null && gameServer.online){
            gameServer.requestShopBuy(item.id,true,1);
        }else{
            backToMainmenu();
		}
	}
	
	IEnumerator requestAbandonItems(int index)
	{
        yield return new	WaitForSeconds(1f);
        if (gameServer != null && gameServer.online){
            // The slot index is passed unchanged to abandonItems.
            gameServer.abandonItems(index);
        }else{
            backToMainmenu();
		}
	}
	
	IEnumerator requestIphoneStore()
	{
        // Waits 0.1 s instead of the full second the other requests use.
        yield return new WaitForSeconds(.1f);
        if (gameServer != null && gameServer.online){
            gameServer.requestIphoneStore();
		}else{
            backToMainmenu();
		}
	}
	
	IEnumerator requestFindPassName()
	{
        yield return new WaitForSeconds(1f);
        if (gameServer != null && gameServer.online){
            // Recovery by name sends the string "null" as the mail; recovery by mail below does
            // the opposite, so each request carries one real field.
            gameServer.requestFindPassword(mProfileFrame.regName,"null");
		}else{
            backToMainmenu();
		}
	}
	
	IEnumerator requestFindPassMail()
	{
        yield return new WaitForSeconds(1f);
        if (gameServer != null && gameServer.online){
            gameServer.requestFindPassword("null",mProfileFrame.regMail);
        }else{
            backToMainmenu();
		}
	}
	
    protected void background()
    {
    }

    private bool _profileErrorMsg(string msg)
    {
        // Hides the panels and returns false, so each check in checkRegInfo can end with a single
        // return.
        hideAll();
        return false;
    }

    protected bool checkRegInfo()
    {
        // Checks run in order and the first failure returns false. The name needs at least 2
        // characters and none of the listed words in any case. The password must be non-empty, at
        // least 6 characters long, and equal to the second field. The mail must be non-empty and
        // hold both "@" and "." anywhere. Example: "ab@c" fails on the dot.
        if (mProfileFrame.regName.Length < 2)
        {
            return _profileErrorMsg(gameServer.lan.str("Please Enter More Than 2 Chars"));
        }
        string[] badWords = { "nettest", "tankman" };
        // The name is lowered before Contains, so "NetTest1" is rejected.
        string name = mProfileFrame.regName.ToLower();
        foreach (string badWord in badWords)
        {
            if (name.Contains(badWord))
            {
                return _profileErrorMsg("[" + mProfileFrame.regName + "] " + gameServer.lan.str("WRONG_PASSWORD") );
            }
        }
        if (mProfileFrame.regPass.Length <= 0)
        {
            return _profileErrorMsg(gameServer.lan.str("Passwordempty"));
        }

        if (mProfileFrame.regPass.Length <= 5)
        {
            return _profileErrorMsg(gameServer.lan.str("Password8chars"));
        }

        if (!mProfileFrame.regPass.Equals(mProfileFrame.regPass2))
        {
            return _profileErrorMsg(gameServer.lan.str("Passwordsarenotsame"));
        }

        if (mProfileFrame.regMail.Length <= 0)
        {
            return _profileErrorMsg(gameServer.lan.str("Emailempty"));
        }

        if (!mProfileFrame.regMail.Contains("@") || !mProfileFrame.regMail.Contains("."))
        {
            return _profileErrorMsg(gameServer.lan.str("InvalidEmail"));
        }
        return true;
    }

    protected bool isValidName(string name)
    {
        // When the stored password equals the fixed string compared here, no name rule is applied
        // and the name counts as valid.
        if (gameServer.cfg.userPass == "<BYPASS_PASSWORD_HASH>")
        {
            return true;
        }
        // Same name rules as checkRegInfo, but a failure here shows mProfileFrame with the
        // message; hideAll leaves the profile frame alone, so it is shown after.
        if (name.Length < 2)
        {
            this.hideAll();
            mProfileFrame.msg = gameServer.lan.str("Please Enter More Than 2 Chars");
            mProfileFrame.visible = true;
            return false;
        }
        string[] badWords = { "nettest", "tankman" };
        string lowNmae = name.ToLower();
        foreach (string badWord in badWords)
        {
            if (lowNmae.Contains(badWord))
            {
                this.hideAll();
                mProfileFrame.msg = "[" + name + "] " + gameServer.lan.str("WRONG_PASSWORD");
                mProfileFrame.visible = true;
                return false;
            }
        }
        return true;
    }
    
    #region 付费点

    //请求刷新费用
    public void Recharge(int selected, string shopname, int money)
    {
        // Maps the price to a code and a coin amount of 100 per unit for the prices 2, 4, 6, 25,
        // 30, 50, 80 and 100; 25 gives 2500. Any other price leaves msisdn empty and yuanbao 0.
        // The isTno branch then builds an order id, reports it to the server through
        // SendSmsBuyReq, and starts that platform's payment. Platforms 0, 5 and 6 match no branch,
        // so nothing is sent.
        Debuger.LogError("Recharge:\t" + shopname + "\t\t" + money);
        int yuanbao = 0;
        string msisdn=string.Empty;
		
        if (money == 2)
        {
            msisdn = "YOURAPPID001";
            yuanbao = 200;
        }
        else if (money == 4)//刷新费用
        {
            msisdn = "YOURAPPID002";
            yuanbao = 400;
        }
        else if (money == 6)//刷新费用
        {
            msisdn = "YOURAPPID003";
            yuanbao = 600;
        }
        else if (money == 25)//刷新费用
        {
            yuanbao = 2500;
            msisdn = "YOURAPPID009";
        }
        else if (money == 30)//刷新费用
        {
            yuanbao = 3000;
            msisdn = "YOURAPPID010";
        }
        else if (money == 50)//刷新费用
        {
            yuanbao = 5000;
            msisdn = "YOURAPPID011";
        }
        else if (money == 80)//刷新费用
        {
            yuanbao = 8000;
            msisdn = "YOURAPPID012";
        }
        else if (money == 100)//刷新费用
        {
            yuanbao = 10000;
            msisdn = "YOURAPPID013";
        }

        string sid = string.Empty;
        // Platform 1 needs a known price because codeid is cut from msisdn. The id is the selected
        // index, day-hour-minute-second and 4 random digits; selected 3 gives a 13-character id.
        if (isTno == 1 && yuanbao > 0)//移动平台
        {
            sid = ((int)selected).ToString() + System.DateTime.Now.ToString("ddHHmmss") + GetRandomStr(4);
            // codeid is msisdn from its tenth character on.
            string codeid = msisdn.Substring(9);
            this.SendSmsBuyReq(selected, sid);
            // Billing starts only when the SDK reports the code as not yet activated. Its result
            // comes back by name to OnBillingResult on the object named here.
            if (!CmBillingAndroid.Instance.GetActivateFlag(codeid))
            {
                CmBillingAndroid.Instance.DoBilling(true, true, codeid, sid, "Main Camera", "OnBillingResult");
            }
        }
        else if (isTno == 2)//电信平台
        {
            // Platform 2 ids use a two-digit year through seconds followed by 14 random digits.
            sid = ((int)selected).ToString() + System.DateTime.Now.ToString("yyMMddHHmmss") + GetRandomStr(14);
            Debuger.Log(sid);
            this.SendSmsBuyReq(selected, sid);
            this.SendUniFee(sid, shopname, money);
        }

        else if (isTno == 4)//联通平台
        {
            // Platform 4 ids use 6 random digits; the 91 SDK receives the id and the plain price.
            sid = ((int)selected).ToString() + System.DateTime.Now.ToString("ddHHmmss") + GetRandomStr(6);
            Debuger.Log(sid);
            this.SendSmsBuyReq(selected, sid);
            this.Fee91Sdk(sid, money);
        }
        else if (isTno == 7)//假联通平台
        {
            // Platform 7 passes the price to SendJarKYSJ in hundredths: 6 becomes 600.
            sid = ((int)selected).ToString() + System.DateTime.Now.ToString("ddHHmmss") + GetRandomStr(10);
            Debuger.Log(sid);
            this.SendSmsBuyReq(selected, sid);
            this.SendJarKYSJ(sid, (int)selected, money * 100);
        }
        else if (isTno == 3 || isTno == 8)//电信平台SDK
        {
            // Platforms 3 and 8 use a shorter id of "1", hour-minute-second and 2 random digits, 9
            // characters in all. The server copy gets "F" and the price appended, such as F25,
            // while the payment call gets the bare id with issms false.
            sid = "1" + System.DateTime.Now.ToString("HHmmss") + GetRandomStr(2);
            this.SendSmsBuyReq(selected, sid + "F" + money.ToString());
			this.SendJarFee(sid, money.ToString(),false);
        }
        else if(isTno ==9)
        {
             // Platform 9 sends the selected index, day-hour-minute-second and 14 random digits to
             // the server, then starts MMOrder with the price.
             sid = ((int)selected).ToString() + System.DateTime.Now.ToString("ddHHmmss") + GetRandomStr(14);
            this.SendSmsBuyReq(selected, sid);
            this.MmFeeOrder(sid,money);
        }

    }

    //发短信
    private void SendMsg(string number, string msg)
    {
        // Goes through a static SMSSend on a separate Java class instead of the jaro activity.
        AndroidJavaClass jc2 = new AndroidJavaClass("com.jc.tankandroid.SMSActivity");
        jc2.CallStatic("SMSSend", new string[] { number, msg });
    }

    //假联通平台交易计费请求
    private void SendJarKYSJ(string sid, int selectid, int fee)
    {
        // fee arrives already in hundredths from Recharge; all three values are sent as strings.
        jaro.Call("startPay", new string[] { sid, selectid.ToString(), fee.ToString() });
    }

    //联通平台交易计费请求
    private void SendUniFee(string sid, string name, int money)
    {
        // Sends the order id, the shop item name and the price as strings to the activity's
        // UniPayFee.
        jaro.Call("UniPayFee", new string[] { sid, name, money.ToString() });
    }

    //电信平台交易计费请求
    private void SendJarFee(string sid, string fee,bool issms)
    {
		//没有短信服务的
		if(issms)
		{
	        // issms picks SmsPay over Pay; Recharge always passes false, so Pay is the one used
	        // from there.
	        jaro.Call("SmsPay", new string[] { sid, fee });
		}
		else
		{
			//支持计费点就发计费点的
	        jaro.Call("Pay", new string[] { sid, fee });
		}
    }
    //联通SDK认证接口

    private void Login91Sdk()
    {
        // Both login helpers call an activity method by name with no arguments.
        jaro.Call("TestNdLogin2");
    }
    
    private void Login91Plat()
    {
        jaro.Call("TestNdLogin");
    }

    //联通平台(91sdk)交易计费请求
    private void Fee91Sdk(string sid, int money)
    {
        // The price goes to the activity as a string next to the order id.
        jaro.Call("TestNdUniPayForCoin", new string[] { sid, money.ToString() });
    }

    //获取n位随机码

    private string GetRandomStr(int digit)
    {
        // Builds the string one digit at a time from the digit set, which holds no 0. A digit of 4
        // gives 4 characters; 0 or less gives an empty string.
        System.Random random = new System.Random();
        string s = "123456789";
        string buffer = string.Empty; ;
        for (int i = 1; i <= digit; i++)
        {
            buffer += (s.Substring(random.Next(0, s.Length - 1), 1));
        }
        return buffer;
    }

    #endregion


    #region 对战非特殊处理

    public void quickEnterGame()
    {
        // Shows the loading frame with a random tip and joins any room with the player's id and
        // the profile frame's user name.
        hideAll();
        mLoadFrame.randomText();
        mLoadFrame.visible = true;
        gameServer.joinRandomRoom(gameServer.myPlyData.id, mProfileFrame.userName);
    }

    #endregion
	
    //联通计费点购买成功,请求发短信
    public void SendSmsBuyReq(int money,string id)
    {
        // Both values go unchanged to moneySmsRelive; Recharge passes the selected index as the
        // first.
        gameServer.moneySmsRelive(money,id);
    }
	
	public GameServer getGameServer()
	{
		// Lets other components reach the same server instance this menu subscribed to.
		return gameServer;
	}
	
    public void OnBuyTankForCmp(string msg, int selected)
    {
		// Opens the shop in mode 1 for the tank component currently chosen on GameServer.i, with
		// selected preset, and fetches shop data after a second behind the loading frame.
		Debuger.Log("OnBuyTankForCmp\t" + selected);
        hideAll();
        mShop.mode = 1;
        mShop.shoptype = 0;
        this.mShop.iTmpId = GameServer.i.curComponentTankID;
        this.mShop.selected = selected; 
        this.StartCoroutine(requestShop());
        mLoadFrame.randomText();
        mLoadFrame.visible = true;
    }
    public void BackToSubMenu()
    {
        // Calls onBtnClicked with a fixed name, so its effect is whatever onBtnClicked does.
        this.onBtnClicked("MainMenu_Online");
        Debuger.Log("============");
    }

    #region CMM

    private void OnBillingResult(string result)
    {
        // Expects '|'-separated fields; when the second is "3", the app exits through the billing
        // UI. A result without '|' throws on arr[1].
        Debuger.Log("BillingResult=" + result);
        string[] arr = result.Split('|');
        if ("3" == arr[1])
        {
            CmBillingAndroid.Instance.ExitWithUI();
        }
    }

    #endregion
	
	public void MmFeeOrder(string sid,int money)
	{
		// The activity receives the price first and the order id second, the reverse of this
		// method's parameter order.
		jaro.Call("MMOrder", money.ToString(), sid);
	}
	
	private void ON_BUTTON_CLICKED_SINGLEGAME_HANDLER( Transform	source)
	{
        // Drops any online session before the single-game UI; the logout message is sent before
        // the connection closes.
        if (gameServer.online)
        {
            //退出游戏，断开连接
            gameServer.logout();
            gameServer.disconnect();
        }

        DataManager.i.ShowUI(UIINDEX.U_INDEX_SINGLEGAME);
	}
	
	private void ON_BUTTON_CLICKED_MUTIGAME_HANDLER( Transform	source)
	{
		// Same choice Start makes in mode 0: online goes straight to the garage after the splash,
		// offline shows loading and connects first.
		if(this.gameServer.online)
		{
            this.mSplash.MSG = "SHOW_CHECKCOUNTRY";
            this.mSplash.BeginJoint();
            this.Invoke("BeginSplash", this.mSplash.NeedTime);
			return;
		}
		
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.mSplash.MSG = "START_CONNECT";
        this.mSplash.BeginJoint();
        this.Invoke("BeginSplash", this.mSplash.NeedTime);
	}
	
    private void BeginSplash()
    {
        // Dispatches on MSG. START_CONNECT connects. SHOW_CHECKCOUNTRY shows the garage and ends
        // the splash. BEGIN_JOINROOM joins by racemode: 1 uses joinRandomRoomTeam, 2
        // joinRandomRoomDie, any other the plain join. Clearing MSG afterwards makes a repeated
        // call do nothing.
        if (this.mSplash.MSG.Equals("START_CONNECT"))
        {
            this.StartCoroutine(this.startConnect());
        }
        else if (this.mSplash.MSG.Equals("SHOW_CHECKCOUNTRY"))
        {
            DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);

            this.mSplash.BeginSeparate();
        }
        else if (this.mSplash.MSG.Equals("BEGIN_JOINROOM"))
        {
            if (gameServer.racemode == 1)
            {
                gameServer.joinRandomRoomTeam(gameServer.myPlyData.id, this.mProfileFrame.userName);
            }
            else if (gameServer.racemode == 2)
            {
                gameServer.joinRandomRoomDie(gameServer.myPlyData.id, this.mProfileFrame.userName);
            }
            else
            {
                gameServer.joinRandomRoom(gameServer.myPlyData.id, this.mProfileFrame.userName);
            }
        }
        this.mSplash.MSG = string.Empty;
    }
	
    private void BeginSeparate()
    {
    }
	
	private void ON_BUTTON_CLICKED_GARAGE_USE_ITEM_HANDLER( Transform	source)
	{
		// The clicked slot's SlotItemInfo tells DataManager which item to use.
		DataManager.i.UseItem(source.GetComponent<SlotItemInfo>());
	}
	
	private void ON_BUTTON_CLICKED_MY_GARAGE_EQUIP_MESH_HANDLER( GameObject	GO)
	{
		// Reads the mesh id from a label inside the Mesh Detail object. That object and path must
		// exist and the text must be an integer, or this throws.
		int meshId = System.Convert.ToInt32(GameObject.Find("Mesh Detail").transform.Find("Nor/_STATUS/Label_MeshId").GetComponent<UILabel>().text);
		Debuger.LogError(meshId + "\t\t\t\t\tON_BUTTON_CLICKED_MY_GARAGE_EQUIP_MESH_HANDLER");
		DataManager.i.UseItem(meshId);
	}
	
	private void ON_BUTTON_CLICKED_GARAGE_DELETE_ITEM_HANDLER( Transform	source)
	{
		Debuger.Log (source.name + "\t\t" + Time.time);
	}
	
	private void ON_BUTTON_CLICKED_USERINFO_SHOW_HANDLER( Transform	source)
	{
		DataManager.i.ShowUI(UIINDEX.U_INDEX_USERINFO);
	}
	
	private void ON_BUTTON_CLICKED_USERINFO_LOGIN_HANDLER( Transform	source)
	{
        // The inputs sit under the button's grandparent. Any current session is logged out first.
        // With both fields filled, the values are saved to cfg and sent with MenuUI.i.isTno. The
        // name label is cleared even when nothing was sent.
        Transform param = source.parent.parent;
		
		if(this.gameServer.online)
		{
			this.gameServer.logout();
		}
		
        UILabel	input_name = param.Find("Input_Name/Label").GetComponent<UILabel>();
        UILabel	input_password = param.Find("Input_Password/Label").GetComponent<UILabel>();
		
		if (input_name.text.Length > 0 && input_password.text.Length > 0)
		{
			gameServer.cfg.userName = input_name.text;
			gameServer.cfg.userPass = input_password.text;
			gameServer.cfg.write();
            this.gameServer.loginAccount(input_name.text, input_password.text,MenuUI.i.isTno);
            DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
		}
		
        input_name.text = string.Empty;
	}
	
	private void ON_BUTTON_CLICKED_USERINFO_REGISTER_HANDLER( Transform	source)
	{
		DataManager.i.Regiser(source);
	}
	
	private void ON_BUTTON_CLICKED_USERINFO_REGISTER_FAST_HANDLER( GameObject	_GO)
	{
		DataManager.i.RegistemFast();
	}
	
	private void AddButtonForSwitchUI(GameObject target)
	{
        // Raises the gold amount by one, capped at the player's gold, then recomputes LINE3 and
        // LINE4 with the LINE1 ratio right/left in integer math. Example: left 1, right 10, gold
        // 20, money 100, amount 4 to 5: LINE3 shows 50, LINE4 left 15 and right 150. A left of 0
        // throws DivideByZeroException, and text outside the Int16 range throws OverflowException.
        UILabel label = target.transform.parent.Find("Input/Label").GetComponent<UILabel>();
		int curnum = System.Convert.ToInt16(label.text);
        ++curnum;
        if (curnum > gameServer.myPlyData.gold)
        {
            curnum = gameServer.myPlyData.gold;
        }
		label.text = curnum.ToString();
        Transform parent = GameObject.Find("SwitchUI").transform;
        int left = System.Convert.ToInt16(parent.Find("LINE1/Left/Input/Label").GetComponent<UILabel>().text);
        int right = System.Convert.ToInt16(parent.Find("LINE1/Right/Input/Label").GetComponent<UILabel>().text);
		
        // Multiplying before dividing drops the fraction once at the end: 3 * 3 / 2 gives 4, not
        // 3.
        parent.Find("LINE3/Right/Input/Label").GetComponent<UILabel>().text = (curnum * right / left).ToString();
        parent.Find("LINE4/Left/Input/Label").GetComponent<UILabel>().text = (gameServer.myPlyData.gold - curnum).ToString();
        parent.Find("LINE4/Right/Input/Label").GetComponent<UILabel>().text = (gameServer.myPlyData.money + curnum * right / left).ToString();
	}
	
	private void MinusButtonForSwitchUI(GameObject target)
	{
        // Same recomputation as AddButtonForSwitchUI, lowering the amount by one with a floor of
        // 0.
        UILabel label = target.transform.parent.Find("Input/Label").GetComponent<UILabel>();
		int curnum = System.Convert.ToInt16(label.text);
        --curnum;
        if (curnum < 0)
        {
            curnum = 0;
        }
		label.text = curnum.ToString();
		Transform parent = GameObject.Find("SwitchUI").transform;
		int left = System.Convert.ToInt16(parent.Find("LINE1/Left/Input/Label").GetComponent<UILabel>().text);
		int right = System.Convert.ToInt16(parent.Find("LINE1/Right/Input/Label").GetComponent<UILabel>().text);
		
		parent.Find("LINE3/Right/Input/Label").GetComponent<UILabel>().text = (curnum * right / left).ToString();
        parent.Find("LINE4/Left/Input/Label").GetComponent<UILabel>().text = (gameServer.myPlyData.gold - curnum).ToString();
        parent.Find("LINE4/Right/Input/Label").GetComponent<UILabel>().text = (gameServer.myPlyData.money + curnum * right / left).ToString();
	}
	
	/// <summary>
	/// Sends the exchange of the gold amount set above for game money (target type 0, as pay type 0 is game money).
	/// </summary>
	private void ConfirmButtonForSwitchUI(GameObject target)
	{
		gameServer.ChangeMoney(0, System.Convert.ToInt16(target.transform.parent.Find("LINE3/Left/Input/Label").GetComponent<UILabel>().text));
	}
	
	private void RefreshData( Transform	root )
	{
		// Reads the four counts and sums count times iAuras[k].money for the silver total; the
		// coin label shows only the fourth line's share. Example: counts 1, 0, 2, 1 with prices 5,
		// 7, 3, 10 give a total of 21 and coin 10.
		int[] nums = new int[4];
		nums[0] = System.Convert.ToInt16(root.Find("LINE1/Label_NUM").GetComponent<UILabel>().text);
		nums[1] = System.Convert.ToInt16(root.Find("LINE2/Label_NUM").GetComponent<UILabel>().text);
		nums[2] = System.Convert.ToInt16(root.Find("LINE3/Label_NUM").GetComponent<UILabel>().text);
		nums[3] = System.Convert.ToInt16(root.Find("LINE4/Label_NUM").GetComponent<UILabel>().text);
        int total = gameServer.iAuras[0].money * nums[0] + gameServer.iAuras[1].money * nums[1] + gameServer.iAuras[2].money * nums[2] + gameServer.iAuras[3].money * nums[3];
        int coin = gameServer.iAuras[3].money * nums[3];
		root.Find("_TOTAL/Label_SILVER").GetComponent<UILabel>().text = total.ToString();
		root.Find("_TOTAL/Label_COIN").GetComponent<UILabel>().text = coin.ToString();
	}
	
	private void AddButtonForMaintainUI(GameObject target)
	{
        // Raises one line's count by one, to at most 33, sets that line's cost from the matching
        // iAuras entry, and refreshes the totals on the parent. A line named other than LINE1 to
        // LINE4 keeps index 0.
        Transform	parent = target.transform.parent;
        UILabel	num = parent.Find("Label_NUM").GetComponent<UILabel>();
		int curnum = System.Convert.ToInt16(num.text);
		curnum ++;
		if(curnum > 33){
			curnum = 33;
		}
		num.text = curnum.ToString();
		int index = 0;
		if(parent.name.Equals("LINE1"))
		{
			index = 0;
		}
		else if(parent.name.Equals("LINE2"))
		{
			index = 1;
		}
		else if(parent.name.Equals("LINE3"))
		{
			index = 2;
		}
		else if(parent.name.Equals("LINE4"))
		{
			index = 3;
		}
        parent.Find("Label_MONEY").GetComponent<UILabel>().text = (curnum * gameServer.iAuras[index].money).ToString();
		RefreshData(parent.parent);
	}
	
	private void MinusButtonForMaintainUI(GameObject target)
	{
        // Same as AddButtonForMaintainUI, lowering the count by one with a floor of 0.
        Transform	parent = target.transform.parent;
        UILabel		num = parent.Find("Label_NUM").GetComponent<UILabel>();
		int curnum = System.Convert.ToInt16(num.text);
        --curnum;
        if (curnum < 0)
        {
            curnum = 0;
        }
		num.text = curnum.ToString();
		int index = 0;
		if(parent.name.Equals("LINE1"))
		{
			index = 0;
		}
		else if(parent.name.Equals("LINE2"))
		{
			index = 1;
		}
		else if(parent.name.Equals("LINE3"))
		{
			index = 2;
		}
		else if(parent.name.Equals("LINE4"))
		{
			index = 3;
		}
        parent.Find("Label_MONEY").GetComponent<UILabel>().text = (curnum * gameServer.iAuras[index].money).ToString();
		RefreshData(parent.parent);
	}
	
	private void ON_BUTTON_CLICKED_BATTLE_HANDLER( Transform	source)
	{
        // Buys the four chosen counts only when at least one is above 0; nums[4] is not read from
        // the UI, so the fifth entry goes with count 0. The join-room splash then starts either
        // way.
        int[] nums = new int[5];
		nums[0] = System.Convert.ToInt16(source.Find("LINE1/Label_NUM").GetComponent<UILabel>().text);
        nums[1] = System.Convert.ToInt16(source.Find("LINE2/Label_NUM").GetComponent<UILabel>().text);
        nums[2] = System.Convert.ToInt16(source.Find("LINE3/Label_NUM").GetComponent<UILabel>().text);
        nums[3] = System.Convert.ToInt16(source.Find("LINE4/Label_NUM").GetComponent<UILabel>().text);
		
		int total = nums[0] + nums[1] + nums[2] + nums[3];
		if(total > 0)
		{
            gameServer.BuySlotGroup(gameServer.iAuras[0].tmpl, nums[0], gameServer.iAuras[1].tmpl, nums[1], gameServer.iAuras[2].tmpl, nums[2], gameServer.iAuras[3].tmpl, nums[3], gameServer.iAuras[4].tmpl, nums[4]);
			nums = null;
		}
		
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.mSplash.MSG = "BEGIN_JOINROOM";
        this.mSplash.BeginJoint();
        this.Invoke("BeginSplash", this.mSplash.NeedTime);
	}
	
	private void ON_BUTTON_CLICKED_MESSAGEINFO_CLOSE_HANDLER( Transform	source)
	{
		// DataManager closes the message box that contains the clicked button.
		DataManager.i.CloseMessageInfo(source);
	}
	
	private void ON_BUTTON_CLICKED_CHECKCOUNTRY_LEFTBOTTOM_HANDLER( Transform	source)
	{
		// All four check-country corners lead to the same garage screen.
		DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
	}
	
	private void ON_BUTTON_CLICKED_CHECKCOUNTRY_LEFTTOP_HANDLER( Transform	source)
	{
		DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
	}
	
	private void ON_BUTTON_CLICKED_CHECKCOUNTRY_RIGHTBOTTOM_HANDLER( Transform	source)
	{
		DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
	}
	
	private void ON_BUTTON_CLICKED_CHECKCOUNTRY_RIGHTTOP_HANDLER( Transform	source)
	{
		DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
	}
	
	private void ON_BUTTON_CLICKED_CHECKCOUNTRY_BACK_HANDLER( Transform	source)
	{
        // Leaves fully: logout and disconnect when online, remove every server handler, then
        // reload the first scene in the build.
        if (gameServer.online)
        {
            //退出游戏，断开连接
            gameServer.logout();
            gameServer.disconnect();
        }
        this.clear();
        Application.LoadLevel(0);
	}
	
	private void ON_BUTTON_CLICKED_GARAGE_LEFT_BUTTON1_HANDLER( Transform	source)
	{
	}
	
	private void ON_BUTTON_CLICKED_GARAGE_LEFT_BUTTON2_HANDLER( Transform	source)
	{
	}
	
	private void ON_BUTTON_CLICKED_GARAGE_LEFT_BUTTON3_HANDLER( Transform	source)
	{
	}
	
	private void ON_BUTTON_CLICKED_GARAGE_RIGHT_BUTTONNEXT_HANDLER( Transform	source)
	{
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LEVEL_LIST);
	}
	
	private void ON_BUTTON_CLICKED_GARAGE_RIGHT_BACK_HANDLER( Transform	source)
	{
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOGIN);
	}
	
	private void ON_BUTTON_CLICKED_LEVELLIST_LEVEL1_HANDLER( Transform	source)
	{
		// Level buttons only record a scene name: levels 1 and 5 use Warship_1, the others
		// Warship_2. Nothing loads until LEVELLIST_OK.
		currentSelected  = "Warship_1";
        Debuger.Log(source.name + "\t\t" + Time.time);
	}
	
	private void ON_BUTTON_CLICKED_LEVELLIST_LEVEL2_HANDLER( Transform	source)
	{
		currentSelected  = "Warship_2";
        Debuger.Log(source.name + "\t\t" + Time.time);
	}
	
	private void ON_BUTTON_CLICKED_LEVELLIST_LEVEL3_HANDLER( Transform	source)
	{
		currentSelected  = "Warship_2";
        Debuger.Log(source.name + "\t\t" + Time.time);
	}
	
	private void ON_BUTTON_CLICKED_LEVELLIST_LEVEL4_HANDLER( Transform	source)
	{
		currentSelected  = "Warship_2";
        Debuger.Log(source.name + "\t\t" + Time.time);
	}
	
	private void ON_BUTTON_CLICKED_LEVELLIST_LEVEL5_HANDLER( Transform	source)
	{
		currentSelected  = "Warship_1";
        Debuger.Log(source.name + "\t\t" + Time.time);
	}
	
	private void ON_BUTTON_CLICKED_LEVELLIST_LEVEL6_HANDLER( Transform	source)
	{
		currentSelected  = "Warship_2";
        Debuger.Log(source.name + "\t\t" + Time.time);
	}
	
	private void ON_BUTTON_CLICKED_LEVELLIST_OK_HANDLER( Transform	source)
	{
		// Sets difficulty 1 and seeds UnityEngine.Random from the hash of the current time string,
		// so runs differ. clear() must run before the load so no handler of this menu stays on
		// gameServer.
		gameServer.singleGameHardLevel = 1;
		UnityEngine.Random.seed = System.DateTime.Now.ToString().GetHashCode();
		// The level chosen above loads; with none chosen, the second map.
		if(currentSelected.Length == 0)
			currentSelected  = "Warship_2";
        clear();
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        gameServer.loadScene(currentSelected);
	}
	
	private void ON_BUTTON_CLICKED_LOADING_SHOW_HANDLER( Transform	source)
	{
        // The show button only switches to the loading screen; the hide button returns to login.
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
	}
	
	private void ON_BUTTON_CLICKED_LOADING_HIDE_HANDLER( Transform	source)
	{
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOGIN);
	}
	
	private void ON_BUTTON_CLICKED_MAINMENU_RECONECT_HANDLER( Transform	source)
	{
        // Shows loading, then connects after 0.1 s unless already online.
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(this.startConnect());
	}
	
	private void ON_BUTTON_CLICKED_MAINMENU_CANCEL_HANDLER( Transform	source)
	{
        this.ExitGame();
	}
	
	private void ON_BUTTON_CLICKED_LOGINFRAME_LOGIN_HANDLER( Transform	source)
	{
        // Only logs the typed name; nothing is sent to the server from here.
        string name = source.parent.Find("INPUT/INPUT_NAME/Label").GetComponent<UILabel>().text;
		string _str = "NAME:"+name;
        Debuger.Log(source.name + "\t\t" + Time.time + "\t\t\t" + _str);
	}
	
	private void ON_BUTTON_CLICKED_LOGINFRAME_CANCEL_HANDLER( Transform	source)
	{
        Debuger.Log(source.name + "\t\t" + Time.time);
	}
	
	private void ON_BUTTON_CLICKED_REGISTERFRAME_REGISTER_HANDLER( Transform	source)
	{
        string name = source.parent.Find("INPUT/INPUT_NAME/Label").GetComponent<UILabel>().text;
		string _str = "NAME:"+name;
        Debuger.Log(source.name + "\t\t" + Time.time + "\t\t\t" + _str);
	}
	
	private void ON_BUTTON_CLICKED_WARSHIP_SHOP_HANDLER( Transform	source)
	{
		// Shop buttons share one pattern: pick the shop type in DataManager, show loading, and
		// request shop data after a second; onShopChanged then shows the shop.
		DataManager.i.SelectShop(SHOPTYPE.TYPE_WARSHIP);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_COUNTRY1_HANDLER( Transform	source)
	{
		// Sets the country for later screens, then reloads the ZJianGarage list when the clicked
		// source is named ZJianGarage, or the warship shop when it is named SHOP. Any other name
		// only sets the country. In all four country handlers the shop branch loads the Germany
		// list.
		DataManager.i.curSelectCtry = CTRYFORSHOP.Germany;
		if(source.name == "ZJianGarage")
		{
			DataManager.i.LoadDataForZJianGarage(DataManager.i.curSelectCtry);
		}
		else if(source.name.Equals("SHOP"))
		{
			DataManager.i.LoadDataForShop(SHOPTYPE.TYPE_WARSHIP, CTRYFORSHOP.Germany);
		}
	}
	
	private void ON_BUTTON_CLICKED_COUNTRY2_HANDLER( Transform	source)
	{
		DataManager.i.curSelectCtry = CTRYFORSHOP.American;
		if(source.name == "ZJianGarage")
		{
			DataManager.i.LoadDataForZJianGarage(DataManager.i.curSelectCtry);
		}
		else if(source.name.Equals("SHOP"))
		{
			DataManager.i.LoadDataForShop(SHOPTYPE.TYPE_WARSHIP, CTRYFORSHOP.Germany);
		}
	}
	
	private void ON_BUTTON_CLICKED_COUNTRY3_HANDLER( Transform	source)
	{
		DataManager.i.curSelectCtry = CTRYFORSHOP.JanPan;
		if(source.name == "ZJianGarage")
		{
			DataManager.i.LoadDataForZJianGarage(DataManager.i.curSelectCtry);
		}
		else if(source.name.Equals("SHOP"))
		{
			DataManager.i.LoadDataForShop(SHOPTYPE.TYPE_WARSHIP, CTRYFORSHOP.Germany);
		}
	}
	
	private void ON_BUTTON_CLICKED_COUNTRY4_HANDLER( Transform	source)
	{
		DataManager.i.curSelectCtry = CTRYFORSHOP.England;
		if(source.name == "ZJianGarage")
		{
			DataManager.i.LoadDataForZJianGarage(DataManager.i.curSelectCtry);
		}
		else if(source.name.Equals("SHOP"))
		{
			DataManager.i.LoadDataForShop(SHOPTYPE.TYPE_WARSHIP, CTRYFORSHOP.Germany);
		}
	}
	
    private void ON_BUTTON_CLICKED_BACKTOGARAGE_HANDLER(Transform source)
    {
        DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
    }

	private void ON_BUTTON_CLICKED_ZJGARAGE_HANDLER( Transform	target)
	{
		// The target is made active before its list is filled for the current country.
		target.gameObject.SetActive(true);
		DataManager.i.LoadDataForZJianGarage(DataManager.i.curSelectCtry);
	}
	
	private void ON_BUTTON_CLICKED_AURA_SHOP_HANDLER()
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_AURA);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_AURA_PER_SHOP_HANDLER()
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_AURA_PER);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_DRIVER_SHOP_HANDLER()
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_DRIVER);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_VIP_SHOP_HANDLER()
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_VIP);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_CJ_SHOP_HANDLER()
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_CJ);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_AURASHOW_F1_HANDLER( Transform	source)
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_AURA);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_AURASHOW_F2_HANDLER( Transform	source)
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_DRIVER);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_AURASHOW_F3_HANDLER( Transform	source)
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_AURA_PER);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_AURASHOW_F4_HANDLER( Transform	source)
	{
        DataManager.i.SelectShop(SHOPTYPE.TYPE_CJ);
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(this.requestShop());
	}
	
	private void ON_BUTTON_CLICKED_AURASHOW_F5_HANDLER( Transform	source)
	{
		DataManager.i.SelectShop(SHOPTYPE.TYPE_VIP);
		DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        this.StartCoroutine(requestShop());
	}
	
	private void ON_BUTTON_CLICKED_AURASHOW_F6_HANDLER( Transform	source)
	{
		// The money exchange page needs no server data, so the shop screen shows at once without a
		// request.
		Debuger.Log ("ON_BUTTON_CLICKED_AURASHOW_F6_HANDLER\t\t" + source.name);
		DataManager.i.SelectShop(SHOPTYPE.TYPE_SWITCH_MONEY);
        DataManager.i.ShowUI(UIINDEX.U_INDEX_SHOP);
	}
	
	private void ON_BUTTON_CLICKED_SHOP_SHOW_SECPROMP_HANDLER( Transform	source)
	{
		Debuger.LogError(DataManager.i.curShopType+"\t\t\tON_BUTTON_CLICKED_SHOP_SHOW_SECPROMP_HANDLER");
        // Warship items go through ShowMeshDetail to fetch attributes before the buy prompt; other
        // shop types open the prompt at once.
        if (DataManager.i.curShopType == SHOPTYPE.TYPE_WARSHIP)
        {
            ShowMeshDetail(source.gameObject);
        }
        else
        {
            DataManager.i.ShowSecPromp(source.GetComponent<ItemInfo>());
        }
	}
	
	private void ON_BUTTON_CLICKED_SHOP_SECPROMP_BUY_HANDLER( Transform	source)
	{
        Debuger.LogError("ON_BUTTON_CLICKED_SHOP_SECPROMP_BUY_HANDLER\t\t" + source.name);
        // DataManager buys the selected goods with the count stored in buyNum.
        DataManager.i.BuyGoods();
	}
	

	private void ON_BUTTON_CLICKED_SHOP_SECPROMP_CLOSE_HANDLER( Transform	source)
	{
        DataManager.i.CloseSecPromp();
	}
	
	private void ON_BUTTON_CLICKED_SHOP_SECPROMP_NUM_ADD_HANDLER( Transform	source)
	{
		// Clamps the buy count to 1..99 and stores it in DataManager.i.buyNum; 99 plus one stays
		// 99. The label must hold an integer, or int.Parse throws.
		UILabel numLabel = source.GetComponent<UILabel>();
		int num = int.Parse(numLabel.text);
        ++num;
        if (num < 1)
        {
            num = 1;
        }
        else if (num > 99)
        {
            num = 99;
        }
		DataManager.i.buyNum = num;
		numLabel.text = num.ToString();
	}
	
	private void ON_BUTTON_CLICKED_SHOP_SECPROMP_NUM_MINUS_HANDLER( Transform	source)
	{
		// Same clamp as the add handler: 1 minus one stays 1.
		UILabel numLabel = source.GetComponent<UILabel>();
		int num = int.Parse(numLabel.text);
        --num;
        if (num < 1)
        {
            num = 1;
        }
        else if (num > 99)
        {
            num = 99;
        }
		DataManager.i.buyNum = num;
		numLabel.text = num.ToString();
	}
	
	public void reuqestshopbuy(int index)
	{
		// Starts the purchase coroutine on the static instance i, which must already be set by
		// Start.
		this.StartCoroutine(i.requestShopBuy(index));
	}


    #region 游戏设置

    void ON_SLIDER_CHANGE_MAINMENU_SUBMENU3_SETTING(float sliderValue)
    {
        GameObject label = GameObject.Find("Graphysic_Sensitity");
        if (label != null)
        {
            // Shows the 0..1 slider value as a whole percent: 0.456 becomes "46%". Nothing happens
            // when the label object is not in the scene.
            label.transform.Find("Label_Value").GetComponent<UILabel>().text = (sliderValue * 100).ToString("0") + "%";
        }
    }

    #endregion

    private void ON_BUTTON_CLICKED_GARAGE_SIGNUP_HANDLER()
    {
        // The reply arrives at SignUpSuccess, which passes the message to DataManager.
        gameServer.UserSignUp();
    }
	private void SignUpSuccess(string msg)
	{
		DataManager.i.SignUpSuccess(msg);
	}
	
	private void OnGetRoomInfoSuccess( string msg )
	{
		hideAll();
	}
	
	private void OnGetRoomInfoError( string msg )
	{
		hideAll();
	}
	
    private void onChangeUserNameSuccess(string newName)
    {
        // Saves the new name in PlayerPrefs under "username" and shows the profile frame in mode
        // 0; on error the same frame returns without saving.
        hideAll();
        PlayerPrefs.SetString("username", newName);
        PlayerPrefs.Save();
		
		mProfileFrame.mode = 0;
        mProfileFrame.visible = true;
    }

    private void onChangeUserNameError(string msg)
    {
        hideAll();
        mProfileFrame.mode = 0;
        mProfileFrame.visible = true;
    }
	
	private void onJoinArmyGroupSuccess(int type)
	{
		// After joining, the player's own group info is fetched; its reply opens the group screen.
		gameServer.GetSingleArmyGroupInfo();
	}
	
	private void onJoinArmyGroupFailed(string msg)
	{
		// The message is set before hideAll, which does not clear mProfileFrame.msg, so it
		// remains.
		mProfileFrame.msg = gameServer.lan.str(msg);
		hideAll();
	}
	
	//商店显示信息
	private void ShowMeshDetail( GameObject	GO )
	{
		// Picks the mesh id by the button's parent name: STATUS uses the equipped tank, GRID a
		// garage item (and hides ZJianGarage), and GRID_WARSHIP_SHOP a shop item stored as the
		// current selection. strTip records which case ran, and the attribute callbacks read it to
		// choose the next screen. Any other parent keeps mesh id 1000.
		Debuger.LogError( GO.transform.parent.name+ "\t\t\t\t\tShowMeshDetail");
        int meshId = 1000;
		if(GO.transform.parent.name == "STATUS")
		{
            meshId = GameServer.i.myPlyData.tmpl.meshID;
            DataManager.i.strTip = "ShowEquipMeshAttr";
            InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_LOADING);
		}
		else if(GO.transform.parent.name == "GRID")
		{
            GameObject.Find("ZJianGarage").SetActive(false);
            meshId = GO.GetComponent<ItemInfo>().pd.tmpl;
            DataManager.i.strTip = "ShowCheckedMeshAttr";
            InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_LOADING);
		}
        else if(GO.transform.parent.name == "GRID_WARSHIP_SHOP")
        {
            DataManager.i._CURSELECTITEM = GO.GetComponent<ItemInfo>();
            meshId = DataManager.i._CURSELECTITEM.it.tmpl;
            DataManager.i.strTip = "ShowSecPrompBuyForWarShip";
            DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
		}
        gameServer.GetTankAttributes(meshId);
	}
	
	private void onGetAttributeSuccess(string msg)
	{
		Debuger.LogError("onGetAttributeSuccess\t\t" + DataManager.i.strTip);
        // Shop case: clears this object's camera to solid black and opens the buy prompt for the
        // stored item; the other cases show the mesh detail screen.
        if ("ShowSecPrompBuyForWarShip" == DataManager.i.strTip)
        {
            this.camera.backgroundColor = Color.black;
            this.camera.clearFlags = CameraClearFlags.SolidColor;
            DataManager.i.ShowSecPromp(DataManager.i._CURSELECTITEM);
        }
        else
        {
            InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_MESH_DETAIL);
        }
	}
	
	private void onGetAttributeFailed(string msg)
	{
        // A failed fetch returns to the screen the request came from: the shop for a shop item,
        // the garage otherwise.
        if ("ShowSecPrompBuyForWarShip" == DataManager.i.strTip)
        {
            DataManager.i.ShowUI(UIINDEX.U_INDEX_SHOP);
        }
        else
        {
            InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_GARAGE);
        }
	}
	
    private void ShowRankListForPerson()
    {
        // RankMode 0 is set before the rank request; onGetUserRankSuccess shows the list.
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_LOADING);
        InfoUIManage.i.RankMode = 0;
        gameServer.GetUserRank(0);
    }

    private void OnSelectionChangeForRankList(string itemStr)
    {
        // Turns the localized entry text back into a rank type 0..3 by comparing it with the
        // UserList strings; unknown text falls back to 0.
        int index = 0;
        if (itemStr.Equals(DataMgr.lan.str("UserList0")))
        {
            index = 0;
        }
        else if (itemStr.Equals(DataMgr.lan.str("UserList1")))
        {
            index = 1;
        }
        else if (itemStr.Equals(DataMgr.lan.str("UserList2")))
        {
            index = 2;
        }
        else if (itemStr.Equals(DataMgr.lan.str("UserList3")))
        {
            index = 3;
        }
        gameServer.GetUserRank(index);
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_LOADING);
        InfoUIManage.i.RankMode = 0;
    }

    private void onGetUserRankSuccess(int type)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_RANKLIST);
    }

    private void onGetUserRankFailed(string msg)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_GARAGE);
    }

    private void ShowRankListForArmyGroup()
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_LOADING);
        // RankMode 1 marks the list as army group ranks; the reply shares the person rank list
        // screen.
        InfoUIManage.i.RankMode = 1;
        gameServer.GetArmyGroupRank();
    }

    private void onGetArmyGroupRankSuccess(int type)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_RANKLIST);
    }

    private void onGetArmyGroupRankFailed(string msg)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_GARAGE);
    }

    private void OnGetBattleInfo()
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_LOADING);
        // ZJRecordMode 0 waits for the server's battle info; ZJRecordMode 1 below shows the record
        // screen at once without a request.
        InfoUIManage.i.ZJRecordMode = 0;
        gameServer.GetUserBattleInfo();
    }

    private void onGetUserBattleInfoSuccess(int type)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ZJRECORD);
    }

    private void onGetUserBattleInfoFailed(string msg)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_GARAGE);
    }

    private void OnGetBattleInfoForTank()
    {
        InfoUIManage.i.ZJRecordMode = 1;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ZJRECORD);
    }

    private void onCreateArmyGroupSuccess(int type)
    {
        ShowMyArmyGroupUI();
    }

    private void onCreateArmyGroupFailed(string msg)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_GARAGE);
        DataManager.i.ShowLabelMessage(msg);
    }

    private void ShowMyArmyGroupUI()
    {
        // An empty army group id means no group: mode -1 shows at once without a request.
        // Otherwise loading shows and onGetSingleArmyGroupInfo* finishes.
        if (gameServer.myPlyData.armygroupid.Length <= 0)
        {
            InfoUIManage.i.ArmyGroupMode = -1;
            InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
        }
        else
        {
            InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_LOADING);
            gameServer.GetSingleArmyGroupInfo();
        }
    }

    private void onGetSingleArmyGroupInfoSuccess(int type)
    {
        // ArmyGroupMode values set before each group screen here: -1 no group, 0 own group, 1
        // group list, 2 join requests.
        InfoUIManage.i.ArmyGroupMode = 0;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
    }

    private void onGetSingleArmyGroupInfoFailed(string msg)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_GARAGE);
        DataManager.i.ShowLabelMessage(msg);
    }

    private void ShowOtherArmyGroupUI()
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_LOADING);
        gameServer.GetArmyGroupList();
    }

    private void onGetArmyGroupListSuccess(int type)
    {
        InfoUIManage.i.ArmyGroupMode = 1;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
    }

    private void onGetArmyGroupListFailed(string msg)
    {
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_GARAGE);
        DataManager.i.ShowLabelMessage(msg);
    }

    private void onApplyJoinArmyGroupSuccess(int type)
    {
        // Create, apply, kick, delete and exit successes all re-enter ShowMyArmyGroupUI so the
        // screen follows the new membership.
        ShowMyArmyGroupUI();
    }

    private void onApplyJoinArmyGroupFailed(string msg)
    {
        InfoUIManage.i.ArmyGroupMode = 1;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
        DataManager.i.ShowLabelMessage(msg);
    }

    private void onKickArmyGroupSuccess(int type)
    {
        ShowMyArmyGroupUI();
    }

    private void onKickArmyGroupFailed(string msg)
    {
        InfoUIManage.i.ArmyGroupMode = 0;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
        DataManager.i.ShowLabelMessage(msg);
    }

    private void onDeleteArmyGroupSuccess(int type)
    {
        ShowMyArmyGroupUI();
    }

    private void onDeleteArmyGroupFailed(string msg)
    {
        InfoUIManage.i.ArmyGroupMode = 0;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
        DataManager.i.ShowLabelMessage(msg);
    }

    private void onExitArmyGroupSuccess(int type)
    {
        ShowMyArmyGroupUI();
    }

    private void onExitArmyGroupGroupFailed(string msg)
    {
        InfoUIManage.i.ArmyGroupMode = 0;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
        DataManager.i.ShowLabelMessage(msg);
    }

    private void ON_BTN_CLICKED_ARMY_MYGROUP_GET_APPLY_MSG(GameObject _GO)
    {
        // Asks for join requests to the player's own group; the reply shows mode 2.
        gameServer.GetToJoinArmyGroupInfo(gameServer.myPlyData.armygroupid);
    }

    private void onGetToJoinArmyGroupInfoSuccess(int type)
    {
        InfoUIManage.i.ArmyGroupMode = 2;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
    }

    private void onGetToJoinArmyGroupInfoFailed(string msg)
    {
        InfoUIManage.i.ArmyGroupMode = 0;
        InfoUIManage.i.ShowUI(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP);
        DataManager.i.ShowLabelMessage(msg);
    }

    #region notice

    private void ShowNoticeUI()
    {
		// When no NoticeUI child exists yet, both notice lists are loaded first; the lines after
		// expect NoticeUI to exist by then.
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
        if (null == root.Find("NoticeUI"))
        {
            DataManager.i.LoadDataForNotice(NOTICE.U_INDEX_ACTIVITY);
            DataManager.i.LoadDataForNotice(NOTICE.U_INDEX_NEWS);
        }
        root.Find("MutiPlayer").gameObject.SetActive(false);
        root.Find("NoticeUI").gameObject.SetActive(true);

        // BTN_BACK is rewired each time: from the list it calls HideNoticeUI, and ShowNoticeDetail
        // later points it to ShowNoticeUI. The target is the current UI camera's object, so this
        // component must sit on that object to receive the call.
        root.Find("NoticeUI/_OFFET/BUTTONS/BTN_BACK").GetComponent<UIButtonMessage>().target = UICamera.currentCamera.gameObject;
        root.Find("NoticeUI/_OFFET/BUTTONS/BTN_BACK").GetComponent<UIButtonMessage>().functionName = "HideNoticeUI";
		
				
        root.Find("NoticeUI/_OFFET/Detail").gameObject.SetActive(false);
        root.Find("NoticeUI/_OFFET/ScrollView").gameObject.SetActive(true);
    }
    
    private void ON_BTN_CLICKED_NOTICE_UPDATE_HANDLER(GameObject _GO)
    {
        // Asks for both notice lists again; each success reloads its list.
        gameServer.GetInfoActive();
        gameServer.GetInfoNews();
    }

    private void HideNoticeUI()
    {
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
        // Undoes ShowNoticeUI: the MutiPlayer object returns and NoticeUI hides.
        root.Find("MutiPlayer").gameObject.SetActive(true);
        root.Find("NoticeUI").gameObject.SetActive(false);
    }

    private void ShowNoticeDetail(GameObject GO)
    {
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
        // Copies the clicked entry's title and content into the detail view and hides the list.
        Transform _root = root.Find("NoticeUI/_OFFET/Detail");
        _root.gameObject.SetActive(true);
        root.Find("NoticeUI/_OFFET/ScrollView").gameObject.SetActive(false);

        _root.Find("Label_Content").GetComponent<UILabel>().text = GO.transform.Find("Label_Content").GetComponent<UILabel>().text;
        _root.Find("Label_Title").GetComponent<UILabel>().text = GO.transform.Find("Label_Title").GetComponent<UILabel>().text;
        root.Find("NoticeUI/_OFFET/BUTTONS/BTN_BACK").GetComponent<UIButtonMessage>().target = UICamera.currentCamera.gameObject;
        root.Find("NoticeUI/_OFFET/BUTTONS/BTN_BACK").GetComponent<UIButtonMessage>().functionName = "ShowNoticeUI";
    }

    private void onGetInfoActivitiesSuccess(string msg)
    {
        DataManager.i.LoadDataForNotice(NOTICE.U_INDEX_ACTIVITY);
    }

    private void onGetInfoActivitiesFailed(string msg)
    {

    }
    
    private void onGetInfoNewsSuccess(string msg)
    {
        DataManager.i.LoadDataForNotice(NOTICE.U_INDEX_NEWS);
    }

    private void onGetInfoNewsFailed(string msg)
    {

    }


    #endregion

    private void ON_BTN_CLICKED_SETTING_HANDLER()
    {
        // Opens settings; HideSettingUI returns to the garage when logged in, otherwise to login.
        DataManager.i.ShowUI(UIINDEX.U_INDEX_SETTINGUI);
    }

    private void HideSettingUI()
    {
		if(gameServer.isLoginOK)
		{
        	DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
		}
		else
		{
        	DataManager.i.ShowUI(UIINDEX.U_INDEX_LOGIN);
		}
    }

    private void ON_BTN_SETTING_BACK_TO_LOGIN_UI_HANDLER(GameObject _GO)
    {
        // Logs out only when online and logged in, then shows the login screen.
        if (gameServer.online && gameServer.isLoginOK)
        {
            gameServer.logout();
        }
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOGIN);
    }

    private void ON_BUTTON_CLICKED_SETTING_CONFIRM_HANDLER(GameObject GO)
    {
		// A checkbox counts as on when its checkmark sprite's alpha is not 0; sliders give volumes
		// from 0 to 1. Both write calls persist the settings, then garage music is started or
		// stopped from the new flag and the previous screen returns.
		Transform tmpTransform = GameObject.FindGameObjectWithTag("SettingUI").transform.Find("_OFFSET/SettingUI");
		ConfigParser cfg = gameServer.cfg;
        cfg.bOpenMusic = tmpTransform.Find("_OFFSET/Music/Line1/Checkbox/Checkmark").GetComponent<UISprite>().color.a != 0;
        cfg.bOpenGarageMusic = tmpTransform.Find("_OFFSET/Music/Line2/Checkbox/Checkmark").GetComponent<UISprite>().color.a != 0;
        cfg.bOpenSound = tmpTransform.Find("_OFFSET/Music/Line3/Checkbox/Checkmark").GetComponent<UISprite>().color.a != 0;

        cfg.musicVolume = tmpTransform.Find("_OFFSET/Music/Line1/Slider").GetComponent<UISlider>().sliderValue;
        cfg.musicVolumeOfGarage = tmpTransform.Find("_OFFSET/Music/Line2/Slider").GetComponent<UISlider>().sliderValue;
        cfg.soundVolume = tmpTransform.Find("_OFFSET/Music/Line3/Slider").GetComponent<UISlider>().sliderValue;

        cfg.write();
        cfg.writeSetting();
        playBgMusic(gameServer.cfg.bOpenGarageMusic);
        HideSettingUI();
        tmpTransform = null;
    }

    #region 资源研发界面

    //刷新配件以及界面
    void onResearchChanged(string msg)
    {
        // Shows the garage, then the part UI, so the part screen sits on top of it.
        DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
        DataManager.i.ShowYJPartUI();
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
        //将多人游戏字样隐藏掉
        root.Find("MutiPlayer").gameObject.SetActive(false);
    }

    void OnCheckBoxClicked(bool bTrue)
    {
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
		// The checkbox shows or hides the part list.
		root.Find("ResearchUI/_OFFSET/PARTS/_OFFSET").gameObject.SetActive(bTrue);
    }

    void ON_BUTTON_CLICKED_GARAGE_YF_HANDLER(GameObject GO)
    {
        // Asks for the equipped tank's parts; loading stays up until the reply updates the
        // research screen.
        gameServer.GetUserTankParts(gameServer.myPlyData.tmpl.meshID);
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
    }
    //资源研发界面
    //铁甲级别改变点击
    void ON_BUTTON_CLICKED_RESOURCH_ICON__HANDLER(GameObject GO)
    {
		// Fills the prompt with the part's name, the tank's mesh id, the part type and level;
		// these labels are all the confirm handler reads back. Confirm reads Buy when the part's
		// level is above the level already held for that type, else ToUse. Types start at 1: type
		// 2 checks mCmptAura[1]. Example: level 3 over a held level of 2 gives Buy.
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
		root.Find("ResearchUI/_OFFSET/PARTS").gameObject.SetActive(false);
		root.Find("ResearchUI/_OFFSET/BUTTONS").gameObject.SetActive(false);
		
		Transform show = root.Find("ResearchUI/_OFFSET/SECPROMPT");
		show.gameObject.SetActive(true);
		
		TankGoods tmpTankGoods = GO.GetComponent<YJPartInfo>().tg;
		
        //图标
        show.Find("ICON").GetComponent<UISprite>().spriteName = GO.GetComponent<UISprite>().spriteName;
        //详情
        UILabel tmpDes = show.Find("Label_Des").GetComponent<UILabel>();
        show.Find("Label_Name").GetComponent<UILabel>().text = DataMgr.lan.str("part" + tmpTankGoods.id.ToString());
		//metshId
		show.Find("Label_TankId").GetComponent<UILabel>().text = gameServer.myPlyData.tmpl.meshID.ToString();
		//类型
		show.Find("Label_Type").GetComponent<UILabel>().text = tmpTankGoods.type.ToString();
		//等级
		show.Find("Label_Level").GetComponent<UILabel>().text = tmpTankGoods.level.ToString();
		//详情
		show.Find("Label_Des").GetComponent<UILabel>().text = DataMgr.lan.str("part" + tmpTankGoods.id.ToString());
		
		show.Find("BTN_Cancel").GetComponent<UIButtonMessage>().target = UICamera.currentCamera.gameObject;
		show.Find("BTN_Cancel").GetComponent<UIButtonMessage>().functionName = "ON_BUTTON_CLICKED_RESOURCH_CANCEL_HANDLER";
		
		show.Find("BTN_Confirm").GetComponent<UIButtonMessage>().target = UICamera.currentCamera.gameObject;
		show.Find("BTN_Confirm").GetComponent<UIButtonMessage>().functionName = "ON_BUTTON_CLICKED_RESOURCH_CONFIRM_HANDLER";
		TankComponentAura[] tmpAura = gameServer.myPlyData.tmpl.mCmptAura;
		if(tmpTankGoods.level > tmpAura[tmpTankGoods.type-1].level)
		{
            show.Find("BTN_Confirm/Label").GetComponent<UILabel>().text = DataMgr.lan.str("Buy");
        }
		else
		{
			show.Find("BTN_Confirm/Label").GetComponent<UILabel>().text = DataMgr.lan.str("ToUse");
        }
    }
	
	//资源详情中的取消按钮
	void ON_BUTTON_CLICKED_RESOURCH_CANCEL_HANDLER()
	{
		// Cancel restores the part list and buttons and hides the prompt.
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
		root.Find("ResearchUI/_OFFSET/PARTS").gameObject.SetActive(true);
		root.Find("ResearchUI/_OFFSET/BUTTONS").gameObject.SetActive(true);
		
		Transform show = root.Find("ResearchUI/_OFFSET/SECPROMPT");
		show.gameObject.SetActive(false);
	}
	
	void ON_BUTTON_CLICKED_RESOURCH_CONFIRM_HANDLER(GameObject GO)
	{
		// Reads the three labels back as integers and repeats the level test: buy for a higher
		// level, use otherwise. The replies arrive at onGarageBuy* and onGarageUse*.
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
		Transform show = root.Find("ResearchUI/_OFFSET/SECPROMPT");
		
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
		
		int meshId = System.Convert.ToInt32(show.Find("Label_TankId").GetComponent<UILabel>().text);
		int partType = System.Convert.ToInt32(show.Find("Label_Type").GetComponent<UILabel>().text);
		int partLevel = System.Convert.ToInt32(show.Find("Label_Level").GetComponent<UILabel>().text);
		
		//策划要求只有要购买的时候才需要拿可以使用的组件资料
		TankComponentAura[] tmpAura = gameServer.myPlyData.tmpl.mCmptAura;
		if(partLevel > tmpAura[partType -1].level)
		{
	        gameServer.BuyUserTankParts(meshId, partType,partLevel);
		}
		else
		{
	        gameServer.UseTankParts(meshId, partType,partLevel);
		}
	}
	
    void onGarageUseSuccess(string msg)
    {
        //切换界面
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        //刷新组件信息
        gameServer.GetUserTankParts(gameServer.myPlyData.tmpl.meshID);
    }

    void onGarageUseError(string msg)
    {
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        gameServer.GetUserTankParts(gameServer.myPlyData.tmpl.meshID);
    }

    void onGarageBuySuccess(string msg)
    {
        DataManager.i.ShowUI(UIINDEX.U_INDEX_LOADING);
        gameServer.GetUserTankParts(gameServer.myPlyData.tmpl.meshID);
    }

    void onGarageBuyError(string msg)
    {
        // Shows the garage, then onResearchChanged shows it again with the part UI and MutiPlayer
        // hidden.
        DataManager.i.ShowUI(UIINDEX.U_INDEX_GARAGE);
        onResearchChanged(msg);
    }

    void ON_BUTTON_CLICKED_RESOURCH_BACK_HANDLER(GameObject GO)
    {
		// Undoes the research screen: MutiPlayer returns and ResearchUI hides.
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
        root.Find("MutiPlayer").gameObject.SetActive(true);
        root.Find("ResearchUI").gameObject.SetActive(false);
    }
	#endregion
    #region 聊天系统

    public void onChatSystemMsgHandler(int sender_id, int to_id, string sender_name, string msg, string ctry)
    {
        // Adds each incoming message to the grid under the Garage-tagged object; that object and
        // path must exist when a message arrives.
        Debuger.LogError(sender_id + "\t\t" + to_id + "\t\t" + sender_name + "\t\t" + msg + "\t\t\t" + ctry + "\t\t" + Time.time);
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform.Find("ChatSystem/_OFFSET/UP/LIST/GRID");
        mChatSystem.AddMsg(sender_id, to_id, sender_name, msg, ctry, root);
    }

    void ON_BTN_CHECK_BOX_HANDLER(bool _bActive)
    {
		Transform root = GameObject.FindGameObjectWithTag("Garage").transform;
        // The checkbox shows or hides the whole chat panel.
        root.Find("ChatSystem").gameObject.SetActive(_bActive);
    }
	
	void ON_BTN_MSG_SYS_SEND_HANLDER(GameObject _GO)
	{
		// Sends only non-empty text, on channel 0, then clears the input.
		UILabel label = _GO.transform.parent.Find("Input/Label").GetComponent<UILabel>();
        if (label.text.Length > 0)
        {
            this.gameServer.SendChatMsg(label.text, 0);
            label.text = string.Empty;
        }
	}

    #endregion
    //车库的功能界面
    void On_BUTTON_CLICKED_GARAGE_FUNC(GameObject _GO)
    {
        //打开关闭功能界面
        GameObject BUTTON_LIST = _GO.transform.parent.Find("BUTTON_LIST").gameObject;
        // The button list and the arrow toggle together, so the arrow flips with each open or
        // close.
        BUTTON_LIST.SetActive(!BUTTON_LIST.activeSelf);
        //箭头的方向
        GameObject arrow = _GO.transform.Find("Show").gameObject;
        arrow.SetActive(!arrow.activeSelf);
    }	
}
