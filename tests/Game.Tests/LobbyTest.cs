using System;
using UnityEngine;
using static World;

/// <summary>A lobby test: the server stand-in on a free loopback port, and the lobby as Player builds it against it.</summary>
public abstract class LobbyTest : IDisposable
{
	protected readonly TankServer server;

	protected LobbyTest()
	{
		World.Fresh();
		ServerData data = ServerData.Load(ServerData.DefaultPath());
		data.testers = 0;                               // no load-test accounts in the rank lists
		server = new TankServer(0, data);
		server.Start();
	}

	public virtual void Dispose()
	{
		if (GameServer.i) GameServer.i.disconnect();
		server.Stop();
	}

	/// <summary>Player's lobby pointed at the server: with no saved account it registers one and opens the sign-in screen.</summary>
	protected void Lobby()
	{
		Scenes.ServerIp = "127.0.0.1";
		Scenes.ServerPort = server.Port;
		Scenes.Setup(Data);
		Host.LoadScene("MainMenu");
	}

	/// <summary>A new player in the lobby: registered by the lobby, signed in for the day with the sign-in button, in the garage.</summary>
	protected void InGarage()
	{
		Lobby();
		Until(() => Screen(UIINDEX.U_INDEX_SIGNUI).activeSelf);
		Press(Screen(UIINDEX.U_INDEX_SIGNUI), "_OFFSET/_DOWN/_OFFSET/BTN_SIGNUP");
		Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_GARAGE);
	}

	protected static GameObject Screen(UIINDEX ui) { return DataManager.i.mUIList[(int)ui].ui; }

	/// <summary>Presses the button at a path below parent, as a click does: its object is sent OnClick.</summary>
	protected static void Press(GameObject parent, string path) { parent.transform.Find(path).gameObject.SendMessage("OnClick"); }
}
