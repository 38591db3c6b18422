// Stand-in of the game's server: rooms (quick join, join, exit, room list and info); their round is in TankServer.Round.cs.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class TankServer
{
	public class Room
	{
		public int id, mode, map, maxNum, totalTime, killsLimit, state;
		public DateTime started = DateTime.Now;
		public List<Client> players = new List<Client>();
		public Dictionary<Client, int> teams = new Dictionary<Client, int>();
		// The round: kills of teams 1 and 2, the players in the scene, bonus boxes (id: aura), land
		// mines (id: owner and place), auras on players; ids of boxes, mines and auras are one count.
		public int[] kills = new int[2];
		public int nextId;
		public Dictionary<Client, Fighter> fighters = new Dictionary<Client, Fighter>();
		public Dictionary<int, int> boxes = new Dictionary<int, int>();
		public Dictionary<int, KeyValuePair<Fighter, UnityEngine.Vector3>> mines = new Dictionary<int, KeyValuePair<Fighter, UnityEngine.Vector3>>();
		public List<Aura> auras = new List<Aura>();
	}

	public class Aura { public Fighter f; public int id; public ServerData.Aura def; public DateTime until; }

	private List<Room> mRooms = new List<Room>();

	private void addRoomHandlers()
	{
		mHandlers[NetCode.CMD_SEND.USER_MASTER_QUICK_JOIN_ROOM] = (c, p) => quickJoin(c, p, 0);
		mHandlers[NetCode.CMD_SEND.QUICK_JOIN_ROOM_TEAM] = (c, p) => quickJoin(c, p, (int)RoomMode.TDWJS);
		mHandlers[NetCode.CMD_SEND.QUICK_JOIN_ROOM_DIE] = (c, p) => quickJoin(c, p, (int)RoomMode.HZ);
		mHandlers[NetCode.CMD_SEND.USER_MASTER_JOIN_ROOM] = onJoinRoom;
		mHandlers[NetCode.CMD_SEND.USER_EXIT_ROOM] = (c, p) => { if (me(c, p.readInt32()) != null) exitRoom(c); };
		mHandlers[NetCode.CMD_SEND.USER_MASTER_EXIT_ROOM] = (c, p) => { if (me(c, p.readInt32()) != null) exitRoom(c); };
		mHandlers[NetCode.CMD_SEND.USER_REQ_ROOM_LIST] = onRoomList;
		mHandlers[NetCode.CMD_SEND.REQ_ROOM_INFO] = onRoomInfo;
		addRoundHandlers();
	}

	/// <summary>
	/// Joins the first room of the mode (any mode for 0) with a free place, or opens a new one.
	/// </summary>
	private void quickJoin(Client c, Packet pkt, int mode)
	{
		Account a = me(c, pkt.readInt32());
		pkt.readUTF8String();
		if (a == null)
			return;
		Room room = mRooms.FirstOrDefault(r => (mode == 0 || r.mode == mode) && r.players.Count < r.maxNum);
		if (room == null)
			room = openRoom(mode == 0 ? data.roomModes.Keys.First() : mode);
		joinRoom(c, room);
	}

	private Room openRoom(int mode)
	{
		int[] m = data.roomModes[mode];
		Room room = new Room { id = mRooms.Count == 0 ? 1 : mRooms.Max(r => r.id) + 1, mode = mode, map = m[0], maxNum = m[1], totalTime = m[2], killsLimit = m[3] };
		mRooms.Add(room);
		return room;
	}

	private void onJoinRoom(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		int id = pkt.readInt32();
		pkt.readUTF8String();
		if (a == null)
			return;
		Room room = mRooms.Find(r => r.id == id);
		if (room == null || room.players.Count >= room.maxNum)
		{
			send(c, reply(NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM, room == null ? NetCode.CMD_ERR.NO_FIND_ROOM : NetCode.CMD_ERR.ROOM_FULL));
			return;
		}
		joinRoom(c, room);
	}

	/// <summary>
	/// In a team mode the player goes to the smaller team, numbered 1 or 2 as the game reads them
	/// (a ship's layer is team + 7, the team layers being 8 and 9); in a death match all are team 1
	/// (the game puts the others on layer 9). The answer tells the player its room, team, mode, map
	/// and tank.
	/// </summary>
	private void joinRoom(Client c, Room room)
	{
		exitRoom(c);
		int team = room.mode == (int)RoomMode.HZ ? 1 : (room.teams.Values.Count(t => t == 1) <= room.teams.Values.Count(t => t == 2) ? 1 : 2);
		room.players.Add(c);
		room.teams[c] = team;
		c.room = room;
		Account a = c.acct;
		ServerData.Tank t = tankOf(equippedMesh(a));
		Packet r = reply(NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM);
		r.writeInt32(a.id);
		r.writeInt32(room.id);
		r.writeInt8(team);
		r.writeUTF8String(a.name);
		r.writeString(a.country);
		r.writeInt8(room.mode);
		r.writeInt8(room.map);
		r.writeInt8(0);
		r.writeFloat(t.hp);
		r.writeFloat(t.hp);
		r.writeFloat(t.arm);
		r.writeFloat(t.dmg);
		r.writeFloat(t.speed);
		send(c, r);
	}

	/// <summary>
	/// Leaves the room, telling the others; an empty room is closed.
	/// </summary>
	private void exitRoom(Client c)
	{
		Room room = c.room;
		if (room == null)
			return;
		c.room = null;
		room.players.Remove(c);
		room.teams.Remove(c);
		room.auras.RemoveAll(a => a.f.c == c);
		foreach (int id in room.mines.Where(m => m.Value.Key.c == c).Select(m => m.Key).ToList())
			room.mines.Remove(id);
		room.fighters.Remove(c);
		if (c.acct != null)
		{
			Packet r = reply(NetCode.CMD_RECV.USER_EXIT_ROOM);
			r.writeInt32(c.acct.id);
			foreach (Client o in room.players)
				send(o, r);
		}
		if (room.players.Count == 0)
			mRooms.Remove(room);
	}

	/// <summary>
	/// Rooms from start to end as one page (mode 1: the last page).
	/// </summary>
	private void onRoomList(Client c, Packet pkt)
	{
		pkt.readInt32();
		int start = pkt.readInt32();
		int end = pkt.readInt32();
		List<Room> page = mRooms.Skip(start).Take(Math.Max(0, end - start)).ToList();
		Packet r = reply(NetCode.CMD_RECV.USER_ROOM_LIST);
		r.writeInt32(page.Count);
		r.writeInt32(1);
		foreach (Room room in page)
		{
			r.writeInt8(room.id);
			r.writeInt8(room.players.Count);
			r.writeInt8(room.maxNum);
			r.writeInt8(room.mode);
			r.writeInt8(room.map);
		}
		send(c, r);
	}

	private void onRoomInfo(Client c, Packet pkt)
	{
		pkt.readInt32();
		int id = pkt.readInt32();
		Room room = mRooms.Find(r => r.id == id);
		if (room == null)
		{
			send(c, reply(NetCode.CMD_RECV.RSP_ROOM_INFO, NetCode.CMD_ERR.NO_FIND_ROOM));
			return;
		}
		Packet r = reply(NetCode.CMD_RECV.RSP_ROOM_INFO);
		r.writeInt8(room.map);
		r.writeInt8(room.state);
		r.writeInt8(room.mode);
		r.writeFloat(Math.Max(0, room.totalTime - (float)(DateTime.Now - room.started).TotalSeconds));
		r.writeInt8(room.teams.Values.Count(t => t == 1));
		r.writeInt8(room.teams.Values.Count(t => t == 2));
		r.writeInt32(room.players.Count);
		foreach (Client o in room.players)
		{
			r.writeUTF8String(o.acct.name);
			r.writeInt8(room.teams[o]);
			r.writeInt32(equippedMesh(o.acct));
		}
		send(c, r);
	}
}
