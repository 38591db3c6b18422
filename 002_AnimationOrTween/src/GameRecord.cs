/*
 * Data records for match statistics. GameRecord holds a player's summary figures plus an untyped
 * list of per-tank entries. GameRecordList collects PerGameRecourd objects, and each of those
 * holds PlayerData rows for one match. ScoreData and DaySignedItem are separate flat records.
 * Several classes zero their fields in the constructor and again in Reset, so an instance can be
 * reused instead of rebuilt.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 1VS1遊戲紀錄表 
/// </summary>
public class TankRecord {
	//XX號坦克
	public int type;

	//ID
	public int id;

	//階級
	public int level;
	
	//國旗
	public Texture flagtex;
	//戰鬥場數
	public float numOfBattle;
	
	//此坦克平均傷害
	public float avgDamage;
	
	//此坦克平均毀滅數
	public float avgDestroy;
	
	//勝利率
	public float winRate;
	/// <summary>
	/// flagtex is left null here, and Reset never touches it, so a texture assigned earlier
	/// survives a Reset.
	/// </summary>
	public TankRecord() {
		type = 0;
		//ID
		id = 0;
		//場次
		level = 0;
	
		//戰鬥場數
		numOfBattle = 0;
		//此坦克平均傷害
		avgDamage = 0;
		//此坦克平均毀滅數
		avgDestroy = 0;
		//此坦克出戰場次
		level = 0;
		//生存率
		winRate = 0;
	}
	public void Reset() {
		//ID
		id = 0;
		//場次
		type = 0;
		//等級
		level = 0;
		//此坦克平均傷害
		avgDamage = 0;
		//此坦克平均毀滅數
		avgDestroy = 0;
		//戰鬥場數
		numOfBattle = 0;
		//勝利率
		winRate = 0;
	}
}

public class GameRecord {
	//戰鬥場次
	public int numOfGames;

	//百場戰力
	public float compatPower;
	
	//勝利率
	public float rateOfWinning;
	
	//生存率
	public float rateOfAlive;
	
	//累積毀滅數
	public float allDestroys;
	
	//累積傷害
	public float allDamages;
	//最多毀滅數
	public float maxDestroy;
	//平均毀滅數
	public float avgDestroy;
	//最大傷害
	public float maxDamage;
	//平均傷害
	public float avgDamage;
	/// <summary>
	/// Entries are stored as object in an ArrayList, so readers must cast them back. Reset clears
	/// this list in place, while the constructor relies on this initializer to create it.
	/// </summary>
	public ArrayList mTankZJ = new ArrayList();
	public GameRecord() {
		numOfGames = 0;
		allDestroys = 0;
		allDamages = 0;
		maxDestroy = 0;
		avgDestroy = 0;
		maxDamage = 0;
		avgDamage = 0;
		rateOfWinning = 0;
		rateOfAlive = 0;
		compatPower = 0;
	}
	public void Reset() {
		numOfGames = 0;
		allDestroys = 0;
		allDamages = 0;
		maxDestroy = 0;
		avgDestroy = 0;
		maxDamage = 0;
		avgDamage = 0;
		rateOfWinning = 0;
		rateOfAlive = 0;
		compatPower = 0;
		mTankZJ.Clear();
	}
}

//--以下為詳情記錄-------
public class GameRecordList {
	/// <summary>
	/// Counts AddGR calls only. Because grList is public, entries added or removed directly on the
	/// list are not reflected here, so GetTimes and grList.Count can differ.
	/// </summary>
	int times;
	public ArrayList grList;
	public GameRecordList() {
		times = 0;
		grList = new ArrayList();
	}
	public void AddGR(PerGameRecourd pg) {
		grList.Add(pg);
		times++;
	}
	public int GetTimes() { return times; } 
}

public class PerGameRecourd {
	public int count;
	/// <summary>
	/// count is set to zero in the constructor and AddPlayerData does not change it, so it does not
	/// follow the size of this list.
	/// </summary>
	public ArrayList playerDataList = new ArrayList();
	public PerGameRecourd() {
		count = 0;
	}
	public void AddPlayerData(PlayerData pd) {
		playerDataList.Add(pd);
	}
}

public class PlayerData {
	public int id;
	public int teamid;
	public string name = string.Empty;
	public int meshid;
	public int money;
	public int destroys;
	public float damages;
	public int exp;
	public string ctry = string.Empty;
	
	public PlayerData() {
		id = 0;
		teamid = 0;
		name = string.Empty;
		meshid = 0;
		money = 0;
		destroys = 0;
		damages = 0;
		exp = 0;
		ctry = string.Empty;
	}
}

public class ScoreData {
	public int id;
	public string name = string.Empty;
	public int teamid;
	public int kills;
	public int deaths;
	public string ctry = string.Empty;
	
	public ScoreData() {
		id = 0;
		name = string.Empty;
		teamid = 0;
		kills = 0;
		deaths = 0;
		ctry = string.Empty;
	}
	
	public void Reset() {
		id = 0;
		name = string.Empty;
		teamid = 0;
		kills = 0;
		deaths = 0;
		ctry = string.Empty;
	}
}

public class DaySignedItem {
	public int		iDay;
	public int		iMoney;
	public string	mesh;
	public string	driver;
	public string 	remark;
	public int		iGold;
	public int		exp;
	
	public DaySignedItem(){
		iDay		= 0;
		iMoney		= 0;
		mesh		= string.Empty;
		driver 		= string.Empty;
		remark		= string.Empty;

		iGold 		= 0;
		exp			= 0;		
	}
	/// <summary>
	/// Private, so only code inside DaySignedItem can call it; it restores the same values the
	/// constructor sets.
	/// </summary>
	private void Reset() {
		iDay		= 0;
		iMoney		= 0;
		mesh		= string.Empty;
		driver 		= string.Empty;
		remark		= string.Empty;
		
		iGold 		= 0;
		exp			= 0;	
	}
}
