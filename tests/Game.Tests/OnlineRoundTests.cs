using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// An online round through the server stand-in: the game's GameServer in a battle scene built in
/// code (GameMaster, GameUI and the prefabs they copy), against a NetTester connection.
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
		server.Start();
	}

	public void Dispose()
	{
		if (tester != null) tester.disconnect();
		if (gs != null) gs.disconnect();
		server.Stop();
	}



	// The battle map's roots: GameMaster, the camera with GameUI, the singletons the battle calls,
	// and the prefabs (tank, body, missile, blood bar) kept under an inactive holder.
	static void Battle(string scene)
	{
		GameObject prefabs = new GameObject("Prefabs"); prefabs.SetActive(false);
		GameObject body = Go(prefabs, "body");
		Add<BoxCollider>(body, "Body");
		AnimationSink sink = body.AddComponent<AnimationSink>();
		sink.aniCurve = sink.aniRotX = sink.aniRotZ = body.AddComponent<AnimationFloat>().aniCurve = new AnimationCurve();
		sink.enabled = false;
		foreach (string t in new[] { "Turret_1", "Turret_2", "Turret_3" })
		{
			Go(body, "Body/" + t + "/GunMain/FP").transform.localPosition = Vector3.forward;
			Go(body, "Body/" + t + "/pos"); Go(body, "Body/" + t + "/rot");
		}
		foreach (string t in new[] { "FIREPOS", "CameraPos", "_WarterEffect/Pos1", "_WarterEffect/Pos2", "_WarterEffect/_POS1", "_WarterEffect/_POS2" }) Go(body, t);
		Tanks.Mesh(body);
		GameObject tank = Go(prefabs, "Tank");
		tank.AddComponent<Rigidbody>(); tank.AddComponent<BoxCollider>();
		GameData data = tank.AddComponent<GameData>();
		BotAI ai = tank.AddComponent<BotAI>();
		ai.gameData = data; ai.smashMaterial = new Material((Shader)null);
		ai.moveCtrl = tank.AddComponent<MoveCtrl>();
		ai.moveSimulator = tank.AddComponent<MoveSimulator>();
		ai.fireCtrl = tank.AddComponent<FireCtrl>();
		ai.fireCtrl.missileObj = Add<Missile>(prefabs, "Missile");
		ai.moveCtrl.moveAudio = tank.AddComponent<AudioSource>();
		foreach (string t in new[] { "head", "auraBoard", "damageSmoke", "fireSound", "unrotates" }) Go(tank, t);
		data.head = tank.transform.Find("head"); data.auraBoard = tank.transform.Find("auraBoard");
		data.damageSmoke = tank.transform.Find("damageSmoke"); data.fireSoundPos = tank.transform.Find("fireSound");
		data.unrotates = tank.transform.Find("unrotates");
		data.mark = Add<MeshRenderer>(tank, "mark");
		data.bigFireSys = Add<ParticleSystem>(tank, "bigFire");
		data.charName = Add<TextMesh>(tank, "unrotates/name");
		Add<MeshRenderer>(tank, "unrotates/name");
		data.charRank = Add<MeshRenderer>(tank, "unrotates/rank").transform;
		GameObject blood = Go(prefabs, "Blood");
		Add<UISprite>(blood, "blood_fg");

		GameObject cam = Go(null, "Main Camera"); cam.tag = "MainCamera";
		cam.AddComponent<Camera>(); cam.AddComponent<UICamera>();
		cam.AddComponent<SmoothFollow>().cameraTran = cam.transform;
		GameUI ui = cam.AddComponent<GameUI>();
		ui.gameTitle = Add<GUIText>(cam, "Title");
		ui.FireButton = Go(cam, "Fire/Button");
		Add<UISprite>(ui.FireButton, "Sprite");
		ui.AliveUIGO = Go(cam, "Alive"); ui.DeadUIGO = Go(cam, "Dead"); ui.CenterUI = Go(cam, "Center");
		foreach (string t in new[] { "LEFT", "_Blood_Root", "Top", "Center/_OFFSET/viewport1", "Center/_OFFSET/viewport2" }) Go(ui.AliveUIGO, t);
		Add<UISprite>(ui.AliveUIGO, "RightBottom/BattleBTN/BloodUI_MAINPLAYER/blood_fg");
		Add<UILabel>(ui.AliveUIGO, "RightBottom/BattleBTN/BloodUI_MAINPLAYER/Label");
		foreach (string t in new[] { "NEWMODE", "MODE_3", "MODE_4", "BackGround" }) Go(ui.CenterUI, t);
		ui.Label_Kill = Add<UILabel>(cam, "Kill"); ui.Label_Time = Add<UILabel>(cam, "Time"); ui.label_SYSMSG = Add<UILabel>(cam, "Sys");
		ui.resultSound = ui.easeInSound = cam.AddComponent<AudioSource>();
		ui.sound = new AudioClip[2];
		ui.mJoyStickNGUI = Add<JoyStickNGUI>(cam, "Stick");
		ui.mJoyStickNGUI.DIR_FG = Go(cam, "Stick/FG").transform;

		GameObject sys = Go(null, "Systems");
		PlayMusic music = sys.AddComponent<PlayMusic>();
		music.source = music.HOFAudio = sys.AddComponent<AudioSource>();
		music.source.clip = new AudioClip { length = 30f };
		music.battleClip = new[] { music.source.clip };
		PlayChineseSound voice = sys.AddComponent<PlayChineseSound>();
		voice.audio1 = voice.audio2 = voice.audio3 = voice.audio4 = voice.audio5 = voice.audio6 = voice.audio7 = music.source;
		voice.soundClip = voice.soundClip2 = new AudioClip[12];
		sys.AddComponent<BloodMgr>();
		sys.AddComponent<AuraMgr>().auras = new Transform[0];
		GameObject label = Go(prefabs, "Damage");
		label.AddComponent<UILabel>(); label.AddComponent<TweenPosition>(); label.AddComponent<TweenAlpha>();
		sys.AddComponent<LabelDamageMgr>().labelDamagePrefab = label.transform;
		Go(null, "Labels").tag = "LabelDamageRoot";
		GameObject mini = Go(null, "Minimap"); mini.tag = "MinimapCamera";
		mini.AddComponent<Camera>(); mini.AddComponent<Minimap>();
		Go(null, "LocalGame").tag = "LocalGame";

		GameObject gmGo = Go(null, "GameMaster");
		gmGo.SetActive(false);
		GameMaster gm = gmGo.AddComponent<GameMaster>();
		gm.posTran = Go(gmGo, "Pos").transform;
		gm.scaleHTran = Go(gmGo, "ScaleH").transform;
		gm.gameUI = ui;
		gm.Character = tank.transform;
		gm.BloodPrefab = blood.transform;
		gm.warterRingPrefab = Go(prefabs, "Ring");
		gm._BASE = Go(gmGo, "_BASE").transform;
		Go(gmGo, "_BASE/_LOCALGAME2");
		gmGo.SetActive(true);
	}

	GameServer LoggedIn(string name, string pwd)
	{
		GameObject go = new GameObject("GameServer");
		go.SetActive(false);
		GameServer g = go.AddComponent<GameServer>();
		g.cfg = go.AddComponent<ConfigParser>();
		g.ip = "127.0.0.1";
		g.port = server.Port;
		go.SetActive(true);
		Host.Step(0.1f);
		bool ok = false;
		g.onLoginOK += m => ok = true;
		g.onConnected += m => g.registerAccount(name, pwd, string.Empty);
		g.connect();
		Until(() => ok);
		return g;
	}

	[Fact]
	public void RoundWithANetTesterHitDeathRespawnAndRoundOver()
	{
		GameServer bot = LoggedIn(NetTester.testName + "0", string.Empty);   // the tester's account
		bot.disconnect();
		UnityEngine.Object.Destroy(bot.gameObject);
		gs = LoggedIn("host", "pw");
		server.data.battleAuras.Clear();                 // no bonus boxes: their prefab is art
		bool joined = false;
		gs.onJoinRoom += m => joined = true;
		gs.joinRandomRoomDie(gs.myPlyData.id, "host");
		Until(() => joined);

		// The tester joins the host's room and enters first (the round starts), so the host's
		// GameServer, entering after, is told of it and makes the second player.
		tester = new GameObject("NetTester").AddComponent<NetTester>();
		tester.ip = "127.0.0.1"; tester.port = server.Port; tester.maxConn = 1; tester.gs = gs;
		UnityEngine.Object.DontDestroyOnLoad(tester.gameObject);
		Host.Step(0.1f);
		tester.startBot();
		Until(() => { gs.GetRoomInfo(); Thread.Sleep(10); return gs.mRoomInfo != null && (int)gs.mRoomInfo.gameState == 1; });
		Until(() => { Thread.Sleep(20); return Time.frameCount % 5 == 0; });

		Host.SceneBuilder = Battle;
		gs.loadScene("Stage1");
		GameMaster gm = null;
		GameObject other = null;
		Until(() => (gm = GameMaster.Instance) != null && gm.isGameStarted() && (other = GameObject.Find(NetTester.testName + "0")) != null);
		Assert.False(gm.singleGame);
		Transform me = gm.getMainPlayer();
		GameData foe = other.GetComponent<GameData>();
		int foeId = foe.playerID;
		Assert.Equal(new Vector3(20f, gm.posTran.position.y, 0f), other.transform.position);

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

		Packet respawn = new Packet();
		respawn.writeInt32((int)NetCode.CMD_SEND.USER_PLY_RESPAWN);
		respawn.writeInt32(foeId);
		tester.sentPacket(respawn, 0);
		Until(() => !foe.dead && foe.template.health == 100f);

		shoot();
		shoot();
		Until(() => gm.isGameEnded());
		Assert.Equal(2, gs.mStatistics[gs.myPlyData.id].destroys);
	}
}
