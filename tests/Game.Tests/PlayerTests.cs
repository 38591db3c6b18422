using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The lobby scene built as Player builds it, started from MenuUI against the server stand-in.</summary>
public class PlayerTests
{
	/// <summary>Builds the lobby pointed at the port and runs frames until done (or 15 s).</summary>
	static GameServer Lobby(int port, Func<GameServer, bool> done)
	{
		Scenes.ServerIp = "127.0.0.1";
		Scenes.ServerPort = port;
		Scenes.Setup(Path.Combine(World.Repo, "002_AnimationOrTween"));
		Host.LoadScene("MainMenu");
		Stopwatch sw = Stopwatch.StartNew();
		while (sw.ElapsedMilliseconds < 15000)
		{
			Host.Step(1f / 30f);
			GameObject go = GameObject.Find("GameServer");
			if (go != null && done(go.GetComponent<GameServer>())) return go.GetComponent<GameServer>();
			Thread.Sleep(2);
		}
		throw new TimeoutException();
	}

	[Fact]
	public void FirstRunRegistersAndSavesTheAccountSecondRunLogsInWithIt()
	{
		TankServer server = new TankServer(0, ServerData.Load(ServerData.DefaultPath()));
		server.Start();
		try
		{
			World.Fresh();
			GameServer first = Lobby(server.Port, gs => gs.isLoginOK);
			string name = PlayerPrefs.GetString("username");
			Assert.NotEqual("", name);
			Assert.Equal(name, first.myPlyData.name);
			first.disconnect();

			// A second start of the program: a fresh player keeping the same prefs folder.
			string prefs = Application.persistentDataPath;
			World.Fresh();
			Application.persistentDataPath = prefs;
			GameServer second = Lobby(server.Port, gs => gs.isLoginOK);
			Assert.Equal(name, second.myPlyData.name);
			Assert.Equal(name, PlayerPrefs.GetString("username"));
			second.disconnect();
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void WithNoServerListeningTheConnectionFailureIsShownOnce()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		World.Fresh();
		GameServer gs = Lobby(port, g => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_MAINMENU);
		Assert.False(gs.isLoginOK);
		Assert.False(gs.online);
		Assert.True(DataManager.i.mUIList[(int)UIINDEX.U_INDEX_MAINMENU].ui.activeSelf);

		// The main menu's reconnect fails too: reported once, on the main thread, past the 10 s watchdogs.
		List<string> failures = new List<string>();
		int thread = 0;
		gs.onConnectedFailed += m => { failures.Add(m); thread = Environment.CurrentManagedThreadId; };
		UICamera.currentCamera.SendMessage("ON_BUTTON_CLICKED_MAINMENU_RECONECT_HANDLER", null);
		for (int i = 0; i < 12; i++) { Host.Step(1f); Thread.Sleep(20); }
		Assert.Equal(new[] { "Can't Connect Server" }, failures);
		Assert.Equal(Environment.CurrentManagedThreadId, thread);
		Assert.True(DataManager.i.mUIList[(int)UIINDEX.U_INDEX_MAINMENU].ui.activeSelf);
	}

	[Fact]
	public void PlayerStartsOnlyTheLobbyOrTheSingleGarage()
	{
		StringWriter err = new StringWriter();
		TextWriter console = Console.Error;
		Console.SetError(err);
		// Player's Program (the server stand-in has one too).
		try { Assert.Equal(2, typeof(Scenes).Assembly.GetType("Program").GetMethod("Main").Invoke(null, new object[] { new[] { "Stage1" } })); }
		finally { Console.SetError(console); }
		Assert.Contains("MainMenu, Garage-SingleGame", err.ToString());
	}
}
