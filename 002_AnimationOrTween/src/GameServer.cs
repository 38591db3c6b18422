/*
 * Runs the client's single connection to the game server and keeps the client-side copy of player,
 * shop, room, battle and army-group data that the server sends. Request methods each build a
 * Packet, starting with a NetCode.CMD_SEND code and usually the player's id, and send it through
 * the shared TCPConnecter. Replies come back as packets that Update pulls from the connector every
 * frame. onReadPacket decodes each reply by command: it writes the result into fields such as
 * myPlyData, slots, items or mStatistics, forwards battle events to GameMaster.Instance, and
 * raises the matching event. Connection state changes arrive on socket threads and are queued, so
 * they run in Update on the main thread. A one-second heartbeat keeps the link alive while online.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("TankLogic/GameServer")]
public class GameServer : MonoBehaviour
{
	/// <summary>
	/// Singleton handle, assigned only in Start. It stays null until this component's Start has
	/// run, so code that reads GameServer.i earlier gets null. onReadPacket also reads through it
	/// for the room check and for existTank.
	/// </summary>
	public static GameServer i;
	
	/// <summary>
	/// Localisation source. The Top10, army-group, part-attribute and battle-record replies use it
	/// to turn keys into strings, flags and icons.
	/// </summary>
	public Languager lan = DataMgr.lan;
	/// <summary>
	/// The local player's state. It is reset in Start, on disconnect and at the start of every
	/// login reply. The login, join-room, enter-scene, my-items, shop-buy, reward and promotion
	/// replies then fill it in place.
	/// </summary>
	public PlayerNetData myPlyData = new PlayerNetData();
	/// <summary>
	/// Room list built from USER_ROOM_LIST pages. USER_SVR_DATA later updates each room's plyNum in
	/// place, using the room id as a 1-based index.
	/// </summary>
	public ArrayList rooms = new ArrayList();
	/// <summary>
	/// Owned item slots. Each USER_MY_ITEMS reply rebuilds the list, and updateSlotsTime ticks the
	/// timers down every online frame.
	/// </summary>
	public ArrayList slots = new ArrayList();
	/// <summary>
	/// Shop catalogue. Each USER_SHOP reply rebuilds it, after dropping the templates that are
	/// hidden from the current user. getItemIndex searches it by template.
	/// </summary>
	public ArrayList items = new ArrayList();
	/// <summary>
	/// Fixed purchase entries. Start clears the list and ReadSmsItem fills it, so it holds exactly
	/// the ten entries ReadSmsItem adds.
	/// </summary>
	public ArrayList smsitems = new ArrayList();
	public ArrayList istores = new ArrayList();
	/// <summary>
	/// Kill leaderboard (topKills) and rank leaderboard (topRanks). Each USER_TOP10 reply clears
	/// and refills both lists.
	/// </summary>
	public ArrayList topKills = new ArrayList();
	public ArrayList topRanks = new ArrayList();
	public string noticemsg = string.Empty;
	/// <summary>
	/// Client version string. It is the first string written by Authentica, registerAccount and
	/// loginAccount.
	/// </summary>
	public string ver = "tank1.0.9";
	/// <summary>
	/// Server address. connect does nothing while ip is empty or port is zero or negative, so both
	/// must be set before connect is called.
	/// </summary>
	public string ip = string.Empty;
	public int mode = 0;
	public int racemode = 0;
	public int port = 0;
	/// <summary>
	/// True only after onConnectOK has run. It gates the per-frame packet pump and heartbeat,
	/// sentPacket, pause reporting, the quit-time logout and switchturret. onConnectFailed,
	/// disconnect and onDisconnected clear it.
	/// </summary>
	public bool online = false;
	/// <summary>
	/// Watchdog flag. checkOnline sets it to false when it starts, onConnectOK sets it to true, and
	/// the watchdog reads it after ten seconds to decide whether the attempt timed out.
	/// </summary>
	public bool hasConnected = false;
	public int curComponentTankID = -1;
	public string deviceID = string.Empty;
	public int curComponentTmpl = -1;
	/// <summary>
	/// Smoothed round-trip estimate in milliseconds, updated by onReadPktMultiThread. It starts at
	/// 0.
	/// </summary>
	public float ping = 0;
	
	/// <summary>
	/// Tank id from the RSP_PARTS reply, read as an Int8. It stays at -1 until the first such
	/// reply.
	/// </summary>
	public int existTank = -1;

    public PlayerTmpl plyTmpl = new PlayerTmpl();
    public int singleGameHardLevel = 0;
	/// <summary>
	/// Local settings store. It must be assigned before Start runs, because Start calls read on it.
	/// The login and iStore replies store adShow in it and call write right away.
	/// </summary>
	public ConfigParser cfg = null;
	/// <summary>
	/// When set, entering players whose names begin with NetTester.testName are created as testers,
	/// not as ordinary players.
	/// </summary>
	public NetTester tester = null;
    public bool isLoginOK = false;	
	/// <summary>
	/// The one connector. connect creates it on its first call and reuses it afterwards. Most
	/// request methods call mConn.send directly, without checking online, so connect must have run
	/// at least once before any of them.
	/// </summary>
	protected TCPConnecter mConn;
	// The connection's events, raised on its socket threads, waiting for Update on the main thread.
	private Queue<TCPConnecter.NetCallBack> mConnEvents = new Queue<TCPConnecter.NetCallBack>();
	/// <summary>
	/// Seconds counted toward the next heartbeat. Update resets it once it reaches one second.
	/// </summary>
	protected float mTimer;
	public bool shownotice;
	public bool showbgimg;
	public bool show3dbgimg;
	public bool showOption;
	public bool Bool_SoundOnGUI;
	public bool isGameOver;
	public int iGameEndKills;
	public int allrewardMoney;
	/// <summary>
	/// Daily sign-in rewards. Each SIGNINS reply rebuilds the list.
	/// </summary>
	public List<DaySignedItem> mDaySignedItems;
	/// <summary>
	/// Purchasable tank components. Each RSP_PARTS reply rebuilds the list.
	/// </summary>
	public List<TankGoods> mTankCmpGoods;
	/// <summary>
	/// Tank id to price, parsed from the trailing string of USER_SHOP. Each shop reply clears it
	/// before refilling.
	/// </summary>
	public Dictionary<int, int> mTankLevelRMB;
	public bool bSignedItemsLoaded;
	public bool isMiLoginOk;
	public int iCurBuyTmpl;
	public TankAtts curTankAtts;
	public TankPartAtts curTankPartAtts;
	/// <summary>
	/// Five aura items. Start creates them, and the login reply fills them in index order 0 to 4.
	/// </summary>
	public Item[] iAuras;
	/// <summary>
	/// Per-player battle statistics, keyed by player id. USER_ENTER_SCENE adds an entry or updates
	/// the existing one. The player-data, death, round-over and balance replies only update entries
	/// that already exist. A round-over reply for another room copies all entries into
	/// mGameRecordList.
	/// </summary>
	public Dictionary<int, PlayerData> mStatistics;
	public Dictionary<int, ScoreData> mScoreData;
	public GameRecordList mGameRecordList;
	public int GameMode;
	/// <summary>
	/// Ten single-digit values parsed from the last string of USER_MY_ITEMS. Start allocates the
	/// array.
	/// </summary>
	public int[] stCh;
	public float vipLife;
	public float mcardLife;
	/// <summary>
	/// Room details from RSP_ROOM_INFO. The first reply creates the object and later replies clear
	/// and reuse it.
	/// </summary>
	public RoomInfo mRoomInfo;
	/// <summary>
	/// Activity notices (mActivities) and news notices (mNews). Each is created on its first reply
	/// and cleared on later ones.
	/// </summary>
	public List<Notice> mActivities;
	public List<Notice> mNews;
	//军团
	public ArrayList mTopArmy = new ArrayList();
	/// <summary>
	/// mArmyList holds the army-group list from RSP_LEGION_LIST. mTopArmy above holds the ranked
	/// groups from RSP_GET_LEGION_TOP.
	/// </summary>
	public ArrayList mArmyList = new ArrayList();
	/// <summary>
	/// Applicant names from RSP_GET_TOJOIN_LIST. Only each ArmyMember's name is filled.
	/// </summary>
	public ArrayList mApplyCurArmyGroupMemberList = new ArrayList();
	/// <summary>
	/// Personal ranking rows from RSP_GET_GEREN_TOP. The caller's own row goes to
	/// myPlyData.mMyPlayerInfo, not to this list.
	/// </summary>
	public ArrayList mUserRank = new ArrayList();
	#region 小米登陆状态	
	public string MiUserid = string.Empty;
	#endregion	
	public bool bCanChangeNiName = true;
	#region 私密变量
	/// <summary>
	/// Device identifiers that loginAccount sends. They stay empty strings unless SetMacid or
	/// SetImei is called before login.
	/// </summary>
	private string macid = string.Empty;
	private string imei = string.Empty;
	public void SetMacid(string str)
	{
		macid = str;
	}
	public void SetImei(string str)
	{
		imei = str;
	}
	#endregion
	#region BuySlot Code
	/// <summary>
	/// Holds the slot whose template is 10 in the latest USER_MY_ITEMS reply. If a reply has no
	/// such slot, the previous value is kept.
	/// </summary>
	public Slot bullet_jb = new Slot();
	/// <summary>
	/// Returns true when any slot in the latest item list has the given template. USER_MY_ITEMS
	/// skips templates 2001, 2003, 2004 and 2005, so those never report as bought.
	/// </summary>
	public bool CheckHaveBuyed(int meshid)
	{
		foreach(Slot slot in slots)
		{
			if(slot.tmpl == meshid)
			{
				return true;	
			}
		}
		return false;
	}
	#endregion
	#region Events
    // Event when the connection failed
    public event OnConnectedCallback onConnectedFailed;
    // Event when the connection was established
    public event OnConnectedCallback onConnected;
    // Event when the client is authenticated with a server
    public event OnConnectedCallback onLoginOK;
    // Event when the login failed
    public event OnConnectedCallback onLoginFailed;
    // Event when the client is accepted into a room
    public event OnConnectedCallback onJoinRoom;
    // Event when the client was disconnected
    public event OnConnectedCallback onDisconnect;
    // Event when the server sent some informations about itself
    public event OnConnectedCallback onNetDataChanged;
    // Event when the server sent the rooms list
    public event OnConnectedCallback onRoomListChanged;
    // Event when the server sent room's informations
    public event OnConnectedCallback onRoomPlayerChanged;
    // Event when player's items changed
    public event OnConnectedCallback onMyItemsChanged;
    // Event when the server sent the shop items
    public event OnConnectedCallback onShopChanged;
    // Event when an item was bought
    public event OnConnectedCallback onShopBuy;
    // Event when items were abandoned
    public event OnConnectedCallback onAbandonItems;
    // Event when the server sent the iStore items
    public event OnConnectedCallback onIStoreChanged;
    // Event when a iStore item was bought
    public event OnConnectedCallback onIStoreBuy;
    // Event when the server sent the top 10 lists
    public event OnConnectedCallback onTop10List;
    // Event when the server sent a system message
    public event SvrMsgHandler onSvrMsgRec;
    // Event when find password operation ends
    public event OnConnectedCallback onFindPassEnd;

    //----------------------------------------------------------------
    // Event when research datas has changed
    public event OnConnectedCallback onResearchChanged;

    // Event when buy an component success
    public event OnConnectedCallback onBuyComponentSuccess;

    // Event when buy an component fail
    public event OnConnectedCallback onBuyComponentError;

    // Event when use an component success
    public event OnConnectedCallback onUseComponentSuccess;

    // Event when use an component fail
    public event OnConnectedCallback onUseComponentError;

    // Events when change user name succeeds or fails
    public event OnConnectedCallback onChangeUserNameSuccess;
    public event OnConnectedCallback onChangeUserNameError;
    public event OnConnectedCallback OnGetRoomInfoSuccess;
    public event OnConnectedCallback OnGetRoomInfoError;

    // Event when army group creation success
    public event Action<int> onCreateArmyGroupSuccess;
    public event Action<string> onCreateArmyGroupFailed;
    // Event when get single army group info success
    public event Action<int> onGetSingleArmyGroupInfoSuccess;
    public event Action<string> onGetSingleArmyGroupInfoFailed;
    // Event when get army group list success
    public event Action<int> onGetArmyGroupListSuccess;
    public event Action<string> onGetArmyGroupListFailed;
    // Event when army group rank success
    public event Action<int> onGetArmyGroupRankSuccess;
    public event Action<string> onGetArmyGroupRankFailed;
    // Event when join army group success
    public event Action<int> onJoinArmyGroupSuccess;
    public event Action<string> onJoinArmyGroupFailed;
    // Event when army group delete success
    public event Action<int> onDeleteArmyGroupSuccess;
    public event Action<string> onDeleteArmyGroupFailed;
    // Event when exit army group success
    public event Action<int> onExitArmyGroupSuccess;
    public event Action<string> onExitArmyGroupGroupFailed;
    //  Event when  army group  kick member  success
    public event Action<int> onKickArmyGroupSuccess;
    public event Action<string> onKickArmyGroupFailed;
    // Event when apply to join army group success
    public event Action<int> onApplyJoinArmyGroupSuccess;
    public event Action<string> onApplyJoinArmyGroupFailed;
    // Event when get army member List
    public event Action<int> onGetToJoinArmyGroupInfoSuccess;
    public event Action<string> onGetToJoinArmyGroupInfoFailed;

    // Event when get user Rank
    public event Action<int> onGetUserRankSuccess;
    public event Action<string> onGetUserRankFailed;

    // Event when get user GameRecord info
    public event Action<int> onGetUserBattleInfoSuccess;
    public event Action<string> onGetUserBattleInfoFailed;

    // Event when get InfoActivity Success
    public event Action<string> onGetInfoActivitiesSuccess;
    public event Action<string> onGetInfoActivitiesFailed;

    // Event when get Info News Success
    public event Action<string> onGetInfoNewsSuccess;
    public event Action<string> onGetInfoNewsFailed;

    // Event when get tank attributes Success
    public event Action<string> onGetAttributeSuccess;
    public event Action<string> onGetAttributeFailed;

    //-------------event---------签到---------
    public event OnConnectedCallback onGetSignUpInfoSuccess;
    //-------------event---------签到---------
    public event OnConnectedCallback onSignUpSuccess;
	#endregion
	#region Functions
	/// <summary>
	/// Empty. All setup is in Start, including the assignment of the singleton.
	/// </summary>
	private void Awake()
    {
    }
	
	// Use this for initialization
	void Start()
	{
		// The singleton is published first, before the other setup in this method.
		i = this;
		stCh = new int[10];
        mTankLevelRMB = new Dictionary<int, int>();

        curTankAtts = new TankAtts();
        curTankPartAtts = new TankPartAtts();
        mStatistics = new Dictionary<int, PlayerData>();
        mScoreData = new Dictionary<int, ScoreData>();
        mGameRecordList = new GameRecordList();
        // Exactly five aura slots are created, because the login reply reads exactly five auras
        // into indexes 0 to 4.
        iAuras = new Item[5];
        iAuras[0] = new Item();
        iAuras[1] = new Item();
        iAuras[2] = new Item();
        iAuras[3] = new Item();
        iAuras[4] = new Item();

		Debuger.Log(Application.dataPath); //数据路径
		Debuger.Log(Application.persistentDataPath); //持续数据路径
		Debuger.Log(Application.temporaryCachePath); //临时路径
		Debuger.Log(Application.systemLanguage);  //国家   CHINESE中文
		Debuger.Log(Application.internetReachability); //可连接互联网
		
		Debuger.Log(Application.platform);//运行平台级
		
		
		//平台型号名称
		Debuger.Log(System.Environment.MachineName);
		
		Debuger.Log(System.Environment.UserDomainName);
		Debuger.Log(System.Environment.UserName);
		Debuger.Log(System.Environment.OSVersion);
		Debuger.Log(System.Environment.Version);
		
		Debuger.Log(SystemInfo.deviceUniqueIdentifier); //唯一编码
		
		Debuger.Log(SystemInfo.deviceName);//设备名称
		Debuger.Log(SystemInfo.deviceModel);//设备型号
		
		Debuger.Log(SystemInfo.operatingSystem);
		
		// The object survives scene loads. This keeps the connection, the queued events and the
		// OnLevelWasLoaded wiring alive across levels.
		DontDestroyOnLoad(this);
        mDaySignedItems = new List<DaySignedItem>();
        mTankCmpGoods = new List<TankGoods>();

        // With mConn null, the first connect call builds the connector and subscribes its
        // callbacks.
        mConn = null;
		mTimer = 0;

		myPlyData.reset();
		rooms.Clear();
        smsitems.Clear();
        // cfg must already be assigned here. The field starts as null, so an unassigned cfg throws
        // at this call.
        cfg.read();
		// This device id is sent with registerAccount.
		deviceID = SystemInfo.deviceUniqueIdentifier;
		

		// The screen is kept awake while the game runs. OnApplicationPause switches this to the
		// system setting on pause and back on resume.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		noticemsg = "1.09版更新内容\n1、多人主页:开放团队对抗模式,死亡竞赛模式.\n2、个人中心:增加修改密码,重新登陆功能\n---后续版本预告---\n1、开放高级战舰，增加属性\n2、开放高级道具，增加属性\n3、开放高级兵牌，增加属性\n4、开放高级地图\n5、开放夺旗模式\n3、所有多人对战模式，按名次给予资金奖励";

		// smsitems was cleared just above, so after this call it holds exactly the ten entries
		// added here.
		ReadSmsItem();
	}

	/// <summary>
	/// Stops all coroutines, including the checkOnline watchdog, so it cannot report a failure
	/// after the object is gone. Then it closes the connection and raises onDisconnect if the
	/// client was online.
	/// </summary>
	void OnDestroy()
	{
		StopAllCoroutines();
		disconnect();
	}
	
	/// <summary>
	/// Starts an asynchronous level load. The coroutine only waits for the load to finish and does
	/// nothing afterwards.
	/// </summary>
	public void loadScene(string name)
	{
		StartCoroutine(loadSceneImpl(name));
	}
	
	private IEnumerator loadSceneImpl(string name)
	{
        AsyncOperation async = Application.LoadLevelAsync(name);
		yield return async;
	}
	
	/// <summary>
	/// Subscribed directly to the connector's read callback, not routed through post. It therefore
	/// runs on whatever thread the connector raises it on, and it touches only ping.
	/// </summary>
	private void onReadPktMultiThread(Packet pkt)
	{
		// Skips three Int32 header fields. That leaves the read position on the eight-byte
		// DateTime.ToBinary value, the same encoding heartbeat writes.
		pkt.readInt32();
		pkt.readInt32();
		pkt.readInt32();
		// The timestamp is decoded at the current position without advancing the packet. tt is the
		// time from that stamp to now.
		System.TimeSpan tt = System.DateTime.Now - System.DateTime.FromBinary(BitConverter.ToInt64(pkt.bytes(), pkt.pos()));
		// Averages the previous ping with the new sample after subtracting 33 ms. For example, a
		// previous ping of 40 and a sample of 100 ms give (40 + 100 - 33) / 2 = 53.5.
		ping = ((ping + (float)tt.TotalMilliseconds) - 33) / 2;
	}
	
	#endregion
	#region payment
	/// <summary>
	/// Linear search of the shop list by template. Returns the first matching index, or -1 when no
	/// item has that template, including when the list is empty.
	/// </summary>
	public int getItemIndex(int tmpl)
	{
    	for (int i = 0; i < items.Count; i++)
        {
            Item it = items[i] as Item;
            if (it.tmpl == tmpl)
            {
            	return i;
            }
        }
        return -1;
	}
	
	/// <summary>
	/// bgtype 3 shows only the 3D background, bgtype 2 shows only the flat background, and any
	/// other value hides both.
	/// </summary>
	public void SelectBackGround(int bgtype)
	{		
		if(bgtype == 3)
		{
			show3dbgimg = true;
			showbgimg = false;
			return;
		}
		else
		if(bgtype == 2)
		{
			show3dbgimg = false;
			showbgimg = true;
			return;
		}	
		else
		{
			this.show3dbgimg = false;
			this.showbgimg = false;
		}
	}
	
	/// <summary>
	/// Counts down the life of each timed slot. If any slot expires during this frame, the item
	/// list is requested again.
	/// </summary>
	private void updateSlotsTime()
	{
		bool refresh = false;
    	for (int i = 0; i < slots.Count; i++)
        {
            Slot slt = slots[i] as Slot;
            // Slots already at zero are skipped. So a slot that has expired triggers a refresh
            // only in the frame it crosses zero, not every frame afterwards.
            if (slt.life <= 0)
            {
            	continue;
            }
            // timer grows by seconds divided by 86400, so timer, life and maxLife are measured in
            // days. For example, with maxLife 2, twelve hours of frames bring timer to 0.5 and
            // life to 1.5.
            slt.timer += Time.deltaTime / 86400;
            slt.life = Math.Max(0, slt.maxLife - slt.timer);
            if (slt.life <= 0)
            {
            	refresh = true;
            }
        }
        // Expirations in the same frame share one request, and the USER_MY_ITEMS reply replaces
        // the slot list.
        if (refresh)
        {
            requestMyItems();
        }
	}
	
	#endregion
	
	/// <summary>
	/// Adds ten fixed entries with ids 3001 to 3010 in ascending order. It always appends and never
	/// clears, so Start clears the list before calling it.
	/// </summary>
	private void ReadSmsItem()
	{
		
        
		SmsItem smsitem1 = new SmsItem(3001, 10, 1, 1, 100, "信息提示1");
        smsitems.Add(smsitem1);
        SmsItem smsitem2 = new SmsItem(3002, 20, 2, 1, 200, "信息提示2");
        smsitems.Add(smsitem2);
        SmsItem smsitem3 = new SmsItem(3003, 40, 4, 1, 400, "信息提示3");
        smsitems.Add(smsitem3);
        SmsItem smsitem4 = new SmsItem(3004, 60, 6, 1, 600, "信息提示4");
        smsitems.Add(smsitem4);
        SmsItem smsitem5 = new SmsItem(3005, 80, 8, 1, 800, "信息提示5");
        smsitems.Add(smsitem5);
        SmsItem smsitem6 = new SmsItem(3006, 100, 10, 1, 1000, "信息提示6");
        smsitems.Add(smsitem6);
        SmsItem smsitem7 = new SmsItem(3007, 140, 14, 1, 1400, "信息提示7");
        smsitems.Add(smsitem7);
        SmsItem smsitem8 = new SmsItem(3008, 160, 16, 1, 1600, "信息提示8");
        smsitems.Add(smsitem8);
        SmsItem smsitem9 = new SmsItem(3009, 200, 20, 1, 2000, "信息提示9");
        smsitems.Add(smsitem9);
        SmsItem smsitem10 = new SmsItem(3010, 300, 30, 1, 3000, "信息提示10");
        smsitems.Add(smsitem10);
	}
	#region
	/// <summary>
	/// Runs the connection's events on the main thread; the rest waits until the connection is up.
	/// </summary>
	void Update()
	{
		for (;;)
		{
			TCPConnecter.NetCallBack e;
			// The queue is shared with the socket threads through post. Each item is dequeued
			// under the lock, and the lock is released before the callback runs, so a slow handler
			// does not block the connector.
			lock (mConnEvents)
			{
				if (mConnEvents.Count == 0)
					break;
				e = mConnEvents.Dequeue();
			}
			// Connection callbacks run here, on the main thread. onConnectOK, queued here, is what
			// sets online, which the check below depends on.
			e();
		}
		// While offline, nothing else runs: no slot timers, no packet pump, no heartbeat.
		if (!online)
		{
        	return;
        }
        updateSlotsTime();
		
        // Drains every packet the connector has buffered and decodes each one in this frame.
        // handlePacket returns null when none remain.
        Packet pkt = mConn.handlePacket();
		while (pkt != null)
		{
    		onReadPacket(pkt);
    		pkt = mConn.handlePacket();
    	}
    	
		// The increment only happens on frames where no heartbeat is sent. So a heartbeat goes out
		// on the first frame after a full second has accumulated, and the count then restarts from
		// zero.
		if (mTimer >= 1)
		{
    		mTimer = 0;
    		heartbeat();
    	}
    	else
    	{
    		mTimer += Time.deltaTime;
    	}
    }
	
	/// <summary>
	/// Sends the logout before closing the socket. Reversing the order would close the connection
	/// before logout could be written.
	/// </summary>
	void OnApplicationQuit()
	{
		if (online)
		{
			logout();
			disconnect();
		}
	}
	/// <summary>
	/// Wires a freshly loaded GameMaster to this server. Scenes without a GameMaster object are
	/// left alone.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		Debuger.Log("OnLevelWasLoaded");
		
		GameObject gmo = GameObject.Find("GameMaster");
		if (gmo != null)
		{
			GameMaster gm = gmo.GetComponent<GameMaster>();
			// A scene loaded while offline is set up as single-player and only receives the
			// difficulty level. No events are subscribed.
			gm.singleGame = !online;
			gm.gameServer = this;			
			if (!online)
			{
				gm.singleGameHardLevel = singleGameHardLevel;
				return;
			}
            // Online scenes forward connection failures, disconnects, item changes and server
            // messages to GameMaster. Each load that finds a GameMaster adds these handlers again
            // with +=.
            onConnectedFailed += new OnConnectedCallback(gm.onConnectedFailed);
            onDisconnect += new OnConnectedCallback(gm.onDisconnect);
            onMyItemsChanged += new OnConnectedCallback(gm.onMyItemsChanged);
			onSvrMsgRec += new SvrMsgHandler(gm.onSvrMsgRec);
		}
	}
	
	
	
	/// <summary>
	/// Tells the server and GameMaster about a pause or resume. This happens only while online and
	/// while a GameMaster instance exists.
	/// </summary>
	void OnApplicationPause(bool b)
	{
		Debuger.Log("OnApplicationPause");
		if (online && GameMaster.Instance)
		{
			paused(b);
            if (b)
            {
                // While paused, the device may sleep under the system setting. On resume, the
                // never-sleep setting from Start is restored.
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
            else
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
			GameMaster.Instance.networkPaused(b);
		}
	}
	#endregion
	#region Network Functions
	/// <summary>
	/// Sends the keep-alive with the current time as a DateTime.ToBinary value.
	/// onReadPktMultiThread computes ping from a timestamp in this same encoding. It needs mConn,
	/// which Update guarantees because it calls this only while online.
	/// </summary>
	private void heartbeat()
	{
        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_HEART_BEAT);
        pkt.writeBinary(BitConverter.GetBytes(System.DateTime.Now.ToBinary()));
        mConn.send(pkt);
	}
	
	public void connect()
	{
		// This early return raises no event and starts no watchdog, so callers get no failure
		// callback while the address is unset.
		if (ip.Length <= 0 || port <= 0)
		{
        	return;
        }
        
        // The connector and its callbacks are created only once, so later reconnects reuse it
        // without subscribing the handlers again. The three connection events come on the socket's
        // threads, so they are queued for Update.
        if (mConn == null)
        {
        	mConn = new TCPConnecter();
        	mConn.onReadPacket += new TCPConnecter.ReceiveCallBack(onReadPktMultiThread);
        	mConn.onDisconnected += () => post(onDisconnected);
    	    mConn.onConnectOK += () => post(onConnectOK);
    	    mConn.onConnectFailed += () => post(onConnectFailed);
        }
        
        // A connect call that fails immediately reports failure and skips the timeout watchdog.
        // An earlier attempt's watchdog is stopped, so it cannot report this attempt's failure.
        StopCoroutine("checkOnline");
        if (!mConn.connect(ip, port))
		{
    	    if (onConnectedFailed != null)
    	        onConnectedFailed("Can't Connect Server");
        	return;
        }
        
		StartCoroutine("checkOnline");
	}
	
	/// <summary>
	/// Called from the connector's threads. It only enqueues the callback under the same lock that
	/// Update uses to dequeue.
	/// </summary>
	private void post(TCPConnecter.NetCallBack e)
	{
		lock (mConnEvents)
			mConnEvents.Enqueue(e);
	}
	
	/// <summary>
	/// Gives the connection 10 seconds. If onConnectOK has not set hasConnected by then, the socket
	/// is closed and failure is reported. A failure reported first by onConnectFailed stops it.
	/// </summary>
	private IEnumerator checkOnline()
	{
		// Cleared at the start of each attempt, so success from an earlier attempt cannot satisfy
		// this watchdog.
		hasConnected = false;
    	yield return new WaitForSeconds(10.0f);
        if (!hasConnected)
        {
        	// The socket is closed before failure is reported, so a late connect does not leave a
        	// half-open link.
        	mConn.disconnect();
    	    if (onConnectedFailed != null)
    	        onConnectedFailed("Can't Connect Server");
        }
	}

	/// <summary>
	/// Runs on the main thread from the event queue. onConnected is raised before online is set, so
	/// its handlers still see online as false.
	/// </summary>
	public void onConnectOK()
	{
		if (onConnected != null)
		{
            onConnected(string.Empty);
        }
        online = true;
        hasConnected = true;
	}
	
	/// <summary>
	/// Stops the watchdog first, so the failure is reported once here and not again after ten
	/// seconds. The connector is closed only if it exists.
	/// </summary>
	public void onConnectFailed()
	{
		StopCoroutine("checkOnline");
	    if (onConnectedFailed != null)
	        onConnectedFailed("Can't Connect Server");
		online = false;
		if (mConn != null)
			mConn.disconnect();
	}
	
	/// <summary>
	/// Player data is reset and the socket is closed on every call. onDisconnect fires only if the
	/// client was online, so calling this a second time, or while offline, raises nothing.
	/// </summary>
	public void disconnect()
	{
		myPlyData.reset();
        if (mConn != null)
        	mConn.disconnect();
        if (!online)
			return;
		online = false;
        if (onDisconnect != null)
            onDisconnect(string.Empty);
	}
	
	/// <summary>
	/// The only send path here that checks online. moneyRelive goes through it, so that request is
	/// silently dropped when offline.
	/// </summary>
	public void sentPacket(Packet pkt)
	{
		if (!online)
			return;
        mConn.send(pkt); 
	}
	#endregion
	#region Access Server Functions
	
	/// <summary>
	/// First message after connecting: the command, the client version, and a DES-encoded string
	/// field.
	/// </summary>
	public void Authentica()
	{
   		 Packet pkt = new Packet();
   		 pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_AUTH);
   		 //客户端版本
   		 pkt.writeString(ver);
   		 pkt.writeDESString("");
   		 mConn.send(pkt);
	}
	
	/// <summary>
	/// Field order is command, version, UTF-8 name, password, mail and device id. The server reply
	/// is not decoded by onReadPacket.
	/// </summary>
	public void registerAccount(string userName, string password, string mail)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REGISTER);
		pkt.writeString(ver);
		pkt.writeUTF8String(userName);
		pkt.writeString(password);
		pkt.writeString(mail);
		pkt.writeString(deviceID);
		mConn.send(pkt); 
	}
	
	/// <summary>
	/// Stores the name before sending, so myPlyData.name is set while the reply is pending. A
	/// successful USER_MASTER_LOGIN reply resets myPlyData and replaces the name with the server's
	/// value. tno is written as a single Int8.
	/// </summary>
	public void loginAccount(string userName, string password, int tno)
	{
		this.myPlyData.name = userName;
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGIN);
		pkt.writeString(ver);
		pkt.writeUTF8String(userName);
		pkt.writeString(password);
		pkt.writeInt8(tno);
		pkt.writeString(macid);
		pkt.writeString(imei);
		
		
		mConn.send(pkt); 
	}
	
	public void loginWithFB()
	{
		
	}
	
	public void loginWithQQWB()
	{
		
	}
	
	/// <summary>
	/// Sent by OnApplicationPause. The flag is true on pause and false on resume.
	/// </summary>
	public void paused(bool b)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_PAUSED);
		pkt.writeInt32(myPlyData.id);
		pkt.writeBool(b);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Announces entry with the current mesh and skin from myPlyData.tmpl. The server answers with
	/// USER_ENTER_SCENE packets, which create this player and the others.
	/// </summary>
	public void enterScene(int id)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 3 * sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_ENTER_SCENE);
		pkt.writeInt32(id);
		pkt.writeInt32(myPlyData.tmpl.meshID);
		pkt.writeInt32(myPlyData.tmpl.skinID);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Join request with an explicit id and name. The USER_MASTER_JOIN_ROOM reply sets roomid, team
	/// and map only when its user id matches myPlyData.id.
	/// </summary>
	public void joinRoom(int id, int roomId, string name)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 2 * sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_JOIN_ROOM);
		pkt.writeInt32(id);
		pkt.writeInt32(roomId);
		pkt.writeUTF8String(name);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Same request as the overload above, taking the id and name from myPlyData.
	/// </summary>
	public void joinRoom(int roomId)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 2 * sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_JOIN_ROOM);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(roomId);
		pkt.writeUTF8String(myPlyData.name);
		mConn.send(pkt);
	}
	
    /// <summary>
    /// Quick join into any room. The team and death-match variants below differ only in the command
    /// code.
    /// </summary>
    public void joinRandomRoom(int id, string name)
    {
        Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_QUICK_JOIN_ROOM);
        pkt.writeInt32(id);
        pkt.writeUTF8String(name);
        Debuger.Log(pkt);
        mConn.send(pkt);
    }
	
	public void joinRandomRoomTeam(int id, string name)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.QUICK_JOIN_ROOM_TEAM);
		pkt.writeInt32(id);
		pkt.writeUTF8String(name);
		Debuger.Log(pkt);
        mConn.send(pkt);
	}
	public void joinRandomRoomDie(int id, string name)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.QUICK_JOIN_ROOM_DIE);
		pkt.writeInt32(id);
		pkt.writeUTF8String(name);
		Debuger.Log(pkt);
        mConn.send(pkt);
	}
	
	/// <summary>
	/// Leaves the current room. USER_EXIT_ROOM replies for other players remove them from
	/// GameMaster; the reply for this player is ignored.
	/// </summary>
	public void exitRoom()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_EXIT_ROOM);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Clears isLoginOK before sending. It uses sendAndBlock, not send, and OnApplicationQuit calls
	/// it just before disconnect.
	/// </summary>
	public void logout()
	{
		isLoginOK = false;
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGOUT);
		pkt.writeInt32(myPlyData.id);
		mConn.sendAndBlock(pkt);
	}

	/// <summary>
	/// Sends nothing while the player has no room (roomid of zero or less). It also uses
	/// sendAndBlock.
	/// </summary>
	public void ClientCheck(float ltime)
	{
        if (myPlyData.roomid <= 0)
        {
            return;
        }
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32) + sizeof(Int32) + sizeof(float));
		pkt.writeInt32((int)NetCode.CMD_SEND.CHECK_CLIENT);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(myPlyData.roomid);
		pkt.writeFloat(ltime);
		mConn.sendAndBlock(pkt);
	}
	
	/// <summary>
	/// Asks for rooms in the range start to end. Replies come as USER_ROOM_LIST pages.
	/// </summary>
	public void requestRoomList(int start, int end)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32) + sizeof(Int32) + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_ROOM_LIST);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(start);
		pkt.writeInt32(end);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// The reply USER_MY_ITEMS rebuilds slots, player stats and stCh. updateSlotsTime also calls
	/// this when a timed slot expires.
	/// </summary>
	public void requestMyItems()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_MY_ITEMS);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Only the command and player id are written. The reply USER_SHOP rebuilds items and
	/// mTankLevelRMB.
	/// </summary>
	public void requestShop()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 3 * sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_SHOP);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}

	/// <summary>
	/// Messages longer than 100 characters are cut to their first 100. For example, a 150-character
	/// message sends characters 0 to 99.
	/// </summary>
	public void requestSubmitMsgBroad(string msg)
	{
		if (msg.Length > 100)
		{
			msg = msg.Substring(0, 100);
		}
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MSGBROAD);
		pkt.writeInt32(myPlyData.id);
		pkt.writeUTF8String(msg);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// money true pays with one currency and false with the other, as the trailing note says. num
	/// is written as an Int8. A successful USER_SHOP_BUY reply updates money and gold and raises
	/// onShopBuy with "BUY_SUCCESSED".
	/// </summary>
	public void requestShopBuy(int id, bool money, int num = 1) //true:金钱  false: 金币
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 3 * sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_SHOP_BUY);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(id);
		pkt.writeBool(money);
		pkt.writeInt8(num);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Sends the template to equip (on) and the template to remove (off) in one request.
	/// </summary>
	public void equipItem(int on, int off)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32) + sizeof(Int32) + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_EQUIP_ITEM);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(on);
		pkt.writeInt32(off);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// The USER_CHANGE_AVATAR reply updates the matching player in GameMaster. For this player it
	/// also updates myPlyData.tmpl.
	/// </summary>
	public void changeAvatar(int mesh, int skin)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 3 * sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_CHANGE_AVATAR);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(mesh);
		pkt.writeInt32(skin);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// A successful reply raises onAbandonItems with "ABANDON_SUCCESSED". A failure raises it with
	/// the error code's name.
	/// </summary>
	public void abandonItems(int itemTmpl)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 2 * sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_ABANDON_ITEMS);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(itemTmpl);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// The USER_SVR_INFO reply refreshes the name, counts, country, money and kills, then raises
	/// onNetDataChanged.
	/// </summary>
	public void requestServerInfo()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_SVR_INFO);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}

	#region 用户账户密码相关功能 
	/// <summary>
	/// Asks for the iStore list. Purchase results come back as USER_ISTORE_BUY_RESULT.
	/// </summary>
	public void requestIphoneStore()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_IPHONE_STORE);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Sent without a player id, so it works before login. Success and failure both raise
	/// onFindPassEnd with the error code's name.
	/// </summary>
	public void requestFindPassword(string name, string mail)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_FIND_PASS);
		pkt.writeUTF8String(name);
		pkt.writeUTF8String(mail);
		mConn.send(pkt);
	}
	#endregion 用户账户密码相关功能
	/// <summary>
	/// The USER_TOP10 reply refills topKills and topRanks.
	/// </summary>
	public void requestTop10()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_TOP10);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	

	/// <summary>
	/// Sends the amount together with a string id.
	/// </summary>
	public void moneySmsRelive(int money, string id)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_SMS_BUY_MONEY);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(money);
		pkt.writeString(id);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Sends the new password for the logged-in player.
	/// </summary>
	public void changePwd(string newPwd)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.CHANGE_PASSWORD);
		pkt.writeInt32(myPlyData.id);
		pkt.writeString(newPwd);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// The USER_PROMO_RANK reply updates level, exp, maxExp and heroLevel.
	/// </summary>
	public void promotionRank()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_RANK_PROMO);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
    #endregion
	#region payment
	/// <summary>
	/// Goes through the GameMaster's gameServer reference and sentPacket, so it requires a
	/// GameMaster instance and is dropped while offline. The USER_BUY_RELIVE reply updates money
	/// when it is for this player.
	/// </summary>
	public void moneyRelive(int money)
	{
        Packet pkt = new Packet(36);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_BUY_RELIVE);
		pkt.writeInt32(myPlyData.id);
        pkt.writeInt32(money);
        Debuger.Log("auto:" + money);
		GameMaster.Instance.gameServer.sentPacket(pkt);
	}
	
	/// <summary>
	/// Same command and fields as moneyRelive, but it sends directly on mConn, without the online
	/// check or GameMaster.
	/// </summary>
	public void moneySmsBuyRelive(int money)
	{
        Packet pkt = new Packet(36);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_BUY_RELIVE);
		pkt.writeInt32(myPlyData.id);
        pkt.writeInt32(money);
        Debuger.Log("" + money);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Sends the amount under USER_MAINTAIN.
	/// </summary>
	public void moneyMaintain(int money)
	{
        Packet pkt = new Packet(36);
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_MAINTAIN);
		pkt.writeInt32(myPlyData.id);
        pkt.writeInt32(money);
		mConn.send(pkt);
	}
	#endregion
	#region signup
		
	/// <summary>
	/// Sends the level value under USER_SET_DIRVER.
	/// </summary>
	public void UserSetDirver(int mlevel)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 2 * sizeof(Int32));
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_SET_DIRVER);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(mlevel);
		mConn.send(pkt);
	}	
	
	/// <summary>
	/// The GAME_SIGN_UP reply sets iSigned and nays and raises onSignUpSuccess.
	/// </summary>
	public void UserSignUp()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_SIGN_IN);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}	
	/// <summary>
	/// The SIGNINS reply rebuilds mDaySignedItems from the reward string and raises
	/// onGetSignUpInfoSuccess.
	/// </summary>
	public void UserSignINS()
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
        pkt.writeInt32((int)NetCode.CMD_SEND.SIGNINS);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}	
	#endregion
	#region http interface
	// Tank Component
	public void GetUserTankParts(int tankid)
	{
        // The RSP_PARTS reply fills the four component auras of myPlyData.tmpl and rebuilds
        // mTankCmpGoods.
        Debuger.Log("GetUserTankParts");
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
        pkt.writeInt32((int)NetCode.CMD_SEND.REQ_PARTS);
        pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(tankid);
		mConn.send(pkt);
	}
    public void GetTankAttributes(int tankid)
    {
        // The RSP_TANK_ATTRIBUTE reply fills curTankAtts and raises onGetAttributeSuccess.
        Debuger.Log("REQ_TANK_ATTRIBUTE");
        Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + 2 * sizeof(Int32));
        pkt.writeInt32((int)NetCode.CMD_SEND.REQ_TANK_ATTRIBUTE);
        pkt.writeInt32(myPlyData.id);
        pkt.writeInt32(tankid);
        mConn.send(pkt);
    }

    /// <summary>
    /// Each pair is written as an Int32 template followed by an Int8 count.
    /// </summary>
    public void BuySlotGroup(int s1, int num1, int s2, int num2, int s3, int num3, int s4, int num4, int s5, int num5)
    {

        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.SHOP_BUY_GROUP);
        pkt.writeInt32(myPlyData.id);


        pkt.writeInt32(s1);
        pkt.writeInt8(num1);
        pkt.writeInt32(s2);
        pkt.writeInt8(num2);
        pkt.writeInt32(s3);
        pkt.writeInt8(num3);
        pkt.writeInt32(s4);
        pkt.writeInt8(num4);
        pkt.writeInt32(0);
        pkt.writeInt8(0);
        mConn.send(pkt);
    }
    public void ChangeMoney(int targetType, int money)
    {
        // targetType is written as one byte, before the Int32 amount.
        Debuger.Log("GOLD_TO_MONEY");
        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.GOLD_TO_MONEY);
        pkt.writeInt32(myPlyData.id);
        pkt.writeInt8(targetType);
        pkt.writeInt32(money);
        mConn.send(pkt);
    }
    /// <summary>
    /// Uses the given pid, not myPlyData.id. The position is written before the velocity.
    /// </summary>
    public void SendCollision(int pid, int cpid, float velocity, Vector3 pos)
    {
        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.TANK_COLLISION);
        pkt.writeInt32(pid);
        pkt.writeInt32(cpid);
        pkt.writeVector3(pos.x, pos.y, pos.z);
        pkt.writeFloat(velocity);
        mConn.send(pkt);
    }

	/// <summary>
	/// type and level each go out as one byte after the tank id. The reply RSP_BUY_PART refreshes
	/// yj1..yj8 when its string has eight characters.
	/// </summary>
	public void BuyUserTankParts(int tankid, int type, int level)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
        pkt.writeInt32((int)NetCode.CMD_SEND.REQ_BUY_PART);
        pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(tankid);
		pkt.writeInt8(type);
		pkt.writeInt8(level);
		mConn.send(pkt);
	}
	/// <summary>
	/// Same layout as BuyUserTankParts. The RSP_USE_PART reply raises onUseComponentSuccess with
	/// the returned string.
	/// </summary>
	public void UseTankParts(int tankid, int type, int level)
	{
		Packet pkt = new Packet(NetCode.CLIENT_MSG_LEN_WITHOUT_CRC + sizeof(Int32));
        pkt.writeInt32((int)NetCode.CMD_SEND.REQ_USE_PART);
        pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(tankid);
		pkt.writeInt8(type);
		pkt.writeInt8(level);
		mConn.send(pkt);
	}

	/// <summary>
	/// The RSP_CHANGENAME reply raises the success or error event with the name the server returns.
	/// </summary>
	public void changeUserName(string newname)
	{
		Debuger.LogError(newname);
		
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.REQ_CHANGENAME);
		pkt.writeInt32(myPlyData.id);
		pkt.writeUTF8String(newname);
		mConn.send(pkt);
	}
	#endregion
	#region Army Group
	// 创建
	public void CreateArmyGroup(string name, string tag, string slogan)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.CREATE_lEGION);
		pkt.writeInt32(myPlyData.id);
		pkt.writeUTF8String(name);
		pkt.writeUTF8String(tag);
		pkt.writeUTF8String(slogan);
		mConn.send(pkt);
	}
	// 获取单个军团信息
	public void GetSingleArmyGroupInfo()
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.GET_LEGION);
		pkt.writeInt32(myPlyData.id);
		pkt.writeUTF8String(myPlyData.armygroupid);
		mConn.send(pkt);
	}
	// 获取单个军团信息
	public void GetSingleArmyGroupInfo(string gid)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.GET_LEGION);
		pkt.writeInt32(myPlyData.id);
		pkt.writeUTF8String(gid);
		mConn.send(pkt);
	}
	//获取军团列表
	public void GetArmyGroupList()
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.GET_LEGION_LIST);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(1);
		pkt.writeInt32(1000);		
		mConn.send(pkt);
	}	
	//  获取军团RANK
	
	public void GetArmyGroupRank()
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.GET_LEGION_TOP);
		pkt.writeInt32(myPlyData.id);		
		mConn.send(pkt);
	}
	//  加入军团
	public void JoinArmyGroup(string groupId, string username)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.JOIN_LEGION);
		pkt.writeInt32(myPlyData.id);		
		pkt.writeUTF8String(groupId);
		pkt.writeUTF8String(username);
		mConn.send(pkt);
	}
	
	//  退出军团 
	public void ExitArmyGroup(string groupId)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.OUT_LEGION);
		pkt.writeInt32(myPlyData.id);	
		pkt.writeUTF8String(groupId);
		mConn.send(pkt);
	}
	//  干掉一个成员  这个判断是军团长发起的
	public void KickArmyGroup(string groupId, string username)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.KICK_LEGION);
		pkt.writeInt32(myPlyData.id);	
		pkt.writeUTF8String(groupId);
		pkt.writeUTF8String(username);
		mConn.send(pkt);
	}
	//  删除军团   军团长 发起的
	public void DeleteArmyGroup(string groupId)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.DELETE_LEGION);
		pkt.writeInt32(myPlyData.id);	
		pkt.writeUTF8String(groupId);
		mConn.send(pkt);
	}
	//  申请加入军团
	public void ApplyJoinArmyGroup(string groupId)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.APPLY_LEGION);
		pkt.writeInt32(myPlyData.id);	
		pkt.writeUTF8String(groupId);
		mConn.send(pkt);
	}
	
	//  获取申请加入军团的名单  再军团长用到这个函数
	public void GetToJoinArmyGroupInfo(string groupId)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.GET_TOJOIN_LIST);
		pkt.writeInt32(myPlyData.id);	
		pkt.writeUTF8String(groupId);
		mConn.send(pkt);
	}	
	
	/// <summary>
	/// The tank type selects the ranking. The reply fills mUserRank and myPlyData.mMyPlayerInfo.
	/// </summary>
	public void GetUserRank(int tankType)
	{
		Debuger.LogError("GetUserRank\t\t\t" + tankType);
		
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.GET_GEREN_TOP);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(tankType);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Requests this player's record by myPlyData.name. The overload below takes any user name.
	/// </summary>
	public void GetUserBattleInfo()
	{
		
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.GET_GEREN_ZJ);
		pkt.writeInt32(myPlyData.id);
		pkt.writeUTF8String(myPlyData.name);
		mConn.send(pkt);
	}
	public void GetUserBattleInfo(string userName)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.GET_GEREN_ZJ);
		pkt.writeInt32(myPlyData.id);
		pkt.writeUTF8String(userName);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// The type is sent as one byte. CHANGE_BULLET_RESULT sets bulletType and bulletNum.
	/// </summary>
	public void SendBulletType(int type)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.CHANGE_BULLET_TYPE);
		pkt.writeInt32(myPlyData.id);	
		pkt.writeInt8(type);
		mConn.send(pkt);
	}
	/// <summary>
	/// The RSP_PART_ATTRIBUTE reply fills curTankPartAtts and its label strings, and raises no
	/// event.
	/// </summary>
	public void GetTankPartAttributes(int type, int partid)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.REQ_PART_ATTRIBUTE);
		pkt.writeInt32(myPlyData.id);	
		pkt.writeInt8(type);
		pkt.writeInt32(partid);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// The room type is sent as one byte.
	/// </summary>
	public void EnterChatRoom(int type)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.ENTER_CHATROOM);
		pkt.writeInt32(myPlyData.id);	
		pkt.writeInt8(type);
		mConn.send(pkt);
	}
	#endregion
	#region Chat Request
	public void SendChatMsg(string msg, int targetid = 0)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_CHAT_MSG);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(targetid); //0 : all
		pkt.writeUTF8String(msg);
		mConn.send(pkt);
	}
	#endregion
	
	/// <summary>
	/// Queued from the connector's disconnect callback. It clears online and reports through
	/// onConnectedFailed, not onDisconnect, and it leaves myPlyData as it was.
	/// </summary>
	private void onDisconnected()
	{
		online = false;
		if (onConnectedFailed != null)
            onConnectedFailed("You have been disconnected");
	}
	
	#region OnRecieve Packet
	
	/// <summary>
	/// Decodes one reply. The header is three Int32 values: an unused leading field, the command
	/// and the error code. A non-OK code raises only the matching failure event. An OK code reads
	/// that command's payload in its fixed field order and updates state or GameMaster. Every read
	/// must match the server's layout, or later fields of the same packet are misread.
	/// </summary>
	private void onReadPacket(Packet pkt)
	{	
		if (pkt == null)
		{
			return;
		}
		
		// A packet whose position already equals its size has no unread bytes left. This is only
		// logged, and the header reads still follow.
		if(pkt.size() == pkt.pos())
		{
			Debuger.Log("onReadPacket size<" + pkt.size() + ">pos<" + pkt.pos() + ">");
		}
		
        pkt.readInt32();
        NetCode.CMD_RECV cmd = (NetCode.CMD_RECV)pkt.readInt32();
        NetCode.CMD_ERR ret = (NetCode.CMD_ERR)pkt.readInt32();
		// Passed as the int argument to every army-group success event. It stays -1 except in
		// RSP_PART_ATTRIBUTE, which sets it to the part type.
		int _ret =-1;
        // Failure path. Commands with no case here are ignored, and no payload is read except for
        // the iStore result below.
        if (ret != NetCode.CMD_ERR.OK)
        {
            Debuger.Log("[GameServer] I have received a packet! length is " + pkt.size() + " cmd is " + cmd + " err is " + ret);
            switch (cmd)
            {
                case NetCode.CMD_RECV.RSP_ROOM_INFO:
                    if (OnGetRoomInfoError != null)
                    {
                        OnGetRoomInfoError(string.Empty);
                    }
                    break;
                case NetCode.CMD_RECV.RSP_INFO_ACTIVE:
                    if (onGetInfoActivitiesFailed != null)
                    {
                        onGetInfoActivitiesFailed(string.Empty);
                    }
                    break;
                case NetCode.CMD_RECV.RSP_INFO_NEWS:
                    if (onGetInfoNewsFailed != null)
                    {
                        onGetInfoNewsFailed(string.Empty);
                    }
                    break;
                case NetCode.CMD_RECV.RSP_TANK_ATTRIBUTE:
                    if (onGetAttributeFailed != null)
                    {
                        onGetAttributeFailed(ret.ToString());
                    }
                    break;
                #region provide for user  login
                case NetCode.CMD_RECV.USER_MASTER_LOGIN:
                    if (onLoginFailed != null)
                        onLoginFailed(ret.ToString());
                    break;
                #endregion
                #region for Component failer or value
                case NetCode.CMD_RECV.RSP_USE_PART:
                    Debuger.Log("RSP_USE_PART: " + ret);
                    if (onUseComponentError != null)
                       onUseComponentError(ret.ToString());           
                    break;
                case NetCode.CMD_RECV.RSP_BUY_PART:
                    Debuger.Log("RSP_BUY_PART: " + ret);
                    if (onBuyComponentError != null)
                        onBuyComponentError(ret.ToString());
                    break; 
                #endregion
                #region comPonent 
                case NetCode.CMD_RECV.USER_SHOP_BUY:
                    if (onShopBuy != null)
                        onShopBuy(ret.ToString());
                    break;
                case NetCode.CMD_RECV.USER_ABANDON_ITEMS:
                    if (onAbandonItems != null)
                        onAbandonItems(ret.ToString());
                    break;
                #endregion  comPonent
                #region provide for user join room
                case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:
                    if (onJoinRoom != null)
                        onJoinRoom(ret.ToString());
                    break;
                #endregion
                #region provide for user find pass
                case NetCode.CMD_RECV.USER_FINDPASS:
                    if (onFindPassEnd != null)
                        onFindPassEnd(ret.ToString());
                    break;
                #endregion
                #region
                // Even when it fails, an iStore purchase reply carries money and the ad flag. Both
                // are stored and cfg is written before the failure is reported.
                case NetCode.CMD_RECV.USER_ISTORE_BUY_RESULT:
                    myPlyData.money = pkt.readInt32();
                    cfg.adShow = pkt.readBool();
                    cfg.write();
                    if (onIStoreBuy != null)
                        onIStoreBuy("Purchase Failed");
                    break;
                #endregion
                #region  There deal with  the operation of army
                case NetCode.CMD_RECV.RSP_CREATE_lEGION:
                    if (onCreateArmyGroupFailed != null)
                        onCreateArmyGroupFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_GET_LEGION:
                    if (onGetSingleArmyGroupInfoFailed != null)
                        onGetSingleArmyGroupInfoFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_GET_LEGION_TOP:
                    if (onGetArmyGroupRankFailed != null)
                        onGetArmyGroupRankFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_LEGION_LIST:
                    if (onGetArmyGroupListFailed != null)
                        onGetArmyGroupListFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_JOIN_LEGION:
                    if (onJoinArmyGroupFailed != null)
                        onJoinArmyGroupFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_OUT_LEGION:
                    if (onExitArmyGroupGroupFailed != null)
                        onExitArmyGroupGroupFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_KICK_LEGION:
                    if (onKickArmyGroupFailed != null)
                        onKickArmyGroupFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_DELETE_LEGION:
                    if (onDeleteArmyGroupFailed != null)
                        onDeleteArmyGroupFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_APPLY_LEGION:
                    if (onApplyJoinArmyGroupFailed != null)
                        onApplyJoinArmyGroupFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_GET_TOJOIN_LIST:
                    if (onGetToJoinArmyGroupInfoFailed != null)
                        onGetToJoinArmyGroupInfoFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_GET_GEREN_TOP:
                    if (onGetUserRankFailed != null)
                        onGetUserRankFailed(ret.ToString());
                    break;
                case NetCode.CMD_RECV.RSP_GET_GEREN_ZJ:
                    if (onGetUserBattleInfoFailed != null)
                        onGetUserBattleInfoFailed(ret.ToString());
                    break;

                #endregion
            }
            // Failure replies never reach the success switch below.
            return;
        }
        switch (cmd)
        {
            #region provide   LOGIN
            // Successful login. myPlyData is reset first, so nothing from an earlier session
            // survives, then filled from the fixed field order. The user name and ad flag are
            // stored in cfg.
            case NetCode.CMD_RECV.USER_MASTER_LOGIN:
                {
                    myPlyData.reset();

                    myPlyData.id = pkt.readInt32();
                    myPlyData.name = pkt.readUTF8String();
                    myPlyData.country = pkt.readString().ToLower();
                    myPlyData.roomNum = pkt.readInt32();
                    myPlyData.playerNum = pkt.readInt32();
                    myPlyData.registed = pkt.readBool();
                    myPlyData.money = pkt.readInt32();
                    myPlyData.kills = pkt.readInt32();
                    myPlyData.level = pkt.readInt8();
                    myPlyData.exp = pkt.readInt32();
                    myPlyData.maxExp = pkt.readInt32();

                    cfg.userName = myPlyData.name;
                    cfg.adShow = pkt.readBool();
                    myPlyData.vip = pkt.readInt8();
                    myPlyData.gold = pkt.readInt32();
                    // cfg is written once, after name and adShow are set and before the aura
                    // fields are read.
                    cfg.write();

                    #region Aura
                    // Each of the five auras reads id, pay type, price and template. Icon and
                    // localised name are then looked up through DataMgr.prop for that template.
                    iAuras[0].id = pkt.readInt32();
                    iAuras[0].paytype = pkt.readInt8();
                    iAuras[0].money = pkt.readInt32();
                    iAuras[0].tmpl = pkt.readInt32();
                    iAuras[0].icon = DataMgr.prop(iAuras[0].tmpl).icon1;
                    iAuras[0].localName = DataMgr.prop(iAuras[0].tmpl).localName;

                    iAuras[1].id = pkt.readInt32();
                    iAuras[1].paytype = pkt.readInt8();
                    iAuras[1].money = pkt.readInt32();
                    iAuras[1].tmpl = pkt.readInt32();
                    iAuras[1].icon = DataMgr.prop(iAuras[1].tmpl).icon1;
                    iAuras[1].localName = DataMgr.prop(iAuras[1].tmpl).localName;

                    iAuras[2].id = pkt.readInt32();
                    iAuras[2].paytype = pkt.readInt8();
                    iAuras[2].money = pkt.readInt32();
                    iAuras[2].tmpl = pkt.readInt32();
                    iAuras[2].icon = DataMgr.prop(iAuras[2].tmpl).icon1;
                    iAuras[2].localName = DataMgr.prop(iAuras[2].tmpl).localName;

                    iAuras[3].id = pkt.readInt32();
                    iAuras[3].paytype = pkt.readInt8();
                    iAuras[3].money = pkt.readInt32();
                    iAuras[3].tmpl = pkt.readInt32();
                    iAuras[3].icon = DataMgr.prop(iAuras[3].tmpl).icon1;
                    iAuras[3].localName = DataMgr.prop(iAuras[3].tmpl).localName;

                    iAuras[4].id = pkt.readInt32();
                    iAuras[4].paytype = pkt.readInt8();
                    iAuras[4].money = pkt.readInt32();
                    iAuras[4].tmpl = pkt.readInt32();
                    iAuras[4].icon = DataMgr.prop(iAuras[4].tmpl).icon1;
                    iAuras[4].localName = DataMgr.prop(iAuras[4].tmpl).localName;
                    #endregion Aura

                    // onLoginOK fires only after all five auras are read.
                    if (onLoginOK != null)
                        onLoginOK(string.Empty);
                }
                break;
            #endregion
            #region provide join room

            // Join-room reply. The common fields are read for any user, but state is stored only
            // when the user id is this player's.
            case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:
                {
                    int uid = pkt.readInt32();
                    int rid = pkt.readInt32();
                    int team = pkt.readInt8();
                    string name = pkt.readUTF8String();
                    string ctry = pkt.readString();
                    int pytype = pkt.readInt8();
                    int map = pkt.readInt8();
                    Debuger.LogError(rid + "\t\t\t\tUSER_MASTER_JOIN_ROOM\t\t\t" + pytype);
                    if (myPlyData.id == uid)
                    {
                        myPlyData.roomid = rid;
                        myPlyData.team = team;
                        myPlyData.name = name;
                        myPlyData.map = map;
                        myPlyData.country = ctry;
                        myPlyData.roomMode = pytype;
                        // The template stats follow the common fields. They are read only on the
                        // own-player path, and the rest of a packet for another user is left
                        // unread.
                        myPlyData.tmpl.tmpl = pkt.readInt8();
                        myPlyData.tmpl.health = pkt.readFloat();
                        myPlyData.tmpl.maxHealth = pkt.readFloat();
                        myPlyData.tmpl.armor = pkt.readFloat();
                        myPlyData.tmpl.damage = pkt.readFloat();
                        myPlyData.tmpl.speed = pkt.readFloat();

                        if (onJoinRoom != null)
                            onJoinRoom(string.Empty);
                    }
                }
                break;
            #endregion
            // Other players leaving are removed from the battle. This player's own exit packet is
            // ignored.
            case NetCode.CMD_RECV.USER_EXIT_ROOM:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }

                    int uid = pkt.readInt32();
					
                    if (myPlyData.id != uid)
                    {
                        GameMaster.Instance.destroyPlayer(uid);
                    }
                }
                break;
            // A player entering the battle scene. The room id is read as one byte, unlike the
            // Int32 room id in the join reply.
            case NetCode.CMD_RECV.USER_ENTER_SCENE:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int uid = pkt.readInt32();
                    int rid = pkt.readInt8();
                    int team = pkt.readInt8();
                    string name = pkt.readUTF8String();
                    string ctry = pkt.readString();
                    Vector3 p;
                    p.x = pkt.readFloat();
                    p.y = pkt.readFloat();
                    p.z = pkt.readFloat();
                    Quaternion r;
                    r.x = pkt.readFloat();
                    r.y = pkt.readFloat();
                    r.z = pkt.readFloat();
                    r.w = pkt.readFloat();
                    int kills = pkt.readInt32();
                    int damages = pkt.readInt32();
                    int gp = pkt.readInt8();
                    // Packets for a room other than the one this player joined are dropped before
                    // any player is created.
                    if (rid != myPlyData.roomid)
                    {
                        return;
                    }
                    // The win mode comes from the room mode stored at join time.
                    GameMaster.Instance.winMode = myPlyData.roomMode;
                    if (myPlyData.id != uid)
                    {
                        PlayerTmpl tmpl = new PlayerTmpl();
                        tmpl.tmpl = pkt.readInt8();
                        tmpl.health = pkt.readFloat();
                        tmpl.maxHealth = pkt.readFloat();
                        tmpl.armor = pkt.readFloat();
                        tmpl.damage = pkt.readFloat();
                        tmpl.speed = pkt.readFloat();
                        tmpl.meshID = pkt.readInt32();
                        tmpl.skinID = pkt.readInt32();
                        tmpl.level = pkt.readInt8();
                        // Other players' skins are limited to two: anything other than the yellow
                        // skin or 2002 becomes 2002. For example, skin 2005 is shown as 2002.
                        if (tmpl.skinID != (int)TankSkinTmpl.TST_Yellow && tmpl.skinID != 2002)
                        {
                            tmpl.skinID = 2002;
                        }
						PlayerData statistics = new PlayerData();
						statistics.id = uid;
						statistics.meshid = tmpl.meshID;
						statistics.destroys = kills;
						statistics.name = name;
						statistics.teamid =team;
						statistics.ctry = ctry;
						PlayerData _statistics;
            			// The statistics entry is added on first sight. A player who enters again
            			// keeps the existing entry, with its fields overwritten.
            			if (mStatistics.TryGetValue(statistics.id, out _statistics))
		 	    		{
                             _statistics.id = statistics.id;
							 _statistics.meshid = statistics.meshid;
							 _statistics.destroys = statistics.destroys;
							 _statistics.name = name;
							 _statistics.teamid = team;
						 	 _statistics.ctry = ctry;
		 	    		}
						else
						{
						 	mStatistics.Add(statistics.id,statistics);
						}
						
                        // A bot of this host's NetTester (named testName and its slot) is made as a tester.
                        if (tester != null && name.StartsWith(NetTester.testName))
                            GameMaster.Instance.createTester(uid, team, name, p, r, tmpl, int.Parse(name.Substring(NetTester.testName.Length)), kills, damages, ctry, gp);
                        else
                            GameMaster.Instance.createPlayer(uid, team, name, p, r, tmpl, kills, damages, ctry, gp);
                    }
                    else
                    {
                        // Own entry: the stats go into myPlyData.tmpl. The mesh and skin ids are
                        // read to keep the packet position, and meshID is then remapped below.
                        myPlyData.tmpl.tmpl = pkt.readInt8();
                        myPlyData.tmpl.health = pkt.readFloat();
                        myPlyData.tmpl.maxHealth = pkt.readFloat();
                        myPlyData.tmpl.armor = pkt.readFloat();
                        myPlyData.tmpl.damage = pkt.readFloat();
                        myPlyData.tmpl.speed = pkt.readFloat();
						int mesh_ = pkt.readInt32();
						int skin_ = pkt.readInt32();
						
						//支持TurrentRotate换汽车
					    TurrentRotate.bUseRotateX = true;
					    // Maps the stored mesh id to a mesh that can be displayed: 1101 and 1501
					    // become 1001, 1102 and 1402 become 1400, and every other value becomes
					    // 1000. For example, 1200 becomes 1000.
					    int m_mesh_ = 1000;
					    int _mesh = myPlyData.tmpl.meshID;
					    if(_mesh == 1101)
					   	{
					    	m_mesh_ = 1001;	
					    }
						else
						if(_mesh == 1102)
					   	{
					    	m_mesh_ = 1400;	
					    }
						else
						if(_mesh == 1402)
					   	{
					    	m_mesh_ = 1400;	
					    }
						else
						if(_mesh == 1501)
					   	{
					    	m_mesh_ = 1001;	
					    }
						else
						if(_mesh == 1502)
					   	{
					    	m_mesh_ = 1000;	
					    }
						myPlyData.tmpl.meshID = m_mesh_; 
						
                        // The main player is created with the remapped template. Its statistics
                        // entry uses the remapped mesh id.
                        GameMaster.Instance.createMainPlayer(uid, team, name, p, r, myPlyData.tmpl , kills, damages, ctry, gp);
						PlayerData statistics = new PlayerData();
						statistics.id = uid;
						statistics.meshid = myPlyData.tmpl.meshID;
						statistics.destroys = kills;
						statistics.name = name;
						statistics.teamid =team;
						statistics.ctry = ctry;	
						PlayerData _statistics;
            			if (mStatistics.TryGetValue(statistics.id, out _statistics))
		 	    		{
                             _statistics.id = statistics.id;
							 _statistics.meshid = statistics.meshid;
							 _statistics.destroys = statistics.destroys;
							 _statistics.name = name;
							 _statistics.teamid = team;
						 	 _statistics.ctry = ctry;
		 	    		}								
						else
        				{
            				mStatistics.Add(statistics.id, statistics);
        				}
                    }
                }
                break;
            // Avatar change. Other players again get the skin limit, while the own template is
            // taken as sent.
            case NetCode.CMD_RECV.USER_CHANGE_AVATAR:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int uid = pkt.readInt32();
                    if (myPlyData.id != uid)
                    {
                        PlayerTmpl tmpl = new PlayerTmpl();
                        tmpl.tmpl = pkt.readInt8();
                        tmpl.health = pkt.readFloat();
                        tmpl.maxHealth = pkt.readFloat();
                        tmpl.armor = pkt.readFloat();
                        tmpl.damage = pkt.readFloat();
                        tmpl.speed = pkt.readFloat();
						
						
						tmpl.meshID = pkt.readInt32();
                        tmpl.skinID = pkt.readInt32();
                        if (tmpl.skinID != (int)TankSkinTmpl.TST_Yellow && tmpl.skinID != 2002)
                        {
                            tmpl.skinID = 2002;
                        }
						

                        GameMaster.Instance.changeAvatar(uid, tmpl);
                    }
                    else
                    {
						myPlyData.tmpl.tmpl = pkt.readInt8();
                        myPlyData.tmpl.health = pkt.readFloat();
                        myPlyData.tmpl.maxHealth = pkt.readFloat();
                        myPlyData.tmpl.armor = pkt.readFloat();
                        myPlyData.tmpl.damage = pkt.readFloat();
                        myPlyData.tmpl.speed = pkt.readFloat();
                        myPlyData.tmpl.meshID = pkt.readInt32();
                        myPlyData.tmpl.skinID = pkt.readInt32();                      
						GameMaster.Instance.changeAvatar(uid, myPlyData.tmpl);
                    }
                }
                break;
			
            // Movement start. Fields are read in the order position, rotation, a second vector,
            // and then a second position and speed, all before the sender is checked.
            case NetCode.CMD_RECV.USER_MOVE_START:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int uid = pkt.readInt32();
                    float vel = pkt.readFloat();
                    Vector3 pos;
                    pos.x = pkt.readFloat();
                    pos.y = pkt.readFloat();
                    pos.z = pkt.readFloat();
                    Vector3 _pos;
                    Quaternion rot;
                    rot.x = pkt.readFloat();
                    rot.y = pkt.readFloat();
                    rot.z = pkt.readFloat();
                    rot.w = pkt.readFloat();
                    Vector3 dev;
                    dev.x = pkt.readFloat();
                    dev.y = pkt.readFloat();
                    dev.z = pkt.readFloat();
                    _pos.x = pkt.readFloat();
                    _pos.y = pkt.readFloat();
                    _pos.z = pkt.readFloat();
                    float _vel = pkt.readFloat();

                    // This player's own movement is ignored; only other players are moved by the
                    // server's values.
                    if (myPlyData.id != uid)
                    {
                        GameMaster.Instance.movePlayer(uid, pos, rot, dev, vel, _pos, _vel);
                    }
                }
                break;
            case NetCode.CMD_RECV.USER_MOVE_END:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int uid = pkt.readInt32();
                    Vector3 pos;
                    pos.x = pkt.readFloat();
                    pos.y = pkt.readFloat();
                    pos.z = pkt.readFloat();
                    Quaternion rot;
                    rot.x = pkt.readFloat();
                    rot.y = pkt.readFloat();
                    rot.z = pkt.readFloat();
                    rot.w = pkt.readFloat();

                    if (myPlyData.id != uid)
                    {
                        GameMaster.Instance.stopPlayer(uid, pos, rot);
                    }
                }
                break;
            case NetCode.CMD_RECV.USER_AIM_ROT:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int uid = pkt.readInt32();
                    Quaternion rot;
                    rot.x = pkt.readFloat();
                    rot.y = pkt.readFloat();
                    rot.z = pkt.readFloat();
                    rot.w = pkt.readFloat();

                    if (myPlyData.id != uid)
                    {
                        GameMaster.Instance.rotateAim(uid, rot);
                    }
                }
                break;
            // A shot is applied for every sender, including this player. The second position and
            // rotation pair is passed to GameMaster first.
            case NetCode.CMD_RECV.USER_ONE_SHOOT:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }

                    int uid = pkt.readInt32();
                    Vector3 pos;
                    pos.x = pkt.readFloat();
                    pos.y = pkt.readFloat();
                    pos.z = pkt.readFloat();
                    Quaternion rot;
                    rot.x = pkt.readFloat();
                    rot.y = pkt.readFloat();
                    rot.z = pkt.readFloat();
                    rot.w = pkt.readFloat();
                    Vector3 _pos;
                    _pos.x = pkt.readFloat();
                    _pos.y = pkt.readFloat();
                    _pos.z = pkt.readFloat();
                    Quaternion _rot;
                    _rot.x = pkt.readFloat();
                    _rot.y = pkt.readFloat();
                    _rot.z = pkt.readFloat();
                    _rot.w = pkt.readFloat();
                    GameMaster.Instance.shoot(uid, _pos, _rot, pos, rot);
                }
                break;
            // Stat refresh. GameMaster is updated for every player, but statistics change only for
            // ids already in mStatistics. The template id is stored as meshid, and the kills value
            // as destroys.
            case NetCode.CMD_RECV.USER_PLY_DATA:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int uid = pkt.readInt32();
                    PlayerTmpl tmpl = new PlayerTmpl();
                    tmpl.tmpl = pkt.readInt32();
                    tmpl.health = pkt.readFloat();
                    tmpl.maxHealth = pkt.readFloat();
                    tmpl.armor = pkt.readFloat();
                    tmpl.damage = pkt.readFloat();
                    tmpl.speed = pkt.readFloat();
                    int kills = pkt.readInt32();
                    int destroys = pkt.readInt32();
                    float damages = pkt.readFloat();
                    GameMaster.Instance.updatePlayerData(uid, tmpl, kills, destroys);
					
					PlayerData _statistics = new PlayerData();
					_statistics.id = uid;
					_statistics.meshid = tmpl.tmpl;
					_statistics.damages = damages;
					_statistics.destroys = kills;
					PlayerData statistics;
            		if (mStatistics.TryGetValue(_statistics.id, out statistics))
		 	    	{
                        statistics.id = _statistics.id;
					 	 statistics.meshid = _statistics.meshid;
					 	 statistics.damages = _statistics.damages;
						 statistics.destroys = _statistics.destroys;
		 	    	}
                }
                break;
            // Death report. One id plus a list of killsNum values; each value produces its own
            // onPlayerDead call.
            case NetCode.CMD_RECV.USER_PLY_DEATH:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    bool isSelf = pkt.readBool();
                    int id = pkt.readInt32();
                    int money = pkt.readInt32();
                    int killsNum = pkt.readInt32();
                    // For example, a killsNum of 2 reads two Int32 values and calls onPlayerDead
                    // twice with the same id. The exp value is read after the list.
                    for (int i = 0; i < killsNum; i++)
                    {
                        GameMaster.Instance.onPlayerDead(id, pkt.readInt32(), isSelf);
                    }
                    int exp = pkt.readInt32();
                    PlayerData _statistics;
                    if (mStatistics.TryGetValue(id, out _statistics))
                    {
                        _statistics.money = money;
                        _statistics.exp = exp;
                    }
					GameMaster.Instance.onShowKillInfo(id, killsNum, money);
                }
                break;
            case NetCode.CMD_RECV.USER_PLY_RESPAWN:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int uid = pkt.readInt32();
                    PlayerTmpl tmpl = new PlayerTmpl();
                    tmpl.tmpl = pkt.readInt32();
                    tmpl.health = pkt.readFloat();
                    tmpl.maxHealth = pkt.readFloat();
                    tmpl.armor = pkt.readFloat();
                    tmpl.damage = pkt.readFloat();
                    tmpl.speed = pkt.readFloat();
                    Vector3 pos;
                    pos.x = pkt.readFloat();
                    pos.y = pkt.readFloat();
                    pos.z = pkt.readFloat();
                    Quaternion rot;
                    rot.x = pkt.readFloat();
                    rot.y = pkt.readFloat();
                    rot.z = pkt.readFloat();
                    rot.w = pkt.readFloat();
                    GameMaster.Instance.onPlayerRespawn(uid, tmpl, pos, rot);
                }
                break;
            // Round start. Team values, time, kill limit, speed and respawn time start the game,
            // then bonus boxes and land mines are created from two counted lists.
            case NetCode.CMD_RECV.USER_ROUND_START:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    // A leading Int32 is skipped before the team values.
                    pkt.readInt32();
                    int t1 = pkt.readInt32();
                    int t2 = pkt.readInt32();
                    int totalTime = pkt.readInt32();
                    int killsLimit = pkt.readInt32();
                    float speed = pkt.readFloat();
                    float relifetime = pkt.readFloat();
                    GameMaster.Instance.gameStarted(t1, t2, totalTime, killsLimit, speed, relifetime);
                    // Each box reads id, type, life, direction and then position. The mine list
                    // follows directly after the boxes.
                    int boxCount = pkt.readInt32();
                    for (int i = 0; i < boxCount; i++)
                    {
                        Vector3 pos;
                        int BoxID = pkt.readInt32();
                        int type = pkt.readInt32();
                        int life = pkt.readInt32();
                        float dir = pkt.readFloat();
                        pos.x = pkt.readFloat();
                        pos.y = pkt.readFloat();
                        pos.z = pkt.readFloat();
                        GameMaster.Instance.createBonusBox(BoxID, type, life, pos, dir);
                    }
                    int mineCount = pkt.readInt32();
                    for (int i = 0; i < mineCount; i++)
                    {
                        Vector3 pos;
                        int lineID = pkt.readInt32();
                        int id = pkt.readInt32();
                        int type = pkt.readInt32();
                        int life = pkt.readInt32();
                        pos.x = pkt.readFloat();
                        pos.y = pkt.readFloat();
                        pos.z = pkt.readFloat();
                        GameMaster.Instance.createLandMine(lineID, id, type, pos, life);
                    }
                }
                break;
            // Round end. Up to len per-player results (one byte) update existing statistics
            // entries only.
            case NetCode.CMD_RECV.USER_ROUND_OVER:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int rid = pkt.readInt32();
                    int t1 = pkt.readInt32();
                    int t2 = pkt.readInt32();
                    int len = pkt.readInt8();
                    for (int i = 0; i < len; i++)
                    {
                        int uid = pkt.readInt32();
                        float damages = pkt.readFloat();
                        int destroys = pkt.readInt32();
                        int exp = pkt.readInt32();
                        int money = pkt.readInt32();
						PlayerData statistics;
						Debuger.LogError("BEGIN");
            			if (mStatistics.TryGetValue(uid, out statistics))
		 	    		{
							statistics.money = money;
							statistics.exp = exp;
							statistics.damages = damages;
        				 	statistics.destroys = destroys;
							Debuger.Log(statistics.name + "\tmoney: " + statistics.money + "\t exp: " + statistics.exp + " damages: " + statistics.damages + " destroys:" + statistics.destroys);
						}
						Debuger.LogError("END");
                    } 
					// A result for a room other than this player's current one is not treated as
					// this player's game over. Instead, all current statistics are copied into a
					// new record appended to mGameRecordList.
					if (GameServer.i.myPlyData.roomid != rid)
					{
						#region   目前是因为请求工资回来的CMD_RECV.USER_ROUND_OVER	存储战绩		
						PerGameRecourd gameRecord = new PerGameRecourd();
						foreach (PlayerData statistics in mStatistics.Values)
						{
							PlayerData m_Statistics = new PlayerData();
							
							m_Statistics.id = statistics.id;
							m_Statistics.meshid = statistics.meshid;
							m_Statistics.name = statistics.name;
							m_Statistics.money = statistics.money;
							m_Statistics.exp = statistics.exp;
							m_Statistics.damages = statistics.damages;
        				 	m_Statistics.destroys = statistics.destroys;
							m_Statistics.ctry = statistics.ctry;						
							m_Statistics.teamid = statistics.teamid;
							
							gameRecord.AddPlayerData(m_Statistics);
						}
						// count is the number of entries in mStatistics, which equals the number
						// of players added to the record above.
						gameRecord.count = mStatistics.Count;
						
						mGameRecordList.AddGR(gameRecord);
						#endregion 	
					}
					else
					{
                   			GameMaster.Instance.onGameOver(rid, t1, t2);
					}
                }
                break;
            // Server info. The country is taken as sent here, unlike the login reply, which
            // lowercases it.
            case NetCode.CMD_RECV.USER_SVR_INFO:
                {
                    myPlyData.name = pkt.readUTF8String();
                    myPlyData.roomNum = pkt.readInt32();
                    myPlyData.playerNum = pkt.readInt32();
                    myPlyData.registed = pkt.readBool();
                    myPlyData.country = pkt.readString();
                    myPlyData.money = pkt.readInt32();
                    myPlyData.kills = pkt.readInt32();
                    if (onNetDataChanged != null)
                        onNetDataChanged(string.Empty);
                }
                break;
            // Server counters. onNetDataChanged fires before the per-room player counts are read.
            case NetCode.CMD_RECV.USER_SVR_DATA:
                {
                    myPlyData.playerNum = pkt.readInt32();
                    myPlyData.roomNum = pkt.readInt32();
                    if (onNetDataChanged != null)
                        onNetDataChanged(string.Empty);
                    // One byte per room follows, in room-id order, but only when roomNum is
                    // greater than zero.
                    if (myPlyData.roomNum > 0)
                    {
                        int[] roomsPlyNum = new int[myPlyData.roomNum];
                        for (int i = 0; i < roomsPlyNum.Length; i++)
                        {
                            roomsPlyNum[i] = pkt.readInt8();
                        }
                        if (rooms.Count > 0)
                        {
                            foreach (Room r in rooms)
                            {
                                // Room ids are treated as 1-based indexes into the counts. For
                                // example, room id 3 takes roomsPlyNum[2]. Every room in rooms
                                // must have an id between 1 and roomNum, or the lookup throws.
                                r.plyNum = roomsPlyNum[r.id - 1];
                            }
                        }
                        if (onRoomPlayerChanged != null)
                            onRoomPlayerChanged(string.Empty);
                    }
                }
                break;
            // Room list page. Mode 0 clears the list first, mode 1 appends and raises
            // onRoomListChanged, and other modes append silently. For example, pages with modes 0,
            // 2 and 1 carrying 10, 10 and 5 rooms leave 25 rooms and raise one event.
            case NetCode.CMD_RECV.USER_ROOM_LIST:
                {
                    int num = pkt.readInt32();
                    int mode = pkt.readInt32();
                    if(mode == 0)
                    {
                        rooms.Clear();
                    }
                    for (int i = 0; i < num; i++)
                    {
                        Room r = new Room();
                        r.id = pkt.readInt8();
                        r.plyNum = pkt.readInt8();
                        r.maxNum = pkt.readInt8();
                        r.mode = pkt.readInt8();
                        r.map = pkt.readInt8();
                        rooms.Add(r);
                    }
                    if (onRoomListChanged != null && mode == 1)
                        onRoomListChanged(string.Empty);
                }
                break;
            // Full inventory and stats refresh. slots is rebuilt and most of myPlyData.tmpl is
            // refreshed, followed by many player fields in a fixed order ending with stCh.
            case NetCode.CMD_RECV.USER_MY_ITEMS:
                {
                    myPlyData.exp = pkt.readInt32();
                    slots.Clear();
                    int num = pkt.readInt8();
                    Debuger.Log("USER_MY_ITEMS " + num);
                    for (int i = 0; i < num; i++)
                    {
                        Slot slt = new Slot();
                        slt.tmpl = pkt.readInt32();
                        slt.num = pkt.readInt32();
                        slt.life = pkt.readFloat();
                        slt.used = pkt.readBool();
                        slt.maxLife = slt.life;
                        slt.timer = 0;
                        // Templates 2001, 2003, 2004 and 2005 are read but kept out of slots and
                        // out of the checks below.
                        if (slt.tmpl == 2001 || slt.tmpl == 2003 || slt.tmpl == 2004 || slt.tmpl == 2005)
                        {
                        	continue;
						}
                        // A used slot with a template from 1000 to 1999 sets the player's mesh. If
                        // several are used, the last one read wins.
                        if (slt.used && 1000 <= slt.tmpl && slt.tmpl < 2000)
                        {
                            myPlyData.tmpl.meshID = slt.tmpl;
                        }
						// Template 10 is the bullet slot. It becomes bullet_jb, and its count
						// becomes bulletNum.
						if (slt.tmpl == 10)
                        {
							bullet_jb = slt;
                            myPlyData.bulletNum = slt.num;
                        }
                        slots.Add(slt);
                    }
					Debuger.LogError(myPlyData.bulletNum+ "\t\t\t===================================");
                    myPlyData.tmpl.maxHealth = pkt.readFloat();
                    myPlyData.tmpl.damage = pkt.readFloat();
                    myPlyData.tmpl.armor = pkt.readFloat();
                    myPlyData.tmpl.speed = pkt.readFloat();
                    // A negative speed from the server is raised to 0.
                    if (myPlyData.tmpl.speed < 0)
                    {
                        myPlyData.tmpl.speed = 0;
                    }
                    myPlyData.vip = pkt.readInt8();
                    myPlyData.topnumber = pkt.readInt32();
                    myPlyData.buytanklevel = pkt.readString();
                    myPlyData.jcl = pkt.readInt8();
                    myPlyData.tdl = pkt.readInt8();
                    myPlyData.hdtime = pkt.readFloat();
                    myPlyData.tanklevel = pkt.readInt8();
                    myPlyData.tmpl.level = myPlyData.tanklevel;
					myPlyData.viewFar = pkt.readInt32();
					
					myPlyData.drivers = pkt.readString();
					myPlyData.weight = pkt.readInt32();
					myPlyData.heroLevel = pkt.readInt8();
					
					//临时数据
					myPlyData.nickNameChange = pkt.readInt8();
					myPlyData.jgtime = pkt.readInt8();
					string compBit = pkt.readString();
					char[] ch = compBit.ToCharArray();
					// The component string must be exactly eight characters for yj1..yj8 to
					// change; any other length leaves them as they were. Each character must be a
					// digit, or Convert.ToInt16 throws. For example, "10100000" sets yj1 and yj3
					// to 1 and the rest to 0.
					if(ch.Length == 8)
					{
						myPlyData.yj1 = 0;
						myPlyData.yj2 = 0;
						myPlyData.yj3 = 0;
						myPlyData.yj4 = 0;
						myPlyData.yj5 = 0;
						myPlyData.yj6 = 0;
						myPlyData.yj7 = 0;
						myPlyData.yj8 = 0;
						myPlyData.yj1 = Convert.ToInt16(ch[0].ToString());
						myPlyData.yj2 = Convert.ToInt16(ch[1].ToString());
						myPlyData.yj3 = Convert.ToInt16(ch[2].ToString());
						myPlyData.yj4 = Convert.ToInt16(ch[3].ToString());
						myPlyData.yj5 = Convert.ToInt16(ch[4].ToString());
						myPlyData.yj6 = Convert.ToInt16(ch[5].ToString());
						myPlyData.yj7 = Convert.ToInt16(ch[6].ToString());
						myPlyData.yj8 = Convert.ToInt16(ch[7].ToString());
					} 
					myPlyData.parkinglots = pkt.readInt8();//停车位数
					#region MMMMM
					
					// The mesh remap from USER_ENTER_SCENE is applied only while a battle scene's
					// GameMaster exists. In menus the raw mesh id is kept.
					if(null != GameMaster.Instance)
					{
					    int m_mesh_ = 1000;
					    int _mesh = myPlyData.tmpl.meshID;
					    if(_mesh == 1101)
					   	{
					    	m_mesh_ = 1001;	
					    }
						else
						if(_mesh == 1102)
					   	{
					    	m_mesh_ = 1400;	
					    }
						else
						if(_mesh == 1402)
					   	{
					    	m_mesh_ = 1400;	
					    }
						else
						if(_mesh == 1501)
					   	{
					    	m_mesh_ = 1001;	
					    }
						else
						if(_mesh == 1502)
					   	{
					    	m_mesh_ = 1000;	
					    }
						myPlyData.tmpl.meshID = m_mesh_; 
					}
					#endregion MMMMM
					myPlyData.tmpl.autoRotTurret = pkt.readFloat();
					myPlyData.tmpl.autoRotBody = pkt.readFloat();
					myPlyData.tmpl.autoAimTime = pkt.readFloat();				
					vipLife = pkt.readFloat();
					mcardLife = pkt.readFloat();
					string chs = pkt.readString();
					
					// The string needs at least ten digit characters, one per stCh entry. A
					// shorter string makes Substring throw, and a non-digit makes int.Parse throw.
					// For example, "0123456789" gives stCh[3] = 3.
					stCh[0] = int.Parse(chs.Substring(0,1));
					stCh[1] = int.Parse(chs.Substring(1,1));
					stCh[2] = int.Parse(chs.Substring(2,1));
					stCh[3] = int.Parse(chs.Substring(3,1));
					stCh[4] = int.Parse(chs.Substring(4,1));
					stCh[5] = int.Parse(chs.Substring(5,1));
					stCh[6] = int.Parse(chs.Substring(6,1));
					stCh[7] = int.Parse(chs.Substring(7,1));
					stCh[8] = int.Parse(chs.Substring(8,1));
					stCh[9] = int.Parse(chs.Substring(9,1));
                    if (onMyItemsChanged != null)
                        onMyItemsChanged(string.Empty);
                }
                break;
            // Reward totals that replace money, exp and gold. No event is raised.
            case NetCode.CMD_RECV.USER_REWARD:
                {
                    myPlyData.money = pkt.readInt32();
                    myPlyData.exp = pkt.readInt32();
                    myPlyData.gold = pkt.readInt32();
                }
                break;
            // A relive purchase. Money is updated only for this player, and GameMaster.Instance is
            // used without a null check, so a battle scene must be loaded.
            case NetCode.CMD_RECV.USER_BUY_RELIVE:
                {
                    int uid = pkt.readInt32();
                    if (uid == myPlyData.id)
                    {
                        myPlyData.money = pkt.readInt32();
                    }
                    GameMaster.Instance.onPlayerBuyRelive(uid);
                }
                break;
            // Shop catalogue. items and mTankLevelRMB are both cleared before reading, so a reply
            // replaces the previous shop.
            case NetCode.CMD_RECV.USER_SHOP:
                {
                    items.Clear();
                    mTankLevelRMB.Clear();
                    int itemCount = pkt.readInt32();

                    for (int i = 0; i < itemCount; i++)
                    {
                        Item it = new Item();
                        it.id = pkt.readInt32();
                        it.tmpl = pkt.readInt32();
                        it.num = pkt.readInt32();
                        it.day = pkt.readFloat();
                        it.money = pkt.readInt32();
                        it.level = pkt.readInt32();
                        it.paytype = pkt.readInt8();
                        it.rate = pkt.readInt32();
						Debuger.LogError(it.tmpl + "\t\t\t\t\tUSER_SHOP");
						//隐藏快速升级部分
						if(MenuUI.i.isTno != 9 && (it.tmpl >= 3006 && it.tmpl<=3010)) // 1级用户没权限
						{
							continue;
						}
						items.Add(it);      
                    }
                    string str = pkt.readString();                   
					string[] strs = str.Split(new Char[]{';'});      
					
					Debuger.Log(str + "\t\t" + strs.Length);  
					  
					// The price string has the form "id,price;id,price;". The empty piece after
					// the last ';' is skipped by stopping at Length - 1. For example,
					// "1001,50;1002,80;" adds 1001→50 and 1002→80. Both values must fit in Int16,
					// and a repeated tank id makes Dictionary.Add throw.
					for (int i = 0; i < strs.Length - 1; i++)
					{ 
						string[] _strs = strs[i].Split(new Char[]{','});
						int tankid = Convert.ToInt16(_strs[0]);
						int modprice = Convert.ToInt16(_strs[1]);
						mTankLevelRMB.Add(tankid, modprice);
					} 	
                    Debuger.Log("CMD_RECV.USER_SHOP: ==================" + str);
                    foreach (KeyValuePair<int, int> item in mTankLevelRMB)
                    {
                        Debuger.Log(item.Key + "\t\t" + item.Value);
                    }
                    
                    if (onShopChanged != null)
                        onShopChanged(string.Empty);
                }
                break;
            case NetCode.CMD_RECV.USER_SHOP_BUY:
                {
                    myPlyData.money = pkt.readInt32();
					myPlyData.gold = pkt.readInt32();
                    if (onShopBuy != null)
                        onShopBuy("BUY_SUCCESSED");
                }
                break;
            case NetCode.CMD_RECV.USER_ABANDON_ITEMS:
                {
                    if (onAbandonItems != null)
                        onAbandonItems("ABANDON_SUCCESSED");
                }
                break;
            case NetCode.CMD_RECV.USER_FINDPASS:
                {
                    if (onFindPassEnd != null)
                        onFindPassEnd(ret.ToString());
                }
                break;
            case NetCode.CMD_RECV.USER_ISTORE_BUY_RESULT:
                {
                    myPlyData.money = pkt.readInt32();
                    cfg.adShow = pkt.readBool();
                    cfg.write();
                    if (onIStoreBuy != null)
                        onIStoreBuy("BUY_SUCCESSED");
                }
                break;
            // Two leaderboards, each preceded by its count. Each entry's font comes from its name,
            // and it is left-aligned and white.
            case NetCode.CMD_RECV.USER_TOP10:
                {
                    int count = pkt.readInt32();
                    topKills.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        Top10Item _t = new Top10Item();
                        _t.name = pkt.readUTF8String();
                        _t.tex = lan.ctryFlag(pkt.readString());
                        _t.kills = pkt.readInt32();
                        int level = pkt.readInt32();
                        // In the kill list, the name key uses the full level and the icon uses
                        // level divided by 3. For example, level 7 gives name key "level7name" and
                        // icon "level2". The rank list below computes the same two keys.
                        _t.rankName=lan.str("level"+level+"name");
						level /= 3;
                        _t.rank = lan.rankIcon("level"+level);
                        
						#region
                        _t.style.font = lan.strFont(_t.name);
                        _t.style.alignment = TextAnchor.MiddleLeft;
                        _t.style.normal.textColor = Color.white;
						#endregion
						
                        topKills.Add(_t);
                    }
                    count = pkt.readInt32();
                    topRanks.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        Top10Item _t = new Top10Item();
                        _t.name = pkt.readUTF8String();
                        _t.tex = lan.ctryFlag(pkt.readString());
                        _t.kills = pkt.readInt32();
                        int level = pkt.readInt32();
                        int _level = level / 3;
                        _t.rank  = lan.rankIcon("level"+_level);	
						_t.rankName=lan.str("level"+level+"name");
                        _t.style.font = lan.strFont(_t.name);
                        _t.style.alignment = TextAnchor.MiddleLeft;
                        _t.style.normal.textColor = Color.white;
						
						
                        topRanks.Add(_t);
                    }
                    if (onTop10List != null)
                        onTop10List(string.Empty);
                }
                break;
            // Chat message. In battle it goes to GameMaster. Otherwise a sender name and country
            // are also read and passed to MenuUI, but only if a MenuUI instance exists.
            case NetCode.CMD_RECV.USER_CHAT_MSG:
                {
                    int uid = pkt.readInt32();
                    int targetid = pkt.readInt32();
                    string str = pkt.readUTF8String();
                    if(null != GameMaster.Instance)
                    {
                        GameMaster.Instance.onRecChatMsg(uid, targetid, str);
                    }
                    else
                    {
                        string name =pkt.readUTF8String();
                        string ctry = pkt.readString();
                        
                        if ( null != MenuUI.i)
						{
                            MenuUI.i.onChatSystemMsgHandler(uid, targetid, name, str, ctry);
                        }
                    }
                }
                break;
            // A bonus box spawned mid-round. It is read in the same layout as the boxes in the
            // round-start list.
            case NetCode.CMD_RECV.GAME_CREATE_BBOX:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    Vector3 pos;
                    int boxid = pkt.readInt32();
                    int type = pkt.readInt32();
                    int life = pkt.readInt32();
                    float dir = pkt.readFloat();
                    pos.x = pkt.readFloat();
                    pos.y = pkt.readFloat();
                    pos.z = pkt.readFloat();
                    GameMaster.Instance.createBonusBox(boxid, type, life, pos, dir);
                }
                break;
            case NetCode.CMD_RECV.GAME_REMOVE_BBOX:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int boxid = pkt.readInt32();
                    // Any positive value counts as eaten; zero or a negative value means removed
                    // without pickup.
                    bool eaten = (pkt.readInt32() > 0);
                    GameMaster.Instance.removeBonusBox(boxid, eaten);
                }
                break;
            // An aura added to a player. The same three fields are read for removal below.
            case NetCode.CMD_RECV.GAME_ADD_AURA:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int player = pkt.readInt32();
                    int auraid = pkt.readInt32();
                    int auralife = pkt.readInt32();
                    GameMaster.Instance.addAura(player, auraid, auralife);
                }
                break;
            case NetCode.CMD_RECV.GAME_DEL_AURA:
                {
                    Debuger.Log("CMD_RECV.GAME_DEL_AURA");
                    
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    int player = pkt.readInt32();
                    int auraid = pkt.readInt32();
                    int auralife = pkt.readInt32();
                    GameMaster.Instance.delAura(player, auraid, auralife);
                }
                break;
            // A land mine placed mid-round. Its id is followed by the placing player, type,
            // destroy time and position.
            case NetCode.CMD_RECV.GAME_CREATE_LMINE:
                {
                    if (GameMaster.Instance == null)
                    {
                        return;
                    }
                    Vector3 pos;
                    int id = pkt.readInt32();
                    int uid = pkt.readInt32();
                    int type = pkt.readInt32();
                    int destroytime = pkt.readInt32();
                    pos.x = pkt.readFloat();
                    pos.y = pkt.readFloat();
                    pos.z = pkt.readFloat();
                    GameMaster.Instance.createLandMine(id, uid, type, pos, destroytime);
                }
                break;
            case NetCode.CMD_RECV.GAME_REMOVE_LMINE:
                {
                    if (GameMaster.Instance == null)
                    {   
                        return;
                    }
                    int id = pkt.readInt32();
                    GameMaster.Instance.removeLandMine(id);
                }
                break;
            case NetCode.CMD_RECV.GAME_DROP:
                {
                    if (GameMaster.Instance == null)
                    {   
                        return;
                    }
					Debuger.Log("GAME_DROP");					
                    GameMaster.Instance.gameDrop();
                }
                break;
            // Asks GameMaster to rebalance teams, passing one float.
            case NetCode.CMD_RECV.GAME_NEED_BALANCE:
                {
                    if (GameMaster.Instance == null)
                    {   
                        return;
                    }
                    float tl = pkt.readFloat();
                    GameMaster.Instance.needTeamBalance(tl);
                    Debuger.Log("GAME_NEED_BALANCE " + tl);
                }
                break;
            // One player moved to a team. myPlyData.team is updated only for this player, and the
            // statistics entry only if one exists.
            case NetCode.CMD_RECV.GAME_BALANCE:
                {
                    if (GameMaster.Instance == null)
                    {   
                        return;
                    }
                    int uid = pkt.readInt32();
                    int team = pkt.readInt32();
                    if (uid == myPlyData.id)
                    {
                        myPlyData.team = team;
                    }
                    GameMaster.Instance.changeGroup(uid, team);
                    PlayerData _statistics;
                    if (mStatistics.TryGetValue(uid, out _statistics))
                    {
                        _statistics.id = uid;
                        _statistics.teamid = team;
                    }
                }
                break;
            // Explosion at a position, passed on with the player id and type.
            case NetCode.CMD_RECV.GAME_BOOM_EXPLODE:
                {
                    if (GameMaster.Instance == null)
                    {   
                        return;
                    }
                    int uid = pkt.readInt32();
                    int type = pkt.readInt32();
                    Vector3 pos;
                    pos.x = pkt.readFloat();
                    pos.y = pkt.readFloat();
                    pos.z = pkt.readFloat();
                    GameMaster.Instance.misileExplode(uid, type, pos);
                }
                break;
            case NetCode.CMD_RECV.GAME_USED_ACTBAR:
                {
                    if (GameMaster.Instance == null)
                    {   
                        return;
                    }
                    GameMaster.Instance.usedActBar(pkt.readInt32());
                }
                break;
            // The level and text are read only when some handler is subscribed to onSvrMsgRec.
            // curCJJC is also set only in that case.
            case NetCode.CMD_RECV.GAME_SYS_MSG:
                {
                    if (onSvrMsgRec != null)
                    {
                        curCJJC = pkt.readInt32();
                        onSvrMsgRec(pkt.readInt32(), pkt.readUTF8String());
                    }
                }
                break;
            // Sign-in result. It sets the signed flag and count; sj is logged but not changed
            // here.
            case NetCode.CMD_RECV.GAME_SIGN_UP:
                {
                    myPlyData.iSigned = pkt.readInt8();
                    myPlyData.nays = pkt.readInt32();
                    Debuger.Log("CMD_RECV.GAME_SIGN_UP    iSigned: " + myPlyData.iSigned+"\tgs.myPlyData.nays: " + myPlyData.nays+"\t\tgs.myPlyData.sj: "+myPlyData.sj);
                    if (onSignUpSuccess != null)
                        onSignUpSuccess(string.Empty);
                }
                break;
            // Sign-in calendar. sj is stored and split on ';', skipping the empty last piece. Each
            // piece needs six comma fields, and only entries with a day number below 100 are
            // added. For example, "1,100,1001,2,5,30;" adds day 1 with money 100, mesh "1001",
            // driver "2", gold 5 and exp 30.
            case NetCode.CMD_RECV.SIGNINS:
                {
                    mDaySignedItems.Clear();
                    myPlyData.iSigned = pkt.readInt8();
                    myPlyData.nays = pkt.readInt32();
                    myPlyData.sj = pkt.readString();
					                    
                    Debuger.Log("CMD_RECV.SIGNINS myPlyData.iSigned: " + myPlyData.iSigned + " nays: "+ myPlyData.nays+"   gs.myPlyData.sj: " + myPlyData.sj);
					
                    string[] strs = myPlyData.sj.Split(new Char[]{';'});
                    for(int i = 0; i < strs.Length - 1; ++i)
                    {
                        string[] _strs = strs[i].Split(new Char[]{','});
                        DaySignedItem item = new DaySignedItem();
                        item.iDay = int.Parse(_strs[0]);
                        if(item.iDay >= 100)
                        {
                            int iDay = int.Parse(_strs[1]);
                            int zmoney = int.Parse(_strs[2]);
                            int zgold = int.Parse(_strs[3]);
                            int zExp = int.Parse(_strs[4]);
                            int zGp = int.Parse(_strs[5]);
                        }
                        else
                        {
                            item.iMoney = int.Parse(_strs[1]);
                            item.mesh = _strs[2];
                            item.driver = _strs[3];
                            item.iGold = int.Parse(_strs[4]);
                            item.exp = int.Parse(_strs[5]);
							
                            mDaySignedItems.Add(item);
                        }
                    }
					Debuger.Log("OOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO " + mDaySignedItems.Count);
					if (onGetSignUpInfoSuccess != null)
                        onGetSignUpInfoSuccess(string.Empty);                
                }
                break;
            // Component data for one tank. Four aura values come first, then the list of goods,
            // with existTank read between the two strings.
            case NetCode.CMD_RECV.RSP_PARTS:
                {
                    mTankCmpGoods.Clear();
                    string meshparts = pkt.readString();
                    string parts = pkt.readString();					

                    string[] mstrs = meshparts.Split(new Char[]{','});
                    string[] strs = parts.Split(new Char[]{';'});
                    GameServer.i.existTank = pkt.readInt8();//这个数据是车的ID
                    myPlyData.tmpl.mCmptAura[0].type = 1;
                    // Each of the four values packs two digits: tens give the level and units the
                    // used state. For example, 23 gives level 2 and used 3. The string needs at
                    // least four comma-separated numbers.
                    myPlyData.tmpl.mCmptAura[0].level = Convert.ToInt16(mstrs[0])/10; // 代表部件的级别（算叫）
                    myPlyData.tmpl.mCmptAura[0].used = Convert.ToInt16(mstrs[0]) % 10; // 代表部件使用的状态（算叫）

                    myPlyData.tmpl.mCmptAura[1].type = 2;
                    myPlyData.tmpl.mCmptAura[1].level = Convert.ToInt16(mstrs[1]) / 10;
                    myPlyData.tmpl.mCmptAura[1].used = Convert.ToInt16(mstrs[1]) % 10;

                    myPlyData.tmpl.mCmptAura[2].type = 3;
                    myPlyData.tmpl.mCmptAura[2].level = Convert.ToInt16(mstrs[2]) / 10;
                    myPlyData.tmpl.mCmptAura[2].used = Convert.ToInt16(mstrs[2]) % 10;

                    myPlyData.tmpl.mCmptAura[3].type = 4;
                    myPlyData.tmpl.mCmptAura[3].level = Convert.ToInt16(mstrs[3]) / 10;
                    myPlyData.tmpl.mCmptAura[3].used = Convert.ToInt16(mstrs[3]) % 10;

                    // Each goods piece is "typelevel,price,id,used". For example, "31,500,7,1"
                    // gives type 3, level 1, price 500, id 7. The type must be 1 to 4 to index the
                    // auras.
                    for (int i = 0; i < strs.Length - 1; i++)
                    {
                        string[] _strs = strs[i].Split(new Char[]{','});
                        TankGoods item = new TankGoods();

                        item.type = Convert.ToInt32(_strs[0]) / 10;
                        item.level = Convert.ToInt32(_strs[0]) % 10;
                        item.price = Convert.ToInt32(_strs[1]);
                        item.id = Convert.ToInt32(_strs[2]);

                        int used = Convert.ToInt16(_strs[3]);
                        // When a good's level equals its aura's used state, that good's id and
                        // used value are recorded on the aura.
                        if (item.level == myPlyData.tmpl.mCmptAura[item.type - 1].used)
                        {
                            myPlyData.tmpl.mCmptAura[item.type - 1].used_id = item.id;
                            myPlyData.tmpl.mCmptAura[item.type - 1].used_level = used;
                            Debuger.LogError("type: " + item.type + "\tused_id: " + item.id + "\tused_level: " + used);
                        }
                        mTankCmpGoods.Add(item);
                    }
					Debuger.LogError("================= Begin RSP_PARTS SHOP =================== ");
					
                    foreach (TankGoods item in mTankCmpGoods)
                    {
                        Debuger.LogError("meshID: " + myPlyData.tmpl.meshID + "\ttype: " + item.type + " level: " + item.level + " price: " + item.price + "\tid: " + item.id);
                    }
					Debuger.LogError("================= End RSP_PARTS SHOP =================== ");
					
					
                    if (onResearchChanged != null)
                        onResearchChanged(string.Empty);
                }
                break;
            // Component bought. The component string updates yj1..yj8 under the same
            // eight-character rule as the inventory reply, and the buy type string is passed to
            // onBuyComponentSuccess.
            case NetCode.CMD_RECV.RSP_BUY_PART:
                {                	
					string buyType = pkt.readString();
					string compBit = pkt.readString();
					
		
					// 处理用户的实名与家徽的显示
					char[] ch = compBit.ToCharArray();
					if(ch.Length == 8)
					{
						myPlyData.yj1 = 0;
						myPlyData.yj2 = 0;
						myPlyData.yj3 = 0;
						myPlyData.yj4 = 0;
						myPlyData.yj5 = 0;
						myPlyData.yj6 = 0;
						myPlyData.yj7 = 0;
						myPlyData.yj8 = 0;
						myPlyData.yj1 = Convert.ToInt16(ch[0].ToString());
						myPlyData.yj2 = Convert.ToInt16(ch[1].ToString());
						myPlyData.yj3 = Convert.ToInt16(ch[2].ToString());
						myPlyData.yj4 = Convert.ToInt16(ch[3].ToString());
						myPlyData.yj5 = Convert.ToInt16(ch[4].ToString());
						myPlyData.yj6 = Convert.ToInt16(ch[5].ToString());
						myPlyData.yj7 = Convert.ToInt16(ch[6].ToString());
						myPlyData.yj8 = Convert.ToInt16(ch[7].ToString());
					}                
                    if (onBuyComponentSuccess != null)
                    {
                        onBuyComponentSuccess(buyType);
                    }
                }
                break;
			// Another player switched turret. This player's own switch is ignored.
			// GameMaster.Instance is used without a null check here.
			case NetCode.CMD_RECV.RSP_SWITCHTURRET:
				{
					int uid = pkt.readInt32();
					int tno = pkt.readInt32();
					if (uid != myPlyData.id)
                	{
                	    GameMaster.Instance.switchTurret(uid, tno);
                	}
				}
				break;
			case NetCode.CMD_RECV.RSP_USE_PART:
				{
					string useType = pkt.readString();
					Debuger.Log("============================  RSP_USE_PART: " + useType);
                    if (onUseComponentSuccess != null)
					   onUseComponentSuccess(useType);
				}	
				break;
			// The status byte comes before the returned name.
			case NetCode.CMD_RECV.RSP_CHANGENAME:
				{
					int _ok = pkt.readInt8();
					string newname = pkt.readUTF8String();
					// Any status other than 1 or 0 fires neither event.
					if(_ok == 1)
					{
						if (onChangeUserNameSuccess != null)
							onChangeUserNameSuccess(newname);						
					}
					else
					if(_ok == 0)
					{
						if (onChangeUserNameError != null)
							onChangeUserNameError(newname);
					}
				}
				break;

            // Tank attributes. curTankAtts is reset and refilled. The trailing string needs at
            // least four ';'-separated numbers that fit Int16, for part1 to part4.
            case NetCode.CMD_RECV.RSP_TANK_ATTRIBUTE:
                {
                    curTankAtts.Reset();
                    curTankAtts.tankid = pkt.readInt32();
                    curTankAtts.hp = pkt.readFloat();
                    curTankAtts.dmg = pkt.readFloat();
                    curTankAtts.arm = pkt.readFloat();
                    curTankAtts.speed = pkt.readFloat();
                    curTankAtts.jc = pkt.readInt8();
                    curTankAtts.td = pkt.readInt8();
                    curTankAtts.hd = pkt.readFloat();
                    curTankAtts.level = pkt.readInt8();
                    curTankAtts.weight = pkt.readInt32();
                    curTankAtts.jgtime = pkt.readInt8();
                    string attrs = pkt.readString();
                    Debuger.Log("\t\tRSP_TANK_ATTRIBUTE\t\t" + attrs);
                    string[] strs = attrs.Split(new Char[]{';'});
                    Debuger.LogError(strs + "\t\t\t" + attrs.Length);
                    
                    curTankAtts.part1 = Convert.ToInt16(strs[0]);
                    curTankAtts.part2 = Convert.ToInt16(strs[1]);
                    curTankAtts.part3 = Convert.ToInt16(strs[2]);
                    curTankAtts.part4 = Convert.ToInt16(strs[3]);
                                         
                    if (onGetAttributeSuccess != null)
                    {
                        onGetAttributeSuccess(string.Empty);
                    }
                    break;
                }
			// Sets the player's army-group id and marks the player as in a group only when that id
			// is not empty.
			case NetCode.CMD_RECV.RSP_SEND_LEGIONID:
				{
					myPlyData.armygroupid = "";
					Debuger.LogError("RSP_SEND_LEGIONID\t---------------------------");
					myPlyData.armygroupid = pkt.readUTF8String();
					if(myPlyData.armygroupid.Length>0)
						myPlyData.bJoinGroup=true;
					else
						myPlyData.bJoinGroup=false;
					break;
				}
			case NetCode.CMD_RECV.RSP_CREATE_lEGION:
				{
					if (onCreateArmyGroupSuccess != null)
                    {
						onCreateArmyGroupSuccess(_ret);                        
                    }
					break;
				}
			// One group's details, written into myPlyData.mMyArmyGroupInfo after Reset. bMaster
			// starts false for each reply.
			case NetCode.CMD_RECV.RSP_GET_LEGION:
				{
					myPlyData.bMaster = false;
					string groupid = pkt.readUTF8String();
					ArmyGroup armyGroup = myPlyData.mMyArmyGroupInfo;
					armyGroup.Reset();
					armyGroup.groupId = groupid;
					armyGroup.name = pkt.readUTF8String();
					armyGroup.slogan = pkt.readUTF8String();
					armyGroup.combatPower = pkt.readFloat();
					armyGroup.allDamages = pkt.readFloat();
					armyGroup.allDestroys = pkt.readFloat();
					armyGroup.master = pkt.readUTF8String();
					int num = pkt.readInt8();
					armyGroup.num = num;
					for (int i = 0; i < num; i++)
					{
						ArmyMember member = new ArmyMember();
						member.NO = pkt.readInt32();
						member.country = pkt.readUTF8String();
						member.name = pkt.readUTF8String();
						member.allDamage = pkt.readFloat();
						member.allDestroy = pkt.readFloat();
						member.combatPower1 = pkt.readFloat();
						member.rank = pkt.readUTF8String();
						// bMaster becomes true only when a member's rank contains the localised
						// "Armycolonel" string, that member's name is this player's, and the group
						// is the player's own group.
						if(member.rank.Contains(lan.str("Armycolonel")) && member.name == myPlyData.name &&groupid==myPlyData.armygroupid)
							myPlyData.bMaster=true;
						
						armyGroup.AddMember(member);
					}
					if (onGetSingleArmyGroupInfoSuccess != null)
                    {
						onGetSingleArmyGroupInfoSuccess(_ret);                        
                    }
					break;
				}
			// The group list is replaced. Each entry reads id, name, slogan, three floats and the
			// master's name.
			case NetCode.CMD_RECV.RSP_LEGION_LIST:
				{
					mArmyList.Clear();
					int groupCount = pkt.readInt8();
					for (int i = 0; i < groupCount; i++)
					{
						TopArmyGroup armyGroup = new TopArmyGroup();
						armyGroup.groupId = pkt.readUTF8String();
						armyGroup.name = pkt.readUTF8String();
						armyGroup.slogan = pkt.readUTF8String();
						armyGroup.combatPower = pkt.readFloat();
						armyGroup.allDamages = pkt.readFloat();
						armyGroup.allDestroys = pkt.readFloat();
						armyGroup.master = pkt.readUTF8String();
						mArmyList.Add(armyGroup);
					}
					if (onGetArmyGroupListSuccess != null)
                    {
						onGetArmyGroupListSuccess(_ret);                        
                    }
					break;
				}
			// The reply counts the player's own row in topcount. It reads topcount - 1 ranked
			// groups into mTopArmy, then one more row into myPlyData.mTopArmyGroup. For example, a
			// topcount of 11 gives 10 ranked groups plus the own row.
			case NetCode.CMD_RECV.RSP_GET_LEGION_TOP:
				{					
					mTopArmy.Clear();
					Debuger.LogError("RSP_GET_LEGION_TOP ================= BEGIN");
					int topcount = pkt.readInt8();
					for (int i = 0; i < topcount - 1; i++)
					{
						TopArmyGroup item = new TopArmyGroup();
						item.rank = pkt.readInt32();
						item.groupId = pkt.readUTF8String();
						item.name = pkt.readUTF8String();
						item.allDamages = pkt.readFloat();
						item.allDestroys = pkt.readFloat();
						item.combatPower = pkt.readFloat();
						item.master = pkt.readUTF8String();
                        Debuger.Log(item.rank+"\t\t"+item.groupId +"\t"+item.name+"\t\t"+ item.allDamages+"\t"+ item.allDestroys);
                        mTopArmy.Add(item);
					}
					// The own row carries no combat power or master fields, so those keep their
					// earlier values.
					TopArmyGroup self = myPlyData.mTopArmyGroup;
					self.rank = pkt.readInt32();
					self.groupId = pkt.readUTF8String();
					self.name = pkt.readUTF8String();
					self.allDamages = pkt.readFloat();
					self.allDestroys = pkt.readFloat();
					Debuger.LogError("RSP_GET_LEGION_TOP ================= END\t" + mTopArmy.Count);
                    if (onGetArmyGroupRankSuccess != null)
                    {
						onGetArmyGroupRankSuccess(_ret);                        
                    }
					break;
			}
			case NetCode.CMD_RECV.RSP_JOIN_LEGION:
				{
					if (onJoinArmyGroupSuccess != null)
                    {
						onJoinArmyGroupSuccess(_ret);                        
                    }
					break;	
				}
			case NetCode.CMD_RECV.RSP_OUT_LEGION:
				{
					if (onExitArmyGroupSuccess != null)
                    {
						onExitArmyGroupSuccess(_ret);                        
                    }
					break;	
				}
			case NetCode.CMD_RECV.RSP_KICK_LEGION:
				{
					if (onKickArmyGroupSuccess != null)
                    {
						onKickArmyGroupSuccess(_ret);                        
                    }
					break;	
				}
			case NetCode.CMD_RECV.RSP_DELETE_LEGION:
				{
					if (onDeleteArmyGroupSuccess != null)
                    {
						onDeleteArmyGroupSuccess(_ret);                        
                    }
					break;	
				}
			case NetCode.CMD_RECV.RSP_APPLY_LEGION:
				{
					if (onApplyJoinArmyGroupSuccess != null)
                    {
						onApplyJoinArmyGroupSuccess(_ret);                        
                    }
					break;	
				}
			// Applicants to the group. Only each name is read.
			case NetCode.CMD_RECV.RSP_GET_TOJOIN_LIST:
				{
					mApplyCurArmyGroupMemberList.Clear();
					int Count = pkt.readInt8();
					for (int i = 0; i < Count; i++)
					{
						ArmyMember member = new ArmyMember();
						member.name = pkt.readUTF8String();
						mApplyCurArmyGroupMemberList.Add(member);
					}
					Debuger.LogError("RSP_GET_TOJOIN_LIST ========================END " + mApplyCurArmyGroupMemberList.Count);
					if (onGetToJoinArmyGroupInfoSuccess != null)
                    {
						onGetToJoinArmyGroupInfoSuccess(_ret);                        
                    }
					break;	
				}
			// Personal ranking. As with the group ranking, the count includes the own row: Count -
			// 1 entries go to mUserRank and the last row to myPlyData.mMyPlayerInfo.
			case NetCode.CMD_RECV.RSP_GET_GEREN_TOP:
				{					
					mUserRank.Clear();
					
					int Count = pkt.readInt8();
					for (int i = 0; i < Count - 1; i++)
					{
						PlayerInfo playerInfo = new PlayerInfo();
						playerInfo.no = pkt.readInt32();
						playerInfo.country = pkt.readUTF8String();
						playerInfo.userName = pkt.readUTF8String();
						playerInfo.weekDamage = pkt.readFloat();
						playerInfo.weekDestroy = pkt.readFloat();
						playerInfo.combatPower = pkt.readFloat();  
						playerInfo.ctyTex = lan.ctryFlag(playerInfo.country);
						mUserRank.Add(playerInfo);			
					}
					PlayerInfo self = myPlyData.mMyPlayerInfo;
					self.no = pkt.readInt32();
					self.country = pkt.readUTF8String();
					self.userName = pkt.readUTF8String();
					self.weekDamage = pkt.readFloat();
					self.weekDestroy = pkt.readFloat();
					self.combatPower = pkt.readFloat();
					self.ctyTex = lan.ctryFlag(self.country);
					if (onGetUserRankSuccess != null)
                    {
						onGetUserRankSuccess(_ret);                        
                    }
					break;	
				}
			// Battle record. It is reset, nine summary floats are read, then one TankRecord per
			// tank, each with its flag texture.
			case NetCode.CMD_RECV.RSP_GET_GEREN_ZJ:
				{
					myPlyData.mGameRecord.Reset();
					myPlyData.mGameRecord.allDamages = pkt.readFloat();
					myPlyData.mGameRecord.allDestroys = pkt.readFloat();
					myPlyData.mGameRecord.avgDamage = pkt.readFloat();
					myPlyData.mGameRecord.maxDamage = pkt.readFloat();
					myPlyData.mGameRecord.avgDestroy = pkt.readFloat();
					myPlyData.mGameRecord.maxDestroy = pkt.readFloat();
					myPlyData.mGameRecord.rateOfAlive = pkt.readFloat();
					myPlyData.mGameRecord.rateOfWinning = pkt.readFloat();
					myPlyData.mGameRecord.compatPower = pkt.readFloat();
					
					int num = pkt.readInt8();
					for (int i = 0; i < num; i++)
					{
						TankRecord tankRecord = new TankRecord();	
						tankRecord.id = pkt.readInt32();
						tankRecord.level = pkt.readInt32();
						tankRecord.numOfBattle = pkt.readFloat();
						tankRecord.winRate = pkt.readFloat();
						tankRecord.avgDamage = pkt.readFloat();
						tankRecord.avgDestroy = pkt.readFloat();
						
						tankRecord.flagtex = lan.tankFlag(tankRecord.id);
						
						myPlyData.mGameRecord.mTankZJ.Add(tankRecord);
					   	Debuger.Log(tankRecord.id+"\t"+tankRecord.level+"\t\t"+tankRecord.numOfBattle+"\t\t"+tankRecord.winRate+"\t\t"+tankRecord.avgDamage+"\t"+tankRecord.avgDestroy);
					}
					if (onGetUserBattleInfoSuccess != null)
                    {
						onGetUserBattleInfoSuccess(_ret);                        
                    }					
					break;	
				}	
			// The bullet type and count arrive as single bytes.
			case NetCode.CMD_RECV.CHANGE_BULLET_RESULT:
				{
					myPlyData.bulletType = pkt.readInt8();
					myPlyData.bulletNum = pkt.readInt8();
					break;	
				}
			// Part attributes. The type byte chooses which label keys fill atts. Types 1, 2, 3 and
			// 4 set 1, 4, 2 and 4 labels, and other types leave atts after Reset.
			case NetCode.CMD_RECV.RSP_PART_ATTRIBUTE:
				{
					curTankPartAtts.Reset();
					curTankPartAtts.type = pkt.readInt8();
					curTankPartAtts.id = pkt.readInt32();
					curTankPartAtts.attr1 = pkt.readInt32();
					curTankPartAtts.attr2 = pkt.readInt32();	
					curTankPartAtts.attr3 = pkt.readInt32();	
					curTankPartAtts.attr4 = pkt.readFloat();	
					
					_ret = curTankPartAtts.type;
					string[] atts = curTankPartAtts.atts;
					
					if(1 == _ret)
					{
						atts[0] = lan.str("partType1Attr1");
					}
					if (2 == _ret)
					{
						atts[0] = lan.str("partType2Attr1");
						atts[1] = lan.str("partType2Attr2");
						atts[2] = lan.str("partType2Attr3");
						atts[3] = lan.str("partType2Attr4");
					}
					else 
						if(3 == _ret)
					{
						atts[0] = lan.str("partType3Attr1");
						atts[1] = lan.str("partType3Attr2");
					}
					else 
						if(4 == _ret)
					{
						atts[0] = lan.str("partType4Attr1");
						atts[1] = lan.str("partType4Attr2");
						atts[2] = lan.str("partType4Attr3");
						atts[3] = lan.str("partType4Attr4");
					}
					break;	
				}
			// News notices. Each entry is a number plus UTF-8 theme and content.
			case NetCode.CMD_RECV.RSP_INFO_NEWS:
				{
					if (mNews == null)
					{
						mNews = new List<Notice>();
					}
					else
					{
						mNews.Clear();
					}
					int num = pkt.readInt8();
					Debuger.LogError("RSP_INFO_NEWS BEGIN\t\t\t" + num);
						for (int i = 0; i < num; i++)
					{
						Notice notice = new Notice();
						notice.num = pkt.readInt32();
						notice.theme = pkt.readUTF8String();
						notice.content = pkt.readUTF8String();
						mNews.Add(notice);
						Debug.Log(notice.num + "\t\t" + notice.theme + "\t\t" + notice.content);
					}
					Debuger.LogError("RSP_INFO_NEWS END");
					if (onGetInfoNewsSuccess != null)
                    {
						onGetInfoNewsSuccess(string.Empty);                        
                    }
					break;	
				}
			// Activity notices, read in the same layout as the news notices.
			case NetCode.CMD_RECV.RSP_INFO_ACTIVE:
				{
					if (mActivities == null)
					{
						mActivities = new List<Notice>();
					}
					else
					{
						mActivities.Clear();
					}
						int num = pkt.readInt8();
						Debuger.LogError("RSP_INFO_ACTIVE BEGIN\t\t" + num);
						for (int i = 0; i < num; i++)
					{
						Notice notice = new Notice();
						notice.num = pkt.readInt32();
						notice.theme = pkt.readUTF8String();
						notice.content=pkt.readUTF8String();
						mActivities.Add(notice);
						Debuger.Log(notice.num + "\t\t" + notice.theme + "\t\t" + notice.content);
					}
					Debuger.LogError("RSP_INFO_ACTIVE END");
					if (onGetInfoActivitiesSuccess != null)
                    {
						onGetInfoActivitiesSuccess(string.Empty);                        
                    }
					break;	
				}
			// Current room details, with one entry per player. The count is an Int32 here, unlike
			// the byte counts in other lists.
			case NetCode.CMD_RECV.RSP_ROOM_INFO:
				{
					Debuger.Log("RSP_ROOM_INFO\t\t\t" + Time.time);
					if (mRoomInfo == null)
					{
						mRoomInfo = new RoomInfo();
					}
					else
					{
						mRoomInfo.Clear();
					}
						int map = pkt.readInt8();
						int roomstate = pkt.readInt8();
						int roommode = pkt.readInt8();						
						float leftTime = pkt.readFloat();
						int gp = pkt.readInt8();
						int gp1 = pkt.readInt8();
						int plycount = pkt.readInt32();
						mRoomInfo.map = map;
						mRoomInfo.roomMode = (RoomMode)roommode;
						mRoomInfo.gameState = (GameState)roomstate;
						mRoomInfo.leftTime = leftTime;
						mRoomInfo.gp1 = gp;
						mRoomInfo.gp2 = gp1;
						mRoomInfo.plyCount = plycount;
						for (int i = 0; i < plycount; i++)
						{
							PlayerForRoomInfo p = new PlayerForRoomInfo();
							p.name = pkt.readUTF8String();
							p.gp = pkt.readInt8();
							p.meshid = pkt.readInt32();
							// greenGP is taken from the entry whose name equals this player's
							// name. If no entry matches, it keeps the value left after Clear.
							if (p.name.Equals(myPlyData.name))
							{
								mRoomInfo.greenGP = p.gp;
							}
							mRoomInfo.AddPlayer(p);
						}
						if (OnGetRoomInfoSuccess != null)
                   		{
							OnGetRoomInfoSuccess(string.Empty);                        
                   		}					
					break;	
				}						
			// Rank promotion. The level and hero level arrive as bytes, exp and maxExp as Int32.
			// No event is raised.
			case NetCode.CMD_RECV.USER_PROMO_RANK:
				{
					myPlyData.level = pkt.readInt8();
					myPlyData.exp = pkt.readInt32();
					myPlyData.maxExp = pkt.readInt32();
					myPlyData.heroLevel = pkt.readInt8();
					break;
				}
			// Progress values are passed to GameMaster only while one exists.
			case NetCode.CMD_RECV.SHOW_JD: // 试炼的进度条
				{
					float min = pkt.readFloat();
					float max = pkt.readFloat();
					Debuger.Log(min + "\t\tSHOW_JD\t\t" + max);
					if(null != GameMaster.Instance)	
					{
						GameMaster.Instance.SetProgress(min, max);
					}
					break;
				}
				// A number and a text are read and only logged.
				case NetCode.CMD_RECV.SHOW_TK:// 试炼的提示	
				{
					int a = pkt.readInt32();
					string tk = pkt.readUTF8String();
					Debuger.LogError(a + "\t\t\t" + tk);
					
					break;
				}
        }
    }

    #region ExecuteCmd
    void testFunc()
    { 
        
    }

    /// <summary>
    /// Set by GAME_SYS_MSG, and only when onSvrMsgRec has a subscriber.
    /// </summary>
    public int curCJJC = 0;

    #endregion
    #region StartScene
	
	//玩家指定炮塔1,2,3
	public void switchturret(int turretNO)
	{
		// Turret switches are sent only while online. Other clients receive them as
		// RSP_SWITCHTURRET.
		if (!online)
		{
			return;
		}
		Debuger.Log("switchturret\t SEND " + turretNO);
        Packet pkt = new Packet();
        pkt.writeInt32((int) NetCode.CMD_SEND.SWITCHTURRET);
        pkt.writeInt32(myPlyData.id);
		pkt.writeInt32( turretNO);
        mConn.send(pkt);
    }
	/// <summary>
	/// The RSP_INFO_NEWS reply fills mNews. GetInfoActive below works the same way for mActivities.
	/// </summary>
	public void GetInfoNews()
	{
		Packet pkt = new Packet();
        pkt.writeInt32((int) NetCode.CMD_SEND.REQ_INFO_NEWS);
        pkt.writeInt32(myPlyData.id);
        mConn.send(pkt);
	}
	public void GetInfoActive()
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int) NetCode.CMD_SEND.REQ_INFO_ACTIVE);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Sends the current room id, or 0 when roomid is zero or negative. The reply fills mRoomInfo.
	/// </summary>
	public void GetRoomInfo()
	{
		Debuger.LogError("GetRoomInfo\t\t\t\t\t" + Time.time);
		Packet pkt = new Packet();
		pkt.writeInt32((int) NetCode.CMD_SEND.REQ_ROOM_INFO);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32( (myPlyData.roomid > 0) ? myPlyData.roomid : 0);
		mConn.send(pkt);
	}
    #endregion
    #endregion

    /// <summary>
    /// Most GameServer events use this signature. The string carries an error name, a result text
    /// or an empty string.
    /// </summary>
    public delegate void OnConnectedCallback(string msg);
    /// <summary>
    /// Used by onSvrMsgRec: a level read from the packet and the message text.
    /// </summary>
    public delegate void SvrMsgHandler(int lvl, string msg);
}
