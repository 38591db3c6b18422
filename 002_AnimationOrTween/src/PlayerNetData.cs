/*
 * Data classes for a game session. PlayerNetData is the main per-player record and owns a
 * PlayerTmpl, a GameRecord, an ArmyGroup, a PlayerInfo and a TopArmyGroup, all created together
 * with it. Its reset returns session, currency and progress fields to their defaults. It then
 * cascades into the template, game record and army group resets. The remaining classes are
 * standalone field bags for rooms, slots, items, rankings, parts and notices, and two of them,
 * Room and Item, have copy constructors that duplicate selected fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The Serializable attribute lets Unity's and .NET's serializers include this type's public
/// fields.
/// </summary>
[System.Serializable()]
public class PlayerTmpl//player's template
{
	public int tmpl;
	public float speed=4.0f;
	public float health;
	public float maxHealth;
	public float armor;
	public float damage;
	public int level;
	public int aiLevel; //0-none 1-back 2-close 3-near 4-middle 5-far
	public int rank = 0;
	public int meshID = 1001;
	public int skinID = 2000;
	public bool bBuyed=false;

	// 自動校正車頭 
	public float autoRotTurret = 4.0f;
	// 自動校正車體 
	public float autoRotBody = 4.0f;
	// 自動瞄準時間 
	public float autoAimTime = 4.0f;
	
	public string pos = string.Empty;
	
	// 冷卻時間(s)
	public float htime = 4.0f;
	// 被動技能
	// 裝甲陶瓷
	// 開火速度
	// 提升雷射幾率
	// 防護機制
	public TankComponentAura[] mCmptAura = new TankComponentAura[4];
	
	/// <summary>
	/// Fills all four mCmptAura slots, so indexes 0 to 3 hold objects right after construction.
	/// reset does not replace or clear them.
	/// </summary>
	public PlayerTmpl() {
		mCmptAura[0] = new TankComponentAura();
		mCmptAura[1] = new TankComponentAura();
		mCmptAura[2] = new TankComponentAura();
		mCmptAura[3] = new TankComponentAura();
	}
	/// <summary>
	/// Restores only the core stats and the mesh and skin IDs. level, aiLevel, rank, bBuyed, pos,
	/// the three auto values, htime and mCmptAura keep their current contents.
	/// </summary>
	public void reset()
	{
		tmpl = 0;
		health = 0.0f;
		maxHealth=0.0f;
		armor = 0.0f;
		damage = 0.0f;
		speed=4.0f;
		meshID=1000;
		skinID=2000;
	}
}

public class PlayerNetData
{
	public string		name			= string.Empty;
	public int 			id				;
	public int 			team			;
	public int			roomid			;
	public int			roomMode		;
	public int			map				;
	public int			playerNum		;
	public int			roomNum			;
	public bool 		registed		;
	public int			money			;
	public int			gold			;
	public int			kills			;
	public int			viewFar			;
	public int			level			= 1;
	public int			exp				;
	public int			maxExp			= 1;
	
	public string		country			= "zz";
	public int			vip				;
	public int			topnumber		;
	public PlayerTmpl 	tmpl			= new PlayerTmpl();
	/// <summary>
	/// Six zero entries separated by semicolons. reset writes the same string back.
	/// </summary>
	public string 		buytanklevel	= "0;0;0;0;0;0";
	
	public int			jcl				;
	public int			tdl				;
	public float		hdtime			= 4.0f;//冷卻時間
	public int			tanklevel		;
	public string		drivers			= string.Empty;
	public int			weight			;
	public int			nays			;
	public int			iSigned			;
	public bool 		bLottered		;
	
	public int			nickNameChange	;
	public int 			jgtime			;
	public int			yj1				;
	public int			yj2				;
	public int			yj3				;
	public int			yj4				;
	public int			yj5				;
	public int			yj6				;
	public int			yj7				;
	public int			yj8				;
	public string 		sj 				= string.Empty;
	
	public GameRecord   mGameRecord		= new GameRecord();
	/// <summary>
	/// //軍團識別碼
	/// </summary>
	public string 		armygroupid 	= string.Empty;
	public ArmyGroup	mMyArmyGroupInfo= new ArmyGroup();
	/// <summary>
	/// reset does not touch mMyPlayerInfo or mTopArmyGroup, so their contents persist across it.
	/// </summary>
	public PlayerInfo	mMyPlayerInfo	= new PlayerInfo();
	/// <summary>
	/// 軍團戰力排行
	/// </summary>
	public TopArmyGroup mTopArmyGroup 	= new TopArmyGroup();
	public int 			bulletType		;
	public int 			bulletNum		;
	public int 			heroLevel		;
	public int 			parkinglots		;
	public bool 		bJoinGroup		= false;
	public bool 		bMaster			= false;
	public int			numOfDJ			= 3;//玩家紀錄遊戲時顯示的道具數目
	
	public PlayerNetData()
	{
	}
	
	/// <summary>
	/// Clears room, currency, progress and army membership fields, then resets the owned
	/// sub-records. Fields such as name, id, registed, viewFar, maxExp, bMaster, nays, iSigned,
	/// bLottered, sj and the bullet and hero values keep their current values.
	/// </summary>
	public void reset()
	{
		team = 0;
		roomid = 0;
		roomMode = 0;
		map = 0;
		playerNum = 0;
		roomNum = 0;
		money = 0;
		gold = 0;
		kills = 0;
		level = 1;
		exp = 0;
		
		country = "zz";
		vip = 0;
		topnumber = 0;
		buytanklevel = "0;0;0;0;0;0";
		jcl = 0;
		tdl = 0;
		hdtime = 4.0f;
		tanklevel = 0;
		drivers = string.Empty;
		weight = 0;
		nickNameChange = 0;
		jgtime = 0;
		yj1 = 0;
		yj2 = 0;
		yj3 = 0;
		yj4 = 0;
		yj5 = 0;
		yj6 = 0;
		yj7 = 0;
		yj8 = 0;
		numOfDJ = 3;
		bJoinGroup = false;
		armygroupid = string.Empty;
		
		// These calls reset the existing objects in place instead of allocating new ones, so other
		// code holding these references sees the cleared values. mGameRecord.Reset also empties
		// its per-tank list, and the army group reset empties its member list.
		tmpl.reset();
		mGameRecord.Reset();
		mMyArmyGroupInfo.Reset();
		parkinglots = 0;
	}
}
/// <summary>
/// 房間信息
/// </summary>
public class Room
{
	/// <summary>房間ID</summary>
	public int	id;
	/// <summary>房間人數</summary>
	public int	plyNum;
	/// <summary>最大人數</summary>
	public int	maxNum;
	/// <summary>房間模式</summary>
	public int	mode;
	/// <summary>地圖</summary>
	public int	map;
	
	public Room()
	{
		id = 0;
		plyNum = 0;
		map = 0;
		maxNum = 0;
		mode = 0;
	}
	
	/// <summary>
	/// Copies every field of the given room. Passing null throws a NullReferenceException at the
	/// first field access.
	/// </summary>
	public Room( Room r )
	{
		id = r.id;
		plyNum = r.plyNum;
		maxNum = r.maxNum;
		mode = r.mode;
		map = r.map;
	}
}
/// <summary>
/// 玩家身上帶的物品道具
/// </summary>
public class Slot
{
	/// <summary>ID</summary>
	public int			tmpl;
	/// <summary>數量</summary>
	public int			num;
	/// <summary>是否已使用</summary>
	public bool 		used;
	/// <summary>計時器</summary>
	public float		timer;
	/// <summary>存在生命(物品)</summary>
	public float		life 		= -1;
	/// <summary>最長存活(物品)</summary>
	public float		maxLife 	= -1;
	
	public Slot()
	{
	}
}
/// <summary>
/// DisplayDJ/道具
/// </summary>
[System.Serializable()]
public class Item
{
	
	public int		id;
	public int		tmpl;//模型ID
	public int 		num;
	public float	day;  // -1 表示永久
	public int		money;
	public Texture 	icon;
	public int		level;
	public int		paytype;
	public int		rate;
	
	public string	localName		= string.Empty;
	
	public Item()
	{
	}
	
	/// <summary>
	/// Copies only id, tmpl, num, day and money. icon is set to null and localName emptied, while
	/// level, paytype and rate stay at zero rather than being taken from m.
	/// </summary>
	public Item( Item m)
	{
		id = m.id;
		tmpl = m.tmpl;
		num = m.num;
		day = m.day;
		money = m.money;
		icon = null;
		localName = string.Empty;
	}
	/// <summary>
	/// Builds an item from raw values. icon, level, paytype and rate stay at their defaults.
	/// </summary>
	public Item (int i_id,int i_tmpl,int i_num,float i_day,int i_money)
	{
		id = i_id;
		tmpl=i_tmpl;
		num=i_num;
		day=i_day;
		money=i_money;
		localName = string.Empty;
	}
}
/// <summary>
/// 充值物品道具
/// </summary>
public class SmsItem
{
	public int tmpl ;
	public int id ;
	public int rmb ;
	public int num ;
	public int money ;
	public string msg= string.Empty;
	
	public SmsItem()
	{
	}
	public SmsItem (int i_tmpl,int i_id,int i_rmb,int i_num, int i_money,string s_msg)
	{
		tmpl=i_tmpl;
		id=i_id;
		rmb=i_rmb;
		num=i_num;
		money=i_money;
		msg=s_msg;
	}
}
/// <summary>
/// 排行榜
///		Top排名::玩家名
/// </summary>
public class Top10Item
{
	/// <summary>頭像的圖片</summary>
	public Texture 	tex;
	/// <summary>用戶名</summary>
	public string	name			= string.Empty;
	/// <summary>國家名稱</summary>
	public string	userNam			= string.Empty;
	/// <summary>艦號</summary>
	public string	ramking			= string.Empty;
	/// <summary>殲滅數</summary>
	public string	skillsNumber	= string.Empty;
	/// <summary>軍銜等級</summary>
	public int		kills;
	public string	Top				= string.Empty;
	/// <summary>
	/// Each entry allocates its own GUIStyle, so changing one entry's style does not affect the
	/// others.
	/// </summary>
	public GUIStyle	style			= new GUIStyle();
	public Texture 	rank;
	public string	rankName		= string.Empty;

	public Top10Item()
	{
	}
}
/// <summary>
/// 坦克升級表
/// </summary>
public class TankLevelMoney{
	// 等級
	public int	level	= -1;
	// 升級金錢
	public int	money	= -1;
	
	public TankLevelMoney(){
	}
}

/// <summary>
/// 坦克零件屬性
/// </summary>	
public class TankPartAtts {
	public int			type	= -1;
	// 編號
	public string[]		atts;
	// 零件編號
	public int			id		= -1;
	// 屬性1
	public int			attr1;
	// 屬性2
	public int			attr2;
	// 屬性3
	public int			attr3;
	// 屬性4
	public float		attr4;
	
	public TankPartAtts()
	{
		// atts has four slots after construction. Reset leaves the array and its strings as they
		// are.
		atts = new string[4];
		type = -1;
		id = -1;
		attr1 = 0;
		attr2 = 0;
		attr3 = 0;
		attr4 = 0;
	}
	
	public void Reset()
	{
		type = -1;
		id = -1;
		attr1 = 0;
		attr2 = 0;
		attr3 = 0;
		attr4 = 0;
	}
}
/// <summary>
/// 決鬥房間的信息
/// </summary>
public class RoomInfo 
{
	/// <summary>遊戲狀態 是(等待 開始 結束...)</summary>
	public GameState	gameState;
	/// <summary>房間模式</summary>
	public RoomMode		roomMode;
	/// <summary>倒數時間</summary>
	public float		leftTime;
	
	public int			gp1;
	public int			gp2;
	
	public int			plyCount;
	public int			map;
	
	public List<PlayerForRoomInfo> mPlayer;
	/// <summary>黑軍分數</summary>
	public int			greenGP;
	
	public RoomInfo()
	{
		// mPlayer has no initializer, so it is null on entry here, and this creates the list that
		// AddPlayer and Clear then use.
		if(mPlayer == null)
			mPlayer = new List<PlayerForRoomInfo>();
		
		gameState	= GameState.NONE;
		roomMode	= RoomMode.NONE;
		leftTime	= 0;
		gp1			= 0;
		gp2			= 0;
		map			= 0;
		plyCount	= 0;
		greenGP		= 0;
	}
	
	/// <summary>Add玩家</summary>
	/// <param name="ply">玩家信息</param>
	public void AddPlayer(PlayerForRoomInfo ply)
	{
		mPlayer.Add(ply);
	}
	
	/// <summary>清除玩家</summary>
	public void Clear()
	{
		// Removes only the players. Scores, timer, state, mode, map and plyCount keep their
		// values.
		mPlayer.Clear();
	}
}

/// <summary>
/// 遊戲房間內顯示玩家信息
/// </summary>
public class PlayerForRoomInfo
{
	public int	 gp;
	public string	name		= string.Empty;
	public int	meshid		= 1000;
	
	public PlayerForRoomInfo()
	{
	}
}

public class PlayerInfo {
	public int			userid;
	public int			no;
	public string		country			= string.Empty;
	public Texture		ctyTex;
	public string		userName		= string.Empty;
	public float		weekDamage;
	public float		weekDestroy;
	public float		combatPower;
	
	public PlayerInfo() {
	}	
}


/// <summary>
/// 公告資訊
/// </summary>
public class Notice
{
	public int				num			;
	public string			theme		;
	public string			content	;
	
	public Notice()
	{
		num = 0;
		theme = string.Empty;
		content = string.Empty;
	}
}
