using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The connection: the game's GameServer, as the scene's prefab holds it, against the server stand-in.</summary>
public class NetworkTests : LobbyTest
{
	[Fact]
	public void ConnectsAndMeasuresPingFromTheHeartbeatEcho()
	{
		GameServer gs = World.Player("GameServer", server.Port);
		string connected = null;
		int thread = 0;
		gs.onConnected += m => { connected = m; thread = Environment.CurrentManagedThreadId; };
		gs.connect();
		Until(() => gs.online);
		Assert.Equal(string.Empty, connected);
		Assert.Equal(Environment.CurrentManagedThreadId, thread);
		// Each echo gives ping = (ping + round trip - 33) / 2, the round trip being at most the wait.
		float ping = 0;
		for (int i = 0; i < 2; i++)
		{
			DateTime sent = DateTime.Now;
			Host.Step(1f);
			Host.Step(1f);	// one heartbeat goes out in two one-second frames
			Stopwatch sw = Stopwatch.StartNew();
			while (gs.ping == ping && sw.ElapsedMilliseconds < 5000) Thread.Sleep(1);
			double most = (DateTime.Now - sent).TotalMilliseconds;
			Assert.InRange(gs.ping, (ping - 33) / 2, (float)(ping + most - 33) / 2);
			ping = gs.ping;
		}
	}
}
