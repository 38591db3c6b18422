using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// The lobby jobs through the game's GameServer, joined as the scene joins it, against the server
/// stand-in on a free loopback port.
/// </summary>
public class NetworkTests : IDisposable
{
	readonly TankServer server;
	readonly List<GameServer> players = new List<GameServer>();

	public NetworkTests()
	{
		World.Fresh();
		DataMgr.loadAllData();
		ServerData data = ServerData.Load(ServerData.DefaultPath());
		data.testers = 0;                               // no load-test accounts in the rank lists
		server = new TankServer(0, data);
		server.Start();
	}

	public void Dispose()
	{
		foreach (GameServer gs in players)
			gs.disconnect();
		server.Stop();
	}

	GameServer Player()
	{
		GameServer gs = World.Player("GameServer" + players.Count, server.Port);
		players.Add(gs);
		return gs;
	}

	GameServer LoggedIn(string name)
	{
		return Registered(Player(), name, "pw", name + "@mail");
	}

	[Fact]
	public void ConnectsAndMeasuresPingFromTheHeartbeatEcho()
	{
		GameServer gs = Player();
		string connected = null;
		int thread = 0;
		gs.onConnected += m => { connected = m; thread = Environment.CurrentManagedThreadId; };
		gs.connect();
		Until(() => gs.online);
		Assert.Equal(string.Empty, connected);
		Assert.Equal(Environment.CurrentManagedThreadId, thread);
		// Each echo gives ping = (ping + round trip - 33) / 2, the round trip being at most the wait.
		float ping = 0;
		for (int i = 0; i < 2; i++)
		{
			DateTime sent = DateTime.Now;
			Host.Step(1f);
			Host.Step(1f);	// one heartbeat goes out in two one-second frames
			Stopwatch sw = Stopwatch.StartNew();
			while (gs.ping == ping && sw.ElapsedMilliseconds < 5000) Thread.Sleep(1);
			double most = (DateTime.Now - sent).TotalMilliseconds;
			Assert.InRange(gs.ping, (ping - 33) / 2, (float)(ping + most - 33) / 2);
			ping = gs.ping;
		}
	}

	[Fact]
	public void RegisterThenLogOutAndLogInAgain()
	{
		GameServer gs = LoggedIn("tom");
		int id = gs.myPlyData.id;
		Assert.True(id > 0);
		Assert.Equal("tom", gs.cfg.userName);
		Assert.Equal(5000, gs.myPlyData.money);
		Assert.Equal(1, gs.iAuras[0].tmpl);
		Assert.Equal(DataMgr.prop(1).localName, gs.iAuras[0].localName);
		gs.logout();
		bool ok = false;
		gs.onLoginOK += m => ok = true;
		gs.loginAccount("tom", "pw", 0);
		Until(() => ok);
		Assert.Equal(id, gs.myPlyData.id);
	}

	[Fact]
	public void WrongPasswordIsRefused()
	{
		LoggedIn("ann");
		GameServer gs = Player();
		string failed = null;
		gs.onLoginFailed += m => failed = m;
		gs.onConnected += m => gs.loginAccount("ann", "nope", 0);
		gs.connect();
		Until(() => failed != null);
		Assert.Equal("WRONG_PASSWORD", failed);
		Assert.Equal(0, gs.myPlyData.id);
		// Forgotten: the game asks by the name alone.
		string found = null;
		gs.onFindPassEnd += m => found = m;
		gs.requestFindPassword("ann", "null");
		Until(() => found != null);
		Assert.Equal("OK", found);
	}

	[Fact]
	public void MyItemsAfterLoginAndEquipASkin()
	{
		GameServer gs = LoggedIn("eve");
		Until(() => gs.slots.Count == 2);
		Assert.Equal(1000, gs.myPlyData.tmpl.meshID);
		Assert.Equal(100f, gs.myPlyData.tmpl.maxHealth);
		string bought = null;
		gs.onShopBuy += m => bought = m;
		gs.requestShopBuy(8, true, 1);                  // skin 2002
		Until(() => bought != null);
		int changed = 0;
		gs.onMyItemsChanged += m => changed++;
		gs.equipItem(2002, gs.myPlyData.tmpl.meshID);   // as the garage equips a skin (DataManager.itemUseTrue)
		Until(() => changed == 1);
		Assert.Equal(new[] { "1000 True", "2000 False", "2002 True" }, Array.ConvertAll(gs.slots.ToArray(), o => ((Slot)o).tmpl + " " + ((Slot)o).used));
		Assert.Equal(1000, gs.myPlyData.tmpl.meshID);
	}

	[Fact]
	public void ShopBuyCountsQuantityPaysByTheGoodsPayTypeExchangesGoldAndRefusesTooLittleMoney()
	{
		GameServer gs = LoggedIn("bob");
		string bought = null;
		gs.onShopBuy += m => bought = m;
		gs.requestShopBuy(9, true, 3);
		Until(() => bought != null);
		Assert.Equal("BUY_SUCCESSED", bought);
		Assert.Equal(4700, gs.myPlyData.money);
		// The VIP card is sold for gold, though the game's request always says game money.
		bought = null;
		gs.requestShopBuy(16, true, 1);
		Until(() => bought != null);
		Assert.Equal(4700, gs.myPlyData.money);
		Assert.Equal(50, gs.myPlyData.gold);
		gs.ChangeMoney(0, 50);
		Until(() => gs.myPlyData.gold == 0);
		Assert.True(gs.myPlyData.money > 4700);
		bought = null;
		gs.requestShopBuy(7, true, 1);
		Until(() => bought != null);
		Assert.Equal("MONEY_LEAK", bought);
		bool items = false;
		gs.onMyItemsChanged += m => items = true;
		gs.requestMyItems();
		Until(() => items);
		Assert.Equal(3, ((Slot)gs.slots.ToArray()[2]).num);
		Assert.Equal(1, gs.myPlyData.vip);
		Assert.True(gs.vipLife > 0);
	}

	[Fact]
	public void ShipPartsBuyUseAndAttributes()
	{
		GameServer gs = LoggedIn("ivy");
		bool listed = false, attrs = false;
		string bought = null, used = null;
		gs.onResearchChanged += m => listed = true;
		gs.onBuyComponentSuccess += m => bought = m;
		gs.onUseComponentSuccess += m => used = m;
		gs.onGetAttributeSuccess += m => attrs = true;
		gs.GetUserTankParts(1000);
		Until(() => listed);
		Assert.Equal(8, gs.mTankCmpGoods.Count);
		Assert.Equal(1, gs.existTank);
		TankGoods part = (TankGoods)gs.mTankCmpGoods.ToArray().First(o => ((TankGoods)o).type == 1 && ((TankGoods)o).level == 1);
		gs.BuyUserTankParts(1000, 1, 1);
		Until(() => bought != null);
		Assert.Equal("1,1", bought);
		Assert.Equal(5000 - part.price, gs.myPlyData.money);
		gs.UseTankParts(1000, 1, 1);
		gs.GetTankAttributes(1000);
		Until(() => used != null && attrs);
		Assert.Equal(1, gs.curTankAtts.part1);
		Assert.Equal(100f, gs.curTankAtts.hp);
	}

	[Fact]
	public void RanksByTheListAskedAndBattleRecords()
	{
		GameServer gs = LoggedIn("max"), rich = LoggedIn("rich");
		bool rank = false, record = false, bought = false;
		gs.onShopBuy += m => bought = true;
		gs.onGetUserRankSuccess += r => rank = true;
		gs.onGetUserBattleInfoSuccess += r => record = true;
		gs.requestShopBuy(9, true, 1);
		Until(() => bought);
		gs.GetUserRank(2);                              // "UserList2": wealth
		gs.GetUserBattleInfo();
		Until(() => rank && record);
		Assert.Equal(new[] { "rich", "max" }, Array.ConvertAll(gs.mUserRank.ToArray(), o => ((PlayerInfo)o).userName));
		Assert.Equal("max", gs.myPlyData.mMyPlayerInfo.userName);
		Assert.Equal(2, gs.myPlyData.mMyPlayerInfo.no);
		Assert.Single(gs.myPlyData.mGameRecord.mTankZJ);
	}

	[Fact]
	public void ArmyGroupCreateApplyAcceptKickLeaveDelete()
	{
		GameServer a = LoggedIn("lead"), b = LoggedIn("mate");
		int done = 0;
		string failed = null;
		a.onCreateArmyGroupSuccess += r => done++;
		b.onGetArmyGroupListSuccess += r => done++;
		b.onApplyJoinArmyGroupSuccess += r => done++;
		a.onGetToJoinArmyGroupInfoSuccess += r => done++;
		a.onJoinArmyGroupSuccess += r => done++;
		a.onGetSingleArmyGroupInfoSuccess += r => done++;
		a.onGetArmyGroupRankSuccess += r => done++;
		a.onKickArmyGroupSuccess += r => done++;
		b.onExitArmyGroupGroupFailed += m => failed = m;
		a.onDeleteArmyGroupSuccess += r => done++;
		a.CreateArmyGroup("Navy", "NV", "Sail");
		Until(() => done == 1 && a.myPlyData.bJoinGroup);
		string gid = a.myPlyData.armygroupid;
		b.GetArmyGroupList();
		Until(() => done == 2);
		Assert.Equal(gid, ((TopArmyGroup)b.mArmyList[0]).groupId);
		b.ApplyJoinArmyGroup(gid);
		Until(() => done == 3);
		a.GetToJoinArmyGroupInfo(gid);
		Until(() => done == 4);
		Assert.Equal("mate", ((ArmyMember)a.mApplyCurArmyGroupMemberList[0]).name);
		a.JoinArmyGroup(gid, "mate");
		Until(() => done == 5 && b.myPlyData.armygroupid == gid);
		a.GetSingleArmyGroupInfo();
		Until(() => done == 6);
		Assert.Equal(2, a.myPlyData.mMyArmyGroupInfo.num);
		Assert.True(a.myPlyData.bMaster);
		a.GetArmyGroupRank();
		Until(() => done == 7);
		Assert.Equal(1, a.myPlyData.mTopArmyGroup.rank);
		a.KickArmyGroup(gid, "mate");
		Until(() => done == 8 && !b.myPlyData.bJoinGroup);
		b.ExitArmyGroup(gid);
		Until(() => failed != null);
		Assert.Equal("Legion_NoJoind", failed);
		a.DeleteArmyGroup(gid);
		Until(() => done == 9 && !a.myPlyData.bJoinGroup);
	}

	[Fact]
	public void NewsAndActivities()
	{
		GameServer gs = LoggedIn("kim");
		string news = null, acts = null;
		gs.onGetInfoNewsSuccess += m => news = m;
		gs.onGetInfoActivitiesSuccess += m => acts = m;
		gs.GetInfoNews();
		gs.GetInfoActive();
		Until(() => news != null && acts != null);
		Assert.Equal(2, gs.mNews.Count);
		Assert.Equal("Update", gs.mNews[0].theme);
		Assert.Equal(2, gs.mActivities.Count);
	}
}
