using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// One message of the game's wire format, all little-endian. A packet starts with an Int32 holding
/// the length of the whole frame on the wire (this length field, the fields, and the CRC-32 that
/// frame() appends), so a packet being built reserves those four bytes before the first field.
/// A client message then carries its CMD_SEND code (NetCode.CLIENT_MSG_LEN_WITHOUT_CRC = 8 bytes of
/// header); a server reply carries its CMD_RECV and CMD_ERR codes. Strings are an Int32 byte count
/// followed by the bytes: ASCII for writeString, UTF-8 for writeUTF8String.
/// </summary>
public class Packet
{
	// Key and IV of writeDESString.
	private static readonly byte[] DES_KEY = Encoding.ASCII.GetBytes("tank1.0.");
	private static uint[] sCrcTable;

	protected byte[] mBuf;
	protected int mSize;
	protected int mPos;

	public Packet() : this(64)
	{
	}

	/// <summary>
	/// size is only the starting capacity: the buffer grows as fields are written.
	/// </summary>
	public Packet(int size)
	{
		mBuf = new byte[Math.Max(size, NetCode.CLIENT_MSG_LEN_WITHOUT_CRC)];
		mSize = sizeof(Int32);
		mPos = mSize;
	}

	/// <summary>
	/// A received packet, read from its start (the length field).
	/// </summary>
	public Packet(byte[] data, int size)
	{
		mBuf = data;
		mSize = size;
		mPos = 0;
	}

	public int size()
	{
		return mSize;
	}

	public int pos()
	{
		return mPos;
	}

	public byte[] bytes()
	{
		return mBuf;
	}

	private void reserve(int n)
	{
		if (mPos + n > mBuf.Length)
		{
			Array.Resize(ref mBuf, Math.Max(mBuf.Length * 2, mPos + n));
		}
	}

	public void writeBinary(byte[] data)
	{
		reserve(data.Length);
		Buffer.BlockCopy(data, 0, mBuf, mPos, data.Length);
		mPos += data.Length;
		mSize = Math.Max(mSize, mPos);
	}

	public void writeInt32(int v)
	{
		writeBinary(BitConverter.GetBytes(v));
	}

	public void writeInt8(int v)
	{
		writeBinary(new byte[] { (byte)v });
	}

	public void writeBool(bool v)
	{
		writeInt8(v ? 1 : 0);
	}

	public void writeFloat(float v)
	{
		writeBinary(BitConverter.GetBytes(v));
	}

	public void writeVector3(float x, float y, float z)
	{
		writeFloat(x);
		writeFloat(y);
		writeFloat(z);
	}

	public void writeVector4(float x, float y, float z, float w)
	{
		writeVector3(x, y, z);
		writeFloat(w);
	}

	private void writeBytesWithLength(byte[] data)
	{
		writeInt32(data.Length);
		writeBinary(data);
	}

	public void writeString(string s)
	{
		writeBytesWithLength(Encoding.ASCII.GetBytes(s));
	}

	public void writeUTF8String(string s)
	{
		writeBytesWithLength(Encoding.UTF8.GetBytes(s));
	}

	/// <summary>
	/// The UTF-8 bytes of s encrypted with DES (CBC, PKCS7), written with their length.
	/// </summary>
	public void writeDESString(string s)
	{
		using (DES des = DES.Create())
		{
			des.Key = DES_KEY;
			des.IV = DES_KEY;
			byte[] plain = Encoding.UTF8.GetBytes(s);
			writeBytesWithLength(des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	private int take(int n)
	{
		if (mPos + n > mSize)
		{
			throw new IndexOutOfRangeException("Packet read past its end: pos " + mPos + " + " + n + " > size " + mSize);
		}
		int at = mPos;
		mPos += n;
		return at;
	}

	public int readInt32()
	{
		return BitConverter.ToInt32(mBuf, take(4));
	}

	public int readInt8()
	{
		return (sbyte)mBuf[take(1)];
	}

	public bool readBool()
	{
		return mBuf[take(1)] != 0;
	}

	public float readFloat()
	{
		return BitConverter.ToSingle(mBuf, take(4));
	}

	public string readString()
	{
		int n = readInt32();
		return Encoding.ASCII.GetString(mBuf, take(n), n);
	}

	public string readUTF8String()
	{
		int n = readInt32();
		return Encoding.UTF8.GetString(mBuf, take(n), n);
	}

	/// <summary>
	/// The packet's frame on the wire: its bytes, the length field set to the frame's length,
	/// followed by the CRC-32 (IEEE) of those bytes.
	/// </summary>
	public byte[] frame()
	{
		byte[] frame = new byte[mSize + 4];
		Buffer.BlockCopy(mBuf, 0, frame, 0, mSize);
		Buffer.BlockCopy(BitConverter.GetBytes(mSize + 4), 0, frame, 0, 4);
		Buffer.BlockCopy(BitConverter.GetBytes(crc32(frame, mSize)), 0, frame, mSize, 4);
		return frame;
	}

	/// <summary>
	/// Reads one frame from the stream: its packet, or null when the CRC does not match. Throws
	/// when the line closes or the length is impossible.
	/// </summary>
	public static Packet read(Stream stream)
	{
		byte[] head = new byte[4];
		readFully(stream, head, 0, 4);
		int len = BitConverter.ToInt32(head, 0);
		if (len < 12)
		{
			throw new IOException("bad frame length " + len);
		}
		byte[] data = new byte[len];
		Buffer.BlockCopy(head, 0, data, 0, 4);
		readFully(stream, data, 4, len - 4);
		int size = len - 4;
		return crc32(data, size) == BitConverter.ToUInt32(data, size) ? new Packet(data, size) : null;
	}

	private static void readFully(Stream stream, byte[] buf, int off, int n)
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
