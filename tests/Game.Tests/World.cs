using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

[assembly: World.DeletePrefs]

/// <summary>A fresh player for each test: no objects, the repo's game data, prefs in a new folder under the test
/// output, deleted when the test ends.</summary>
static class World
{
	public static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), "..", ".."));
	public static readonly string Data = Path.Combine(Repo, "002_AnimationOrTween");

	static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

	static readonly List<string> prefs = new List<string>();

	public static void Fresh()
	{
		Application.dataPath = Data;
		Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "prefs", Guid.NewGuid().ToString("N"));
		prefs.Add(Application.persistentDataPath);
		Host.SceneBuilder = null;
		Host.Reset();
		// The data tables are loaded once per process in the game; a fresh player starts with empty ones.
		DataMgr.lan = new Languager(); DataMgr.sfs = new SkinFonts(); DataMgr.ppd = new PropsData();
		DataMgr.tkd = new TankData(); DataMgr.lsd = new LevelsData();
	}

	/// <summary>Deletes the prefs folders a test made, once it has run.</summary>
	public class DeletePrefs : Xunit.Sdk.BeforeAfterTestAttribute
	{
		public override void After(MethodInfo test)
		{
			foreach (string dir in prefs) if (Directory.Exists(dir)) Directory.Delete(dir, true);
			prefs.Clear();
		}
	}

	/// <summary>A started GameServer with its ConfigParser, as the scene's prefab holds them, pointed at the server stand-in on this machine.</summary>
	public static GameServer Player(string name, int port)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		GameServer gs = go.AddComponent<GameServer>();
		gs.cfg = go.AddComponent<ConfigParser>();
		gs.ip = "127.0.0.1";
		gs.port = port;
		go.SetActive(true);
		Host.Step(0.05f);
		return gs;
	}

	/// <summary>Connects, registers the account once connected and waits for the login.</summary>
	public static GameServer Registered(GameServer gs, string name, string pwd, string mail)
	{
		bool ok = false;
		gs.onLoginOK += m => ok = true;
		gs.onConnected += m => gs.registerAccount(name, pwd, mail);
		gs.connect();
		Until(() => ok);
		return gs;
	}

	/// <summary>A finger on the battle's stick at a point of its plane, x right and y forward (0.5 its edge), touched where
	/// the UI camera shows it, which is inside the screen.</summary>
	public static void Stick(TouchPhase phase, float x, float y)
	{
		Transform stick = GameObject.Find("UI Camera/Alive/LeftBottom/Stick").transform;
		Vector3 at = UICamera.currentCamera.WorldToScreenPoint(stick.TransformPoint(new Vector3(x, y, 0f)));
		Xunit.Assert.True(new Rect(0f, 0f, Screen.width, Screen.height).Contains(at), "the stick off the screen at " + at);
		Input.touches = new[] { new Touch { phase = phase, position = at } };
	}
	/// <summary>The finger lifted from the stick.</summary>
	public static void LetGo()
	{
		Stick(TouchPhase.Ended, 0f, 0f);
		Host.Step(0.05f);
		Input.touches = new Touch[0];
	}

	/// <summary>Runs frames (with the real time the network needs) until done, for at most 5 s.</summary>
	public static void Until(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done())
		{
			Xunit.Assert.True(sw.ElapsedMilliseconds < 5000, "timed out " + string.Join("\n", Host.Exceptions));
			Host.Step(0.05f);
			Thread.Sleep(2);
		}
	}
}
