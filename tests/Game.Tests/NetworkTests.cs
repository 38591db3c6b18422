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
}
