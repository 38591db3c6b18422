// The start: `dotnet run --project Player -- [SCENE] [--frames N] [--server 127.0.0.1:PORT]`.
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
