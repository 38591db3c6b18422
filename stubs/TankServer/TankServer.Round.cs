// Stand-in of the game's server: a room's round (enter scene, moves, shots and hits, deaths, respawns, boxes, mines, auras, round over).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class TankServer
{
	/// <summary>
	/// A player in a room's round: its tank's stats (its own copy, which auras change), its last
	/// reported place and its score.
	/// </summary>
	public class Fighter
	{
		public Client c;
		public ServerData.Tank t;
		public int team, mesh, skin, kills, deaths;
		public float hp, damages;
		public bool dead;
		public DateTime died;
		public Vector3 pos;
		public Quaternion rot = Quaternion.identity;
	}

	// An explosion hits the enemies within this distance: a shell meeting a hull is reported where it
	// was at the start of that frame, up to half a hull's length (20) and a frame's flight (500 a
	// second, 25 in a frame of 0.05 s) from the ship's centre, which a moving ship's last reported
	// place may miss by a few more. An aura lasts as the game's own (20 s). A dead tank comes back
	// after ServerData's respawn time.
	private const float HIT_RANGE = 50f, AURA_LIFE = 20f;

	private void addRoundHandlers()
	{
		mHandlers[NetCode.CMD_SEND.USER_ENTER_SCENE] = onEnterScene;
		mHandlers[NetCode.CMD_SEND.USER_MOVE_START] = (c, p) => relay(c, p, NetCode.CMD_RECV.USER_MOVE_START, 64, (f, q) => { q.readFloat(); f.pos = vec(q); });
		mHandlers[NetCode.CMD_SEND.USER_MOVE_END] = (c, p) => relay(c, p, NetCode.CMD_RECV.USER_MOVE_END, 32, (f, q) => { f.pos = vec(q); f.rot = new Quaternion(q.readFloat(), q.readFloat(), q.readFloat(), q.readFloat()); });
		mHandlers[NetCode.CMD_SEND.USER_AIM_ROT] = (c, p) => relay(c, p, NetCode.CMD_RECV.USER_AIM_ROT, 20, null);
		// A shot goes back to the shooter too: its shells are launched by the echo (FireCtrl.autoFire).
		mHandlers[NetCode.CMD_SEND.USER_ONE_SHOOT] = (c, p) => relay(c, p, NetCode.CMD_RECV.USER_ONE_SHOOT, 60, null, true);
		mHandlers[NetCode.CMD_SEND.SWITCHTURRET] = (c, p) => relay(c, p, NetCode.CMD_RECV.RSP_SWITCHTURRET, 8, null);
		mHandlers[NetCode.CMD_SEND.USER_BOMB_EXPLODE] = onBombExplode;
		mHandlers[NetCode.CMD_SEND.USER_BUY_RELIVE] = onBuyRelive;
		mHandlers[NetCode.CMD_SEND.USER_USE_ACTBAR] = onUseActBar;
		mHandlers[NetCode.CMD_SEND.USER_USE_BONUSBOX] = onUseBonusBox;
		mHandlers[NetCode.CMD_SEND.USER_USE_LANDMINE] = (c, p) => explodeMine(c, p, false);
		mHandlers[NetCode.CMD_SEND.USER_COLLIDE_LANDMINE] = (c, p) => explodeMine(c, p, true);
	}

	private static Vector3 vec(Packet p)
	{
		return new Vector3(p.readFloat(), p.readFloat(), p.readFloat());
	}

	private static void writeVec(Packet r, Vector3 v)
	{
		r.writeVector3(v.x, v.y, v.z);
	}

	/// <summary>
	/// The sender's fighter, when the request's player id is its own and it is in a round.
	/// </summary>
	private static Fighter fighter(Client c, Packet pkt)
	{
		Fighter f;
		return me(c, pkt.readInt32()) != null && c.room != null && c.room.fighters.TryGetValue(c, out f) ? f : null;
	}

	private static void toRoom(Room room, Packet r, Client except = null)
	{
		foreach (Client o in room.players)
			if (o != except)
				send(o, r);
	}

	/// <summary>
	/// A message whose reply is its own body (the sender's id and n bytes in all) goes to the others
	/// of the room (or all) as is; read notes what the server keeps of it.
	/// </summary>
	private void relay(Client c, Packet pkt, NetCode.CMD_RECV cmd, int n, Action<Fighter, Packet> read, bool all = false)
	{
		int start = pkt.pos();
		Fighter f = fighter(c, pkt);
		if (f == null)
			return;
		if (read != null)
			read(f, pkt);
		byte[] body = new byte[n];
		Array.Copy(pkt.bytes(), start, body, 0, n);
		Packet r = reply(cmd);
		r.writeBinary(body);
		toRoom(c.room, r, all ? null : c);
	}

	/// <summary>
	/// The player enters the battle scene with its mesh and skin (those it owns, else its ship and the
	/// starting skin): the round starts if it has not, the room hears of the player, and the player
	/// of those already in and of the round.
	/// </summary>
	private void onEnterScene(Client c, Packet pkt)
	{
		Account a = me(c, pkt.readInt32());
		Room room = c.room;
		if (a == null || room == null)
			return;
		int mesh = pkt.readInt32(), skin = pkt.readInt32();
		mesh = a.items.Exists(s => s.tmpl == mesh) ? mesh : equippedMesh(a);
		skin = a.items.Exists(s => s.tmpl == skin) ? skin : data.startSkin;
		Fighter f = new Fighter { c = c, team = room.teams[c], mesh = mesh, skin = skin, t = tankOf(mesh).Copy() };
		f.hp = f.t.hp;
		f.pos = spawn(room, c);
		room.fighters[c] = f;
		if (room.state == 0)
			startRound(room);
		toRoom(room, enterScene(room, f));
		foreach (Fighter o in room.fighters.Values)
			if (o != f)
				send(c, enterScene(room, o));
		Packet r = reply(NetCode.CMD_RECV.USER_ROUND_START);
		r.writeInt32(room.id);
		r.writeInt32(room.mode);
		r.writeInt32(room.kills[0]);
		r.writeInt32(room.kills[1]);
		r.writeInt32(room.killsLimit);
		r.writeFloat(room.totalTime);
		r.writeFloat(Math.Max(0, room.totalTime - (float)(DateTime.Now - room.started).TotalSeconds));
		r.writeInt32(room.boxes.Count);
		foreach (KeyValuePair<int, int> b in room.boxes)
			writeBox(r, room, b.Key);
		r.writeInt32(room.mines.Count);
		foreach (int id in room.mines.Keys)
			writeMine(r, room, id);
		send(c, r);
	}

	// The map's spawn points, 300 apart in a row, one for each player of the room.
	private static Vector3 spawn(Room room, Client c)
	{
		return new Vector3(300f * room.players.IndexOf(c), 0f, 0f);
	}

	/// <summary>
	/// A new round: no kills, one bonus box of each aura sold in battle.
	/// </summary>
	private void startRound(Room room)
	{
		room.state = 1;
		room.started = DateTime.Now;
		room.kills = new int[2];
		foreach (int[] aura in data.battleAuras)
			room.boxes[++room.nextId] = aura[3];
	}

	private static void writeBox(Packet r, Room room, int id)
	{
		r.writeInt32(id);
		r.writeInt32(room.boxes[id]);
		r.writeInt32(room.boxes[id]);
		r.writeFloat(room.totalTime);
		writeVec(r, new Vector3(10f * id, 0f, 50f));
	}

	private static void writeMine(Packet r, Room room, int id)
	{
		Fighter owner = room.mines[id].Key;
		r.writeInt32(id);
		r.writeInt32(6);
		r.writeInt32(owner.c.acct.id);
		r.writeInt32(owner.team);
		writeVec(r, room.mines[id].Value);
	}

	private static Packet enterScene(Room room, Fighter f)
	{
		Account a = f.c.acct;
		Packet r = reply(NetCode.CMD_RECV.USER_ENTER_SCENE);
		r.writeInt32(a.id);
		r.writeInt8(room.id);
		r.writeInt8(f.team);
		r.writeUTF8String(a.name);
		r.writeString(a.country);
		writeVec(r, f.pos);
		r.writeVector4(f.rot.x, f.rot.y, f.rot.z, f.rot.w);
		r.writeInt32(f.kills);
		r.writeInt32(f.deaths);
		r.writeInt8(a.level);
		r.writeInt8(0);
		writeStats(r, f);
		r.writeInt32(f.mesh);
		r.writeInt32(f.skin);
		r.writeInt8(a.level);
		return r;
	}

	private static void writeStats(Packet r, Fighter f)
	{
		r.writeFloat(f.hp);
		r.writeFloat(f.t.hp);
		r.writeFloat(f.t.arm);
		r.writeFloat(f.t.dmg);
		r.writeFloat(f.t.speed);
	}

	private static Packet plyData(Fighter f)
	{
		Packet r = reply(NetCode.CMD_RECV.USER_PLY_DATA);
		r.writeInt32(f.c.acct.id);
		r.writeInt32(f.mesh);
		writeStats(r, f);
		r.writeInt32(f.kills);
		r.writeInt32(f.deaths);
		r.writeFloat(f.damages);
		return r;
	}

	/// <summary>
	/// A shell of the sender's burst: the others see it, and it hits.
	/// </summary>
	private void onBombExplode(Client c, Packet pkt)
	{
		Fighter f = fighter(c, pkt);
		if (f == null || f.dead)
			return;
		int missile = pkt.readInt32();
		Vector3 p = vec(pkt);
		Packet r = reply(NetCode.CMD_RECV.GAME_BOOM_EXPLODE);
		r.writeInt32(c.acct.id);
		r.writeInt32(missile);
		writeVec(r, p);
		toRoom(c.room, r, c);
		hit(c.room, f, p, false);
	}

	/// <summary>
	/// Every living enemy of the attacker within HIT_RANGE of p loses the attacker's damage; at
	/// zero health it dies, the kill is counted and the round may end on the kill limit.
	/// </summary>
	private void hit(Room room, Fighter att, Vector3 p, bool landmine)
	{
		foreach (Fighter f in room.fighters.Values.ToList())
		{
			if (f == att || f.dead || (room.mode != (int)RoomMode.HZ && f.team == att.team) || (f.pos - p).magnitude > HIT_RANGE)
				continue;
			f.hp = Math.Max(0, f.hp - att.t.dmg);
			att.damages += att.t.dmg;
			if (f.hp <= 0)
			{
				f.dead = true;
				f.died = DateTime.Now;
				f.deaths++;
				att.kills++;
				room.kills[att.team - 1]++;
			}
			toRoom(room, plyData(f));
			if (!f.dead)
				continue;
			Packet r = reply(NetCode.CMD_RECV.USER_PLY_DEATH);
			r.writeBool(landmine);
			r.writeInt32(att.c.acct.id);
			r.writeInt32(data.killMoney);
			r.writeInt32(1);
			r.writeInt32(f.c.acct.id);
			r.writeInt32(data.killExp);
			toRoom(room, r);
			if ((room.mode == (int)RoomMode.HZ ? att.kills : room.kills[att.team - 1]) >= room.killsLimit)
			{
				roundOver(room);
				return;
			}
		}
	}

	/// <summary>
	/// A dead player's bought relive: back at once.
	/// </summary>
	private void onBuyRelive(Client c, Packet pkt)
	{
		Fighter f = fighter(c, pkt);
		if (f != null && f.dead)
			respawn(c, f, true);
	}

	/// <summary>
	/// The dead come back (by the server's timer, or bought) at full health at their spawn.
	/// </summary>
	private void respawn(Client c, Fighter f, bool bought)
	{
		f.dead = false;
		f.hp = f.t.hp;
		f.pos = spawn(c.room, c);
		f.rot = Quaternion.identity;
		Packet r;
		if (bought)
		{
			r = reply(NetCode.CMD_RECV.USER_BUY_RELIVE);
			r.writeInt32(c.acct.id);
			r.writeInt32(c.acct.money);
			toRoom(c.room, r);
		}
		r = reply(NetCode.CMD_RECV.USER_PLY_RESPAWN);
		r.writeInt32(c.acct.id);
		r.writeInt32(f.mesh);
		writeStats(r, f);
		writeVec(r, f.pos);
		r.writeVector4(f.rot.x, f.rot.y, f.rot.z, f.rot.w);
		toRoom(c.room, r);
	}

	/// <summary>
	/// An action-bar item is taken from the user's items (none: refused, nothing happens): its
	/// cool-down starts for the user, and the item lays a land mine (6) or puts its aura on the user.
	/// </summary>
	private void onUseActBar(Client c, Packet pkt)
	{
		Fighter f = fighter(c, pkt);
		int tmpl = pkt.readInt32();
		Slot s = f == null ? null : c.acct.items.Find(x => x.tmpl == tmpl && x.num > 0);
		if (s == null || f.dead)
			return;
		if (--s.num == 0)
			c.acct.items.Remove(s);
		Packet r = reply(NetCode.CMD_RECV.GAME_USED_ACTBAR);
		r.writeInt32(tmpl);
		send(c, r);
		if (tmpl != 6)
		{
			addAura(c.room, f, tmpl);
			return;
		}
		Room room = c.room;
		room.mines[++room.nextId] = new KeyValuePair<Fighter, Vector3>(f, f.pos);
		r = reply(NetCode.CMD_RECV.GAME_CREATE_LMINE);
		writeMine(r, room, room.nextId);
		toRoom(room, r);
	}

	/// <summary>
	/// An aura item or bonus box used, as ServerData's aura table has it: the health it gives, the
	/// stats it adds while it lasts (the room sees them), and the number the game's
	/// GameMaster.addAura shows (0: none).
	/// </summary>
	private void addAura(Room room, Fighter f, int tmpl)
	{
		ServerData.Aura def;
		if (!data.auras.TryGetValue(tmpl, out def))
			return;
		Aura a = new Aura { f = f, id = ++room.nextId, def = def, until = DateTime.Now.AddSeconds(AURA_LIFE) };
		room.auras.Add(a);
		f.hp = Math.Min(f.t.hp, f.hp + def.hp);
		auraStats(f, def, 1);
		toRoom(room, plyData(f));
		if (def.number != 0)
			toRoom(room, aura(NetCode.CMD_RECV.GAME_ADD_AURA, f, a.id, def.number));
	}

	private static void auraStats(Fighter f, ServerData.Aura def, int sign)
	{
		f.t.dmg += sign * def.dmg;
		f.t.arm += sign * def.arm;
		f.t.speed += sign * def.speed;
	}

	private static Packet aura(NetCode.CMD_RECV cmd, Fighter f, int id, int tmpl)
	{
		Packet r = reply(cmd);
		r.writeInt32(f.c.acct.id);
		r.writeInt32(id);
		r.writeInt32(tmpl);
		return r;
	}

	private void onUseBonusBox(Client c, Packet pkt)
	{
		Fighter f = fighter(c, pkt);
		int id = pkt.readInt32();
		int tmpl;
		if (f == null || f.dead || !c.room.boxes.TryGetValue(id, out tmpl))
			return;
		c.room.boxes.Remove(id);
		Packet r = reply(NetCode.CMD_RECV.GAME_REMOVE_BBOX);
		r.writeInt32(id);
		r.writeInt32(1);
		toRoom(c.room, r);
		addAura(c.room, f, tmpl);
	}

	/// <summary>
	/// A mine set off by its owner or run into by another player, who is then where it lies (its owner
	/// stands on it as it is laid): it bursts there, hitting as its owner's shell.
	/// </summary>
	private void explodeMine(Client c, Packet pkt, bool runInto)
	{
		Fighter f = fighter(c, pkt);
		int id = pkt.readInt32();
		KeyValuePair<Fighter, Vector3> mine;
		if (f == null || !c.room.mines.TryGetValue(id, out mine) || (runInto && mine.Key == f))
			return;
		if (runInto)
			f.pos = mine.Value;
		c.room.mines.Remove(id);
		Packet r = reply(NetCode.CMD_RECV.GAME_BOOM_EXPLODE);
		r.writeInt32(id);
		r.writeInt32(6);
		writeVec(r, mine.Value);
		toRoom(c.room, r);
		if (c.room.fighters.ContainsValue(mine.Key))
			hit(c.room, mine.Key, mine.Value, true);
	}

	/// <summary>
	/// The round ends (kill limit or time): everyone hears the winning team (1, 2, or 0 for a draw)
	/// and each player's score and reward (ServerData's reward: a round's and its kills'); each
	/// fighter's account gets the reward and the round in its records (won: its team won, or in a
	/// death match it killed and no one killed more). The room waits for a new round.
	/// </summary>
	private void roundOver(Room room)
	{
		int winner = room.kills[0] > room.kills[1] ? 1 : room.kills[1] > room.kills[0] ? 2 : 0;
		int most = room.fighters.Values.Select(f => f.kills).DefaultIfEmpty(0).Max();
		Packet r = reply(NetCode.CMD_RECV.USER_ROUND_OVER);
		r.writeInt32(room.id);
		r.writeInt32(room.mode);
		r.writeInt32(winner);
		r.writeInt8(room.fighters.Count);
		foreach (Fighter f in room.fighters.Values)
		{
			Account a = f.c.acct;
			int money = data.roundMoney + data.killMoney * f.kills, exp = data.roundExp + data.killExp * f.kills;
			bool won = room.mode == (int)RoomMode.HZ ? most > 0 && f.kills == most : f.team == winner;
			a.money += money;
			a.exp += exp;
			a.kills += f.kills;
			a.deaths += f.deaths;
			a.damages += f.damages;
			a.battles++;
			a.wins += won ? 1 : 0;
			a.survived += f.deaths == 0 ? 1 : 0;
			a.maxKills = Math.Max(a.maxKills, f.kills);
			a.maxDamage = Math.Max(a.maxDamage, f.damages);
			float[] ship;
			if (!a.ships.TryGetValue(f.mesh, out ship))
				a.ships[f.mesh] = ship = new float[4];
			ship[0]++;
			ship[1] += won ? 1 : 0;
			ship[2] += f.damages;
			ship[3] += f.kills;
			r.writeInt32(a.id);
			r.writeFloat(f.damages);
			r.writeInt32(f.kills);
			r.writeInt32(exp);
			r.writeInt32(money);
		}
		toRoom(room, r);
		room.state = 0;
		room.fighters.Clear();
		room.boxes.Clear();
		room.mines.Clear();
		room.auras.Clear();
	}

	/// <summary>
	/// Run by the server's loop: auras run out, the dead come back, rounds end on time.
	/// </summary>
	private void tickRounds()
	{
		foreach (Room room in mRooms.ToList())
		{
			foreach (Fighter f in room.fighters.Values.Where(f => f.dead && (DateTime.Now - f.died).TotalSeconds >= data.respawnTime).ToList())
				respawn(f.c, f, false);
			foreach (Aura a in room.auras.Where(a => a.until <= DateTime.Now).ToList())
			{
				room.auras.Remove(a);
				auraStats(a.f, a.def, -1);
				toRoom(room, plyData(a.f));
				if (a.def.number != 0)
					toRoom(room, aura(NetCode.CMD_RECV.GAME_DEL_AURA, a.f, a.id, a.def.number));
			}
			if (room.state == 1 && (DateTime.Now - room.started).TotalSeconds >= room.totalTime)
				roundOver(room);
		}
	}
}
