// The start's scenes: the build's scene list, the project's layer names, and the root objects of each scene
// with the game's components and the inspector fields they are given, as Unity's player would load them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Scenes
{
	/// <summary>The build's scene list: the lobby first (MenuUI reloads index 0 after logging out), then the garages,
	/// the result screen and the battle maps named as in Levels.xml.</summary>
	public static readonly string[] Names = { "MainMenu", "Garage-MutiGame", "Garage-SingleGame", "Result",
		"Stage1", "Stage2", "Stage3", "Stage4", "Stage5", "Stage6" };

	/// <summary>The server the lobby's GameServer connects to (--server); empty: none.</summary>
	public static string ServerIp = string.Empty;
	public static int ServerPort;

	/// <summary>Points the engine at the game's data, names the project's layers and registers the scene builder.</summary>
	public static void Setup(string dataPath)
	{
		Application.dataPath = dataPath;
		// Layers 8/9 are the teams (teamid + 7), 10/11 their missiles (FireCtrl: layer + 2).
		LayerMask.SetLayerName(8, "Group1");
		LayerMask.SetLayerName(9, "Group2");
		LayerMask.SetLayerName(12, "Hitable");
		LayerMask.SetLayerName(13, "StopEnemy");
		LayerMask.SetLayerName(14, "IgnoreCollision");
		Host.SceneNames = Names;
		Host.SceneBuilder = Build;
	}

	/// <summary>The folder 002_AnimationOrTween beside Game.csproj, found upwards from the program or the current folder.</summary>
	public static string FindDataPath()
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return Path.Combine(d.FullName, "002_AnimationOrTween");
		throw new DirectoryNotFoundException("Game.csproj not found above " + AppContext.BaseDirectory);
	}

	/// <summary>The scene's prefabs, kept under an inactive holder, so only their copies wake.</summary>
	static GameObject prefabs;

	public static void Build(string scene)
	{
		prefabs = At(null, "Prefabs");
		prefabs.SetActive(false);
		// Every scene of the build holds a Debuger with logging on, and the ships' placeholder body.
		At(null, "Debuger").AddComponent<Debuger>().bEnable = true;
		At(null, "ShipArt").AddComponent<ShipArt>().body = ShipBody();
		if (scene == "MainMenu" || scene == "Garage-MutiGame") Lobby();
		else if (scene == "Garage-SingleGame") SingleGarage();
		else if (scene == "Result") Result();
		else if (scene.StartsWith("Stage")) Battle();
	}

	/// <summary>The object at a path below a parent (a new root when parent is null), made where missing.</summary>
	public static GameObject At(GameObject parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent == null ? null : parent.transform.Find(name);
			if (t == null) { t = new GameObject(name).transform; if (parent != null) t.parent = parent.transform; }
			parent = t.gameObject;
		}
		return parent;
	}
	public static T Add<T>(GameObject parent, string path) where T : Component { return At(parent, path).AddComponent<T>(); }

	static GameObject Tagged(GameObject go, string tag) { go.tag = tag; return go; }
	static AudioClip Clip(string name, float seconds) { return new AudioClip { name = name, length = seconds }; }
	static AudioClip[] Clips(string name, int count, float seconds)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Clip(name + i, seconds);
		return clips;
	}

	/// <summary>The GameServer prefab: GameServer with its ConfigParser and the load-test NetTester, pointed at --server.</summary>
	static GameObject GameServerPrefab()
	{
		GameObject gs = At(prefabs, "GameServer");
		GameServer server = gs.AddComponent<GameServer>();
		server.cfg = gs.AddComponent<ConfigParser>();
		server.ip = ServerIp;
		server.port = ServerPort;
		server.tester = gs.AddComponent<NetTester>();
		server.tester.ip = ServerIp;
		server.tester.port = ServerPort;
		server.tester.gs = server;
		return gs;
	}

	/// <summary>The placeholder ship body every ship of the tables gets (the art, Resources/warship, is not here): the
	/// hull with its collider, AnimationFloat and AnimationSink, three turrets with gun, fire point and camera posts,
	/// the fire and camera posts, and the water effect posts.</summary>
	static GameObject ShipBody()
	{
		GameObject body = At(prefabs, "body");
		Add<BoxCollider>(body, "Body").size = new Vector3(10f, 16f, 40f);
		AnimationSink sink = body.AddComponent<AnimationSink>();
		sink.aniCurve = sink.aniRotX = sink.aniRotZ = body.AddComponent<AnimationFloat>().aniCurve = new AnimationCurve();
		sink.enabled = false;
		foreach (string t in new[] { "Turret_1", "Turret_2", "Turret_3" })
		{
			At(body, "Body/" + t + "/GunMain/FP").transform.localPosition = Vector3.forward;
			At(body, "Body/" + t + "/pos"); At(body, "Body/" + t + "/rot");
		}
		foreach (string t in new[] { "FIREPOS", "CameraPos", "_WarterEffect/Pos1", "_WarterEffect/Pos2", "_WarterEffect/_POS1", "_WarterEffect/_POS2" })
			At(body, t);
		return body;
	}

	/// <summary>The lobby: the 3D garage with its TankShow, and the UI camera holding DataManager (one empty screen per
	/// UIINDEX; the settings screen tagged "SettingUI", the garage screen's Anchor/GARAGE1 tagged "Garage"; the shop's
	/// pages), InfoUIManage, EventController and MenuUI.</summary>
	static void Lobby()
	{
		GameObject gameServer = GameServerPrefab();
		GameObject garage = At(null, "MutiGarage");
		At(garage, "TankShow/Stand/body");
		garage.transform.Find("TankShow").gameObject.AddComponent<TankShow>();
		GameObject cam = Tagged(At(null, "Main Camera"), "UICamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>().clip = Clip("garage", 120f);
		cam.AddComponent<UICamera>();
		DataManager dm = cam.AddComponent<DataManager>();
		dm.mUIList = new List<UIDesc>();
		for (int i = 0; i <= (int)UIINDEX.U_INDEX_INIT; i++)
			dm.mUIList.Add(new UIDesc { ui = At(cam, ((UIINDEX)i).ToString()) });
		Tagged(dm.mUIList[(int)UIINDEX.U_INDEX_SETTINGUI].ui, "SettingUI");
		Tagged(At(dm.mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui, "Anchor/GARAGE1"), "Garage");
		dm.MutiGarage = garage;
		dm.mShopInfo = ShopPages(dm.mUIList[(int)UIINDEX.U_INDEX_SHOP].ui);
		InfoUIManage info = cam.AddComponent<InfoUIManage>();
		info.mInfoGos = new List<InfoUIManage.Prefab>();
		foreach (InfoUIManage.UINFO_INDEX i in Enum.GetValues(typeof(InfoUIManage.UINFO_INDEX)))
			info.mInfoGos.Add(new InfoUIManage.Prefab { target = At(cam, i.ToString()) });
		cam.AddComponent<EventController>();
		MenuUI menu = cam.AddComponent<MenuUI>();
		menu.gameServerObj = gameServer;
		menu.bgMusic = menu.bgSmallMusic = cam.GetComponent<AudioSource>();
		menu.loadTex = new Texture[0];
		menu.gameScenes = Array.ConvertAll(Array.FindAll(Names, n => n.StartsWith("Stage")), n => new MapDesc { name = n });
	}

	/// <summary>The shop screen's pages, indexed by SHOPTYPE as DataManager reads them (the money exchange last): the
	/// ship page, and the page the other kinds share with its exchange view and two button groups; each with its goods
	/// list in a scroll view, the goods' item prefab and its promotion bar.</summary>
	static ShopInfo[] ShopPages(GameObject shop)
	{
		GameObject ships = At(shop, "SHOP/WarshipShop"), others = At(shop, "SHOP/AuraShop");
		foreach (string p in new[] { "SHOP", "SwitchUI", "BUTTON_LIST/SHOP1", "BUTTON_LIST/SHOP2" }) At(others, p);
		Add<ItemInfo>(prefabs, "ShopItem");
		List<ShopInfo> pages = new List<ShopInfo>();
		for (SHOPTYPE t = SHOPTYPE.TYPE_WARSHIP; t <= SHOPTYPE.TYPE_CJ; t++)
		{
			GameObject root = t == SHOPTYPE.TYPE_WARSHIP ? ships : others;
			GameObject view = At(root, "SHOP/" + t), list = At(view, "Grid");
			view.AddComponent<UIDraggablePanel>().verticalScrollBar = Add<UIScrollBar>(view, "ScrollBar");
			if (t == SHOPTYPE.TYPE_WARSHIP) list.AddComponent<UITable>(); else list.AddComponent<UIGrid>();
			pages.Add(new ShopInfo { type = t, ShopRoot = root, itemRoot = list.transform, shopItemPrefabs = prefabs.transform.Find("ShopItem"),
				SecpromTran = At(root, "Promotion").transform });
		}
		pages.Add(new ShopInfo { type = SHOPTYPE.TYPE_SWITCH_MONEY, ShopRoot = others, SecpromTran = At(others, "Promotion").transform });
		return pages.ToArray();
	}

	/// <summary>The ship stands of the single garage: each ship with the values of the ships' table (the server's
	/// "tank" lines: health, damage, armour, speed), turning on its stand.</summary>
	static readonly int[,] Ships = { { 1000, 100, 20, 10, 4 }, { 1001, 120, 22, 12, 4 }, { 1400, 150, 26, 16, 4 } };

	/// <summary>The single-player garage: the main camera with the ship stands and the SDK's receiver, the UI camera
	/// with the shop message, and the UI root with SingleEventController and the panels its code reaches: the main
	/// menu's start, the ship info, the stage list, the level list with its start button, and the loading panel.</summary>
	static void SingleGarage()
	{
		GameObject gameServer = GameServerPrefab();
		GameObject single = Add<SingleGameInfoMaster>(prefabs, "_SingleGameMaster").gameObject;

		GameObject ui = Tagged(At(null, "UI Camera"), "UICamera");
		ui.AddComponent<Camera>().orthographic = true;
		ui.AddComponent<UICamera>();
		Add<UILabel>(ui, "Anchor/Panel/Label_BuyMsg");

		GameObject root = At(null, "Order 1 SingleGame");
		root.AddComponent<UIRoot>();
		foreach (string panel in new[] { "MainMenu/_OFFSET_MAINMENU", "SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST", "SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST" })
			Add<TweenTransform>(root, panel);
		foreach (string button in new[] { "OFFSET_LEFTBOTTOM/BTN_ABOUT", "OFFSET_RIGHTBOTTOM/BTN_MORE", "OFFSET_RIGHTTOP/BTN_HELP" })
			At(root, "MainMenu/" + button);
		GameObject sub1 = At(root, "SubMenu_1/_OFFSET_SUBMENU1");
		At(sub1, "INFO");
		GameObject stages = At(sub1, "STAGELIST/_OFFSET_STAGELIST"), missions = At(sub1, "MISSIONLIST");
		GameObject main = At(root, "MainMenu/_OFFSET_MAINMENU");
		EventButton(At(main, "BTN1"), root, SingleEventController.SingEventType.ON_BTN_CLICKED_MAINMENU_BTN1, main, stages);
		Add<UILabel>(missions, "_MAIN/Label_TITLE");
		for (int i = 1; i <= 6; i++)
		{
			GameObject b = At(stages, "LIST_STAGE/" + (i <= 3 ? "LEFT" : "RIGHT") + "/BTN_STATE" + i);
			Add<UILabel>(b, "Label");
			b.AddComponent<StageInfo>()._Info = new SingleEventController.SceneInfo { name = "Stage" + i };
			EventButton(b, root, SingleEventController.SingEventType.ON_BTN_CLICKED_SUBMENU_STAGELIST, b, missions);
		}
		for (int i = 1; i <= 12; i++)
		{
			GameObject b = At(missions, "_MAIN/LEVEL/BTN_LEVEL" + i);
			b.AddComponent<MissionInfo>()._Info = new SingleEventController.Info { level = i };
			EventButton(b, root, SingleEventController.SingEventType.ON_BTN_CLICKED_SUBMENU_MISSIONLIST, b, missions);
			b.AddComponent<UIButtonTween>();
			Add<UILabel>(b, "Label_CMP"); Add<UISprite>(b, "Sprit_Lock");
		}
		UIButtonMessage start = Add<UIButtonMessage>(missions, "_MAIN/BTN_START");
		start.target = root; start.functionName = "ShowSplash";
		GameObject info = At(root, "SubMenu_2/_OFFSET_SUBMENU2/INFO");
		Add<UILabel>(info, "Label_Name");
		for (int i = 1; i <= 4; i++) { Add<UISprite>(info, "STATUS/status" + i + "/Progress_v"); Add<UILabel>(info, "STATUS/status" + i + "/Label_AttValue"); }
		Add<UILabel>(info, "LOCK/LabelMSG");
		foreach (GameObject panel in new[] { stages, missions, At(root, "Loading") }) panel.SetActive(false);
		SingleEventController sec = root.AddComponent<SingleEventController>();
		sec.bgMusic = root.AddComponent<AudioSource>();
		sec.soundMusic = Add<AudioSource>(root, "Sound");
		sec.soundMusic.clip = Clip("garage", 120f);
		sec.audioClips = Clips("garage", 3, 120f);
		sec.gameServerObj = gameServer;
		sec.SingleGameObj = single;
		sec._UIROOT = root.transform;

		GameObject cam = Tagged(At(null, "Main Camera"), "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<SDKController>();
		CameraCtrl ctrl = cam.AddComponent<CameraCtrl>();
		ctrl._STATUS = info.transform.Find("STATUS");
		ctrl._LOCK = info.transform.Find("LOCK").gameObject;
		ctrl._POSS = new Transform[Ships.GetLength(0)];
		for (int i = 0; i < ctrl._POSS.Length; i++)
		{
			WarShipInfo stand = Add<WarShipInfo>(null, "POS" + i);
			stand.transform.position = new Vector3(30f * i, 0f, 0f);
			stand.mPlayerTmpl = new PlayerTmpl { tmpl = Ships[i, 0], meshID = Ships[i, 0], health = Ships[i, 1], maxHealth = Ships[i, 1],
				damage = Ships[i, 2], armor = Ships[i, 3], speed = Ships[i, 4] };
			Add<WarShipRotation>(stand.gameObject, "ship");
			ctrl._POSS[i] = stand.transform;
		}
	}

	/// <summary>A button that sends a SingleEventReceiver event to the garage's controller, as the menu's buttons do.</summary>
	public static void EventButton(GameObject button, GameObject receiver, SingleEventController.SingEventType ev, GameObject source, GameObject target)
	{
		SingleEventReceiver r = button.AddComponent<SingleEventReceiver>();
		r.EVENT = ev; r.receiver = receiver.transform;
		r.args = new SingleEventReceiver.EventArgs { source = source, target = target };
		button.AddComponent<UIButtonMessage>().functionName = "EventHandler";
	}

	/// <summary>The result screen after a level: LoadingSplashForResult with its root and the root's loading panel.</summary>
	static void Result()
	{
		GameObject result = At(null, "Result");
		LoadingSplashForResult splash = result.AddComponent<LoadingSplashForResult>();
		splash.resultRoot = At(result, "Root").transform;
		At(result, "Root/LOADING").SetActive(false);
	}

	/// <summary>A battle map: the main camera with GameUI over its UI camera, the scene-wide players of music, voices,
	/// blood bars, auras, damage labels and explosions, the minimap camera, the dock, the bots' paths, and GameMaster
	/// with its prefabs and the level layout.</summary>
	static void Battle()
	{
		GameObject cam = Tagged(At(null, "Main Camera"), "MainCamera");
		cam.transform.position = new Vector3(0f, 30f, -300f);
		cam.AddComponent<Camera>();
		cam.AddComponent<SmoothFollow>().cameraTran = cam.transform;
		GameUI ui = cam.AddComponent<GameUI>();
		GameObject uiCam = At(cam, "UI Camera");
		uiCam.AddComponent<Camera>().orthographic = true;
		uiCam.AddComponent<UICamera>();
		ui.gameTitle = Add<GUIText>(uiCam, "Title");
		ui.AliveUIGO = At(uiCam, "Alive"); ui.DeadUIGO = At(uiCam, "Dead"); ui.CenterUI = At(uiCam, "Center");
		foreach (string t in new[] { "LEFT", "_Blood_Root", "Top", "Center/_OFFSET/viewport2" }) At(ui.AliveUIGO, t);
		Add<UISprite>(ui.AliveUIGO, "Center/_OFFSET/viewport1/ViewPoint");
		Add<UISprite>(ui.AliveUIGO, "RightBottom/BattleBTN/BloodUI_MAINPLAYER/blood_fg");
		Add<UILabel>(ui.AliveUIGO, "RightBottom/BattleBTN/BloodUI_MAINPLAYER/Label");
		ui.FireButton = At(ui.AliveUIGO, "RightBottom/BattleBTN/FIRE");
		Add<UISprite>(ui.FireButton, "Sprite");
		UIButtonMessage fire = ui.FireButton.AddComponent<UIButtonMessage>();
		fire.target = cam; fire.functionName = "ON_BUTTON_CLICKED_FIRE_HANDLER";
		// The stick sits at the screen's lower left, in front of the UI camera, whose rays its collider takes.
		ui.mJoyStickNGUI = Add<JoyStickNGUI>(ui.AliveUIGO, "LeftBottom/Stick");
		ui.mJoyStickNGUI.transform.localPosition = new Vector3(-5f, -3f, 10f);
		ui.mJoyStickNGUI.transform.localScale = new Vector3(2f, 2f, 1f);
		ui.mJoyStickNGUI.gameObject.AddComponent<BoxCollider>();
		ui.mJoyStickNGUI.DIR_FG = At(ui.mJoyStickNGUI.gameObject, "DIR_FG").transform;
		ui.mJoyStickNGUI.DIR_BG = At(ui.mJoyStickNGUI.gameObject, "DIR_BG").transform;
		Transform[] auras = new Transform[3];
		for (int i = 0; i < auras.Length; i++)
		{
			GameObject a = At(ui.AliveUIGO, "RightBottom/AURAS/Aura" + (i + 1));
			UIButtonMessage m = a.AddComponent<UIButtonMessage>();
			m.target = cam; m.functionName = "ON_BTN_CLICKED_AURA_HANDLER";
			a.AddComponent<UIButtonSound>();
			ItemInfo item = a.AddComponent<ItemInfo>();
			item.it = new Item(); item.pd = new PropData();
			Add<UISprite>(a, "Sprite_Cull"); Add<UISprite>(a, "ICON"); Add<UILabel>(a, "Label_NUM");
			auras[i] = a.transform;
		}
		foreach (string t in new[] { "NEWMODE", "MODE_3", "MODE_4", "MODE_6", "BackGround", "MODE_SINGLE/Label_KILLED", "MODE_SINGLE/Label_SCORE" }) At(ui.CenterUI, t);
		foreach (string t in new[] { "MODE_SINGLE/Label_KillNum", "MODE_SINGLE/Label_ScoreNum", "MODE_SINGLE/RESULT/Label_Result" }) Add<UILabel>(ui.CenterUI, t);
		ui.Label_Kill = Add<UILabel>(uiCam, "Label_Kill"); ui.Label_Time = Add<UILabel>(uiCam, "Label_Time");
		Add<TweenTransform>(uiCam, "SYSMSG");
		ui.label_SYSMSG = Add<UILabel>(uiCam, "SYSMSG/Label_SYSMSG");
		ui.resultSound = cam.AddComponent<AudioSource>();
		ui.easeInSound = cam.AddComponent<AudioSource>();
		ui.easeInSound.clip = Clip("easein", 0.3f);
		ui.sound = new[] { Clip("win", 3f), Clip("lose", 3f) };
		ui.effectTran = At(uiCam, "Effects").transform;
		for (int i = 1; i <= 3; i++) Add<TweenAlpha>(uiCam, "Effects/Sprite_effect" + i);
		Tagged(At(uiCam, "LabelDamageRoot"), "LabelDamageRoot");

		GameObject sys = At(null, "Systems");
		PlayMusic music = sys.AddComponent<PlayMusic>();
		music.source = sys.AddComponent<AudioSource>();
		music.HOFAudio = sys.AddComponent<AudioSource>();
		music.battleClip = Clips("battle", 2, 60f);
		music.source.clip = music.battleClip[0];
		music.HOFAudio.clip = Clip("hall", 30f);
		PlayChineseSound voice = sys.AddComponent<PlayChineseSound>();
		voice.audio1 = sys.AddComponent<AudioSource>(); voice.audio2 = sys.AddComponent<AudioSource>();
		voice.audio3 = sys.AddComponent<AudioSource>(); voice.audio4 = sys.AddComponent<AudioSource>();
		voice.audio5 = sys.AddComponent<AudioSource>(); voice.audio6 = sys.AddComponent<AudioSource>();
		voice.audio7 = sys.AddComponent<AudioSource>();
		voice.soundClip = Clips("voice", 12, 2f);
		voice.soundClip2 = Clips("voice2_", 12, 2f);
		sys.AddComponent<BloodMgr>();
		sys.AddComponent<AuraMgr>().auras = auras;
		GameObject label = At(prefabs, "LabelDamage");
		label.AddComponent<UILabel>(); label.AddComponent<TweenPosition>(); label.AddComponent<TweenAlpha>();
		sys.AddComponent<LabelDamageMgr>().labelDamagePrefab = label.transform;
		StaticPrefabs explosions = sys.AddComponent<StaticPrefabs>();
		explosions.explode = At(prefabs, "Explode"); explosions.explode2 = At(prefabs, "Explode2");
		explosions.hitWaterExpode = At(prefabs, "WaterExplode");

		GameObject mini = Tagged(At(null, "MinimapCamera"), "MinimapCamera");
		mini.transform.position = new Vector3(0f, 300f, 0f);
		mini.AddComponent<Camera>(); mini.AddComponent<Minimap>(); mini.AddComponent<AspectMapCamera>();
		At(Tagged(At(null, "Port"), "CARPORT"), "warship_port2");
		At(null, "BoxAuraPos").transform.position = new Vector3(0f, 1f, 0f);
		// Each rank's bots patrol their own line beyond the enemy spawns, whose near end is in sight of the player's spawn.
		PathManager paths = Add<PathManager>(null, "PathManager");
		paths.pathManager = new List<BuildPath>();
		for (int rank = 0; rank <= 5; rank++)
		{
			BuildPath path = Add<BuildPath>(paths.gameObject, "Path" + rank);
			path.tarRank = rank;
			for (int i = 0; i < 3; i++) Add<PathNode>(path.gameObject, "N" + i).transform.position = new Vector3(40f * rank, 0f, 420f + 120f * i);
			path.BeginBuildPath();
			paths.pathManager.Add(path);
		}

		GameObject gmGo = At(null, "GameMaster");
		GameMaster gm = gmGo.AddComponent<GameMaster>();
		gm.gameUI = ui;
		gm.Character = Tank().transform;
		gm.BloodPrefab = At(prefabs, "Blood").transform;
		Add<UISprite>(gm.BloodPrefab.gameObject, "blood_fg");
		gm.warterRingPrefab = At(prefabs, "WaterRing");
		gm._WaterPrefabs = At(prefabs, "WaterEffect");
		gm.BonusBox = At(prefabs, "BonusBox").transform;
		gm.BonusBox.gameObject.AddComponent<BoxCollider>();
		gm.BonusBox.gameObject.AddComponent<BonusBox>();
		gm.LandMine = At(prefabs, "LandMine").transform;
		gm.LandMine.gameObject.AddComponent<BoxCollider>();
		LandMine mine = gm.LandMine.gameObject.AddComponent<LandMine>();
		mine.meshRender = Add<MeshRenderer>(gm.LandMine.gameObject, "mesh");
		mine.meshRender.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
		mine.lodChecker = mine.meshRender.gameObject.AddComponent<LodChecker>();
		gm.posTran = At(gmGo, "Pos").transform;
		gm.waterEffectPos = At(gmGo, "Water").transform;
		gm.scaleHTran = At(gmGo, "ScaleH").transform;
		gm.labelTask = Add<UILabel>(gmGo, "Task/Label");
		Add<TweenScale>(gmGo, "Task/Sprite_Bg");
		gm.msgLabel = Add<UILabel>(gmGo, "Msg");
		// The level layout: the single game's player spawn, and the enemy spawns Levels.xml names (P1, P2); the whole
		// single-game layout is what an online game removes (tag "LocalGame").
		gm._BASE = At(gmGo, "_BASE").transform;
		Tagged(At(gmGo, "_BASE/_LOCALGAME2"), "LocalGame");
		At(gmGo, "_BASE/_LOCALGAME2/MODE1/RESPAWN");
		At(gmGo, "_BASE/_LOCALGAME2/MODE1/EnemySpawn/P1").transform.position = new Vector3(0f, 0f, 400f);
		At(gmGo, "_BASE/_LOCALGAME2/MODE1/EnemySpawn/P2").transform.position = new Vector3(120f, 0f, 380f);
	}

	/// <summary>The tank prefab GameMaster copies for every player and bot: body physics, GameData with its marks and
	/// effects, BotAI with MoveCtrl, MoveSimulator and FireCtrl with its missile prefab.</summary>
	static GameObject Tank()
	{
		Missile missile = Add<Missile>(prefabs, "Missile");
		GameObject tank = At(prefabs, "Tank");
		tank.AddComponent<Rigidbody>(); tank.AddComponent<BoxCollider>().size = new Vector3(10f, 16f, 40f);
		GameData data = tank.AddComponent<GameData>();
		BotAI ai = tank.AddComponent<BotAI>();
		ai.gameData = data; ai.smashMaterial = new Material((Shader)null);
		ai.moveCtrl = tank.AddComponent<MoveCtrl>();
		ai.moveSimulator = tank.AddComponent<MoveSimulator>();
		ai.fireCtrl = tank.AddComponent<FireCtrl>();
		ai.fireCtrl.missileObj = missile;
		ai.moveCtrl.moveAudio = tank.AddComponent<AudioSource>();
		data.head = At(tank, "head").transform;
		data.mark = Add<MeshRenderer>(tank, "mark");
		data.auraBoard = At(tank, "auraBoard").transform;
		data.damageSmoke = At(tank, "damageSmoke").transform;
		data.bigFireSys = Add<ParticleSystem>(tank, "bigFire");
		data.bigFireSys.gameObject.SetActive(false);
		data.fireSoundPos = At(tank, "fireSound").transform;
		data.unrotates = At(tank, "unrotates").transform;
		data.charName = Add<TextMesh>(tank, "unrotates/name");
		Add<MeshRenderer>(tank, "unrotates/name");
		data.charRank = Add<MeshRenderer>(tank, "unrotates/rank").transform;
		return tank;
	}
}

/// <summary>The ship art the data tables name (Resources/warship) is not here: once the tables are loaded, every ship
/// without a body gets the scene's placeholder body.</summary>
public class ShipArt : MonoBehaviour
{
	public GameObject body;

	void Awake() { Ships.Give(body); }
	void Update() { Ships.Give(body); }

	class Ships : DataMgr
	{
		public static void Give(GameObject body) { foreach (TankSkin ts in mTankDatas.Values) if (ts.mesh == null) ts.mesh = body; }
	}
}
