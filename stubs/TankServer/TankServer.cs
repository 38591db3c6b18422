// Stand-in of the game's server: accepts connections on 127.0.0.1, receives each on a thread of its own
// (frames read and written through the game's Packet) and answers each request on one thread.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public partial class TankServer
{
	/// <summary>
	/// An owned item; a timed one (VIP card, skins) lasts until its time, which the game reads as
	/// days left.
	/// </summary>
	public class Slot
	{
		public int tmpl, num;
		public bool used;
		public DateTime until = DateTime.MaxValue;
		public float life { get { return until == DateTime.MaxValue ? 0 : (float)Math.Max(0, (until - DateTime.Now).TotalDays); } }
	}

	public class Account
	{
		public int id, money, gold, exp, level = 1, kills, signDays, bulletType;
		// Battle records, added at each round's end: deaths, rounds, rounds won, rounds without a
		// death, the most damage and kills of one round; per ship: rounds, won, damage, kills.
		public int deaths, battles, wins, survived, maxKills;
		public float damages, maxDamage;
		public Dictionary<int, float[]> ships = new Dictionary<int, float[]>();
		public string name, pwd, mail, country, legion = string.Empty;
		public DateTime lastSign;
		public List<Slot> items = new List<Slot>();
		// Per tank: level * 10 + used level of each of the four parts.
		public Dictionary<int, int[]> parts = new Dictionary<int, int[]>();
		public Client client;
	}

	public class Client
	{
		public TcpClient tcp;
		public Queue<Packet> recv = new Queue<Packet>();
		public Account acct;
		public volatile bool closed;
		public int chatRoom;
		public Room room;
	}

	private delegate void Handler(Client c, Packet pkt);

	public int Port { get; private set; }
	public readonly ServerData data;

	private TcpListener mListener;
	private Thread mThread;
	private volatile bool mRunning;
	private List<Client> mClients = new List<Client>();
	private Dictionary<NetCode.CMD_SEND, Handler> mHandlers = new Dictionary<NetCode.CMD_SEND, Handler>();
	private Dictionary<string, Account> mAccounts = new Dictionary<string, Account>();
	private Dictionary<int, Account> mAccountsById = new Dictionary<int, Account>();
	private int mNextId = 1;

	public TankServer(int port, ServerData d)
	{
		Port = port;
		data = d;
		addLobbyHandlers();
		addRoomHandlers();
		// The load-test bots' accounts (NetTester logs in as testName and its slot, with no password).
		for (int i = 0; i < d.testers; i++)
			newAccount(NetTester.testName + i, string.Empty, string.Empty);
	}

	public void Start()
	{
		mListener = new TcpListener(IPAddress.Loopback, Port);
		mListener.Start();
		Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
		mRunning = true;
		mThread = new Thread(run);
		mThread.IsBackground = true;
		mThread.Start();
	}

	public void Stop()
	{
		mRunning = false;
		mThread.Join();
		mListener.Stop();
		foreach (Client c in mClients)
			c.tcp.Close();
	}

	private void run()
	{
		while (mRunning)
		{
			while (mListener.Pending())
			{
				Client c = new Client();
				c.tcp = mListener.AcceptTcpClient();
				Thread t = new Thread(() => receive(c));
				t.IsBackground = true;
				t.Start();
				mClients.Add(c);
			}
			foreach (Client c in mClients.ToArray())
			{
				for (Packet pkt = next(c); pkt != null; pkt = next(c))
				{
					handle(c, pkt);
				}
				if (c.closed)
				{
					leave(c);
				}
			}
			tickRounds();
			Thread.Sleep(2);
		}
	}

	/// <summary>
	/// A client's receiving thread: queues the packet of each frame until the line closes.
	/// </summary>
	private static void receive(Client c)
	{
		try
		{
			while (true)
			{
				Packet pkt = Packet.read(c.tcp.GetStream());
				if (pkt == null)
					continue;
				lock (c.recv)
					c.recv.Enqueue(pkt);
			}
		}
		catch (Exception)
		{
			c.closed = true;
			c.tcp.Close();
		}
	}

	private static Packet next(Client c)
	{
		lock (c.recv)
			return c.recv.Count > 0 ? c.recv.Dequeue() : null;
	}

	private void handle(Client c, Packet pkt)
	{
		pkt.readInt32();
		NetCode.CMD_SEND cmd = (NetCode.CMD_SEND)pkt.readInt32();
		Handler h;
		if (!mHandlers.TryGetValue(cmd, out h))
		{
			Console.WriteLine("[TankServer] no handler for " + cmd);
			return;
		}
		try
		{
			h(c, pkt);
		}
		catch (Exception e)
		{
			Console.WriteLine("[TankServer] " + cmd + " failed: " + e);
		}
	}

	private void leave(Client c)
	{
		exitRoom(c);
		if (c.acct != null && c.acct.client == c)
			c.acct.client = null;
		c.acct = null;
		mClients.Remove(c);
	}

	/// <summary>
	/// A reply: after the length field, its CMD_RECV code and CMD_ERR code.
	/// </summary>
	private static Packet reply(NetCode.CMD_RECV cmd, NetCode.CMD_ERR err = NetCode.CMD_ERR.OK)
	{
		Packet p = new Packet();
		p.writeInt32((int)cmd);
		p.writeInt32((int)err);
		return p;
	}

	private static void send(Client c, Packet p)
	{
		if (c == null || c.closed)
			return;
		byte[] frame = p.frame();
		try
		{
			c.tcp.GetStream().Write(frame, 0, frame.Length);
		}
		catch (Exception e)
		{
			Console.WriteLine("[TankServer] send failed: " + e.Message);
		}
	}

	/// <summary>
	/// The account a request's player id names, which must be the one logged in on this connection.
	/// </summary>
	private static Account me(Client c, int id)
	{
		return (c.acct != null && c.acct.id == id) ? c.acct : null;
	}

	private Account findAccount(string name)
	{
		Account a;
		return mAccounts.TryGetValue(name, out a) ? a : null;
	}

	private IEnumerable<Client> online()
	{
		foreach (Client c in mClients)
			if (c.acct != null && !c.closed)
				yield return c;
	}
}
