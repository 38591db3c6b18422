using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// A TCP connection speaking the Packet wire format (Packet.frame and Packet.read). connect()
/// returns at once and connects on a thread of its own, which raises onConnectOK (or
/// onConnectFailed) and then receives; onDisconnected comes from that thread too, so an owner that
/// touches the engine hands these three to its main thread. The heartbeat echo is handed to
/// onReadPacket on that receiving thread, so the ping is measured when it arrives; every other
/// packet is queued for handlePacket(), which the owner calls on the main thread. Frames are
/// written by a sending thread of the connection, in the order sent.
/// </summary>
public class TCPConnecter
{
	public delegate void ReceiveCallBack(Packet pkt);
	public delegate void NetCallBack();

	public event ReceiveCallBack onReadPacket;
	public event NetCallBack onDisconnected;
	public event NetCallBack onConnectOK;
	public event NetCallBack onConnectFailed;

	private volatile TcpClient mClient;
	private volatile NetworkStream mStream;
	private Queue<Packet> mRecvQueue = new Queue<Packet>();
	// Frames waiting for the sending thread; locked, and waited on by it and by sendAndBlock.
	private Queue<byte[]> mSendQueue = new Queue<byte[]>();
	private bool mWriting;
	private volatile bool mClosed = true;

	public TCPConnecter()
	{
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
			NetworkStream stream;
			try
			{
				client.Connect(addr, port);
				stream = client.GetStream();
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
			lock (mSendQueue)
			{
				if (client != mClient || mClosed)
				{
					client.Close();
					return;
				}
				mStream = stream;
			}
			startThread(() => sendLoop(stream));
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
	/// Queues the packet's frame for writing and returns; frames go out in the order sent. Dropped
	/// while not connected.
	/// </summary>
	public void send(Packet pkt)
	{
		byte[] frame = pkt.frame();
		lock (mSendQueue)
		{
			if (mStream == null)
				return;
			mSendQueue.Enqueue(frame);
			Monitor.PulseAll(mSendQueue);
		}
	}

	/// <summary>
	/// Returns once the packet's frame (and every frame sent before it) is written, or the
	/// connection is closed.
	/// </summary>
	public void sendAndBlock(Packet pkt)
	{
		lock (mSendQueue)
		{
			send(pkt);
			while ((mSendQueue.Count > 0 || mWriting) && mStream != null)
				Monitor.Wait(mSendQueue);
		}
	}

	/// <summary>
	/// The sending thread of one connection: writes the queued frames until the connection's stream
	/// is no longer the current one.
	/// </summary>
	private void sendLoop(NetworkStream stream)
	{
		while (true)
		{
			byte[] frame;
			lock (mSendQueue)
			{
				mWriting = false;
				Monitor.PulseAll(mSendQueue);
				while (stream == mStream && mSendQueue.Count == 0)
					Monitor.Wait(mSendQueue);
				if (stream != mStream)
					return;
				frame = mSendQueue.Dequeue();
				mWriting = true;
			}
			try
			{
				stream.Write(frame, 0, frame.Length);
			}
			catch (Exception e)
			{
				Debuger.Log("[TCPConnecter] send failed: " + e.Message);
			}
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
		lock (mSendQueue)
		{
			mStream = null;
			mSendQueue.Clear();
			Monitor.PulseAll(mSendQueue);
		}
	}

	private void receiveLoop()
	{
		TcpClient client = mClient;
		NetworkStream stream = mStream;
		try
		{
			while (true)
			{
				Packet pkt = Packet.read(stream);
				if (pkt == null)
				{
					Debuger.Log("[TCPConnecter] CRC mismatch, packet dropped");
					continue;
				}
				if (BitConverter.ToInt32(pkt.bytes(), 4) == (int)NetCode.CMD_RECV.USER_HEART_BEAT)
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
}
