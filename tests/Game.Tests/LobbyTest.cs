using System;
using System.Collections.Generic;
using UnityEngine;
using static World;

/// <summary>A lobby test: the server stand-in on a free loopback port, and the lobby as Player builds it against it.</summary>
public abstract class LobbyTest : IDisposable
{
	protected readonly TankServer server;
	readonly List<GameServer> others = new List<GameServer>();

	protected LobbyTest()
	{
		World.Fresh();
		ServerData data = ServerData.Load(ServerData.DefaultPath());
		data.testers = 0;                               // no load-test accounts in the rank lists
		server = new TankServer(0, data);
		server.Start();
	}

	public void Dispose()
	{
		foreach (GameServer other in others) other.disconnect();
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

	/// <summary>Player's lobby on a fresh device whose saved account is name and pass: the lobby logs in with it.</summary>
	protected void LobbyAs(string name, string pass)
	{
		World.Fresh();
		PlayerPrefs.SetString("username", name);
		PlayerPrefs.SetString("userpass", pass);
		Lobby();
	}

	/// <summary>A new player in the lobby: registered by the lobby, signed in for the day with the sign-in button, in the garage.</summary>
	protected void InGarage()
	{
		Lobby();
		Until(() => Screen(UIINDEX.U_INDEX_SIGNUI).activeSelf);
		Press(Screen(UIINDEX.U_INDEX_SIGNUI), "_OFFSET/_DOWN/_OFFSET/BTN_SIGNUP");
		Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_GARAGE);
	}

	/// <summary>Another player, a plain GameServer logged in beside the lobby (one lobby runs a process); the lobby's
	/// GameServer stays the one its screens read.</summary>
	protected GameServer Other(string name)
	{
		GameServer lobby = GameServer.i;
		GameServer other = Registered(World.Player(name, server.Port), name, "pw", name + "@mail");
		GameServer.i = lobby;
		others.Add(other);
		return other;
	}

	protected static GameObject Screen(UIINDEX ui) { return DataManager.i.mUIList[(int)ui].ui; }
	protected static GameObject Garage { get { return GameObject.FindWithTag("Garage"); } }
	protected static string Text(Transform t, string path) { return t.Find(path).GetComponent<UILabel>().text; }
	protected static string Text(GameObject parent, string path) { return Text(parent.transform, path); }

	/// <summary>Presses the button at a path below parent, as a click does: its object is sent OnClick.</summary>
	protected static void Press(GameObject parent, string path) { parent.transform.Find(path).gameObject.SendMessage("OnClick"); }
}
