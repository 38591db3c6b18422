/*
 * Keeps single-player save data alive across scenes: a SinglePlayerInfo with coins, money, four
 * aura counts, VIP state and per-ship owned flags, plus a ZJInfo holding one battle's kills,
 * deaths and coin. Start builds the ship list from the main camera's CameraCtrl positions and
 * resets the data. It wipes the stored save once, guarded by a PlayerPrefs flag, then read() loads
 * PlayerPrefs and grants any due VIP coin. During a battle UpdateKillDeath adds kills and coin; at
 * the result screen LoadData moves that coin into money and write() stores level progress and
 * everything else. Start must run before other members, since it creates _MyInfo and allocates
 * auras.
 */
using System;
using UnityEngine;
using garvoTia.PreDefine;

//------------------------------------------
//SingleGameInfoMaster
//===========================================
// Singel Game的数据管理
//------------------------------------------
public class SingleGameInfoMaster : MonoBehaviour
{
    // 玩家已有资源类型
    public enum AURATYPE
    {
        /// <summary>
        /// Order matches auras indices 0 to 3 set in reset() and the ZJIAN_TYPE_* keys in read()
        /// and writeMyInfo().
        /// </summary>
        TYPE_WX,
        TYPE_CJ,
        TYPE_GD,
        TYPE_ZY
    }

    // 玩家持有物信息
    [System.Serializable]
    public class AURA
    {
		public AURATYPE type;
        public int num;// 持有的数量
		/// <summary>
		/// Stays -1 unless reset() assigns 1, 2, 3 or 8.
		/// </summary>
		public int tmpl = -1;

        public AURA()
        {
            type = AURATYPE.TYPE_WX;
            num = 0;
        }
    }
    
    //------------------------------------------
    //SingleGameInfoMaster.SinglePlayerInfo
    //==========================================
    // 玩家持有物信息
    //------------------------------------------
    [System.Serializable]
    public class SinglePlayerInfo
    {
        public VipInfo vipInfo;
        public MeshList meshList;// 玩家及拥有的战船信息
        public AURA[] auras;

		/// <summary>
		/// coin is mirrored in the public, serialized strCoin; when they differ, checkCoin parses
		/// strCoin into coin, so strCoin "120" with coin 100 makes GetMyCoin return 120.
		/// </summary>
		private int coin;
		public string strCoin;
		public int money;
		public string name = string.Empty;

        public SinglePlayerInfo()
        {
            vipInfo = new VipInfo();
            meshList = new MeshList();
        }

        // 设置玩家的vip
        public void SetVipMode(int mode)
        {
            // Modes 6, 8 and 10 set a daily coin of 25, 35 or 50; any other mode keeps the
            // previous vipInfo.coin.
            vipInfo.Mode = mode;
            if (mode == 6)
                vipInfo.coin = 25;
            else if (mode == 8)
                vipInfo.coin = 35;
            else if (mode == 10)
                vipInfo.coin = 50;
            // Set to 29 whatever the mode; GetVipPrize separately checks a 29-day window from
            // beginTime.
            vipInfo.day = 29;
            vipInfo.beginTime = DateTime.Now.ToString();
            // The first day's coin is granted at once and today's claim is marked taken, so
            // GetVipPrize grants nothing more today.
            ReCalMyCoin(vipInfo.coin);
            vipInfo.bGetPrizeForTorday = true;
            vipInfo.lastGetCoinTIme = DateTime.Now.ToString();

            Debug.LogError("Mode: " + vipInfo.Mode + " \tDay: " + vipInfo.day + "\tbeginTime: " + vipInfo.beginTime 
                + " \tlastGetCoinTIme: " + vipInfo.lastGetCoinTIme + " \tbGetPrizeForTorday: " + vipInfo.bGetPrizeForTorday 
                + " \tcoin: " + vipInfo.coin);
        }

		// 初始化金币
		public void initMyCoin(int c)
		{
			coin = c;
			// Setting both together keeps checkCoin from reparsing.
			strCoin = c.ToString();
		}

		private void checkCoin()
		{
			// int.Parse throws on a strCoin that is empty, as reset() leaves it, or not a number,
			// so initMyCoin must run first.
			if(!strCoin.Equals(coin.ToString()))
			{
				coin = int.Parse(strCoin);
			}
		}
		
		// 得到当前持有金币数量
		public int GetMyCoin()
		{
			checkCoin();			
            return coin;
        }
		
		// 重新计算玩家的金币数量
        public int ReCalMyCoin(int n)
        {
			checkCoin();
            // A negative n spends coin; nothing here bounds the result.
            coin += n;
            strCoin = coin.ToString();
			
            return coin;
        }
		
		// 重置玩家持有物数据
        public void reset()
        {
            strCoin = string.Empty;
            // Fixed length 4; read() and writeMyInfo() index 0 to 3 directly, so this must run
            // before them. vipInfo and meshList are left as they are.
            auras = new AURA[4];
            auras[0] = new AURA();
            auras[1] = new AURA();
            auras[2] = new AURA();
            auras[3] = new AURA();

            auras[0].type = AURATYPE.TYPE_WX;
			auras[0].tmpl = 1;
            auras[1].type = AURATYPE.TYPE_CJ;
			auras[1].tmpl = 2;
            auras[2].type = AURATYPE.TYPE_GD;
			auras[2].tmpl = 3;
            auras[3].type = AURATYPE.TYPE_ZY;
			auras[3].tmpl = 8;

            coin = 0;
            money = 0;
            name = string.Empty;
        }
    }
	
	//------------------------------------------
    //SingleGameInfoMaster.ZJInfo
    //==========================================
    // 玩家单次战斗的持有物信息
    //------------------------------------------
	public class ZJInfo
	{
        public int kills;// 单次击杀数
        public int deaths;// 死亡数
        public int coin;//
        public int score;// 获得的分数
		
		public ZJInfo()
		{
			kills = 0;
			deaths = 0;
			coin = 0;
			score = 0;
		}
		
		public void reset()
		{
			kills = 0;
			deaths = 0;
			coin = 0;
			score = 0;
		}
	}
	
	
    // 玩家单次战斗信息
	private ZJInfo zjInfo;
	
	// 全局单件
	public static SingleGameInfoMaster i;
	
	// 玩家数据信息
    public SinglePlayerInfo  _MyInfo;
	
	// 玩家数据关卡数据
	public garvoTia.PreDefine.Level curLevel;
	
	// 玩家数据关卡地图
	public string map= string.Empty;
	// 玩家数据关卡名称
    public string levelName = string.Empty;
	/// <summary>
	/// Compared with the stored best level for map in write().
	/// </summary>
	public int level = 1;

	
    void Awake()
	{
		// Set in Awake so other scripts can reach i early; _MyInfo stays null until Start runs.
		i = this; // 初始化全局单件
	}
	
    void Start()
	{
		// A ZJInfo that already exists is kept.
		if(zjInfo == null)
		{
			zjInfo = new ZJInfo(); // 初始化为每关卡的游戏数据角色
		}

        _MyInfo = new SinglePlayerInfo();

        CameraCtrl cameraCtrl = Camera.main.GetComponent<CameraCtrl>();
        // One MeshInfo per camera position, with tmpl taken from the WarShipInfo on that position.
        int totalZJ = cameraCtrl._POSS.Length;
        _MyInfo.meshList.InitMeshInfoArray(totalZJ);
        MeshInfo[] zjs = _MyInfo.meshList.meshs;
        for (int i = 0; i < totalZJ; ++i)
        {
            zjs[i].tmpl = cameraCtrl._POSS[i].GetComponent<WarShipInfo>().mPlayerTmpl.tmpl;
            zjs[i].bBuyed = false; // 暂时默认为不持有全部战船
        }

        // Allocates auras and clears coin and money; the ship templates set above survive because
        // reset() leaves meshList alone.
        _MyInfo.reset();

        Application.runInBackground = true;
        // Survives scene loads, so the result scene's call to LoadData through i reaches this same
        // instance.
        DontDestroyOnLoad(gameObject);
        // Once the flag is "YES", the wipe never runs again on later launches.
        if (PlayerPrefs.GetString("com.jc.zjiansingleandroid-reset", "NO") != "YES")
        {
            ResetVipInfo();  // 恢复玩家的数据信息，只执行一次
            PlayerPrefs.SetString("com.jc.zjiansingleandroid-reset", "YES");
        }

        // Runs after the wipe, so on first launch it loads the zeros ResetVipInfo just saved.
        read();
	}
	
	// 单次战斗结束后清理数据	
	public void ResetZJInfo()
	{
		// Unlike clear(), assumes Start has already created zjInfo.
		zjInfo.reset();
	}
    [ContextMenu("Reset Max Level")]
    public void ResetMaxLevel()
    {
        // Writes 0 to BTN_STATE1_Level through BTN_STATE6_Level, the same key form write() uses as
        // map + "_Level".
        for (int i = 1; i <= 6; ++i)
        {
            PlayerPrefs.SetInt("BTN_STATE" + i + "_Level", 0);
            Debug.Log("BTN_STATE" + i + "_Level" + "\t\t" + PlayerPrefs.GetInt("BTN_STATE" + i + "_Level"));
        }
        PlayerPrefs.Save();
    }

    //本局玩家金币增加
	private void updateZJInfoCoin(int coin)
	{
		zjInfo.coin += coin;
        // 若成功则对相应的奖励
        if (GameMaster.Instance.isGameEnded() && zjInfo.kills >= curLevel.enemys)
        {
            // Bonus of level times coinAdd: curLevel.level 3 with coinAdd 100 adds 300 on top of
            // the passed coin.
            zjInfo.coin += curLevel.level * curLevel.coinAdd;
        }
	}
    //刷新玩家金币数量
	private void UpdateMyCoin(int coin)
	{
		// Battle earnings go to money, not to the coin counter.
		_MyInfo.money += coin;
	}
    // 结算并写入玩家数据
	public void LoadData(Transform root)
	{
		// zjInfo is not cleared here; ResetZJInfo or clear() does that.
		UpdateMyCoin(zjInfo.coin);
        write();	
	}

    //写入数据
	private void write()
	{
        // GetInt returns 0 when this map has no stored best level yet.
        int max = PlayerPrefs.GetInt(map + "_Level");
        Debug.LogError("MAXLEVEL: \t" + max + "\t\tCURLEVEL: \t" + level);
        // Example: a stored best of 2 and level 3 cleared with kills at or above enemys stores 3;
        // replaying level 1 leaves 2.
        if (zjInfo.kills >= curLevel.enemys && max < level)
        {
			PlayerPrefs.SetInt(map + "_Level", level);
        }
		writeMyInfo();
	}

    // 重置玩家数据信息
	[ContextMenu("Reset MyInfo")]
	public void ResetVipInfo()
	{
		// Zeroes every stored value, marks every ship unowned except the one CameraCtrl has
		// selected, moves the main camera onto the current position and saves; the in-memory
		// _MyInfo is not touched.
		PlayerPrefs.SetInt("ZJIAN_VIP_MODE", 0);
        PlayerPrefs.SetInt("ZJIAN_VIP_DAY", 0);
        PlayerPrefs.SetInt("ZJIAN_VIP_COIN", 0);

        PlayerPrefs.SetString("ZJIAN_VIP_BEGINTIME", string.Empty);
        PlayerPrefs.SetString("ZJIAN_VIP_LASTGETPRIZETIME", string.Empty);
        PlayerPrefs.SetInt("ZJIAN_GETTED_PRIZE", 0);

        PlayerPrefs.SetInt("ZJIAN_COIN", 0);
        PlayerPrefs.SetInt("ZJIAN_MONEY", 0);

        PlayerPrefs.SetInt("ZJIAN_TYPE_WX", 0);
        PlayerPrefs.SetInt("ZJIAN_TYPE_CJ", 0);
        PlayerPrefs.SetInt("ZJIAN_TYPE_GD", 0);
        PlayerPrefs.SetInt("ZJIAN_TYPE_ZY", 0);

        CameraCtrl cameraCtrl = GameObject.FindWithTag("MainCamera").GetComponent<CameraCtrl>();
        WarShipInfo zjInfo = null;

        foreach (Transform zjt in cameraCtrl._POSS)
        {
            zjInfo =zjt.GetComponent<WarShipInfo>();
            PlayerPrefs.SetInt("ZJIAN_MESH_WARSHIP_" + zjInfo.mPlayerTmpl.tmpl, 0);
        }

        zjInfo = cameraCtrl.GetCurSelectedZJ();
        // The selected ship is marked owned after the loop, overriding the 0 just written for it.
        PlayerPrefs.SetInt("ZJIAN_MESH_WARSHIP_" + zjInfo.mPlayerTmpl.tmpl, 1);


        Debug.LogError(PlayerPrefs.GetInt("ZJIAN_MESH_WARSHIP_" + zjInfo.mPlayerTmpl.tmpl, 1) + "\t\t\t" + zjInfo.mPlayerTmpl.tmpl);

        // With zero local position and rotation, the camera sits exactly on the current ship
        // position.
        Camera.main.transform.parent = cameraCtrl._POSS[cameraCtrl.curIndex];
        Camera.main.transform.localPosition = Vector3.zero;
        Camera.main.transform.localRotation = Quaternion.identity;
        PlayerPrefs.Save();
	}

    // 写入玩家数据信息
	public void writeMyInfo()
	{
        // Mirror of read(): each key written here is read back there. Needs auras allocated and a
        // valid strCoin.
        PlayerPrefs.SetInt("ZJIAN_VIP_MODE", _MyInfo.vipInfo.Mode);
        PlayerPrefs.SetInt("ZJIAN_VIP_DAY", _MyInfo.vipInfo.day);
        PlayerPrefs.SetInt("ZJIAN_VIP_COIN", _MyInfo.vipInfo.coin);

        PlayerPrefs.SetString("ZJIAN_VIP_BEGINTIME", _MyInfo.vipInfo.beginTime);
        PlayerPrefs.SetString("ZJIAN_VIP_LASTGETPRIZETIME", _MyInfo.vipInfo.lastGetCoinTIme);
        PlayerPrefs.SetInt("ZJIAN_GETTED_PRIZE", _MyInfo.vipInfo.bGetPrizeForTorday ? 1 : 0);

        // Goes through GetMyCoin so a changed strCoin is what gets stored.
        PlayerPrefs.SetInt("ZJIAN_COIN", _MyInfo.GetMyCoin());
        PlayerPrefs.SetInt("ZJIAN_MONEY", _MyInfo.money);

        PlayerPrefs.SetInt("ZJIAN_TYPE_WX", _MyInfo.auras[0].num);
        PlayerPrefs.SetInt("ZJIAN_TYPE_CJ", _MyInfo.auras[1].num);
        PlayerPrefs.SetInt("ZJIAN_TYPE_GD", _MyInfo.auras[2].num);
        PlayerPrefs.SetInt("ZJIAN_TYPE_ZY", _MyInfo.auras[3].num);

        MeshInfo[] zjs = _MyInfo.meshList.meshs;
        int count = zjs.Length;
        string key = string.Empty;
        int value = 0;
		for(int i = 0; i < count; ++i)
        {
            // Keyed by template id, so slots sharing a tmpl write the same key and the last one
            // wins.
            key = "ZJIAN_MESH_WARSHIP_" + zjs[i].tmpl;
            value = zjs[i].bBuyed ? 1 : 0;
            PlayerPrefs.SetInt(key, value);
        }
        PlayerPrefs.Save();
	}
	
	// 读取玩家数据信息
	private void read()
	{
        // Runs first so strCoin is valid before GetVipPrize calls ReCalMyCoin.
        _MyInfo.initMyCoin(PlayerPrefs.GetInt("ZJIAN_COIN", 0));
		// 初始化玩家数据信息

        _MyInfo.vipInfo.Mode = PlayerPrefs.GetInt("ZJIAN_VIP_MODE", 0);
        _MyInfo.vipInfo.day = PlayerPrefs.GetInt("ZJIAN_VIP_DAY", 0);
        _MyInfo.vipInfo.coin = PlayerPrefs.GetInt("ZJIAN_VIP_COIN", 0);

        _MyInfo.vipInfo.beginTime = PlayerPrefs.GetString("ZJIAN_VIP_BEGINTIME", string.Empty);
        _MyInfo.vipInfo.lastGetCoinTIme = PlayerPrefs.GetString("ZJIAN_VIP_LASTGETPRIZETIME", string.Empty);
        _MyInfo.vipInfo.bGetPrizeForTorday = PlayerPrefs.GetInt("ZJIAN_GETTED_PRIZE", 0) == 1 ? true : false;

        _MyInfo.money = PlayerPrefs.GetInt("ZJIAN_MONEY", 0);
        _MyInfo.auras[0].num = PlayerPrefs.GetInt("ZJIAN_TYPE_WX", 0);
        _MyInfo.auras[1].num = PlayerPrefs.GetInt("ZJIAN_TYPE_CJ", 0);
        _MyInfo.auras[2].num = PlayerPrefs.GetInt("ZJIAN_TYPE_GD", 0);
        _MyInfo.auras[3].num = PlayerPrefs.GetInt("ZJIAN_TYPE_ZY", 0);

        MeshInfo[] zjs = _MyInfo.meshList.meshs;
        int count = zjs.Length;
        string key = string.Empty;
        for (int i = 0; i < count; ++i)
        {
            key = "ZJIAN_MESH_WARSHIP_" + zjs[i].tmpl;
            // Only a stored 1 counts as owned; a missing key gives 0.
            zjs[i].bBuyed = PlayerPrefs.GetInt(key, 0) == 1;
        }
        // Needs everything already loaded, as it saves it all.
        GetVipPrize();
	}

    // 设置对应战船模版为可获取状态， bTrue表示可获取状态
	public void ResetMyMeshInfo(int tmpl, bool bTrue)
	{
        // Updates every slot with a matching tmpl in memory only; the change reaches PlayerPrefs
        // at the next writeMyInfo, such as from AddCoin or on quit.
        MeshInfo[] zjs = _MyInfo.meshList.meshs;
        int count = zjs.Length;
        for (int i = 0; i < count; ++i)
        {
            if (zjs[i].tmpl == tmpl)
            {
                zjs[i].bBuyed = bTrue;
                Debug.LogError("ResetMyMeshInfo\t\t" + zjs[i].bBuyed);
            }
        }
        PlayerPrefs.Save();
	}

	// 检测玩家 剩余Vip时间，并领取Vip时间
    private void GetVipPrize()
    {
        // Skipped with no VIP, or when today's prize is already taken.
        if (_MyInfo.vipInfo.Mode == 0 || _MyInfo.vipInfo.bGetPrizeForTorday && Convert.ToDateTime(_MyInfo.vipInfo.lastGetCoinTIme).Date == DateTime.Today)
            return;

        // 剩余Vip时间
        System.DateTime checkBegin = Convert.ToDateTime(_MyInfo.vipInfo.beginTime);
        System.DateTime checkLastTime = Convert.ToDateTime(_MyInfo.vipInfo.lastGetCoinTIme);
        Debug.LogError(checkBegin.DayOfYear + "\t\t\t" + checkLastTime.DayOfYear + "\t\t" + Time.time);

        // Example: beginning on day 100 with the last claim on day 125 gives 129 >= 125, so one
        // day's coin is granted; a last claim on day 130 resets VIP instead.
        if (checkBegin.DayOfYear + 29 >= checkLastTime.DayOfYear)// 有剩余时间
        {
            _MyInfo.ReCalMyCoin(_MyInfo.vipInfo.coin);
            _MyInfo.vipInfo.lastGetCoinTIme = "" + DateTime.Now.ToString();
            _MyInfo.vipInfo.bGetPrizeForTorday = true;
        }
        else // Vip
            _MyInfo.vipInfo.Reset();
        // Saves after either branch.
        writeMyInfo();
    }
    // 玩家 ，击杀数增加
	public void UpdateKillDeath(int kill = 0, int death = 0)
	{
		// Both default to 0, so a call can add only deaths.
		zjInfo.kills += kill;
		zjInfo.deaths += death;
        // 600 per new kill, as the result screen's score counts them.
        updateZJInfoCoin(kill * 600);
	}
    
    //每次战斗结束后清理数据
	public void clear()
	{
		// Does nothing if Start has not yet created zjInfo.
		if(zjInfo != null)
		{
			zjInfo.reset();
		}
	}

    // 添加玩家金币数量
    public void AddCoin(int coin)
    {
        // A negative coin spends; the new total is saved at once.
        _MyInfo.ReCalMyCoin(coin);
        Debug.LogError("AddCoin: " + coin + "\t\t\tstrCoin: " + _MyInfo.strCoin);
        writeMyInfo();
    }

    // 设置玩家Vip,在Vip界面确认后 点击相应的购买Vip按钮 进入此方法 
    public void SetVIPMode(int mode)
    {
        Debug.LogError("SetVIPMode\t\t\t" + mode);
        // SetVipMode grants the first day's coin, and writeMyInfo then stores it.
        _MyInfo.SetVipMode(mode);
        writeMyInfo();
    }

    // 在应用程序每次退出的时候写入玩家数据
    void OnApplicationQuit()
    {
        // Stores in-memory changes not yet written, such as ResetMyMeshInfo flags.
        writeMyInfo();
    }
}
