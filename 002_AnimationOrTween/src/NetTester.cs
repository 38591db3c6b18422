/*
 * Opens maxConn TCP test clients, one every half second, and drives each through login, room join
 * and scene entry. Once every connection has reported success, onConnectOK logs them all in and
 * sets online. From then on, Update passes each connection's received packets to
 * onReadPacketNetTester with that connection's index. Each reply triggers the next request on the
 * same index: a login reply leads to joinRoom, a tester's join reply leads to enterScene, and a
 * tester's enter-scene reply asks GameMaster to spawn it.
 */
using UnityEngine;

[AddComponentMenu("NetTester/NetTester")]
public class NetTester : MonoBehaviour
{
	/// <summary>
	/// Prefix of every tester name. Replies are matched back to testers by this text.
	/// </summary>
	public const string testName = "nettester";

	public string ip = string.Empty;
	public int port = 0;
	public int maxConn = 18;

	private bool online = false;
	
	public GameServer gs;
	
	protected TCPConnecter[] mConns;
	/// <summary>
	/// Server player id for each connection index, taken from the login reply. It stays zero until
	/// then, and exitRoom and logout send it.
	/// </summary>
	protected int[] mTesterIDs;
	protected int mCounter;
	/// <summary>
	/// Counts connect callbacks. Login starts only when the count equals maxConn exactly, so it
	/// happens once.
	/// </summary>
	protected int mConnectedCounter;
	protected PlayerTmpl template = new PlayerTmpl();
	void Start()
	{
		mConns = new TCPConnecter[maxConn];
		mTesterIDs = new int[maxConn];
		mCounter = 0;
		mConnectedCounter = 0;
		
		template.tmpl = 0;
		template.maxHealth = 100;
		template.health = 100;
		template.armor = 10;
		template.damage =30;
		template.speed = 4;	
	}
	
	void Update()
	{
		// No packet is read until every connection is up.
		if(!online)
			return ;
		
		for(int i = 0;i < mConns.Length;++i)
		{
			for(Packet pkt = mConns[i].handlePacket();pkt != null; pkt = mConns[i].handlePacket())
			{
				onReadPacketNetTester(pkt, i);
			}
		}
	}
	
	void OnGUI()
	{
		if (GUI.Button(new Rect(5,5,100,30), "startCon"))
        {
			// Each click starts another repeat of startCon. The repeats cancel themselves once
			// every slot is filled.
			InvokeRepeating("startCon",0,0.5f);
		}
	}
	
	void OnDestroy()
	{
		disconnect();
	}
	
	public void startBot()
	{
		InvokeRepeating("startCon",0,0.5f);
	}
	
	private void startCon()
	{
		if(mCounter >= maxConn)
		{
			CancelInvoke("startCon");
			return;
		}
		
		mConns[mCounter] = new TCPConnecter();
		mConns[mCounter].onConnectOK += onConnectOK;
		mConns[mCounter].connect(ip,port);
		
		++mCounter;
	}
	
	void onConnectOK()
	{	
		++mConnectedCounter;
		
		if(mConnectedCounter == maxConn)
		{
			online = true;
			int i = 0;
			// i matches the slot, so the names run from testName0 to testName followed by maxConn
			// - 1.
			foreach(TCPConnecter con in mConns)
			{
				loginAccount(testName+i.ToString(),string.Empty, con, 0);
				i ++;
			}
		}
	}
	

	public void sentPacket(Packet pkt, int index)
	{
		// Sends nothing if Start has not run or the slot has no connection yet.
		if(mConns == null || mConns[index] == null)
			return ;
		
		mConns[index].send(pkt);
	}
	
	#region commands
	private void loginAccount(string userName, string password, TCPConnecter con, int tno)
	{
		Packet pkt = new Packet();	
		// Field order is command, GameServer version, UTF-8 user name, password, tno, then two
		// empty strings.
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGIN);
		pkt.writeString(gs.ver);	//verison
		pkt.writeUTF8String(userName);
		pkt.writeString(password);
		pkt.writeInt8(tno);
		pkt.writeString(string.Empty);
		pkt.writeString(string.Empty);

		con.send(pkt);
	}
	
	public void enterScene(int id, int index)
	{
		// The spawn position index and rotation index are each drawn on their own from five fixed
		// values.
		int[] spawnPosIdx = {1000,1001,1002,1003,1004};
		int[] spawnRotIdx = {2000,2001,2002,2003,2004};
		
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_ENTER_SCENE);
		pkt.writeInt32(id);
		pkt.writeInt32(spawnPosIdx[UnityEngine.Random.Range(0, spawnPosIdx.Length)]);
		pkt.writeInt32(spawnRotIdx[UnityEngine.Random.Range(0, spawnRotIdx.Length)]);
		
		mConns[index].send(pkt);
	}
	
	public void joinRndmRoom(int id, int index)
	{
		Packet pkt = new Packet(2 * 4);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_QUICK_JOIN_ROOM);
		pkt.writeInt32(id);
		pkt.writeString(testName+index.ToString());	//player name.
		
		mConns[index].send(pkt);	
	}
	
	public void joinRoom(int id, int index)
	{
		Packet pkt = new Packet(3 * 4);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_JOIN_ROOM);
		pkt.writeInt32(id);
		// Every tester joins the one room recorded in gs.myPlyData.
		pkt.writeInt32(gs.myPlyData.roomid);
		pkt.writeString(testName+index.ToString());
		
		mConns[index].send(pkt);
	}
	
	public void exitRoom()
	{
		for(int i = 0;i < mConns.Length;++i)
		{
			if(mConns[i] == null)
				continue;
			Packet pkt = new Packet(2 * 4);
			pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_EXIT_ROOM);
			pkt.writeInt32(mTesterIDs[i]);
			
			mConns[i].send(pkt);
		}
	}
	
	public void logout()
	{
		for(int i = 0; i < mConns.Length; i ++)
		{
			if(mConns[i] == null)
				continue;
			
			Packet pkt = new Packet(2 * 4);
			pkt.writeInt32((int)NetCode.CMD_SEND.USER_LOGOUT);
			pkt.writeInt32(mTesterIDs[i]);
			
			mConns[i].sendAndBlock(pkt);
		}
	}
	#endregion

	public void disconnect() 
	{
		if(mConns == null)
			return ;
		
		for(int i = 0;i < mConns.Length;++i)
		{
			if(mConns[i] == null)
				continue;
			
			mConns[i].onConnectOK -= onConnectOK;
			mConns[i].disconnect();
		}
	}
	
	void onReadPacketNetTester(Packet pkt, int index)
	{
		if(pkt == null) return;
		
		// Logs when nothing is left to read. The reads below still run.
		if(pkt.size() == pkt.pos())
			Debuger.Log("onReadPacket size<"+pkt.size()+">pos<"+pkt.pos()+">");
		
		// The header is an unused leading int, then the command, then an error code. Any reply
		// that is not OK is dropped.
		pkt.readInt32();
		NetCode.CMD_RECV cmd = (NetCode.CMD_RECV)pkt.readInt32();
		NetCode.CMD_ERR error = (NetCode.CMD_ERR)pkt.readInt32();
		
		if(error != NetCode.CMD_ERR.OK)
			return ;
		
#region read cmd
		switch(cmd)
		{
#region USER_MASTER_LOGIN
			case NetCode.CMD_RECV.USER_MASTER_LOGIN:
			{
				int id = pkt.readInt32();
				// Reads must follow the server's field order, so fields that are not needed are
				// still read to move the position forward.
				pkt.readInt32();
				pkt.readInt32();

				mTesterIDs[index] = id;
				joinRoom(id,index);
			}
			break;
#endregion
#region USER_MASTER_JOIN_ROOM
			case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:
			{
				int id = pkt.readInt32();  						//play_id
				pkt.readInt32();
				pkt.readInt8();
				string rolename = pkt.readUTF8String();			//rolename
				pkt.readString();
				pkt.readInt8();
				pkt.readInt8();
								
				PlayerTmpl tmpl = new PlayerTmpl();
				tmpl.tmpl =		pkt.readInt8();
				tmpl.health =	pkt.readFloat();
				tmpl.maxHealth= pkt.readFloat();
				tmpl.armor =	pkt.readFloat();
				tmpl.damage =	pkt.readFloat();
				tmpl.speed =	pkt.readFloat();
				
				// Only join replies whose role name contains the prefix lead on to scene entry.
				if(rolename.Contains(testName))
				{
					enterScene(id,index);
				}
			}
			break;
#endregion
#region USER_ENTER_SCENE
			case NetCode.CMD_RECV.USER_ENTER_SCENE:
			{
				// Scene-entry replies are dropped until GameMaster exists.
				if(GameMaster.Instance == null)
					return ;
				
				int playerid = pkt.readInt32();				//ID
				pkt.readInt8();				
				int mesh = pkt.readInt8();					//mesh
				string nickname =	pkt.readUTF8String();	//nickname
				string rolename =	pkt.readString();		//rolename
				
				Vector3 spawnPos;				
				spawnPos.x = pkt.readFloat();				//spawnPos
				spawnPos.y = pkt.readFloat();				
				spawnPos.z = pkt.readFloat();				
				
				Quaternion spawnRot;
				spawnRot.x = pkt.readFloat();				//spawnRot
				spawnRot.y = pkt.readFloat();				
				spawnRot.z = pkt.readFloat();				
				spawnRot.w = pkt.readFloat();												
				
				int assists = pkt.readInt32();				//assists
				int kills =  pkt.readInt32(); 				//kills
				int mountpoint = pkt.readInt8();			//mountpoint
				
				PlayerTmpl tmpl = new PlayerTmpl();
				tmpl.tmpl =		pkt.readInt8();
				tmpl.health =	pkt.readFloat();
				tmpl.maxHealth= pkt.readFloat();
				tmpl.armor =	pkt.readFloat();
				tmpl.damage =	pkt.readFloat();
				tmpl.speed =	pkt.readFloat();
				
				tmpl.meshID =	pkt.readInt32();
				tmpl.skinID =	pkt.readInt32();

				// Entries for non-testers are read in full and then ignored.
				if(nickname.StartsWith(testName))
				{
					//spawn tester
					GameMaster.Instance.createTester(playerid, mesh, nickname, spawnPos, spawnRot, tmpl, index, assists, kills, rolename, mountpoint);
				}
			}
			break;
#endregion
		}
#endregion		
	}
}
