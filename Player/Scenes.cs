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

	public static void Build(string scene)
	{
		// Every scene of the build holds a Debuger with logging on.
		Root("Debuger", null, go => go.AddComponent<Debuger>().bEnable = true);
		if (scene == "MainMenu" || scene == "Garage-MutiGame") Lobby();
		else if (scene == "Garage-SingleGame") SingleGarage();
		else if (scene.StartsWith("Stage")) Battle();
	}

	/// <summary>A root object and its components; they wake once the whole scene is built (Host.LoadScene).</summary>
	static GameObject Root(string name, string tag, Action<GameObject> fill)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		fill(go);
		return go;
	}
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
	/// <summary>The object at a path below a parent, made where missing.</summary>
	static GameObject At(GameObject parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent.transform.Find(name);
			parent = t != null ? t.gameObject : Child(parent, name);
		}
		return parent;
	}
	/// <summary>A prefab: kept under an inactive holder, so only its copies wake.</summary>
	static GameObject Prefab(string name)
	{
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		return Child(holder, name);
	}

	/// <summary>The GameServer prefab: GameServer with its ConfigParser, pointed at --server.</summary>
	static GameObject GameServerPrefab()
	{
		GameObject gs = Prefab("GameServer");
		GameServer server = gs.AddComponent<GameServer>();
		server.cfg = gs.AddComponent<ConfigParser>();
		server.ip = ServerIp;
		server.port = ServerPort;
		return gs;
	}

	/// <summary>The lobby: the UI camera holding DataManager (one empty screen per UIINDEX), InfoUIManage,
	/// EventController and MenuUI.</summary>
	static void Lobby()
	{
		GameObject gameServer = GameServerPrefab();
		GameObject garage = new GameObject("MutiGarage");
		garage.tag = "Garage";
		Root("Main Camera", "UICamera", cam =>
		{
			cam.AddComponent<Camera>();
			cam.AddComponent<AudioSource>();
			cam.AddComponent<UICamera>();
			DataManager dm = cam.AddComponent<DataManager>();
			dm.mUIList = new List<UIDesc>();
			for (int i = 0; i <= (int)UIINDEX.U_INDEX_INIT; i++)
				dm.mUIList.Add(new UIDesc { ui = Child(cam, ((UIINDEX)i).ToString()) });
			dm.MutiGarage = garage;
			InfoUIManage info = cam.AddComponent<InfoUIManage>();
			info.mInfoGos = new List<InfoUIManage.Prefab>();
			foreach (InfoUIManage.UINFO_INDEX i in Enum.GetValues(typeof(InfoUIManage.UINFO_INDEX)))
				info.mInfoGos.Add(new InfoUIManage.Prefab { target = Child(cam, i.ToString()) });
			cam.AddComponent<EventController>();
			MenuUI menu = cam.AddComponent<MenuUI>();
			menu.gameServerObj = gameServer;
			menu.bgMusic = menu.bgSmallMusic = cam.GetComponent<AudioSource>();
			menu.loadTex = new Texture[0];
			menu.gameScenes = Array.ConvertAll(Array.FindAll(Names, n => n.StartsWith("Stage")), n => new MapDesc { name = n });
		});
	}

	/// <summary>The single-player garage: the ship stands on the main camera, the UI camera with SingleEventController.</summary>
	static void SingleGarage()
	{
		GameObject gameServer = GameServerPrefab();
		GameObject single = Prefab("_SingleGameMaster");
		single.AddComponent<SingleGameInfoMaster>();
		Root("Camera", "MainCamera", cam =>
		{
			cam.AddComponent<Camera>();
			CameraCtrl ctrl = cam.AddComponent<CameraCtrl>();
			int[] ships = { 1000, 1001, 1400 };
			ctrl._POSS = new Transform[ships.Length];
			for (int i = 0; i < ships.Length; i++)
			{
				WarShipInfo info = new GameObject("POS" + i).AddComponent<WarShipInfo>();
				info.mPlayerTmpl = new PlayerTmpl { tmpl = ships[i] };
				ctrl._POSS[i] = info.transform;
			}
		});
		Root("UI Camera", "UICamera", cam =>
		{
			cam.AddComponent<Camera>();
			cam.AddComponent<UICamera>();
			GameObject root = Child(cam, "Order 1 SingleGame");
			// The menu buttons its Start shows or hides.
			foreach (string button in new[] { "OFFSET_LEFTBOTTOM/BTN_ABOUT", "OFFSET_RIGHTBOTTOM/BTN_MORE", "OFFSET_RIGHTTOP/BTN_HELP" })
				At(root, "MainMenu/" + button);
			SingleEventController sec = root.AddComponent<SingleEventController>();
			sec.bgMusic = root.AddComponent<AudioSource>();
			sec.soundMusic = Child(root, "Sound").AddComponent<AudioSource>();
			sec.gameServerObj = gameServer;
			sec.SingleGameObj = single;
			sec._UIROOT = root.transform;
		});
	}

	/// <summary>A battle map: GameMaster and GameUI and what their Awake/Start reach.</summary>
	static void Battle()
	{
		GameObject ui = Root("GameUI", null, go =>
		{
			GameUI gameUI = go.AddComponent<GameUI>();
			gameUI.gameTitle = Child(go, "Title").AddComponent<GUIText>();
			gameUI.FireButton = Child(go, "FireButton");
			Child(gameUI.FireButton, "Sprite").AddComponent<UISprite>();
			gameUI.AliveUIGO = Child(go, "Alive");
			gameUI.DeadUIGO = Child(go, "Dead");
			gameUI.CenterUI = Child(go, "Center");
		});
		Root("GameMaster", null, go =>
		{
			GameMaster gm = go.AddComponent<GameMaster>();
			gm._BASE = Child(go, "_BASE").transform;
			Child(gm._BASE.gameObject, "_LOCALGAME2");
			gm.posTran = Child(go, "Pos").transform;
			gm.gameUI = ui.GetComponent<GameUI>();
		});
	}
}
