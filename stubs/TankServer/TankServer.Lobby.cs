// Stand-in of the game's server: lobby requests (account, sign-in, items, shop, parts, ranks, army groups, chat, notices).
using System;
using System.Collections.Generic;
using System.Linq;

public partial class TankServer
{
	public class Legion
	{
		public string id, name, tag, slogan, master;
		public List<string> members = new List<string>();
		public List<string> applicants = new List<string>();
	}

	private Dictionary<string, Legion> mLegions = new Dictionary<string, Legion>();
	private int mNextLegion = 1;

	private void addLobbyHandlers()
	{
		mHandlers[NetCode.CMD_SEND.USER_HEART_BEAT] = onHeartBeat;
		mHandlers[NetCode.CMD_SEND.USER_REGISTER] = onRegister;
		mHandlers[NetCode.CMD_SEND.USER_MASTER_LOGIN] = onLogin;
		mHandlers[NetCode.CMD_SEND.USER_MASTER_LOGOUT] = onLogout;
		mHandlers[NetCode.CMD_SEND.USER_REQ_FIND_PASS] = onFindPass;
		mHandlers[NetCode.CMD_SEND.CHANGE_PASSWORD] = onChangePassword;
		mHandlers[NetCode.CMD_SEND.REQ_CHANGENAME] = onChangeName;
		mHandlers[NetCode.CMD_SEND.SIGNINS] = onSignIns;
		mHandlers[NetCode.CMD_SEND.USER_SIGN_IN] = onSignIn;
		mHandlers[NetCode.CMD_SEND.REQ_INFO_NEWS] = (c, p) => sendNotices(c, p, NetCode.CMD_RECV.RSP_INFO_NEWS, data.news);
		mHandlers[NetCode.CMD_SEND.REQ_INFO_ACTIVE] = (c, p) => sendNotices(c, p, NetCode.CMD_RECV.RSP_INFO_ACTIVE, data.activities);
		mHandlers[NetCode.CMD_SEND.USER_REQ_SVR_INFO] = onServerInfo;
		mHandlers[NetCode.CMD_SEND.USER_REQ_MY_ITEMS] = (c, p) => sendMyItems(me(c, p.readInt32()));
		mHandlers[NetCode.CMD_SEND.USER_EQUIP_ITEM] = onEquip;
		mHandlers[NetCode.CMD_SEND.USER_ABANDON_ITEMS] = onAbandon;
		mHandlers[NetCode.CMD_SEND.USER_REQ_SHOP] = onShop;
		mHandlers[NetCode.CMD_SEND.USER_REQ_SHOP_BUY] = onShopBuy;
		mHandlers[NetCode.CMD_SEND.SHOP_BUY_GROUP] = onBuySlotGroup;
		mHandlers[NetCode.CMD_SEND.GOLD_TO_MONEY] = onGoldToMoney;
		mHandlers[NetCode.CMD_SEND.REQ_PARTS] = onParts;
		mHandlers[NetCode.CMD_SEND.REQ_BUY_PART] = onBuyPart;
		mHandlers[NetCode.CMD_SEND.REQ_USE_PART] = onUsePart;
		mHandlers[NetCode.CMD_SEND.REQ_TANK_ATTRIBUTE] = onTankAttribute;
		mHandlers[NetCode.CMD_SEND.REQ_PART_ATTRIBUTE] = onPartAttribute;
		mHandlers[NetCode.CMD_SEND.GET_GEREN_TOP] = onPersonRank;
		mHandlers[NetCode.CMD_SEND.GET_GEREN_ZJ] = onBattleRecord;
		mHandlers[NetCode.CMD_SEND.USER_REQ_TOP10] = onTop10;
		mHandlers[NetCode.CMD_SEND.USER_RANK_PROMO] = onRankPromo;
		mHandlers[NetCode.CMD_SEND.CHANGE_BULLET_TYPE] = onBulletType;
		mHandlers[NetCode.CMD_SEND.CREATE_lEGION] = onCreateLegion;
		mHandlers[NetCode.CMD_SEND.GET_LEGION] = onGetLegion;
		mHandlers[NetCode.CMD_SEND.GET_LEGION_LIST] = onLegionList;
		mHandlers[NetCode.CMD_SEND.GET_LEGION_TOP] = onLegionTop;
		mHandlers[NetCode.CMD_SEND.APPLY_LEGION] = onApplyLegion;
		mHandlers[NetCode.CMD_SEND.JOIN_LEGION] = onJoinLegion;
		mHandlers[NetCode.CMD_SEND.KICK_LEGION] = onKickLegion;
		mHandlers[NetCode.CMD_SEND.OUT_LEGION] = onOutLegion;
		mHandlers[NetCode.CMD_SEND.DELETE_LEGION] = onDeleteLegion;
		mHandlers[NetCode.CMD_SEND.GET_TOJOIN_LIST] = onToJoinList;
		mHandlers[NetCode.CMD_SEND.ENTER_CHATROOM] = onEnterChatRoom;
		mHandlers[NetCode.CMD_SEND.USER_CHAT_MSG] = onChat;
	}

	#region account
	private void onHeartBeat(Client c, Packet pkt)
	{
		Packet r = reply(NetCode.CMD_RECV.USER_HEART_BEAT);
		byte[] stamp = new byte[8];
		Array.Copy(pkt.bytes(), pkt.pos(), stamp, 0, 8);
		r.writeBinary(stamp);
		send(c, r);
	}

	private void onRegister(Client c, Packet pkt)
	{
		pkt.readString();
		string name = pkt.readUTF8String();
		string pwd = pkt.readString();
		string mail = pkt.readString();
		if (name.Length == 0)
			name = "player" + mNextId;
		if (findAccount(name) != null)
		{
			send(c, reply(NetCode.CMD_RECV.USER_MASTER_LOGIN, NetCode.CMD_ERR.ACCT_NAME_USED));
			return;
		}
		logIn(c, newAccount(name, pwd, mail));
	}

	private Account newAccount(string name, string pwd, string mail)
	{
		Account a = new Account();
		a.id = mNextId++;
		a.name = name;
		a.pwd = pwd;
		a.mail = mail;
		a.country = data.startCountry;
		a.money = data.startMoney;
		a.gold = data.startGold;
		a.items.Add(new Slot { tmpl = data.startMesh, num = 1, used = true });
		a.items.Add(new Slot { tmpl = data.startSkin, num = 1, used = true });
		mAccounts[name] = a;
		mAccountsById[a.id] = a;
		return a;
	}

	private void onLogin(Client c, Packet pkt)
	{
		pkt.readString();
		string name = pkt.readUTF8String();
		string pwd = pkt.readString();
		Account a = findAccount(name);
		NetCode.CMD_ERR err = a == null ? NetCode.CMD_ERR.ACCT_NO_REGIST : a.pwd != pwd ? NetCode.CMD_ERR.WRONG_PASSWORD : NetCode.CMD_ERR.OK;
		if (err != NetCode.CMD_ERR.OK)
		{
			send(c, reply(NetCode.CMD_RECV.USER_MASTER_LOGIN, err));
			return;
		}
		logIn(c, a);
	}

	private void logIn(Client c, Account a)
	{
		if (a.client != null && a.client != c)
			a.client.acct = null;
		c.acct = a;
		a.client = c;
		Packet r = reply(NetCode.CMD_RECV.USER_MASTER_LOGIN);
		r.writeInt32(a.id);
		r.writeUTF8String(a.name);
		r.writeString(a.country);
		r.writeInt32(mRooms.Count);
		r.writeInt32(online().Count());
		r.writeBool(a.mail.Length > 0);
		r.writeInt32(a.money);
		r.writeInt32(a.kills);
		r.writeInt8(a.level);
		r.writeInt32(a.exp);
		r.writeInt32(maxExp(a.level));
		r.writeBool(false);
		r.writeInt8(cardLife(a, data.vipCard) > 0 ? 1 : 0);
		r.writeInt32(a.gold);
		for (int i = 0; i < 5; i++)
		{
			int[] aura = i < data.battleAuras.Count ? data.battleAuras[i] : new int[4];
			r.writeInt32(aura[0]);
			r.writeInt8(aura[1]);
			r.writeInt32(aura[2]);
			r.writeInt32(aura[3]);
		}
		send(c, r);
		sendLegionId(a);
		sendMyItems(a);
	}

	private static int maxExp(int level)
	{
		return level * 1000;
	}

	private void onLogout(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		if (a == null)
			return;
		exitRoom(c);
		a.client = null;
		c.acct = null;
	}

	/// <summary>
	/// The game asks by name or by mail, sending "null" for the other.
	/// </summary>
	private void onFindPass(Client c, Packet pkt)
	{
		string name = pkt.readUTF8String();
		string mail = pkt.readUTF8String();
		Account a = name != "null" ? findAccount(name) : mAccounts.Values.FirstOrDefault(x => x.mail.Length > 0 && x.mail == mail);
		send(c, reply(NetCode.CMD_RECV.USER_FINDPASS, a == null ? NetCode.CMD_ERR.ACCT_NO_REGIST : NetCode.CMD_ERR.OK));
	}

	private void onChangePassword(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		string pwd = pkt.readString();
		if (a != null)
			a.pwd = pwd;
	}

	private void onChangeName(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		string name = pkt.readUTF8String();
		bool ok = a != null && name.Length > 0 && findAccount(name) == null;
		if (ok)
		{
			mAccounts.Remove(a.name);
			renameInLegions(a.name, name);
			a.name = name;
			mAccounts[name] = a;
		}
		Packet r = reply(NetCode.CMD_RECV.RSP_CHANGENAME);
		r.writeInt8(ok ? 1 : 0);
		r.writeUTF8String(name);
		send(c, r);
	}

	private void onServerInfo(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		if (a != null)
			sendServerInfo(c, a);
	}

	/// <summary>The player's data the lobby refreshes without a message: name, rooms, players, money, kills.</summary>
	private void sendServerInfo(Client c, Account a)
	{
		Packet r = reply(NetCode.CMD_RECV.USER_SVR_INFO);
		r.writeUTF8String(a.name);
		r.writeInt32(mRooms.Count);
		r.writeInt32(online().Count());
		r.writeBool(a.mail.Length > 0);
		r.writeString(a.country);
		r.writeInt32(a.money);
		r.writeInt32(a.kills);
		send(c, r);
	}
	#endregion

	#region sign-in and notices
	private static bool signedToday(Account a)
	{
		return a.lastSign == DateTime.Today;
	}

	private void onSignIns(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		if (a == null)
			return;
		Packet r = reply(NetCode.CMD_RECV.SIGNINS);
		r.writeInt8(signedToday(a) ? 1 : 0);
		r.writeInt32(a.signDays);
		string sj = string.Empty;
		foreach (ServerData.SignIn s in data.signIns)
			sj += s.day + "," + s.money + "," + s.mesh + "," + s.driver + "," + s.gold + "," + s.exp + ";";
		r.writeString(sj);
		send(c, r);
	}

	/// <summary>
	/// Once a day: counts the day and gives that day's reward (money, gold, experience, and the
	/// ship or driver it names).
	/// </summary>
	private void onSignIn(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		if (a == null)
			return;
		if (!signedToday(a))
		{
			a.lastSign = DateTime.Today;
			if (a.signDays < data.signIns.Count)
			{
				ServerData.SignIn s = data.signIns[a.signDays];
				a.money += s.money;
				a.gold += s.gold;
				a.exp += s.exp;
				if (s.mesh != "0")
					addItem(a, int.Parse(s.mesh), 1, 0);
				if (s.driver != "0")
					addItem(a, int.Parse(s.driver), 1, 0);
			}
			a.signDays++;
		}
		Packet r = reply(NetCode.CMD_RECV.GAME_SIGN_UP);
		r.writeInt8(1);
		r.writeInt32(a.signDays);
		send(c, r);
		sendReward(a);
	}

	private void sendReward(Account a)
	{
		Packet r = reply(NetCode.CMD_RECV.USER_REWARD);
		r.writeInt32(a.money);
		r.writeInt32(a.exp);
		r.writeInt32(a.gold);
		send(a.client, r);
	}

	private void sendNotices(Client c, Packet pkt, NetCode.CMD_RECV cmd, List<ServerData.Notice> list)
	{
		Packet r = reply(cmd);
		r.writeInt8(list.Count);
		foreach (ServerData.Notice n in list)
		{
			r.writeInt32(n.num);
			r.writeUTF8String(n.theme);
			r.writeUTF8String(n.content);
		}
		send(c, r);
	}
	#endregion

	#region items and shop
	private static void addItem(Account a, int tmpl, int num, float days)
	{
		Slot s = a.items.Find(x => x.tmpl == tmpl);
		if (s == null)
		{
			s = new Slot { tmpl = tmpl };
			a.items.Add(s);
		}
		s.num += num;
		if (days > 0)
			s.until = (s.until == DateTime.MaxValue ? DateTime.Now : s.until).AddDays(days * num);
	}

	/// <summary>
	/// Days left on the owned card (none: 0).
	/// </summary>
	private static float cardLife(Account a, int tmpl)
	{
		Slot s = a.items.Find(x => x.tmpl == tmpl);
		return s == null ? 0 : s.life;
	}

	/// <summary>
	/// Per country (the hundreds digit of a ship's template, 0 to 5), the highest rank of the ships
	/// owned, the rank being the shop goods' num.
	/// </summary>
	private string shipRanks(Account a)
	{
		int[] ranks = new int[6];
		foreach (ServerData.Goods g in data.goods)
			if (g.tmpl / 1000 == 1 && a.items.Exists(x => x.tmpl == g.tmpl))
				ranks[g.tmpl / 100 % 10] = Math.Max(ranks[g.tmpl / 100 % 10], g.num);
		return string.Join(";", ranks);
	}

	private int equippedMesh(Account a)
	{
		Slot s = a.items.Find(x => x.used && 1000 <= x.tmpl && x.tmpl < 2000);
		return s != null ? s.tmpl : data.startMesh;
	}

	private ServerData.Tank tankOf(int mesh)
	{
		ServerData.Tank t;
		return data.tanks.TryGetValue(mesh, out t) ? t : new ServerData.Tank { tmpl = mesh, hp = 100, dmg = 10, arm = 10, speed = 4 };
	}

	private void sendMyItems(Account a)
	{
		if (a == null)
			return;
		a.items.RemoveAll(x => x.until <= DateTime.Now);
		ServerData.Tank t = tankOf(equippedMesh(a));
		Packet r = reply(NetCode.CMD_RECV.USER_MY_ITEMS);
		r.writeInt32(a.exp);
		r.writeInt8(a.items.Count);
		foreach (Slot s in a.items)
		{
			r.writeInt32(s.tmpl);
			r.writeInt32(s.num);
			r.writeFloat(s.life);
			r.writeBool(s.used);
		}
		r.writeFloat(t.hp);
		r.writeFloat(t.dmg);
		r.writeFloat(t.arm);
		r.writeFloat(t.speed);
		r.writeInt8(cardLife(a, data.vipCard) > 0 ? 1 : 0);
		r.writeInt32(ranked(0).IndexOf(a) + 1);     // topnumber
		r.writeString(shipRanks(a));                // buytanklevel
		r.writeInt8(0);                             // jcl
		r.writeInt8(0);                             // tdl
		r.writeFloat(0);                            // hdtime
		r.writeInt8(a.level);                       // tanklevel
		r.writeInt32(100);                          // viewFar
		r.writeString(string.Empty);                // drivers
		r.writeInt32(t.weight);
		r.writeInt8(0);                             // heroLevel
		r.writeInt8(1);                             // nickNameChange
		r.writeInt8(0);                             // jgtime
		r.writeString("00000000");                  // yj flags
		r.writeInt8(0);                             // parkinglots
		r.writeFloat(4);                            // autoRotTurret
		r.writeFloat(4);                            // autoRotBody
		r.writeFloat(4);                            // autoAimTime
		r.writeFloat(cardLife(a, data.vipCard) * 86400);    // vipLife, seconds
		r.writeFloat(cardLife(a, data.monthCard) * 86400);  // mcardLife
		r.writeString("0000000000");                // stCh
		send(a.client, r);
	}

	/// <summary>
	/// Equips the owned item on and takes off off (-1: none); a ship (1000s) or a skin (2000s)
	/// instead takes the place of the one of its own kind in use, whatever off names (a skin comes
	/// with the current ship as off). Answers with the items.
	/// </summary>
	private void onEquip(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int on = pkt.readInt32();
		int off = pkt.readInt32();
		if (a == null)
			return;
		Slot put = a.items.Find(x => x.tmpl == on);
		bool whole = on / 1000 == 1 || on / 1000 == 2;
		if (put != null || !whole)
		{
			foreach (Slot s in a.items)
				if (whole ? s.tmpl / 1000 == on / 1000 : s.tmpl == off)
					s.used = false;
			if (put != null)
				put.used = true;
		}
		sendMyItems(a);
	}

	private void onAbandon(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int tmpl = pkt.readInt32();
		int n = a == null ? 0 : a.items.RemoveAll(x => x.tmpl == tmpl);
		send(c, reply(NetCode.CMD_RECV.USER_ABANDON_ITEMS, n > 0 ? NetCode.CMD_ERR.OK : NetCode.CMD_ERR.DATA_NO_FOUND));
	}

	private void onShop(Client c, Packet pkt)
	{
		Packet r = reply(NetCode.CMD_RECV.USER_SHOP);
		r.writeInt32(data.goods.Count);
		foreach (ServerData.Goods g in data.goods)
		{
			r.writeInt32(g.id);
			r.writeInt32(g.tmpl);
			r.writeInt32(g.num);
			r.writeFloat(g.day);
			r.writeInt32(g.money);
			r.writeInt32(g.level);
			r.writeInt8(g.paytype);
			r.writeInt32(g.rate);
		}
		r.writeString(data.tankLevelPrices);
		send(c, r);
	}

	/// <summary>
	/// The answer to a purchase: the money and gold left, which the game shows.
	/// </summary>
	private static void sendMoney(Client c, Account a)
	{
		Packet r = reply(NetCode.CMD_RECV.USER_SHOP_BUY);
		r.writeInt32(a.money);
		r.writeInt32(a.gold);
		send(c, r);
	}

	/// <summary>
	/// Pays for a purchase in game money and gold at once; false (and the refusal sent) when
	/// either is short.
	/// </summary>
	private static bool pay(Client c, Account a, int money, int gold)
	{
		NetCode.CMD_ERR err = a.money < money ? NetCode.CMD_ERR.MONEY_LEAK : a.gold < gold ? NetCode.CMD_ERR.GOLD_LEAK : NetCode.CMD_ERR.OK;
		if (err != NetCode.CMD_ERR.OK)
		{
			send(c, reply(NetCode.CMD_RECV.USER_SHOP_BUY, err));
			return false;
		}
		a.money -= money;
		a.gold -= gold;
		return true;
	}

	/// <summary>
	/// Buys num of the goods at its price per piece in the goods' own pay type (the game always
	/// says game money); a ship comes one at a time, its num being its rank. Real-money goods are
	/// sold only through carrier billing.
	/// </summary>
	private void onShopBuy(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int id = pkt.readInt32();
		pkt.readBool();
		int num = pkt.readInt8();
		ServerData.Goods g = data.goods.Find(x => x.id == id);
		if (a == null || g == null || num <= 0 || g.paytype > 1)
		{
			send(c, reply(NetCode.CMD_RECV.USER_SHOP_BUY, NetCode.CMD_ERR.ACCT_SHOPITEM_TMPL));
			return;
		}
		int cost = g.money * num;
		if (!pay(c, a, g.paytype == 0 ? cost : 0, g.paytype == 1 ? cost : 0))
			return;
		addItem(a, g.tmpl, g.tmpl / 1000 == 1 ? num : g.num * num, g.day);
		sendMoney(c, a);
	}

	/// <summary>
	/// The battle items chosen on the battle-join screen, as (template, count) pairs, bought at
	/// their prices on the login reply.
	/// </summary>
	private void onBuySlotGroup(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		Dictionary<int, int> buys = new Dictionary<int, int>();
		int[] cost = new int[2];
		bool known = true;
		for (int i = 0; i < 5; i++)
		{
			int tmpl = pkt.readInt32(), num = pkt.readInt8();
			int[] aura = data.battleAuras.Find(x => x[3] == tmpl);
			if (num <= 0)
				continue;
			known &= aura != null && aura[1] <= 1;
			if (aura == null || aura[1] > 1)
				continue;
			buys[tmpl] = num;
			cost[aura[1]] += aura[2] * num;
		}
		if (a == null)
			return;
		if (!known)
		{
			send(c, reply(NetCode.CMD_RECV.USER_SHOP_BUY, NetCode.CMD_ERR.ACCT_SHOPITEM_TMPL));
			return;
		}
		if (!pay(c, a, cost[0], cost[1]))
			return;
		foreach (KeyValuePair<int, int> b in buys)
			addItem(a, b.Key, b.Value, 0);
		sendMoney(c, a);
	}

	/// <summary>
	/// Exchanges the given amount of gold for game money at the server's rate.
	/// </summary>
	private void onGoldToMoney(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		pkt.readInt8();
		int gold = pkt.readInt32();
		if (a == null)
			return;
		if (gold <= 0)
		{
			send(c, reply(NetCode.CMD_RECV.USER_SHOP_BUY, NetCode.CMD_ERR.GOLD_LEAK));
			return;
		}
		if (!pay(c, a, 0, gold))
			return;
		a.money += gold * data.exchange;
		sendMoney(c, a);
	}
	#endregion

	#region parts and attributes
	private int[] partsOf(Account a, int tank)
	{
		int[] p;
		if (!a.parts.TryGetValue(tank, out p))
		{
			p = new int[4];
			a.parts[tank] = p;
		}
		return p;
	}

	/// <summary>
	/// The four parts of a tank as level * 10 + the level in use, then the goods list of parts as
	/// "type*10+level,price,id,used;", then whether the player owns the tank.
	/// </summary>
	private void onParts(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int tank = pkt.readInt32();
		if (a == null)
			return;
		int[] p = partsOf(a, tank);
		string list = string.Empty;
		foreach (ServerData.Part part in data.parts)
			list += (part.type * 10 + part.level) + "," + part.price + "," + part.id + "," + (p[part.type - 1] / 10 >= part.level ? 1 : 0) + ";";
		Packet r = reply(NetCode.CMD_RECV.RSP_PARTS);
		r.writeString(string.Join(",", p));
		r.writeString(list);
		r.writeBool(a.items.Exists(x => x.tmpl == tank));
		send(c, r);
	}

	private ServerData.Part findPart(int type, int level)
	{
		return data.parts.Find(x => x.type == type && x.level == level);
	}

	/// <summary>
	/// Buys the next level of a part for game money; the answer names the part bought.
	/// </summary>
	private void onBuyPart(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int tank = pkt.readInt32();
		int type = pkt.readInt8();
		int level = pkt.readInt8();
		ServerData.Part part = findPart(type, level);
		if (a == null || part == null)
		{
			send(c, reply(NetCode.CMD_RECV.RSP_BUY_PART, NetCode.CMD_ERR.TANK_PARTS_UNKNOW));
			return;
		}
		if (a.money < part.price)
		{
			send(c, reply(NetCode.CMD_RECV.RSP_BUY_PART, NetCode.CMD_ERR.PART_MONEY_LEAK));
			return;
		}
		a.money -= part.price;
		sendServerInfo(c, a);
		int[] p = partsOf(a, tank);
		p[type - 1] = Math.Max(p[type - 1] / 10, level) * 10 + p[type - 1] % 10;
		Packet r = reply(NetCode.CMD_RECV.RSP_BUY_PART);
		r.writeString(type + "," + level);
		r.writeString("00000000");
		send(c, r);
	}

	private void onUsePart(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int tank = pkt.readInt32();
		int type = pkt.readInt8();
		int level = pkt.readInt8();
		int[] p = a == null ? null : partsOf(a, tank);
		if (p == null || type < 1 || type > 4 || p[type - 1] / 10 < level)
		{
			send(c, reply(NetCode.CMD_RECV.RSP_USE_PART, NetCode.CMD_ERR.TANK_PARTS_UNKNOW));
			return;
		}
		p[type - 1] = p[type - 1] / 10 * 10 + level;
		Packet r = reply(NetCode.CMD_RECV.RSP_USE_PART);
		r.writeString(type + "," + level);
		send(c, r);
	}

	private void onTankAttribute(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int tank = pkt.readInt32();
		if (a == null)
			return;
		ServerData.Tank t = tankOf(tank);
		int[] p = partsOf(a, tank);
		Packet r = reply(NetCode.CMD_RECV.RSP_TANK_ATTRIBUTE);
		r.writeInt32(tank);
		r.writeFloat(t.hp);
		r.writeFloat(t.dmg);
		r.writeFloat(t.arm);
		r.writeFloat(t.speed);
		r.writeInt8(0);
		r.writeInt8(0);
		r.writeFloat(0);
		r.writeInt8(a.level);
		r.writeInt32(t.weight);
		r.writeInt8(0);
		r.writeString(p[0] % 10 + ";" + p[1] % 10 + ";" + p[2] % 10 + ";" + p[3] % 10);
		send(c, r);
	}

	private void onPartAttribute(Client c, Packet pkt)
	{
		pkt.readInt32();
		int type = pkt.readInt8();
		int id = pkt.readInt32();
		ServerData.Part part = data.parts.Find(x => x.id == id);
		if (part == null)
			return;
		Packet r = reply(NetCode.CMD_RECV.RSP_PART_ATTRIBUTE);
		r.writeInt8(type);
		r.writeInt32(id);
		r.writeInt32(part.attrs[0]);
		r.writeInt32(part.attrs[1]);
		r.writeInt32(part.attrs[2]);
		r.writeFloat(part.attrs[3]);
		send(c, r);
	}
	#endregion

	#region ranks and records
	private static float combatPower(Account a)
	{
		return a.level * 100 + a.kills * 10;
	}

	/// <summary>
	/// All players in the order of a rank list of the game's (Language.xml "UserList0" to 3): by
	/// kills, level, wealth, or their army group's combat power.
	/// </summary>
	private List<Account> ranked(int type)
	{
		Func<Account, float> key = x => x.kills;
		if (type == 1)
			key = x => x.level * 1e6f + x.exp;
		else if (type == 2)
			key = x => x.money;
		else if (type == 3)
			key = x => { Legion l = findLegion(x.legion); return l == null ? 0 : legionPower(l); };
		return mAccounts.Values.OrderByDescending(key).ThenBy(x => x.id).ToList();
	}

	private static float rate(float part, int of)
	{
		return of == 0 ? 0 : part / of;
	}

	/// <summary>
	/// Players in the order of the list type asked; the list ends with the asking player's own entry.
	/// </summary>
	private void onPersonRank(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int type = pkt.readInt32();
		if (a == null)
			return;
		List<Account> top = ranked(type);
		List<Account> shown = top.Take(10).ToList();
		Packet r = reply(NetCode.CMD_RECV.RSP_GET_GEREN_TOP);
		r.writeInt8(shown.Count + 1);
		shown.Add(a);
		foreach (Account x in shown)
		{
			r.writeInt32(top.IndexOf(x) + 1);
			r.writeUTF8String(x.country);
			r.writeUTF8String(x.name);
			r.writeFloat(x.damages);
			r.writeFloat(x.kills);
			r.writeFloat(combatPower(x));
		}
		send(c, r);
	}

	/// <summary>
	/// The named player's records from its rounds (rates in percent), then each of its ships'.
	/// </summary>
	private void onBattleRecord(Client c, Packet pkt)
	{
		pkt.readInt32();
		Account a = findAccount(pkt.readUTF8String());
		if (a == null)
		{
			send(c, reply(NetCode.CMD_RECV.RSP_GET_GEREN_ZJ, NetCode.CMD_ERR.DATA_NO_FOUND));
			return;
		}
		Packet r = reply(NetCode.CMD_RECV.RSP_GET_GEREN_ZJ);
		r.writeFloat(a.damages);
		r.writeFloat(a.kills);
		r.writeFloat(rate(a.damages, a.battles));
		r.writeFloat(a.maxDamage);
		r.writeFloat(rate(a.kills, a.battles));
		r.writeFloat(a.maxKills);
		r.writeFloat(rate(a.survived * 100f, a.battles));
		r.writeFloat(rate(a.wins * 100f, a.battles));
		r.writeFloat(combatPower(a));
		List<Slot> ships = a.items.FindAll(x => 1000 <= x.tmpl && x.tmpl < 2000);
		r.writeInt8(ships.Count);
		foreach (Slot s in ships)
		{
			float[] rec;
			if (!a.ships.TryGetValue(s.tmpl, out rec))
				rec = new float[4];
			int battles = (int)rec[0];
			r.writeInt32(s.tmpl);
			r.writeInt32(a.level);
			r.writeFloat(battles);
			r.writeFloat(rate(rec[1] * 100f, battles));
			r.writeFloat(rate(rec[2], battles));
			r.writeFloat(rate(rec[3], battles));
		}
		send(c, r);
	}

	private void onTop10(Client c, Packet pkt)
	{
		pkt.readInt32();
		Packet r = reply(NetCode.CMD_RECV.USER_TOP10);
		foreach (Func<Account, int> key in new Func<Account, int>[] { x => x.kills, x => x.level })
		{
			List<Account> top = mAccounts.Values.OrderByDescending(key).ThenBy(x => x.id).Take(10).ToList();
			r.writeInt32(top.Count);
			foreach (Account x in top)
			{
				r.writeUTF8String(x.name);
				r.writeString(x.country);
				r.writeInt32(x.kills);
				r.writeInt32(x.level);
			}
		}
		send(c, r);
	}

	private void onRankPromo(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		if (a == null)
			return;
		while (a.exp >= maxExp(a.level))
		{
			a.exp -= maxExp(a.level);
			a.level++;
		}
		Packet r = reply(NetCode.CMD_RECV.USER_PROMO_RANK);
		r.writeInt8(a.level);
		r.writeInt32(a.exp);
		r.writeInt32(maxExp(a.level));
		r.writeInt8(0);
		send(c, r);
	}

	private void onBulletType(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int type = pkt.readInt8();
		if (a == null)
			return;
		a.bulletType = type;
		Slot bullets = a.items.Find(x => x.tmpl == 10);
		Packet r = reply(NetCode.CMD_RECV.CHANGE_BULLET_RESULT);
		r.writeInt8(type);
		r.writeInt8(bullets == null ? 0 : bullets.num);
		send(c, r);
	}
	#endregion

	#region army groups
	private void sendLegionId(Account a)
	{
		Packet r = reply(NetCode.CMD_RECV.RSP_SEND_LEGIONID);
		r.writeUTF8String(a.legion);
		send(a.client, r);
	}

	private Legion findLegion(string id)
	{
		Legion l;
		return mLegions.TryGetValue(id, out l) ? l : null;
	}

	private void renameInLegions(string from, string to)
	{
		foreach (Legion l in mLegions.Values)
		{
			if (l.master == from)
				l.master = to;
			l.members = l.members.Select(x => x == from ? to : x).ToList();
			l.applicants = l.applicants.Select(x => x == from ? to : x).ToList();
		}
	}

	private float legionKills(Legion l)
	{
		return l.members.Sum(x => { Account m = findAccount(x); return m == null ? 0 : m.kills; });
	}

	private float legionDamages(Legion l)
	{
		return l.members.Sum(x => { Account m = findAccount(x); return m == null ? 0 : m.damages; });
	}

	private float legionPower(Legion l)
	{
		return l.members.Sum(x => { Account m = findAccount(x); return m == null ? 0 : combatPower(m); });
	}

	private void onCreateLegion(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		string name = pkt.readUTF8String();
		string tag = pkt.readUTF8String();
		string slogan = pkt.readUTF8String();
		NetCode.CMD_ERR err = NetCode.CMD_ERR.OK;
		if (a == null)
			err = NetCode.CMD_ERR.Legion_ArgErr;
		else if (a.legion.Length > 0)
			err = NetCode.CMD_ERR.Legion_Joind;
		else if (name.Length == 0)
			err = NetCode.CMD_ERR.Legion_NameNull;
		else if (mLegions.Values.Any(x => x.name == name))
			err = NetCode.CMD_ERR.Legion_NameUsed;
		else if (a.money < data.legionPrice)
			err = NetCode.CMD_ERR.Legion_NoMoney;
		if (err != NetCode.CMD_ERR.OK)
		{
			send(c, reply(NetCode.CMD_RECV.RSP_CREATE_lEGION, err));
			return;
		}
		a.money -= data.legionPrice;
		sendServerInfo(c, a);
		Legion l = new Legion { id = "L" + mNextLegion++, name = name, tag = tag, slogan = slogan, master = a.name };
		l.members.Add(a.name);
		mLegions[l.id] = l;
		a.legion = l.id;
		sendLegionId(a);
		send(c, reply(NetCode.CMD_RECV.RSP_CREATE_lEGION));
	}

	private void onGetLegion(Client c, Packet pkt)
	{
		pkt.readInt32();
		Legion l = findLegion(pkt.readUTF8String());
		if (l == null)
		{
			send(c, reply(NetCode.CMD_RECV.RSP_GET_LEGION, NetCode.CMD_ERR.Legion_Null));
			return;
		}
		Packet r = reply(NetCode.CMD_RECV.RSP_GET_LEGION);
		r.writeUTF8String(l.id);
		r.writeUTF8String(l.name);
		r.writeUTF8String(l.slogan);
		r.writeFloat(legionPower(l));
		r.writeFloat(legionDamages(l));
		r.writeFloat(legionKills(l));
		r.writeUTF8String(l.master);
		r.writeInt8(l.members.Count);
		for (int i = 0; i < l.members.Count; i++)
		{
			Account m = findAccount(l.members[i]);
			r.writeInt32(i + 1);
			r.writeUTF8String(m.country);
			r.writeUTF8String(m.name);
			r.writeFloat(m.damages);
			r.writeFloat(m.kills);
			r.writeFloat(combatPower(m));
			r.writeUTF8String(m.name == l.master ? data.rankMaster : data.rankMember);
		}
		send(c, r);
	}

	private void onLegionList(Client c, Packet pkt)
	{
		pkt.readInt32();
		int from = pkt.readInt32();
		int to = pkt.readInt32();
		List<Legion> list = mLegions.Values.Skip(Math.Max(0, from - 1)).Take(Math.Min(to - from + 1, 127)).ToList();
		Packet r = reply(NetCode.CMD_RECV.RSP_LEGION_LIST);
		r.writeInt8(list.Count);
		foreach (Legion l in list)
		{
			r.writeUTF8String(l.id);
			r.writeUTF8String(l.name);
			r.writeUTF8String(l.slogan);
			r.writeFloat(legionPower(l));
			r.writeFloat(legionDamages(l));
			r.writeFloat(legionKills(l));
			r.writeUTF8String(l.master);
		}
		send(c, r);
	}

	/// <summary>
	/// Groups ordered by combat power; the list ends with the asking player's own group (rank 0
	/// and empty when in none).
	/// </summary>
	private void onLegionTop(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		if (a == null)
			return;
		List<Legion> top = mLegions.Values.OrderByDescending(legionPower).ToList();
		List<Legion> shown = top.Take(10).ToList();
		Packet r = reply(NetCode.CMD_RECV.RSP_GET_LEGION_TOP);
		r.writeInt8(shown.Count + 1);
		foreach (Legion l in shown)
		{
			r.writeInt32(top.IndexOf(l) + 1);
			r.writeUTF8String(l.id);
			r.writeUTF8String(l.name);
			r.writeFloat(legionDamages(l));
			r.writeFloat(legionKills(l));
			r.writeFloat(legionPower(l));
			r.writeUTF8String(l.master);
		}
		Legion own = findLegion(a.legion);
		r.writeInt32(own == null ? 0 : top.IndexOf(own) + 1);
		r.writeUTF8String(own == null ? string.Empty : own.id);
		r.writeUTF8String(own == null ? string.Empty : own.name);
		r.writeFloat(own == null ? 0 : legionDamages(own));
		r.writeFloat(own == null ? 0 : legionKills(own));
		send(c, r);
	}

	private void onApplyLegion(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		Legion l = findLegion(pkt.readUTF8String());
		NetCode.CMD_ERR err = l == null || a == null ? NetCode.CMD_ERR.Legion_Null : a.legion.Length > 0 ? NetCode.CMD_ERR.Legion_Joind : NetCode.CMD_ERR.OK;
		if (err == NetCode.CMD_ERR.OK && !l.applicants.Contains(a.name))
			l.applicants.Add(a.name);
		send(c, reply(NetCode.CMD_RECV.RSP_APPLY_LEGION, err));
	}

	/// <summary>
	/// The group's master accepts an applicant.
	/// </summary>
	private void onJoinLegion(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		Legion l = findLegion(pkt.readUTF8String());
		Account who = findAccount(pkt.readUTF8String());
		NetCode.CMD_ERR err = NetCode.CMD_ERR.OK;
		if (l == null)
			err = NetCode.CMD_ERR.Legion_Null;
		else if (a == null || a.name != l.master)
			err = NetCode.CMD_ERR.Legion_MemberErr;
		else if (who == null || !l.applicants.Contains(who.name))
			err = NetCode.CMD_ERR.Legion_MemberGuidErr;
		else if (who.legion.Length > 0)
			err = NetCode.CMD_ERR.Legion_Joind;
		else if (l.members.Count >= 30)
			err = NetCode.CMD_ERR.Legion_MemberFull;
		if (err == NetCode.CMD_ERR.OK)
		{
			l.applicants.Remove(who.name);
			l.members.Add(who.name);
			who.legion = l.id;
			sendLegionId(who);
		}
		send(c, reply(NetCode.CMD_RECV.RSP_JOIN_LEGION, err));
	}

	private void onKickLegion(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		Legion l = findLegion(pkt.readUTF8String());
		Account who = findAccount(pkt.readUTF8String());
		NetCode.CMD_ERR err = NetCode.CMD_ERR.OK;
		if (l == null)
			err = NetCode.CMD_ERR.Legion_Null;
		else if (a == null || a.name != l.master)
			err = NetCode.CMD_ERR.Legion_MemberErr;
		else if (who == null || !l.members.Contains(who.name))
			err = NetCode.CMD_ERR.Legion_MemberNotIn;
		else if (who == a)
			err = NetCode.CMD_ERR.Legion_LeaderJust;
		if (err == NetCode.CMD_ERR.OK)
		{
			l.members.Remove(who.name);
			who.legion = string.Empty;
			sendLegionId(who);
		}
		send(c, reply(NetCode.CMD_RECV.RSP_KICK_LEGION, err));
	}

	private void onOutLegion(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		Legion l = findLegion(pkt.readUTF8String());
		NetCode.CMD_ERR err = NetCode.CMD_ERR.OK;
		if (l == null || a == null || !l.members.Contains(a.name))
			err = NetCode.CMD_ERR.Legion_NoJoind;
		else if (a.name == l.master)
			err = NetCode.CMD_ERR.Legion_LeaderJust;
		if (err == NetCode.CMD_ERR.OK)
		{
			l.members.Remove(a.name);
			a.legion = string.Empty;
			sendLegionId(a);
		}
		send(c, reply(NetCode.CMD_RECV.RSP_OUT_LEGION, err));
	}

	private void onDeleteLegion(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		Legion l = findLegion(pkt.readUTF8String());
		NetCode.CMD_ERR err = l == null ? NetCode.CMD_ERR.Legion_Null : a == null || a.name != l.master ? NetCode.CMD_ERR.Legion_MemberErr : NetCode.CMD_ERR.OK;
		if (err == NetCode.CMD_ERR.OK)
		{
			mLegions.Remove(l.id);
			foreach (string name in l.members)
			{
				Account m = findAccount(name);
				m.legion = string.Empty;
				sendLegionId(m);
			}
		}
		send(c, reply(NetCode.CMD_RECV.RSP_DELETE_LEGION, err));
	}

	private void onToJoinList(Client c, Packet pkt)
	{
		pkt.readInt32();
		Legion l = findLegion(pkt.readUTF8String());
		if (l == null)
		{
			send(c, reply(NetCode.CMD_RECV.RSP_GET_TOJOIN_LIST, NetCode.CMD_ERR.Legion_Null));
			return;
		}
		Packet r = reply(NetCode.CMD_RECV.RSP_GET_TOJOIN_LIST);
		r.writeInt8(l.applicants.Count);
		foreach (string name in l.applicants)
			r.writeUTF8String(name);
		send(c, r);
	}
	#endregion

	#region chat
	private void onEnterChatRoom(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int type = pkt.readInt8();
		if (a != null)
			c.chatRoom = type;
	}

	/// <summary>
	/// A message goes to the players in the sender's room, or else in its chat room (the sender
	/// too); a target id other than 0 sends it to that player and back to the sender only. The
	/// sender's name and country follow the text.
	/// </summary>
	private void onChat(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int target = pkt.readInt32();
		string msg = pkt.readUTF8String();
		if (a == null)
			return;
		Packet r = reply(NetCode.CMD_RECV.USER_CHAT_MSG);
		r.writeInt32(a.id);
		r.writeInt32(target);
		r.writeUTF8String(msg);
		r.writeUTF8String(a.name);
		r.writeString(a.country);
		foreach (Client o in online().ToList())
		{
			bool to = target != 0 ? (o.acct.id == target || o == c) : c.room != null ? o.room == c.room : (o.room == null && o.chatRoom == c.chatRoom && o.chatRoom != 0);
			if (to)
				send(o, r);
		}
	}
	#endregion
}
