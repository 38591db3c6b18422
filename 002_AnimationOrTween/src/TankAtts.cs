using UnityEngine; 
/// <summary>
///   基本數據類(坦克屬性)
/// </summary>
public class TankAtts {
	//TankID
	public int tankid;
		
	//HP
	public float hp;
	
	//DMG
	public float dmg;
	
	//ARM
	public float arm;
	
	//SPEED
	public float speed;
	
	//攻擊力
	public int jc;
	
	//受害值
	public int td;
	
	//開火速度
	public float hd;
	
	//等級
	public int level;
	//載重
	public int weight;
	
	//進攻時間
	public int jgtime;
	
	//部件
	public int part1;
	public int part2;
	public int part3;
	public int part4;

	/// <summary>
	/// Sets every field to zero. Reset below assigns the same values, so a pooled instance and a
	/// new one start out identical.
	/// </summary>
	public TankAtts() {
		tankid = 0;
		hp = 0;
		dmg = 0;
		arm = 0;
		speed = 0;
		jc = 0;
		td = 0;
		hd = 0;
		level = 0;
		weight = 0;
		jgtime = 0;
		//部件
		part1 = 0;
		part2 = 0;
		part3 = 0;
		part4 = 0;
	}
	
	/// <summary>
	/// Returns the instance to its constructed state so it can be refilled instead of reallocated.
	/// </summary>
	public void Reset() {
		tankid = 0;
		hp = 0;
		dmg = 0;
		arm = 0;
		speed = 0;
		jc = 0;
		td = 0;
		hd = 0;
		level = 0;
		weight = 0;
		jgtime = 0;
		//部件
		part1 = 0;
		part2 = 0;
		part3 = 0;
		part4 = 0;
	}
}
