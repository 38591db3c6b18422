using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// An online round through the server stand-in: the game's GameServer in the battle scene Player
/// builds, against the load-test bot of its NetTester.
/// </summary>
public class OnlineRoundTests : IDisposable
{
	readonly TankServer server;
	GameServer gs;
	NetTester tester;

	public OnlineRoundTests()
	{
		World.Fresh();
		GameMaster.Instance = null;
		LayerMask.SetLayerName(8, "Group1"); LayerMask.SetLayerName(9, "Group2"); LayerMask.SetLayerName(13, "StopEnemy");
		DataMgr.loadAllData();
		server = new TankServer(0, ServerData.Load(ServerData.DefaultPath()));
		server.data.roomModes[(int)RoomMode.HZ][3] = 2;     // the round ends on a player's 2nd kill
		server.data.tanks[1000].dmg = 50;                   // two hits sink a ship of 100 health
		server.data.respawnTime = 1f;                       // and it comes back after 1 s
		server.Start();
	}

	public void Dispose()
	{
		if (tester != null) tester.disconnect();
		if (gs != null) gs.disconnect();
		server.Stop();
	}

	[Fact]
	public void RoundWithANetTesterHitDeathRespawnAndRoundOver()
	{
		gs = Registered(World.Player("GameServer", server.Port), "host", "pw", string.Empty);
		server.data.battleAuras.Clear();                 // no bonus boxes: an aura would change the figures below
		bool joined = false;
		gs.onJoinRoom += m => joined = true;
		gs.joinRandomRoomDie(gs.myPlyData.id, "host");
		Until(() => joined);

		// The tester joins the host's room and enters first (the round starts), so the host's
		// GameServer, entering after, is told of it and makes the second player.
		tester = new GameObject("NetTester").AddComponent<NetTester>();
		tester.ip = "127.0.0.1"; tester.port = server.Port; tester.maxConn = 1; tester.gs = gs; gs.tester = tester;
		UnityEngine.Object.DontDestroyOnLoad(tester.gameObject);
		Host.Step(0.1f);
		tester.startBot();
		Until(() => { gs.GetRoomInfo(); Thread.Sleep(10); return gs.mRoomInfo != null && (int)gs.mRoomInfo.gameState == 1; });
		Until(() => { Thread.Sleep(20); return Time.frameCount % 5 == 0; });

		Scenes.Setup(World.Data);
		gs.loadScene("Stage1");
		GameMaster gm = null;
		GameObject other = null;
		Until(() => (gm = GameMaster.Instance) != null && gm.isGameStarted() && (other = GameObject.Find(NetTester.testName + "0")) != null);
		Assert.False(gm.singleGame);
		Transform me = gm.getMainPlayer();
		GameData foe = other.GetComponent<GameData>();
		int foeId = foe.playerID;
		Assert.Equal(new Vector3(300f, gm.posTran.position.y, 0f), other.transform.position);
		// The host's tester is made as one; seeing the host 300 away it heads for it, and that move,
		// sent on the tester's own connection, reaches the host through the room.
		Assert.True(other.GetComponent<BotAI>().isNetTester);
		Until(() => other.transform.position.x < 299f);

		// The fire button sends the shot; the server's echo launches the shell, which bursts by the foe.
		FireCtrl fire = me.GetComponent<FireCtrl>();
		Action shoot = () =>
		{
			Until(() => !fire.cding() && !fire.missileAllBusy());
			fire.autoFire(Vector3.zero);
			Missile shell = null;
			Until(() => (shell = (Missile)Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(Missile)), m => ((Missile)m).busy && ((Missile)m).creater == me)) != null);
			shell.shoot(other.transform.position, Vector3.zero);     // the flight: no physics here
			Until(() => !shell.busy);
		};
		shoot();
		Until(() => foe.template.health == 50f);
		Assert.False(foe.dead);
		shoot();
		Until(() => foe.dead);
		Assert.Equal(1, gm.GetPlayer(foeId).death);

		Until(() => !foe.dead && foe.template.health == 100f);

		shoot();
		shoot();
		Until(() => gm.isGameEnded());
		Assert.Equal(2, gs.mStatistics[gs.myPlyData.id].destroys);
	}
}
