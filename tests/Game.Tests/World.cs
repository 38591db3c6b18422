using System.IO;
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
}
