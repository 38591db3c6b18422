// Stand-in of the game's server, entry point: `dotnet run --project stubs/TankServer -- PORT`.
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 0;
		TankServer server = new TankServer(port, ServerData.Load(ServerData.DefaultPath()));
		server.Start();
		Console.WriteLine("TankServer listening on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}
}
