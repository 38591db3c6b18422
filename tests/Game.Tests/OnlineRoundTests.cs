using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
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

	static void Press(Transform parent, string path) { parent.Find(path).gameObject.SendMessage("OnClick"); }

	[Fact]
	public void ShotsFlownIntoTheOtherShipSinkItAndTheRoundOverListsTheRanksBackToTheLobby()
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

		// The other player lays a mine where it stands (one bought and used on its own connection). The stick, touched
		// where it is seen, turns my ship to the mine and drives it on: by the server's verdict it costs my ship the other's
		// damage. My ship backs off, facing the other.
		Packet buy = new Packet(), lay = new Packet();                 // goods 12 of ServerData.txt: a mine (item 6)
		buy.writeInt32((int)NetCode.CMD_SEND.USER_REQ_SHOP_BUY); buy.writeInt32(foeId); buy.writeInt32(12); buy.writeBool(true); buy.writeInt8(1);
		lay.writeInt32((int)NetCode.CMD_SEND.USER_USE_ACTBAR); lay.writeInt32(foeId); lay.writeInt32(6); lay.writeInt32(1);
		tester.sentPacket(buy, 0);
		tester.sentPacket(lay, 0);
		UnityEngine.Object mine = null;
		Until(() => (mine = UnityEngine.Object.FindObjectsOfType(typeof(LandMine)).FirstOrDefault()) != null);
		Transform mineAt = ((LandMine)mine).transform;
		GameData myData = me.GetComponent<GameData>();
		Vector3 flat = new Vector3(1f, 0f, 1f);
		Func<Vector3, Vector3, float> side = (from, to) => Vector3.Cross(from, Vector3.Scale(to, flat)).y > 0f ? 1f : -1f;
		Stick(TouchPhase.Began, 0f, 0f);
		Host.Step(0.1f);
		for (int f = 0; f < 1000 && myData.template.health == 100f; f++)
		{
			Vector3 to = Vector3.Scale(mineAt.position - me.position, flat);
			float angle = Vector3.Angle(me.forward, to);
			Stick(TouchPhase.Moved, angle > 2f ? side(me.forward, to) * 0.45f : 0f, angle < 10f ? 0.45f : 0f);
			Host.Step(0.1f);
			Thread.Sleep(2);
		}
		Assert.Equal(50f, myData.template.health);
		Assert.False(mine);
		while ((other.transform.position - me.position).magnitude < 120f) { Stick(TouchPhase.Moved, 0f, -0.45f); Host.Step(0.1f); }
		LetGo();

		// The middle turret's sight; the stick, held to the other ship's side, turns its gun onto the other ship's middle,
		// where the sight's centre is red. The chat line typed and sent comes back from the room.
		Transform alive = gm.gameUI.AliveUIGO.transform;
		FireCtrl fire = me.GetComponent<FireCtrl>();
		Func<float> off = () => Vector3.Angle(Vector3.Scale(fire._FirePoint1.forward, flat), Vector3.Scale(other.transform.position - me.position, flat));
		Press(alive, "RightBottom/SIGHT/BTN_MIDDLE");
		Stick(TouchPhase.Began, 0f, 0f);
		for (int f = 0; f < 1000 && off() > 0.2f; f++)
		{
			Host.Step(0.1f);
			Stick(TouchPhase.Moved, side(fire._FirePoint1.forward, other.transform.position - me.position) * 0.45f, 0f);
		}
		LetGo();
		Assert.Equal(Color.red, alive.Find("Center/_OFFSET/viewport1/ViewPoint").GetComponent<UISprite>().color);
		alive.Find("CHAT/Input/Label").GetComponent<UILabel>().text = "hello";
		Press(alive, "CHAT/BTN_SEND");
		RichMsgFrame msgs = (RichMsgFrame)typeof(GameUI).GetField("mRichMsgFrame", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gm.gameUI);
		Until(() => msgs.lines.Exists(l => l.parts[l.parts.Length - 1].text == "hello"));

		// The fire button sends the shot; the server's echo launches the shell, which flies into the other ship's bow,
		// and the server's verdict hurts it.
		Action shoot = () =>
		{
			Until(() => !fire.cding() && !fire.missileAllBusy());
			Press(alive, "RightBottom/BattleBTN/FIRE");
			Missile shell = null;
			Until(() => (shell = (Missile)Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(Missile)), m => ((Missile)m).busy && ((Missile)m).creater == me)) != null);
			Until(() => !shell.busy);
		};
		shoot();
		Until(() => foe.template.health == 50f);
		Assert.False(foe.dead);
		shoot();
		Until(() => foe.dead);
		Assert.Equal(1, gm.GetPlayer(foeId).death);

		// It comes back at its spawn, in the gun's line and within 250 of the host, so it stays there.
		Until(() => !foe.dead && foe.template.health == 100f && other.transform.position.x > 299f);

		shoot();
		shoot();
		Until(() => gm.isGameEnded());
		Assert.Equal(2, gs.mStatistics[gs.myPlyData.id].destroys);

		// The round over lists the ranks, a row for each player; its cancel shows the room's end, whose button shows the
		// list again; its OK goes back to the lobby.
		Transform center = gm.gameUI.CenterUI.transform, list = center.Find("RANKLIST");
		Assert.True(list.gameObject.activeInHierarchy);
		Assert.False(alive.gameObject.activeSelf);
		Assert.Equal(new[] { "host", NetTester.testName + "0" }, new[] { 0, 1 }.Select(i => list.Find("GRID").GetChild(i).Find("field2").GetComponent<UILabel>().text).OrderBy(n => n));
		Press(list, "BTN_CANCEL");
		Assert.True(center.Find("MODE_4").gameObject.activeSelf);
		Press(center, "MODE_4/BTN_RANK");
		Assert.True(list.gameObject.activeSelf);
		Press(list, "BTN_OK");
		Until(() => Host.LoadedLevel == "MainMenu");
		Assert.Equal(2, gs.iGameEndKills);
		Assert.Empty(Host.Exceptions);
	}
}
