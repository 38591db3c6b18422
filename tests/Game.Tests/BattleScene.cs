using UnityEngine;
using static World;

/// <summary>
/// A battle map built in code, as the tests' scene builder: GameMaster, the main camera with GameUI,
/// the singletons the battle calls, and the prefabs (tank, body, missile, blood bar) kept under an
/// inactive holder; and the result screen.
/// </summary>
static class BattleScene
{
	static GameObject Root(string name, string tag)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.SetActive(false);
		return go;
	}

	public static GameUI ui;
	public static UILabel scoreLabel;

	// The level's scene: GameMaster, the main camera with GameUI, the singletons the battle calls,
	// and the prefabs (tank, body, missile, blood bar) kept under an inactive holder.
	public static void Build(string scene)
	{
		if (scene == "Result")
		{
			GameObject r = Root("Result", null);
			r.AddComponent<LoadingSplashForResult>().resultRoot = Go(r, "Root").transform;
			r.SetActive(true);
		}
		if (!scene.StartsWith("Stage")) return;
		GameObject prefabs = Root("Prefabs", null);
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
		Missile missile = Add<Missile>(prefabs, "Missile");
		GameObject tank = Go(prefabs, "Tank");
		tank.AddComponent<Rigidbody>(); tank.AddComponent<BoxCollider>();
		GameData data = tank.AddComponent<GameData>();
		BotAI ai = tank.AddComponent<BotAI>();
		ai.gameData = data; ai.smashMaterial = new Material((Shader)null);
		ai.moveCtrl = tank.AddComponent<MoveCtrl>();
		ai.moveSimulator = tank.AddComponent<MoveSimulator>();
		ai.fireCtrl = tank.AddComponent<FireCtrl>();
		ai.fireCtrl.missileObj = missile;
		ai.moveCtrl.moveAudio = tank.AddComponent<AudioSource>();
		data.head = Go(tank, "head").transform;
		data.mark = Add<MeshRenderer>(tank, "mark");
		data.auraBoard = Go(tank, "auraBoard").transform;
		data.damageSmoke = Go(tank, "damageSmoke").transform;
		data.bigFireSys = Add<ParticleSystem>(tank, "bigFire");
		data.bigFireSys.gameObject.SetActive(false);
		data.fireSoundPos = Go(tank, "fireSound").transform;
		data.unrotates = Go(tank, "unrotates").transform;
		data.charName = Add<TextMesh>(tank, "unrotates/name");
		Add<MeshRenderer>(tank, "unrotates/name");
		data.charRank = Add<MeshRenderer>(tank, "unrotates/rank").transform;
		GameObject blood = Go(prefabs, "Blood");
		Add<UISprite>(blood, "blood_fg");

		GameObject cam = Root("Main Camera", "MainCamera");
		cam.AddComponent<Camera>(); cam.AddComponent<UICamera>();
		cam.AddComponent<SmoothFollow>().cameraTran = cam.transform;
		ui = cam.AddComponent<GameUI>();
		ui.gameTitle = Add<GUIText>(cam, "Title");
		ui.FireButton = Go(cam, "Fire/Button");
		Add<UISprite>(ui.FireButton, "Sprite");
		ui.AliveUIGO = Go(cam, "Alive"); ui.DeadUIGO = Go(cam, "Dead"); ui.CenterUI = Go(cam, "Center");
		foreach (string t in new[] { "LEFT", "_Blood_Root", "Top", "Center/_OFFSET/viewport1", "Center/_OFFSET/viewport2" }) Go(ui.AliveUIGO, t);
		Add<UISprite>(ui.AliveUIGO, "RightBottom/BattleBTN/BloodUI_MAINPLAYER/blood_fg");
		Add<UILabel>(ui.AliveUIGO, "RightBottom/BattleBTN/BloodUI_MAINPLAYER/Label");
		foreach (string t in new[] { "NEWMODE", "MODE_3", "MODE_4", "MODE_6", "BackGround", "MODE_SINGLE/Label_KILLED", "MODE_SINGLE/Label_SCORE" }) Go(ui.CenterUI, t);
		Add<UILabel>(ui.CenterUI, "MODE_SINGLE/Label_KillNum");
		scoreLabel = Add<UILabel>(ui.CenterUI, "MODE_SINGLE/Label_ScoreNum");
		Add<UILabel>(ui.CenterUI, "MODE_SINGLE/RESULT/Label_Result");
		ui.Label_Kill = Add<UILabel>(cam, "Kill"); ui.Label_Time = Add<UILabel>(cam, "Time"); ui.label_SYSMSG = Add<UILabel>(cam, "Sys");
		ui.resultSound = ui.easeInSound = cam.AddComponent<AudioSource>();
		ui.sound = new AudioClip[2];
		ui.effectTran = Go(cam, "Effects").transform;
		for (int i = 1; i <= 3; i++) Add<TweenAlpha>(cam, "Effects/Sprite_effect" + i);
		ui.mJoyStickNGUI = Add<JoyStickNGUI>(cam, "Stick");
		ui.mJoyStickNGUI.DIR_FG = Go(cam, "Stick/FG").transform;

		GameObject sys = Root("Systems", null);
		PlayMusic music = sys.AddComponent<PlayMusic>();
		music.source = music.HOFAudio = sys.AddComponent<AudioSource>();
		music.source.clip = new AudioClip { length = 30f };
		music.battleClip = new[] { music.source.clip };
		PlayChineseSound voice = sys.AddComponent<PlayChineseSound>();
		voice.audio1 = voice.audio2 = voice.audio3 = voice.audio4 = voice.audio5 = voice.audio6 = voice.audio7 = sys.GetComponent<AudioSource>();
		voice.soundClip = voice.soundClip2 = new AudioClip[12];
		sys.AddComponent<BloodMgr>();
		sys.AddComponent<AuraMgr>().auras = new Transform[0];
		GameObject label = Go(prefabs, "Damage");
		label.AddComponent<UILabel>(); label.AddComponent<TweenPosition>(); label.AddComponent<TweenAlpha>();
		sys.AddComponent<LabelDamageMgr>().labelDamagePrefab = label.transform;
		new GameObject("Labels").tag = "LabelDamageRoot";
		GameObject mini = new GameObject("Minimap"); mini.tag = "MinimapCamera";
		mini.AddComponent<Camera>(); mini.AddComponent<Minimap>();
		Go(null, "Port/warship_port2").transform.parent.tag = "CARPORT";
		Go(null, "LocalGame").tag = "LocalGame";

		GameObject gmGo = Root("GameMaster", null);
		GameMaster gm = gmGo.AddComponent<GameMaster>();
		gm.posTran = Go(gmGo, "Pos").transform;
		gm.scaleHTran = Go(gmGo, "ScaleH").transform;
		gm.gameUI = ui;
		gm.Character = tank.transform;
		gm.BloodPrefab = blood.transform;
		gm.warterRingPrefab = Go(prefabs, "Ring");
		gm._BASE = Go(gmGo, "_BASE").transform;
		Go(gmGo, "_BASE/_LOCALGAME2/MODE1/RESPAWN");
		Go(gmGo, "_BASE/_LOCALGAME2/MODE1/EnemySpawn/P1").transform.position = new Vector3(0f, 0f, 500f);
		gm.labelTask = Add<UILabel>(gmGo, "Task/Label");
		Add<TweenScale>(gmGo, "Task/Sprite_Bg");
		foreach (GameObject go in new[] { cam, sys, gmGo }) go.SetActive(true);
	}
}
