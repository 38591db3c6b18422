// Stand-in of the game's server: reads ServerData.txt, what only the server knows (goods, prices, rewards, news).
using System;
using System.Collections.Generic;
using System.IO;

public class ServerData
{
	public class Goods { public int id, tmpl, num, money, level, paytype, rate; public float day; }
	public class Tank { public int tmpl, weight; public float hp, dmg, arm, speed; public Tank Copy() { return (Tank)MemberwiseClone(); } }
	public class Part { public int type, level, price, id; public int[] attrs; }
	public class SignIn { public int day, money, gold, exp; public string mesh, driver; }
	public class Notice { public int num; public string theme, content; }
	public class Aura { public int tmpl, number; public float hp, dmg, arm, speed; }

	public int startMoney, startGold, startMesh, startSkin, legionPrice, exchange, vipCard, monthCard;
	public int killMoney, killExp, roundMoney, roundExp, testers;
	public float respawnTime = 20f;
	public string startCountry = "cn";
	public string rankMaster = "colonel", rankMember = "soldier";
	public List<Goods> goods = new List<Goods>();
	public List<int[]> battleAuras = new List<int[]>();
	public Dictionary<int, Aura> auras = new Dictionary<int, Aura>();
	public string tankLevelPrices = string.Empty;
	public Dictionary<int, Tank> tanks = new Dictionary<int, Tank>();
	public List<Part> parts = new List<Part>();
	public List<SignIn> signIns = new List<SignIn>();
	public List<Notice> news = new List<Notice>();
	public List<Notice> activities = new List<Notice>();
	public Dictionary<int, int[]> roomModes = new Dictionary<int, int[]>();

	public static string DefaultPath()
	{
		return Path.Combine(AppContext.BaseDirectory, "ServerData.txt");
	}

	/// <summary>
	/// One record a line: a key word and its fields separated by blanks; after a '|' the rest of
	/// the line is one text field. '#' starts a comment line.
	/// </summary>
	public static ServerData Load(string path)
	{
		ServerData d = new ServerData();
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			string text = null;
			int bar = line.IndexOf('|');
			if (bar >= 0)
			{
				text = line.Substring(bar + 1).Trim();
				line = line.Substring(0, bar).Trim();
			}
			string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (f[0])
			{
				case "start":
					d.startMoney = I(f[1]); d.startGold = I(f[2]); d.startCountry = f[3]; d.startMesh = I(f[4]); d.startSkin = I(f[5]);
					break;
				case "legionprice":
					d.legionPrice = I(f[1]);
					break;
				case "exchange":
					d.exchange = I(f[1]);
					break;
				case "card":
					if (f[1] == "vip") d.vipCard = I(f[2]); else d.monthCard = I(f[2]);
					break;
				case "reward":
					d.killMoney = I(f[1]); d.killExp = I(f[2]); d.roundMoney = I(f[3]); d.roundExp = I(f[4]);
					break;
				case "testers":
					d.testers = I(f[1]);
					break;
				case "respawn":
					d.respawnTime = F(f[1]);
					break;
				case "aura":
					d.auras[I(f[1])] = new Aura { tmpl = I(f[1]), number = I(f[2]), hp = F(f[3]), dmg = F(f[4]), arm = F(f[5]), speed = F(f[6]) };
					break;
				case "rank":
					if (f[1] == "master") d.rankMaster = text; else d.rankMember = text;
					break;
				case "goods":
					d.goods.Add(new Goods { id = I(f[1]), tmpl = I(f[2]), num = I(f[3]), day = F(f[4]), money = I(f[5]), level = I(f[6]), paytype = I(f[7]), rate = I(f[8]) });
					break;
				case "battleaura":
					d.battleAuras.Add(new int[] { I(f[1]), I(f[2]), I(f[3]), I(f[4]) });
					break;
				case "tanklevelprice":
					d.tankLevelPrices += f[1] + "," + f[2] + ";";
					break;
				case "tank":
					d.tanks[I(f[1])] = new Tank { tmpl = I(f[1]), hp = F(f[2]), dmg = F(f[3]), arm = F(f[4]), speed = F(f[5]), weight = I(f[6]) };
					break;
				case "part":
					d.parts.Add(new Part { type = I(f[1]), level = I(f[2]), price = I(f[3]), id = I(f[4]), attrs = new int[] { I(f[5]), I(f[6]), I(f[7]), I(f[8]) } });
					break;
				case "signin":
					d.signIns.Add(new SignIn { day = I(f[1]), money = I(f[2]), mesh = f[3], driver = f[4], gold = I(f[5]), exp = I(f[6]) });
					break;
				case "news":
					d.news.Add(new Notice { num = I(f[1]), theme = f[2], content = text });
					break;
				case "activity":
					d.activities.Add(new Notice { num = I(f[1]), theme = f[2], content = text });
					break;
				case "roommode":
					d.roomModes[I(f[1])] = new int[] { I(f[2]), I(f[3]), I(f[4]), I(f[5]) };
					break;
			}
		}
		return d;
	}

	private static int I(string s)
	{
		return int.Parse(s);
	}

	private static float F(string s)
	{
		return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}
}
