// The start's scenes: the result screen and the battle maps (Stage1..6).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The result screen after a level: LoadingSplashForResult with its root and the root's loading panel.</summary>
	static void Result()
	{
		GameObject result = At(null, "Result");
		LoadingSplashForResult splash = result.AddComponent<LoadingSplashForResult>();
		splash.resultRoot = At(result, "Root").transform;
		At(result, "Root/LOADING").SetActive(false);
	}

	/// <summary>A battle map: the main camera with GameUI, the UI camera with its screens, the scene-wide players of
	/// music, voices, blood bars, auras, damage labels and explosions, the minimap camera, the dock, the bots' paths, and
	/// GameMaster with its prefabs and the level layout.</summary>
	static void Battle()
	{
		GameObject cam = Tagged(At(null, "Main Camera"), "MainCamera");
		cam.transform.position = new Vector3(0f, 30f, -300f);
		cam.AddComponent<Camera>();
		cam.AddComponent<SmoothFollow>().cameraTran = cam.transform;
		GameUI ui = cam.AddComponent<GameUI>();
		// The UI camera stands apart from the map, as NGUI's UI root does: the 3D camera's turns do not move the widgets
		// (the stick's knob keeps to its plane), and the map's rays do not meet them.
		GameObject uiCam = At(null, "UI Camera");
		uiCam.transform.position = new Vector3(0f, -10000f, 0f);
		uiCam.AddComponent<Camera>().orthographic = true;
		uiCam.AddComponent<UICamera>();
		ui.gameTitle = Add<GUIText>(uiCam, "Title");
		ui.AliveUIGO = At(uiCam, "Alive"); ui.DeadUIGO = At(uiCam, "Dead"); ui.CenterUI = At(uiCam, "Center");
		foreach (string t in new[] { "LEFT", "_Blood_Root", "Top", "Center/_OFFSET/viewport2" }) At(ui.AliveUIGO, t);
		Add<UISprite>(ui.AliveUIGO, "Center/_OFFSET/viewport1/ViewPoint");
		Add<UISprite>(ui.AliveUIGO, "RightBottom/BattleBTN/BloodUI_MAINPLAYER/blood_fg");
		Add<UILabel>(ui.AliveUIGO, "RightBottom/BattleBTN/BloodUI_MAINPLAYER/Label");
		ui.FireButton = Button(ui.AliveUIGO, "RightBottom/BattleBTN/FIRE", cam, "ON_BUTTON_CLICKED_FIRE_HANDLER");
		Add<UISprite>(ui.FireButton, "Sprite");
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
			GameObject a = Button(ui.AliveUIGO, "RightBottom/AURAS/Aura" + (i + 1), cam, "ON_BTN_CLICKED_AURA_HANDLER");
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
		Tagged(At(uiCam, "LabelDamageRoot"), "LabelDamageRoot");
		BattleScreens(cam, uiCam, ui);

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
		gm.BonusBox.gameObject.AddComponent<BoxCollider>().isTrigger = true;   // a ship's collider entering it takes it
		gm.BonusBox.gameObject.AddComponent<BonusBox>();
		Add<MeshRenderer>(gm.BonusBox.gameObject, "mesh");   // seen in the camera's view, the box spins
		gm.LandMine = At(prefabs, "LandMine").transform;
		gm.LandMine.gameObject.AddComponent<BoxCollider>().isTrigger = true;   // and sets it off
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

	/// <summary>The battle's screens, each button a UIButtonMessage sending its GameUI handler to the main camera: the
	/// sight buttons, the function menu (option, exit) and its option screen, the result and the round-over rank list,
	/// the chat input, and the hit flash.</summary>
	static void BattleScreens(GameObject cam, GameObject uiCam, GameUI ui)
	{
		// A turret's sight view (forward, middle, back turret), and back to the free view.
		foreach (string s in new[] { "FORWARD", "MIDDLE", "BACK", "ENTERTOBATTLEMODE" })
			Button(ui.AliveUIGO, "RightBottom/SIGHT/BTN_" + s, cam, "ON_BUTTON_CLICKED_SIGHT_" + s + "_HANDLER");
		// The function menu: its option button opens OptionUI beside the menu, whose back button saves and returns to it.
		GameObject func = At(uiCam, "FUNC");
		Button(func, "BTN_FUNC", cam, "ShowFunctionUI");
		Button(func, "OPT_MAIN/BTN_OPTION", cam, "ON_BTN_CLICKED_FUNC_OPTION_SETTING");
		Button(func, "OPT_MAIN/BTN_EXIT", cam, "ON_BTN_CLICKED_FUNC_EXIT");
		GameObject option = At(func, "OptionUI");
		foreach (string c in new[] { "Checkbox_Music", "Checkbox_Shadow", "Checkbox_Sound" }) Add<UICheckbox>(option, c);
		UISlider slider = Add<UISlider>(option, "Graphysic_Sensitity");
		slider.eventReceiver = cam; slider.functionName = "ON_SLIDER_CHANGE_FUNC_OPTION_SETTING";
		Add<UILabel>(option, "Graphysic_Sensitity/Label_Value");
		Add<UIPopupList>(option, "PictureQuality").items.AddRange(Qualities);
		Button(option, "BTN_BACK", cam, "ON_BTN_CLICKED_FUNC_OPTION_SETTING_BACK");
		option.SetActive(false);
		// The level's result, its lines shown one by one; the rank list a round over shows, a row (field1..6) for each
		// player, whose OK leaves for the lobby and whose cancel closes it; the room's end (MODE_4) opens it again, and
		// a lost connection's screen (MODE_3) leaves.
		foreach (string t in new[] { "/Label_KILLED", "/Label_KillNum", "/Label_SCORE", "/Label_ScoreNum", "/RESULT", "" })
			At(ui.CenterUI, "MODE_SINGLE" + t).SetActive(false);
		ui.rootForRankList = Add<UIGrid>(ui.CenterUI, "RANKLIST/GRID").transform;
		ui.item_rankList = At(prefabs, "RankItem");
		for (int i = 1; i <= 6; i++) Add<UILabel>(ui.item_rankList, "field" + i);
		Button(ui.CenterUI, "RANKLIST/BTN_OK", cam, "OnRoundOver");
		Button(ui.CenterUI, "RANKLIST/BTN_CANCEL", cam, "ON_BTN_RANKLIST_CANCEL_HANDLER");
		Button(ui.CenterUI, "MODE_4/BTN_RANK", cam, "RoundOver_ShowRank");
		Button(ui.CenterUI, "MODE_3/BTN_EXIT", cam, "OnGameExitForConnectionLost");
		At(ui.CenterUI, "RANKLIST").SetActive(false);
		// The chat: the typed line beside its send button.
		Add<UILabel>(ui.AliveUIGO, "CHAT/Input/Label");
		Button(ui.AliveUIGO, "CHAT/BTN_SEND", cam, "ON_BTN_CLICKED_CHAT_SEND");
		// The hit flash: three sprites, unseen until a hit's tween fades them from full.
		for (int i = 1; i <= 3; i++)
		{
			Add<UISprite>(uiCam, "Effects/Sprite_effect" + i).color = new Color(1f, 1f, 1f, 0f);
			Add<TweenAlpha>(uiCam, "Effects/Sprite_effect" + i).enabled = false;
		}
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
		// A ship in the camera's view shows its shots: the guns' flashes (the middle turret's cannon by emitters) and sound.
		data.fireEffect1 = Add<ParticleSystem>(tank, "fireEffect1").transform; data.fireEffect2 = Add<ParticleSystem>(tank, "fireEffect2").transform;
		data.fireEffect3 = Add<ParticleEmitter>(tank, "fireEffect3").transform; data.fireEffect4 = Add<ParticleEmitter>(tank, "fireEffect4").transform;
		data.fireSoundPos = Add<AudioSource>(tank, "fireSound").transform;
		data.openFireSound = Clips("fire", 3, 1f);
		data.unrotates = At(tank, "unrotates").transform;
		data.charName = Add<TextMesh>(tank, "unrotates/name");
		Add<MeshRenderer>(tank, "unrotates/name");
		data.charRank = Add<MeshRenderer>(tank, "unrotates/rank").transform;
		return tank;
	}
}
