/*
 * Plain data holders for game setup: skin and font pairs, props, tank mesh and skin names, enemy
 * stats, levels that hold enemy lists, and maps that hold levels.
 */
using System.Collections.Generic;

namespace garvoTia.PreDefine
{
	public class SkinFont
	{
		public  int		tmpl = 0;
		public  string	skin = string.Empty;
		public  string	font = string.Empty;
	};

	public class Prop
	{
		public  int		tmpl = 0;
	  	public  string	name = string.Empty;
	  	public  string	desc = string.Empty;
		public  string	icon = string.Empty;
		public  string	model = string.Empty;
		public  string  btn = string.Empty;
		/// <summary>
		/// A prop's type defaults to "none".
		/// </summary>
		public  string	type = "none";
	};

	public class Tank
	{
		public string mesh = string.Empty;
		public string skin = string.Empty;
	};

	public class Enemy
	{
		public	int		num = 0;
		public  int		aiLevel = 0;
		public  int		rank = 0;
		public  int		mesh = 1000;
		public  string  name = string.Empty;
		public  float	health = 100f;
		public  float 	maxHealth = 100f;
		public  float	damage = 45f;
		public  float	armor = 5f;
		public  float	speed = 4f;
		public	float	htime = 2f;
		public	string 	pos = string.Empty;
	};	
	
	 //一关
	public class Level
	{
		public  int level = 0;			//关卡
		public  int enemys = 0;			//怪物数量
		public  int enemyKinds = 1; //怪物种类数量		
		public  string task = string.Empty;

		
		public List<Enemy> mEnemys;
		
		public int coinAdd = 50;
		/// <summary>
		/// The enemy list is created here, so Add and Clear work on a new level without setup.
		/// coinAdd defaults to 50.
		/// </summary>
		public Level()
		{
			if(mEnemys == null)
			{
				mEnemys = new List<Enemy>();
			}
			coinAdd = 50;
		}
		
		public void Add(Enemy e)
		{
			mEnemys.Add(e);
		}
		
		public void Clear()
		{
			mEnemys.Clear();
		}
	};
	
	public class MapDes
	{
		public List<Level> mLevel;
		public string map = string.Empty;

		/// <summary>
		/// The level list is created on construction, so Add and Clear work right away.
		/// </summary>
		public MapDes()
		{
			if(mLevel == null)
			{
				mLevel = new List<Level>();
			}
		}
		public void Add(Level level)
		{
			mLevel.Add(level);
		}
		
		public void Clear()
		{
			mLevel.Clear();
		}
	};
}
