// The start's scenes: the build's scene list, the project's layer names, and the root objects of each scene
// with the game's components and the inspector fields they are given, as Unity's player would load them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The build's scene list: the lobby first (MenuUI reloads index 0 after logging out), then the garages,
	/// the result screen and the battle maps named as in Levels.xml.</summary>
	public static readonly string[] Names = { "MainMenu", "Garage-MutiGame", "Garage-SingleGame", "Result",
		"Stage1", "Stage2", "Stage3", "Stage4", "Stage5", "Stage6" };

	/// <summary>The picture quality list of the single garage's settings and the battle's options, one list as both read
	/// the saved ConfigParser.pictureQuality as its index (0 low, 1 high).</summary>
	static readonly string[] Qualities = { "Low", "High" };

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

	/// <summary>The object at a path below a parent (a new root when parent is null), made where missing at its parent's
	/// origin, as a scene holds a child by its local position.</summary>
	public static GameObject At(GameObject parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent == null ? null : parent.transform.Find(name);
			if (t == null) { t = new GameObject(name).transform; if (parent != null) t.SetParent(parent.transform, false); }
			parent = t.gameObject;
		}
		return parent;
	}
	public static T Add<T>(GameObject parent, string path) where T : Component { return At(parent, path).AddComponent<T>(); }

	/// <summary>A lobby button: its EventReceiver sends EVENT + "_HANDLER" with target (the button itself when null) to the UI
	/// camera, on the click its UIButtonMessage passes on.</summary>
	public static GameObject Button(GameObject parent, string path, EventTypeForNGUI ev, GameObject target)
	{
		GameObject button = At(parent, path);
		EventReceiver r = button.AddComponent<EventReceiver>();
		r.EVENT = ev;
		if (target != null) r.target = target.transform;
		button.AddComponent<UIButtonMessage>().functionName = "OnEventSendToUICamera";
		return button;
	}
	/// <summary>A button whose UIButtonMessage sends function, with the button's object, to receiver.</summary>
	public static GameObject Button(GameObject parent, string path, GameObject receiver, string function)
	{
		UIButtonMessage m = Add<UIButtonMessage>(parent, path);
		m.target = receiver; m.functionName = function;
		return m.gameObject;
	}

	/// <summary>The button also hides screen when clicked (NGUI's UIButtonActivate), for a screen its handler leaves shown.</summary>
	static GameObject Closes(GameObject button, GameObject screen)
	{
		UIButtonActivate hide = button.AddComponent<UIButtonActivate>();
		hide.target = screen; hide.state = false;
		return button;
	}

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
