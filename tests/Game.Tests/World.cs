using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>A fresh player for each test: no objects, the repo's game data, prefs in a new temp folder.</summary>
static class World
{
	public static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), "..", ".."));

	static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

	public static void Fresh()
	{
		Application.dataPath = Path.Combine(Repo, "002_AnimationOrTween");
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
		Host.SceneBuilder = null;
		Host.Reset();
		// The data tables are loaded once per process in the game; a fresh player starts with empty ones.
		DataMgr.lan = new Languager(); DataMgr.sfs = new SkinFonts(); DataMgr.ppd = new PropsData();
		DataMgr.tkd = new TankData(); DataMgr.lsd = new LevelsData();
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

	/// <summary>The object at a path below a parent (a root when parent is null), made where missing.</summary>
	public static GameObject Go(GameObject parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent == null ? null : parent.transform.Find(name);
			if (t == null) { GameObject n = new GameObject(name); if (parent != null) n.transform.parent = parent.transform; t = n.transform; }
			parent = t.gameObject;
		}
		return parent;
	}
	public static T Add<T>(GameObject parent, string path) where T : Component { return Go(parent, path).AddComponent<T>(); }

	/// <summary>The ship meshes are art the data only names: every tank gets the body a test builds.</summary>
	public class Tanks : DataMgr { public static void Mesh(GameObject body) { foreach (TankSkin ts in mTankDatas.Values) ts.mesh = body; } }
}
