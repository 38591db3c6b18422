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
