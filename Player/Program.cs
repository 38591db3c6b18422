// The start: `dotnet run --project Player -- [MainMenu|Garage-SingleGame] [--frames N] [--server 127.0.0.1:PORT]`.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "MainMenu";
		int frames = int.MaxValue;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[++i]);
			else if (args[i] == "--server")
			{
				string[] s = args[++i].Split(':');
				Scenes.ServerIp = s[0];
				Scenes.ServerPort = int.Parse(s[1]);
			}
			else scene = args[i];
		}
		// A user starts from the lobby or the single-player garage; a map and the result screen are reached from a
		// garage, which makes the GameServer they need.
		string[] starts = { "MainMenu", "Garage-SingleGame" };
		if (Array.IndexOf(starts, scene) < 0)
		{
			Console.Error.WriteLine("Player: no start " + scene + "; the starts are " + string.Join(", ", starts));
			return 2;
		}
		Scenes.Setup(Scenes.FindDataPath());
		// The saved account and settings live outside the repository, as on a device: ~/.local/share/tank-player.
		Application.persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "tank-player");
		Console.WriteLine("Player: data " + Application.dataPath + ", prefs " + Application.persistentDataPath);
		Host.LoadScene(scene);
		for (int n = 0; n < frames && !Host.QuitRequested; n++)
		{
			Host.Step(1f / 30f);
			System.Threading.Thread.Sleep(10);
		}
		Host.Quit();
		return 0;
	}
}
