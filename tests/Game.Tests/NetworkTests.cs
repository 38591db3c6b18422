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

	/// <summary>
	/// The lobby as Player builds it (its MenuUI logs in and enters chat room 1) and a second
	/// logged-in player who enters it too and writes: the message reaches the lobby's chat list twice,
	/// from the lobby's GameServer and from the writer's own echo, both shown through MenuUI.
	/// </summary>
	[Fact]
	public void LobbyChatReachesTheOtherPlayer()
	{
		// A player who signed in today comes back: the lobby logs in with the saved account and shows the garage.
		GameServer me = LoggedIn("chat");
		bool signed = false;
		me.onSignUpSuccess += m => signed = true;
		me.UserSignUp();
		Until(() => signed);
		me.disconnect();
		World.Fresh();                                  // the lobby loads the data tables itself
		PlayerPrefs.SetString("username", "chat");
		PlayerPrefs.SetString("userpass", "pw");
		Scenes.ServerIp = "127.0.0.1";
		Scenes.ServerPort = server.Port;
		Scenes.Setup(World.Data);
		Host.LoadScene("MainMenu");
		GameObject garage = null;
		Until(() => (garage = GameObject.FindWithTag("Garage")) != null);
		// The garage's chat list and its line prefab, as the lobby's art has them.
		GameObject list = Scenes.At(garage, "ChatSystem/_OFFSET/UP/LIST");
		list.AddComponent<UIDraggablePanel>().verticalScrollBar = list.AddComponent<UIScrollBar>();
		Transform grid = Scenes.Add<UITable>(list, "GRID").transform;
		GameServer writer = LoggedIn("pong");
		writer.EnterChatRoom(1);
		writer.SendChatMsg("hello");
		Until(() => grid.childCount == 2);
		foreach (Transform t in grid)
			Assert.Matches(@"^\[\w+\]pong\[-\]:\[\w+\]hello\[-\]$", t.Find("Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void QuickJoinReachesOnJoinRoom()
	{
		GameServer gs = LoggedIn("joe");
		// The battle items chosen on the joining screen are bought first, at the login reply's prices.
		string bought = null, joined = null;
		gs.onShopBuy += m => bought = m;
		gs.onJoinRoom += m => joined = m;
		gs.BuySlotGroup(gs.iAuras[0].tmpl, 2, gs.iAuras[1].tmpl, 1, gs.iAuras[2].tmpl, 0, gs.iAuras[3].tmpl, 0, gs.iAuras[4].tmpl, 0);
		Until(() => bought != null);
		Assert.Equal(5000 - 2 * gs.iAuras[0].money - gs.iAuras[1].money, gs.myPlyData.money);
		gs.joinRandomRoomDie(gs.myPlyData.id, "joe");
		Until(() => joined != null);
		Assert.Equal(string.Empty, joined);
		Assert.True(gs.myPlyData.roomid > 0);
		Assert.Equal((int)RoomMode.HZ, gs.myPlyData.roomMode);
		Assert.Equal(100f, gs.myPlyData.tmpl.maxHealth);
	}
}
