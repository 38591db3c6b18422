using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Buffers.Binary;

/// <summary>
/// A TCP connection speaking the Packet wire format: each frame is the packet's bytes, starting
/// with their Int32 length field, followed by the little-endian CRC-32 (IEEE) of those bytes; the
/// length counts the whole frame. connect() returns at once and connects on a thread of its own,
/// which raises onConnectOK (or onConnectFailed) and then receives. The heartbeat echo is handed to
/// onReadPacket on that receiving thread, so the ping is measured when it arrives; every other
/// packet is queued for handlePacket(), which the owner calls on the main thread.
/// </summary>
public class TCPConnecter
{
	public delegate void ReceiveCallBack(Packet pkt);
	public delegate void NetCallBack();

	public event ReceiveCallBack onReadPacket;
	public event NetCallBack onDisconnected;
	public event NetCallBack onConnectOK;
	public event NetCallBack onConnectFailed;

	private static uint[] sCrcTable;

	private volatile TcpClient mClient;
	private volatile NetworkStream mStream;
	private Queue<Packet> mRecvQueue = new Queue<Packet>();
	private Task mSending = Task.CompletedTask;
	private object mSendLock = new object();
	private volatile bool mClosed = true;

	public TCPConnecter()
	{
	}

	/// <summary>
	/// Wraps a connection already accepted (the server's side) and starts receiving on it.
	/// </summary>
	public TCPConnecter(TcpClient accepted)
	{
		mClient = accepted;
		mStream = accepted.GetStream();
		mClosed = false;
		startThread(receiveLoop);
	}

	/// <summary>
	/// False when the address cannot be tried at all; otherwise the result comes later through
	/// onConnectOK or onConnectFailed.
	/// </summary>
	public bool connect(string ip, int port)
	{
		disconnect();
		System.Net.IPAddress addr;
		if (!System.Net.IPAddress.TryParse(ip, out addr) || port <= 0 || port > 65535)
		{
			return false;
		}
		TcpClient client = new TcpClient(addr.AddressFamily);
		client.NoDelay = true;
		lock (mRecvQueue)
		{
			mRecvQueue.Clear();
		}
		mClient = client;
		mClosed = false;
		startThread(() =>
		{
			try
			{
				client.Connect(addr, port);
				mStream = client.GetStream();
			}
			catch (Exception e)
			{
				Debuger.Log("[TCPConnecter] connect " + ip + ":" + port + " failed: " + e.Message);
				if (client == mClient && !mClosed)
				{
					mClosed = true;
					client.Close();
					if (onConnectFailed != null)
						onConnectFailed();
				}
				return;
			}
			if (client != mClient || mClosed)
			{
				client.Close();
				return;
			}
			if (onConnectOK != null)
				onConnectOK();
			receiveLoop();
		});
		return true;
	}

	private static void startThread(ThreadStart run)
	{
		Thread t = new Thread(run);
		t.IsBackground = true;
		t.Start();
	}

	/// <summary>
	/// Queues the packet's frame for writing and returns; frames go out in the order sent.
	/// </summary>
	public void send(Packet pkt)
	{
		queueFrame(pkt);
	}

	/// <summary>
	/// Returns once the packet's frame (and every frame sent before it) is written.
	/// </summary>
	public void sendAndBlock(Packet pkt)
	{
		queueFrame(pkt).Wait();
	}

	private Task queueFrame(Packet pkt)
	{
		byte[] frame = makeFrame(pkt);
		lock (mSendLock)
		{
			NetworkStream stream = mStream;
			mSending = mSending.ContinueWith(t =>
			{
				if (stream == null)
					return;
				try
				{
					stream.Write(frame, 0, frame.Length);
				}
				catch (Exception e)
				{
					Debuger.Log("[TCPConnecter] send failed: " + e.Message);
				}
			}, TaskScheduler.Default);
			return mSending;
		}
	}

	/// <summary>
	/// One received packet per call, or null when none is waiting.
	/// </summary>
	public Packet handlePacket()
	{
		lock (mRecvQueue)
		{
			return mRecvQueue.Count > 0 ? mRecvQueue.Dequeue() : null;
		}
	}

	/// <summary>
	/// Closes the connection; safe when already closed. A local close raises no onDisconnected.
	/// </summary>
	public void disconnect()
	{
		mClosed = true;
		if (mClient != null)
		{
			mClient.Close();
		}
		mStream = null;
	}

	private void receiveLoop()
	{
		TcpClient client = mClient;
		NetworkStream stream = mStream;
		try
		{
			byte[] head = new byte[4];
			while (true)
			{
				readFully(stream, head, 0, 4);
				int len = BinaryPrimitives.ReadInt32LittleEndian(head);
				if (len < 12)
				{
					throw new IOException("bad frame length " + len);
				}
				byte[] data = new byte[len];
				Buffer.BlockCopy(head, 0, data, 0, 4);
				readFully(stream, data, 4, len - 4);
				int size = len - 4;
				if (crc32(data, size) != BinaryPrimitives.ReadUInt32LittleEndian(new ReadOnlySpan<byte>(data, size, 4)))
				{
					Debuger.Log("[TCPConnecter] CRC mismatch, packet dropped");
					continue;
				}
				Packet pkt = new Packet(data, size);
				if (BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(data, 4, 4)) == (int)NetCode.CMD_RECV.USER_HEART_BEAT)
				{
					if (onReadPacket != null)
						onReadPacket(pkt);
					continue;
				}
				lock (mRecvQueue)
				{
					mRecvQueue.Enqueue(pkt);
				}
			}
		}
		catch (Exception e)
		{
			if (client != mClient || mClosed)
				return;
			Debuger.Log("[TCPConnecter] connection lost: " + e.Message);
			mClosed = true;
			client.Close();
			if (onDisconnected != null)
				onDisconnected();
		}
	}

	private static void readFully(NetworkStream stream, byte[] buf, int off, int n)
	{
		while (n > 0)
		{
			int got = stream.Read(buf, off, n);
			if (got <= 0)
				throw new EndOfStreamException("closed by peer");
			off += got;
			n -= got;
		}
	}

	private static byte[] makeFrame(Packet pkt)
	{
		int size = pkt.size();
		byte[] frame = new byte[size + 4];
		Buffer.BlockCopy(pkt.bytes(), 0, frame, 0, size);
		BinaryPrimitives.WriteInt32LittleEndian(frame, size + 4);
		BinaryPrimitives.WriteUInt32LittleEndian(new Span<byte>(frame, size, 4), crc32(frame, size));
		return frame;
	}

	private static uint crc32(byte[] data, int n)
	{
		if (sCrcTable == null)
		{
			uint[] table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[i] = c;
			}
			sCrcTable = table;
		}
		uint crc = 0xFFFFFFFFu;
		for (int i = 0; i < n; i++)
			crc = sCrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
		return crc ^ 0xFFFFFFFFu;
	}
}
