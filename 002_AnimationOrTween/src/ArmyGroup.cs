/*
 * Plain data holders for army groups: ArmyBase carries the shared group figures, TopArmyGroup adds
 * a rank, and ArmyGroup adds a list of ArmyMember entries filled through AddMember. Each
 * constructor and its matching Reset write the same default values, so a reset object matches a
 * freshly built one.
 */
using UnityEngine;
using System.Collections; 
public class ArmyBase {
	

	public string		groupId;

	public string		name;

	public string		slogan;

	public float		combatPower;
	
	public float		allDamages;

	public float		allDestroys;

	public string		master;

	public int			num;
	
	public ArmyBase() {
		groupId 		= string.Empty;
		name    		= string.Empty;
		slogan  		= string.Empty;
		combatPower 	= 0;
		allDamages  	= 0;
		allDestroys 	= 0;
		master      	= string.Empty;
		num         	= 0;
	}
	
	/// <summary>
	/// Virtual so ArmyGroup can also empty its member list, and callers holding only an ArmyBase
	/// reference still get that clearing.
	/// </summary>
	public virtual void Reset() {
		groupId 		= string.Empty;
		name    		= string.Empty;
		slogan  		= string.Empty;
		combatPower 	= 0;
		allDamages  	= 0;
		allDestroys 	= 0;
		master      	= string.Empty;
		num         	= 0;
	}
}

public class TopArmyGroup : ArmyBase {
	
	public int		rank;
	
	public TopArmyGroup() {
		rank = 0;
	}
}

public class ArmyGroup : ArmyBase{
	public ArrayList mArmyMember;
	public ArmyGroup() { 
		mArmyMember = new ArrayList();
	}
	public override void Reset() {
		base.Reset();
		// The list is a public field and may have been set to null, so this guard keeps Reset from
		// throwing a NullReferenceException.
		if(mArmyMember != null) {
			mArmyMember.Clear();
		}
	}
	
	public void AddMember(ArmyMember mb) {
		mArmyMember.Add(mb);
	}
}

public class ArmyMember {
	public string		rank;
	//軍團入團序號
	public int			NO;
	//國別
	public string		country;
	//玩家名
	public string		name;
	//累積傷害
	public float		allDamage;
	//累積毀滅數
	public float		allDestroy;
	//百場戰力
	public float		combatPower1;
	//存檔戰力
	public float		combatPower2;
	
	public ArmyMember() {
		NO = 0;
		country = string.Empty;
		name = string.Empty;
		rank = string.Empty;
		allDamage = 0;
		allDestroy = 0;
		combatPower1 = 0;
		combatPower2 = 0;
	}
	
	public void Reset() {
		NO = 0;
		country = string.Empty;
		name = string.Empty;
		rank = string.Empty;
		allDamage = 0;
		allDestroy = 0;
		combatPower1 = 0;
		combatPower2 = 0;
	}
}
