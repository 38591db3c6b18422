/*
 * Runs one tank match in a Unity scene, either offline against scripted bots or online through a
 * game server, and is the hub that spawning, damage, items, chat, camera and UI calls all pass
 * through. Every tank is held in two shared collections: a dictionary keyed by player id and an
 * ordered list of transforms. Start passes both to BotAI and EnemyRenderCtrl as the same
 * instances, so tanks added or removed here are visible to them. Offline, most events are resolved
 * locally by damaging GameData components directly. Online, the same events are written into
 * Packets for the server, and the server's replies come back through the public callbacks that
 * move, update, respawn or remove tanks by id. The first Update initializes the match and returns;
 * later frames only count time while the match is playing and not paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using garvoTia.PreDefine;

/// <summary>
/// Puts the component under a TankLogic submenu in the editor's Add Component menu.
/// </summary>
[AddComponentMenu("TankLogic/GameMaster")]
public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// Prefab placed twice on each tank body by changeCharModel, once under "_WarterEffect/Pos1"
    /// and once under "_WarterEffect/Pos2".
    /// </summary>
    public GameObject warterRingPrefab;
    /// <summary>
    /// Prefab cloned by getFreeWatereffect when every pooled water effect is already active.
    /// </summary>
    public GameObject _WaterPrefabs;
    /// <summary>
    /// UI prefab cloned once per tank by createBlood and handed to that tank's GameData.
    /// </summary>
    public Transform BloodPrefab;
    public GameServer gameServer;
    public GameUI gameUI;
    /// <summary>
    /// Offline difficulty copied from gameServer in onInitSingleGame; 0 selects winMode 2 and any
    /// other value selects winMode 1.
    /// </summary>
    public int singleGameHardLevel;
    public bool singleGame = true;
    /// <summary>
    /// Overwritten from the current level's enemy count when bots are spawned.
    /// </summary>
    public int maxBotNumber = 1;
    public int maxEnemyKill = 60;
    /// <summary>
    /// Match length in seconds, 2700 by default; the countdown starts from this value in the
    /// offline spawner and is replaced by the server value online.
    /// </summary>
    public float maxGameTime = 2700f;
    /// <summary>
    /// Selects the end condition in checkGameEnd (0 kills, 1 and 2 timer, 3 immediate, 4 timer
    /// reaching the maximum). It also changes how tanks are layered and how teams are judged: in
    /// mode 2 every other tank counts as an enemy.
    /// </summary>
    public int winMode = 1;
    public string mainSceneStr = "MainMenu";

    /// <summary>
    /// Parent whose children give the third group of respawn points in winMode 2.
    /// </summary>
    public Transform RoadPoint;
    public Transform Character;
    /// <summary>
    /// Respawn1 and Respawn2 are indexed together by randomRespawnPoint, so Respawn2 needs at least
    /// as many entries as Respawn1.
    /// </summary>
    public Transform[] Respawn1;
    public Transform[] Respawn2;
    public TankEntity[] TankModels;
    public Transform BonusBox;
    public Transform LandMine;
    public Transform BulletHole;
    public Transform BoomEfxs;
    public Transform LMineEfxs;

    /// <summary>
    /// Transform of the locally controlled tank; createMainPlayer refuses to run again while it is
    /// set.
    /// </summary>
    protected Transform mMainPlayer;
    /// <summary>
    /// Tanks keyed by player id; every create method adds here and to mTransforms, and
    /// destroyPlayer removes from both.
    /// </summary>
    protected Dictionary<int, Player> mPlayers;
    /// <summary>
    /// Tanks in creation order; chat target cycling and spectator cycling walk it by index and wrap
    /// around.
    /// </summary>
    protected ArrayList mTransforms;
    /// <summary>
    /// Bonus boxes and landmines keyed by their ids; the create methods ignore duplicate ids.
    /// </summary>
    protected Dictionary<int, Transform> mBBoxes;
    protected Dictionary<int, Transform> mLMines;

    /// <summary>
    /// Seconds left in the match, counted down each playing frame; the server can also overwrite it
    /// through gameStarted.
    /// </summary>
    protected float mGameLeftTimer;
    /// <summary>
    /// Seconds since the last ClientCheck call; it is reset to zero each time it passes 10.
    /// </summary>
    protected float mGameRunTimer;
    protected System.DateTime starttimer;
    /// <summary>
    /// Kill counts for the two teams; offline, a kill by a tank on layer 8 increments the first and
    /// any other kill increments the second.
    /// </summary>
    protected int mGameKills1;
    protected int mGameKills2;

    /// <summary>
    /// Match state flags. Update does nothing past initialization unless mGamePlaying is true and
    /// mGamePaused is false.
    /// </summary>
    protected bool mGamePlaying;
    protected bool mGameInited;
    protected bool mGamePaused;
    protected bool mGameEnded;

    protected bool mRanksListShow;
    private string msg = string.Empty;

    public AudioClip[] soundClip;

    /// <summary>
    /// Uses the Dictionary indexer, so an unknown id throws KeyNotFoundException instead of
    /// returning null; the TryGetValue callers below avoid this.
    /// </summary>
    public Player GetPlayer(int playerid)
    {
        return mPlayers[playerid];
    }

    public static bool bGameStart = false;

    public static bool bInitScript = false;

    public static int GameModeIndex;

    /// <summary>
    /// Static handle to the first GameMaster created. Packet-sending code reaches gameServer
    /// through it.
    /// </summary>
    public static GameMaster Instance   = null;

    /// <summary>
    /// The first instance to wake claims the static handle and later instances leave it alone.
    /// localGame is looked up here, before Start, because onInitSingleGame and the bot spawner both
    /// search its children.
    /// </summary>
    private void Awake() {

        if( Instance == null )
            Instance = this;

        localGame = _BASE.Find("_LOCALGAME2");
    }

    public Transform posTran;
    public Transform waterEffectPos;
    public ArrayList waterEffectList;

    public Transform scaleHTran;
    public Transform scaleVTran;

    /// <summary>
    /// Pools water effect objects. It reactivates the first inactive pooled object if there is one;
    /// otherwise it clones a new one, names it with the current pool size (the third becomes
    /// "WEFFECT2"), parents it under a shared root and adds it to the pool. Callers hand an effect
    /// back by deactivating it.
    /// </summary>
    public Transform getFreeWatereffect() {
        foreach (GameObject effect in waterEffectList) {
            if (effect.activeSelf == false) {
                effect.SetActive(true);
                return effect.transform;
            }
        }
        GameObject waterRoot = GameObject.Find("_WATERROOT");
        // The root is made from a primitive cube with its renderer and collider destroyed, leaving
        // a holder object that shows nothing and does not collide.
        if (null == waterRoot) {
            waterRoot = GameObject.CreatePrimitive(PrimitiveType.Cube);
            UnityEngine.Object.Destroy(waterRoot.GetComponent<MeshRenderer>());
            UnityEngine.Object.Destroy(waterRoot.GetComponent<BoxCollider>());
            waterRoot.name = "_WATERROOT";
        }

        GameObject waterEgl = Instantiate(_WaterPrefabs) as GameObject;
        waterEgl.name = "WEFFECT" + waterEffectList.Count;
        waterEgl.transform.parent = waterRoot.transform;
        waterEffectList.Add(waterEgl);
        return waterEgl.transform;
    }

    Transform localGame;
    
    /// <summary>
    /// Sets up empty state before the first Update. Lifting posTran by 2 units matters because
    /// every spawn and respawn below copies posTran's height onto the tank.
    /// </summary>
    void Start() {

        Vector3 postran = posTran.position;
        postran.y = postran.y + 2f;
        posTran.position = postran;
        waterEffectList = new ArrayList();

        mMainPlayer = null;

        mGamePlaying = false;
        mGameInited = false;
        mGamePaused = false;
        mGameEnded = false;

        mPlayers = new Dictionary<int, Player>();
        mBBoxes = new Dictionary<int, Transform>();
        mLMines = new Dictionary<int, Transform>();
        mTransforms = new ArrayList();

        // These assignments share the collections themselves, so later adds and removes here are
        // seen by BotAI and EnemyRenderCtrl without further calls.
        BotAI.players = mPlayers;
        EnemyRenderCtrl.mTransform = mTransforms;

        if (singleGame) {
            preLoad();
        }        
    }
	
	/// <summary>
	/// The first frame only initializes (locally or by asking the server to enter the scene) and
	/// returns, so timers start counting from the second frame.
	/// </summary>
	void Update() {
        if (!mGameInited) {
            if (singleGame) {
                gameUI.onGameInited();
                mGameInited = true;
                onInitSingleGame();
            } else {
                gameServer.enterScene(gameServer.myPlyData.id);
                gameUI.onGameInited();
                gameUI.onMyItemsChanged();
                mGameInited = true;
            }
            return;
        }

        // While paused or before the match starts, neither timer moves and the UI clock is not
        // refreshed.
        if (mGamePaused || !mGamePlaying) {
            return;
        }

        // Offline timed modes check the end before this frame's time is subtracted, so the game
        // ends on the frame after the timer reaches zero.
        if (singleGame) {
            if (winMode == 1 || winMode == 2) { //timer check
                checkGameEnd();
            }
        }

        mGameLeftTimer -= Time.deltaTime;
        mGameRunTimer += Time.deltaTime;

        // Reports the remaining time to the server roughly once every 10 seconds of play; with 60
        // frames per second this happens about every 600 frames.
        if (mGameRunTimer > 10) {
            mGameRunTimer = 0;
            gameServer.ClientCheck(mGameLeftTimer);
        }
        gameUI.onGameInfoUpdate(mGameLeftTimer);
    }

    public void SetProgress(float pgs1, float pgs2) {
    }

    /// <summary>
    /// Applies the saved music, sound and joystick sensitivity settings from gameServer.cfg after a
    /// scene loads.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        PlayMusic.i.enablePlayMusic(gameServer.cfg.bOpenMusic);
        PlayChineseSound.i.enablePlaySound(gameServer.cfg.bOpenSound);
        JoyStickNGUI.i._SENSITYTY = gameServer.cfg.sensitity;
    }

    /// <summary>
    /// Offline setup: spawns the main player at the MODE1/RESPAWN point with id 0 and team 1,
    /// starts the bot spawning coroutine, shows the level task two seconds later and fills the item
    /// slots from the player's auras.
    /// </summary>
    private void onInitSingleGame() {
        PlayerTmpl mp = gameServer.plyTmpl;

        // Hides the LEFT panel of the in-game UI for the offline match.
        gameUI.AliveUIGO.transform.Find("LEFT").gameObject.SetActive(false);
        singleGameHardLevel = gameServer.singleGameHardLevel;
        // Difficulty 0 uses winMode 2, where every other tank is an enemy; harder levels use
        // winMode 1.
        winMode = (singleGameHardLevel == 0 ? 2 : 1);
        curEnemy = 0;

        Transform pos = localGame.Find("MODE1/RESPAWN");
        createMainPlayer(0, 1, string.Format("Player"), pos.position, pos.rotation, mp, 0, 0, "zz", 1);
        StartCoroutine("startCreateBOT");

        Invoke("ShowTask", 2f);

        gameServer.slots.Clear();
        
        // Builds at most 3 item slots from the 4 auras. The scan starts at a random aura and
        // wraps, so with randIndex 2 the order is 2, 3, 0, 1; auras with no count are skipped, and
        // once 3 slots exist the rest are passed over.
        SingleGameInfoMaster.AURA[] tempAuras = SingleGameInfoMaster.i._MyInfo.auras;
        int[] auraIndexes = new int[] { 0, 1, 2, 3 };
        int randIndex = UnityEngine.Random.Range(0, auraIndexes.Length);
        for (int i = 0; i < 4; i++) {
            int index = (i + randIndex) % 4;
            if( tempAuras[index].num <= 0 || gameServer.slots.Count >= 3 )
                continue;

            Slot slot = new Slot();
            slot.tmpl = tempAuras[index].tmpl;
            slot.num = tempAuras[index].num;
            slot.used = true;
            gameServer.slots.Add(slot);
        }
        gameUI.onMyItemsChanged();
    }

    /// <summary>
    /// Shows the current level's task text and stretches its background sprite horizontally by the
    /// same ratio as the label's width changed. For example, if the label was 100 wide before the
    /// text was set and 150 after, the background's x scale and its TweenScale target grow by 1.5.
    /// </summary>
    void ShowTask() {
        Vector2 baseSize = labelTask.relativeSize;
        labelTask.text =  DataMgr.lan.str( SingleGameInfoMaster.i.curLevel.task );
        
        float scale = labelTask.relativeSize.x / baseSize.x;
        Vector3 size = labelTask.transform.parent.Find("Sprite_Bg").localScale;
        size.x = scale * size.x;
        labelTask.transform.parent.Find("Sprite_Bg").localScale = size;
        labelTask.transform.parent.Find("Sprite_Bg").GetComponent<TweenScale>().to = size;

        Debuger.LogError(size + "\t\t\tShowTask");

        // The task label and its background are shown only in an offline match.
        labelTask.gameObject.SetActive(singleGame);
        labelTask.transform.parent.Find("Sprite_Bg").gameObject.SetActive(singleGame);
    }

    /// <summary>
    /// Coroutine that starts the offline match and spawns the level's enemies one at a time,
    /// waiting 5 seconds after each. For every enemy kind it spawns num copies, named by appending
    /// 1, 2, 3 and so on to the kind's name, at the EnemySpawn child named by that enemy's pos.
    /// </summary>
    IEnumerator startCreateBOT() {
        mGamePlaying = true;
        mGameEnded = false;
        mGameLeftTimer = maxGameTime;
        mGameKills1 = 0;
        mGameKills2 = 0;

        // The match counts as started before any enemy exists, so the timer runs while the enemies
        // are still being spawned.
        gameUI.onGameStarted(winMode, 0, 0, maxEnemyKill, maxGameTime);

        Level tempL = SingleGameInfoMaster.i.curLevel;

        maxBotNumber = tempL.enemys;
        // Enemies use team 2, which maps to layer 9 when the match is not in winMode 2.
        const int teamid = 2;

        Transform enemySpawn = localGame.transform.Find("MODE1/EnemySpawn");
        int transCount = enemySpawn.childCount;
        int startIndex = UnityEngine.Random.Range(0, transCount - 1);

        for (int i = 0; i < tempL.enemyKinds; ++i) {
            Enemy temp = tempL.mEnemys[i];
            int count = temp.num;
            for (int j = 0; j < count; ++j) {

                string name = temp.name + (j + 1);

                // A fresh template per bot, so changes to one bot's stats do not reach another bot
                // of the same kind.
                PlayerTmpl t = new PlayerTmpl();
                t.armor = temp.armor;
                t.damage = temp.damage;
                t.health = temp.health;
                t.maxHealth = temp.maxHealth;
                t.speed = temp.speed;
                t.tmpl = temp.mesh;
                t.meshID = temp.mesh;
                t.aiLevel = temp.aiLevel;
                t.rank = temp.rank;
                t.pos = temp.pos;
                t.htime = temp.htime;
                CreateEnemy(teamid, winMode, name, ref t, enemySpawn.Find(t.pos));
                Debuger.LogError(t.pos + "\t\t\t" + name + "\t\t\t" + t.aiLevel);
                // Advances the index and wraps it at the number of spawn children.
                startIndex = (++startIndex) % transCount;
                yield return new WaitForSeconds(5f);
            }
        }

        // Runs only after the last enemy has spawned. It moves every tank except the local player
        // onto layer 9 and turns off collisions between layers 9 and 11.
        foreach (KeyValuePair<int, Player> kvp in mPlayers) {
            if (kvp.Key != gameServer.myPlyData.id) {
                kvp.Value.ts.gameObject.layer = 9;
            }
        }
        Physics.IgnoreLayerCollision(9, 11, true);
    }

    //生成AI敌人参数
    void CreateEnemy(int teamid, int mode, string name, ref PlayerTmpl t) {
        Transform tmpTran = randomRespawnPoint(teamid + 7, winMode, (mPlayers.Count / 2) % Respawn1.Length);
        createBOT(mPlayers.Count, teamid, name, tmpTran.position, tmpTran.rotation, t, 0, 0);
    }

    /// <summary>
    /// Same as the overload above, except the spawn transform is given by the caller.
    /// </summary>
    void CreateEnemy(int teamid, int mode, string name, ref PlayerTmpl t, Transform ts) {
        createBOT(mPlayers.Count, teamid, name, ts.position, ts.rotation, t, 0, 0);
    }

    /// <summary>
    /// Spawns one bot per call from the current level's enemy list, using curEnemy as the position
    /// in that list. When the tank count reaches the level's enemy count plus the main player, it
    /// cancels any pending startCreateBOT invoke and resets curEnemy.
    /// </summary>
    void startCreateBOT_OLD() {
        // Marks the match as started only once, when exactly two tanks exist and play has not
        // begun.
        if (mPlayers.Count == 2 && !mGamePlaying) {
            mGamePlaying = true;
            mGameEnded = false;
            mGameLeftTimer = maxGameTime;
            mGameKills1 = 0;
            mGameKills2 = 0;

            if (winMode == 2) {
                foreach (KeyValuePair<int, Player> kvp in mPlayers) {
                    if (kvp.Key != gameServer.myPlyData.id) {
                        kvp.Value.ts.gameObject.layer = 9;
                    }
                }
                Physics.IgnoreLayerCollision(9, 11, false);
            } else {
                Physics.IgnoreLayerCollision(9, 11, true);
            }

            gameUI.onGameStarted(winMode, 0, 0, maxEnemyKill, maxGameTime);
            gameUI.addNotify(gameServer.lan.str("Destroy All Bots"));
        }

        Level tempL = SingleGameInfoMaster.i.curLevel;

        maxBotNumber = tempL.enemys;
        if (mPlayers.Count >= maxBotNumber + 1) {
            CancelInvoke("startCreateBOT");
            curEnemy = 0;
            return;
        }

        Enemy temp = tempL.mEnemys[curEnemy];
        string name = string.Format("BOT" + mPlayers.Count.ToString());
        PlayerTmpl t = new PlayerTmpl();
        t.armor = temp.armor;
        t.damage = temp.damage;
        t.health = temp.health;
        t.maxHealth = temp.maxHealth;
        t.speed = temp.speed;
        t.tmpl = temp.mesh;

        int teamIndex = 2;
        Transform tmpTran = randomRespawnPoint(teamIndex + 7, winMode, (mPlayers.Count / 2) % Respawn1.Length);
        createBOT(mPlayers.Count, teamIndex, name, tmpTran.position, tmpTran.rotation, t, 0, 0);
        curEnemy++;
    }

    /// <summary>
    /// Unsubscribes this object from gameServer's events and stops its coroutines. Every
    /// scene-leaving path below calls this first, so that gameServer stops invoking handlers on an
    /// object that is about to be destroyed.
    /// </summary>
    void clear() {
        gameServer.onConnectedFailed -= onConnectedFailed;
        gameServer.onDisconnect -= onDisconnect;
        gameServer.onMyItemsChanged -= onMyItemsChanged;
        gameServer.onSvrMsgRec -= onSvrMsgRec;

        StopAllCoroutines();
    }

    /// <summary>
    /// Works out from winMode whether the match is over and, if so, runs onGameOver before
    /// returning true. Mode 0 ends when either team reaches maxEnemyKill, modes 1 and 2 end when
    /// the countdown reaches zero, mode 3 ends at once, and mode 4 ends when the remaining time is
    /// at least maxGameTime. Any other mode returns false.
    /// </summary>
    public bool checkGameEnd() {
        bool ended = false;

        switch (winMode) {
            case 0:
                ended = (mGameKills1 >= maxEnemyKill || mGameKills2 >= maxEnemyKill);
                break;
            case 1:
            ended = (mGameLeftTimer <= 0);
                break;
            case 2: // single pk.
                ended = (mGameLeftTimer <= 0);
                break;
            case 3:
                ended = true;
                break;
            case 4:
                ended = (mGameLeftTimer >= maxGameTime);
                break;
        }

        if (ended) {
            onGameOver();
        }

        return ended;
    }

    public Transform getMainPlayer() {
        return mMainPlayer;
    }

    public float GetGameTimer()
    {
        return mGameLeftTimer;
    }

    public bool isGameStarted() {
        return mGamePlaying;
    }

    public bool isGameInited() {
        return mGameInited;
    }

    public bool isPaused() {
        return mGamePaused;
    }

    public bool isGameEnded() {
        return mGameEnded;
    }

    /// <summary>
    /// Pausing works only offline. It flips the flag and passes the new value to every tank's
    /// BotAI. It returns the new paused state, or false online.
    /// </summary>
    public bool pauseGame() {
        if (!singleGame) {
            return false;
        }

        mGamePaused = !mGamePaused;
        foreach (KeyValuePair<int, Player> kvp in mPlayers) {
            kvp.Value.ts.GetComponent<BotAI>().onPaused(mGamePaused);
        }

        return mGamePaused;
    }

    /// <summary>
    /// When a network pause starts, a tank tipped off its upright axis is reset to the identity
    /// rotation. Unpausing does nothing here.
    /// </summary>
    public void networkPaused(bool paused) {
        if (paused) {
            if (!mMainPlayer) {
                return;
            }

		if (mMainPlayer.transform.up != Vector3.up) {
                mMainPlayer.transform.rotation = Quaternion.identity;
            }

        }
    }

    public void onDisconnect(string str) {
    }

    public void quitRoom() {
        mGameEnded = true;
        gameServer.exitRoom();
        gameUI.onQuitRoom();
    }

    /// <summary>
    /// Disconnects first when online. It then clears handlers, resets the player's data and loads
    /// the main menu scene.
    /// </summary>
    public void returnMainMenu() {
        if (!singleGame) {
            gameServer.disconnect();
        }

        clear();

        gameServer.myPlyData.reset();
        Application.LoadLevel(mainSceneStr);
    }

    /// <summary>
    /// Offline, loads the Result scene with mode 2. Online, records whether the match had ended,
    /// leaves the room, asks the server for fresh server and item data and returns to the main menu
    /// with mode 1.
    /// </summary>
    public void returnRoomList() {
        if (singleGame) {
            clear();
            gameServer.mode = 2;
            Application.LoadLevel("Result");
        } else {
            if (isGameEnded()) {
                gameServer.isGameOver = true;
            } else {
                gameServer.isGameOver = false;
            }

            clear();
            gameServer.exitRoom();
            gameServer.requestServerInfo();
            gameServer.mode = 1;
            gameServer.requestMyItems();
            Application.LoadLevel(mainSceneStr);
        }
    }

    /// <summary>
    /// Sends a paid-revive request only online; offline it does nothing.
    /// </summary>
    public void reqMoneyRelive() {
        if (singleGame) {
        } else {
            int protocol = 0;
            gameServer.moneyRelive(protocol);
        }
    }

    /// <summary>
    /// Server-driven start: takes the mode, kills, kill limit, total time and remaining time from
    /// the server and sets the start time. In winMode 2 it moves other tanks to layer 9 and lets
    /// layers 9 and 11 collide; in other modes it turns those collisions off.
    /// </summary>
    public void gameStarted(int rm, int k1, int k2, int mk, float tl, float lt) {
        mGamePlaying = true;
        mGameEnded = false;
        maxGameTime = tl;
        mGameLeftTimer = lt;

        starttimer = DateTime.Now;

        winMode = rm;
        mGameKills1 = k1;
        mGameKills2 = k2;
        maxEnemyKill = mk;

        if (winMode == 2) {
            foreach (KeyValuePair<int, Player> kvp in mPlayers) {
                if (kvp.Key != gameServer.myPlyData.id) {
                    kvp.Value.ts.gameObject.layer = 9;
                }
            }
            Physics.IgnoreLayerCollision(9, 11, false);
        } else {
            Physics.IgnoreLayerCollision(9, 11, true);
        }

        gameUI.onGameStarted(rm, k1, k2, mk, lt);
    }

    /// <summary>
    /// Offline end of match: the team with more kills wins, and equal counts give a draw. After
    /// telling the UI, it disables every tank's movement, fire and AI, then stops coroutines, which
    /// also ends bot spawning.
    /// </summary>
    public void onGameOver() {
        mGamePlaying = false;
        mGameEnded = true;

        string str = "Game Draw!";
        if (mGameKills1 > mGameKills2) {
            str = "Team1 Win!";
        } else if (mGameKills1 < mGameKills2) {
            str = "Team2 Win!";
        }
        gameUI.onGameOver(str);
        unload();
        StopAllCoroutines();
    }

    /// <summary>
    /// Server end of match: winner 1 or 2 selects the team text and any other value is a draw. In
    /// the HZ room mode the text becomes a timeout message whatever the winner.
    /// </summary>
    public void onGameOver(int roomId, int roomMode, int winner) {
        mGamePlaying = false;
        mGameEnded = true;

        string str = "Game Draw!";
        if (winner == 1) {
            str = "Team1 Win!";
        } else if (winner == 2) {
            str = "Team2 Win!";
        }

        if (roomMode == (int)RoomMode.HZ) {
            str = "Time Out!";
        }

        gameUI.onGameOver(str);
        unload();
        StopAllCoroutines();
    }

    /// <summary>
    /// Offline, firing removes the shooter's stealth aura and fires at once. Online, only tanks
    /// that needNetWork accepts send a shot packet: command, player id, tank position and rotation,
    /// then the target point p and shot rotation r.
    /// </summary>
    public void onFire(Vector3 p, Transform ts, Quaternion r) {
        if (singleGame) {
            ts.GetComponent<GameData>().delAura(GameAura.Type.Stealth);
            ts.GetComponent<FireCtrl>().simulateFire(r);
        } else {
            if (!needNetWork(ts)) {
                return;
            }
            Debuger.LogError("onFire\t\t\t" + Time.time);
            Packet pkt = new Packet(64);

            pkt.writeInt32((int)NetCode.CMD_SEND.USER_ONE_SHOOT);
            pkt.writeInt32(ts.GetComponent<GameData>().playerID);
            pkt.writeVector3(ts.position.x, ts.position.y, ts.position.z);
            pkt.writeVector4(ts.rotation.x, ts.rotation.y, ts.rotation.z, ts.rotation.w);
            pkt.writeVector3(p.x, p.y, p.z);
            pkt.writeVector4(r.x, r.y, r.z, r.w);

            Instance.gameServer.sentPacket(pkt);
        }
    }

    /// <summary>
    /// Offline, every living enemy of the missile's creator within 100 units of the blast is
    /// damaged with a factor of 1 - distance/100, so a tank 25 units away takes 0.75 of the
    /// creator's template damage. If that tank is the main player, the camera shakes in battle view
    /// and the phone vibrates otherwise. Online, the explosion is sent instead: creator id, missile
    /// index, position and iPos as one byte.
    /// </summary>
    public void onMissileBoom(Missile missile, int iPos = 1) {
        Vector3 p = missile.transform.position;

        if (singleGame) {
            foreach (KeyValuePair<int, Player> kvp in mPlayers) {
                GameData data = kvp.Value.ts.GetComponent<GameData>();

                if (data.dead) {
                    continue;
                }

                // Friendly tanks and the creator itself are skipped, but in winMode 2 every other
                // tank counts as an enemy.
                PlayerTeam team = checkPlayerTeam(missile.creater, kvp.Value.ts);

                if (team != PlayerTeam.Enemy) {
                    continue;
                }

                float distance = (kvp.Value.ts.position - p).magnitude;

                if (distance <= 100) {
                    if (kvp.Value.ts == getMainPlayer()) {
                        if (SmoothFollow.i.BattleView) {
                            Camera.main.SendMessage("shake", SendMessageOptions.DontRequireReceiver);
                        } else {
                            Handheld.Vibrate();
                        }
                    }

                    GameData attData = missile.creater.GetComponent<GameData>();
                    data.onDamaged(missile.creater, attData.template.damage, (1 - distance / 100));
                }
            }
        } else {
            if (!needNetWork(missile.creater)) {
                return;
            }
            Packet pkt = new Packet(24);
            pkt.writeInt32((int)NetCode.CMD_SEND.USER_BOMB_EXPLODE);
            pkt.writeInt32(missile.creater.GetComponent<GameData>().playerID);
            pkt.writeInt32(missile.index);
            pkt.writeVector3(p.x, p.y, p.z);
            pkt.writeInt8(iPos);

            gameServer.sentPacket(pkt);
        }
    }

    /// <summary>
    /// Uses an action-bar item. Offline, item ids 1, 2, 3, 8, 11 and 12 apply an aura to the main
    /// player (restore has no duration, the rest last 20), and 6 drops a landmine at the player's
    /// position. The first slot with that id then loses one use and is removed when it reaches
    /// zero. Online, only a request with the item id is sent.
    /// </summary>
    public void onActionBarClicked(int tmpl) {
        if (singleGame) {			

            GameData data = mMainPlayer.GetComponent<GameData>();
            if (tmpl == 1) {	// restore		
                GameAura aura1 = new GameAura();
                aura1.type = GameAura.Type.Restore;
                aura1.caster = transform;
                aura1.remain = 0;
                data.onAura(aura1);                
            } else if (tmpl == 2) { // Powerful
                GameAura aura2 = new GameAura();
                aura2.type = GameAura.Type.Powerful;
                aura2.caster = transform;
                aura2.remain = 20.0f;
                data.onAura(aura2);
            } else if (tmpl == 3) { // Invincible
                GameAura aura3 = new GameAura();
                aura3.type = GameAura.Type.Invincible;
                aura3.caster = transform;
                aura3.remain = 20.0f;
                data.onAura(aura3);
            } else if (tmpl == 6) { // LandMine		
                // The landmine id is the hash code of the current tick count written as a string,
                // so it varies from one placement to the next.
                DateTime now = DateTime.Now;
                int id = now.Ticks.ToString().GetHashCode();
                createLandMine(id, 0, 0, mMainPlayer.position, 1);
            } else if (tmpl == 8) { // Speed Up
                GameAura aura8 = new GameAura();
                aura8.type = GameAura.Type.SpeedUp;
                aura8.caster = transform;
                aura8.remain = 20.0f;
                data.onAura(aura8);
            } else if (tmpl == 11) { // Shote x3
                GameAura aura11 = new GameAura();
                aura11.type = GameAura.Type.Shotx3;
                aura11.caster = transform;
                aura11.remain = 20.0f;
                data.onAura(aura11);

            } else if (tmpl == 12) { // Stealth
                GameAura aura12 = new GameAura();
                aura12.type = GameAura.Type.Stealth;
                aura12.caster = transform;
                aura12.remain = 20.0f;
                data.onAura(aura12);
            }
            Slot temp = null;
            foreach (Slot slot in gameServer.slots) {
                if (slot.tmpl != tmpl) {
                    continue;
                }
                temp = slot;
                break;
            }

            temp.num--;
            if (temp.num <= 0) {
                gameServer.slots.Remove(temp);
            }
            gameUI.onMyItemsChanged();
            gameUI.actionBarCD(tmpl);
        } else {
            Packet pkt = new Packet(16);
            pkt.writeInt32((int)NetCode.CMD_SEND.USER_USE_ACTBAR);
            pkt.writeInt32(gameServer.myPlyData.id);
            pkt.writeInt32(tmpl);
            pkt.writeInt32(1);

            gameServer.sentPacket(pkt);
        }
    }

    /// <summary>
    /// Resets the tank's health bar fill, and refreshes the status panel only for the tank the
    /// camera is following.
    /// </summary>
    public void onPlayerStatsChanged(Transform ts) {
        ts.GetComponent<GameData>().ResetBloodFillAmount();
        if (ts == Camera.main.GetComponent<SmoothFollow>().getFollowTarget()) {
            gameUI.onUpdateStatue(ts);
        }
    }

    /// <summary>
    /// Offline, a living user gets the box's aura and the box starts its dying sequence; a dead
    /// user leaves the box in place. Online, the pickup is only sent to the server when needNetWork
    /// accepts the user.
    /// </summary>
    public void onBonusBoxUsed(Transform user, Transform box, GameAura aura) {
        if (singleGame) {
            GameData data = user.GetComponent<GameData>();


            if (data != null && data.dead)
                return;

            data.onAura(aura);
            box.GetComponent<BonusBox>().makeDying();
        } else {
            if (user.GetComponent<GameData>().dead)
                return;

            if (needNetWork(user)) {
                Packet pkt = new Packet(12);
                pkt.writeInt32((int)NetCode.CMD_SEND.USER_USE_BONUSBOX);
                pkt.writeInt32(user.GetComponent<GameData>().playerID);
                pkt.writeInt32(box.GetComponent<BonusBox>().id);

                gameServer.sentPacket(pkt);
            }
        }
    }

    /// <summary>
    /// Offline detonation: removes and destroys the mine, then damages every living tank other than
    /// the owner within 15 units. The amount is 120 * (20 - distance) / 15, so a tank at distance 0
    /// takes 160 and one at exactly 15 takes 40. Online, the collision is sent with the user id and
    /// mine id.
    /// </summary>
    public void onLandMineUsed(Transform user, Transform box, int owner, int layer) {
        if (singleGame) {

            if (user.GetComponent<GameData>().dead)
                return;

            playLandmineEffect(box.transform.position);

            mLMines.Remove(box.GetComponent<LandMine>().id);
            Destroy(box.gameObject);

            foreach (KeyValuePair<int, Player> kvp in mPlayers) {
                GameData t = kvp.Value.ts.GetComponent<GameData>();
                if (t.playerID == owner) {
                    continue;
                }
                if (t.dead) {
                    continue;
                }
                Vector3 md = kvp.Value.ts.position - box.transform.position;
                if (md.sqrMagnitude <= (15 * 15)) {
                    t.onDamaged(mPlayers[owner].ts, 120 * (20 - md.magnitude) / 15, 1);
                }
            }
        } else {
            if (user.GetComponent<GameData>().dead)
                return;

            if (needNetWork(user)) {
                Packet pkt = new Packet(12);
                pkt.writeInt32((int)NetCode.CMD_SEND.USER_COLLIDE_LANDMINE);
                pkt.writeInt32(user.GetComponent<GameData>().playerID);
                pkt.writeInt32(box.GetComponent<LandMine>().id);

                gameServer.sentPacket(pkt);
            }
        }
    }

    /// <summary>
    /// Offline, counts the kill for the attacker's team (layer 8 goes to team 1, any other layer to
    /// team 2), checks for the end of the match, reports the kill with team numbers taken as layer
    /// - 7, and updates the player's own kill or death total. Both paths then hand the death to the
    /// victim's BotAI, release its rigidbody constraints and push it, so the wreck tumbles.
    /// </summary>
    public void onPlayerDead(Transform att, Transform ts) {
        if (singleGame) {
            if (att.gameObject.layer == 8) {
                mGameKills1++;
            } else {
                mGameKills2++;
            }
            checkGameEnd();

            GameData a = att.gameObject.GetComponent<GameData>();
            GameData t = ts.gameObject.GetComponent<GameData>();
            Debuger.LogError(att.name + "\t\tonPlayerDead\t\t" + ts.name);

            int temi = att.gameObject.layer - 7;
            int temj = ts.gameObject.layer - 7;

            gameUI.onPlayerKillDeath(a.playerID, t.playerID, att.name, ts.name, temi, temj, "zz", "zz");
            if (mMainPlayer.Equals(att)) {
                SingleGameInfoMaster.i.UpdateKillDeath(1, 0);
            } else if (mMainPlayer.Equals(ts)) {
                SingleGameInfoMaster.i.UpdateKillDeath(0, 1);
            }

            ts.GetComponent<BotAI>().onDead(att);
            ts.rigidbody.constraints = RigidbodyConstraints.None;
            ts.rigidbody.AddForceAtPosition(Vector3.up * 50, Vector3.zero, ForceMode.Impulse);

            // Shows the control panel when the local player dies.
            if (ts == mMainPlayer) {
                gameUI.showCtrlPanel(true);
            }
        } else {
            ts.GetComponent<BotAI>().onDead(att);
            ts.rigidbody.constraints = RigidbodyConstraints.None;
            // Online the push is a random upward velocity between 0.5 and 1 plus a random forward
            // part, instead of the fixed impulse of 50 used offline.
            ts.rigidbody.AddForceAtPosition(Vector3.up * UnityEngine.Random.Range(0.5f, 1f) + Vector3.forward * UnityEngine.Random.Range(-1, 1),
                                            Vector3.zero, ForceMode.VelocityChange);

            if (ts == mMainPlayer) {
                gameUI.showCtrlPanel(true);
            }
        }
    }

    /// <summary>
    /// The main player always respawns at Respawn1[0]; other tanks get a random point chosen from
    /// their layer.
    /// </summary>
    public Transform randomRespawnPoint(Transform ts) {
        if (ts == mMainPlayer) {
            return Respawn1[0];
        }
        return randomRespawnPoint(ts.gameObject.layer);
    }

    /// <summary>
    /// In winMode 2 the point is random: Range(0, 100) gives 0 to 99, so 70 to 99 (30%) picks
    /// Respawn1, 40 to 69 (30%) picks Respawn2 and 0 to 39 (40%) picks a RoadPoint child. In other
    /// modes, layer 8 uses Respawn1 and any other value uses Respawn2. In every case Noid selects
    /// the entry.
    /// </summary>
    public Transform randomRespawnPoint(int teamid, int mode, int Noid) {
        Transform tmpTransform = null;

        if (mode == 2) {
            int temp = UnityEngine.Random.Range(0, 100);
            if (temp >= 70) {
                tmpTransform = Respawn1[Noid];
            } else if (temp >= 40) {
                tmpTransform = Respawn2[Noid];
            } else {
                tmpTransform = this.RoadPoint.GetChild(Noid);
            }
        } else {
            tmpTransform = (teamid == 8) ? Respawn1[Noid] : Respawn2[Noid];
        }

        return tmpTransform;
    }

    /// <summary>
    /// The index is random over Respawn1's length. Because Respawn2 and RoadPoint are indexed with
    /// the same number, each needs at least that many entries.
    /// </summary>
    public Transform randomRespawnPoint(int teamid) {
        return randomRespawnPoint(teamid, winMode, UnityEngine.Random.Range(0, Respawn1.Length));
    }

    /// <summary>
    /// Called when a tank becomes a ghost. If the camera was following it, then online the camera
    /// switches to the attacker, or to the next watchable tank when the attacker is dead or
    /// stealthed. Offline the camera stays. The status panel follows whatever the camera now
    /// targets.
    /// </summary>
    public void onPlayerGhost(Transform ts, Transform att) {
        if (!att) {
            return;
        }

        SmoothFollow sf = Camera.main.GetComponent<SmoothFollow>();
        if (ts == sf.getFollowTarget()) {
            if (!singleGame) {
                GameData attData = att.GetComponent<GameData>();
                if (attData.dead || attData.hasAura(GameAura.Type.Stealth)) {
                    toggleWatchedPlayer(true);
                } else {
                    sf.setFollowTarget(att);
                }
            }

            gameUI.onUpdateStatue(sf.getFollowTarget());
        }
    }

    /// <summary>
    /// Offline respawn: rebuilds the body, moves the tank to a random EnemySpawn point and resets
    /// its stats to fixed values (health 100, armor 5, damage 45, speed 4). The main player is then
    /// moved to the MODE1/RESPAWN point and the camera and UI go back to it. Finally the height is
    /// set to posTran's height.
    /// </summary>
    public void onPlayerRespawn(Transform ts) {
        if (singleGame) {
            changeCharModel(ts);

            Transform pos = localGame.Find("MODE1/EnemySpawn");
            Transform trans = pos.GetChild(UnityEngine.Random.Range(0, pos.childCount));
            ts.position = trans.position;
            ts.rotation = trans.rotation;

            GameData temp = ts.GetComponent<GameData>();
            temp.template.health = 100;
            temp.template.maxHealth = 100;
            temp.template.armor = 5;
            temp.template.damage = 45;
            temp.template.speed = 4;

            ts.GetComponent<BotAI>().onRespawn();

            // Clears leftover motion from the death push, so the tank does not keep sliding after
            // it respawns.
            ts.rigidbody.velocity = Vector3.zero;
            ts.rigidbody.angularVelocity = Vector3.zero;
            refreshCharName(ts);

            if (ts == mMainPlayer) {
                pos = localGame.Find("MODE1/RESPAWN");
                ts.position = pos.position;
                ts.rotation = pos.rotation;
                PlayChineseSound.i.PlayBattleSound2(3);

                Camera.main.GetComponent<SmoothFollow>().setFollowTarget(mMainPlayer);
                gameUI.onUpdateStatue(mMainPlayer);
                gameUI.showCtrlPanel(false);
            }

            Vector3 tt = ts.position;
            tt.y = posTran.position.y;
            ts.position = tt;
        }
    }

    /// <summary>
    /// Chat target id 0 skips the existence check, so a message with no specific recipient is still
    /// sent. Offline the message is shown locally with an empty sender name; online it goes to the
    /// server with sender and target ids.
    /// </summary>
    public void sendChatMessage(ChatTarget ct, string cm) { //处理自己发送的聊天信息
        if (ct.id != 0 && !mPlayers.ContainsKey(ct.id)) {
            gameUI.onChatTarMiss(ct);
            return;
        }
        if (singleGame) {
            gameUI.receChatMsg(string.Empty, ct.name, cm);
        } else {
            Packet pkt = new Packet();
            pkt.writeInt32((int)NetCode.CMD_SEND.USER_CHAT_MSG);
            pkt.writeInt32(gameServer.myPlyData.id);
            pkt.writeInt32(ct.id);
            pkt.writeUTF8String(cm);
            gameServer.sentPacket(pkt);
        }
    }

    /// <summary>
    /// Drops messages from unknown senders. An unknown target leaves the target name empty, and the
    /// local player's own messages show with an empty sender name.
    /// </summary>
    public void onRecChatMsg(int sender, int to, string msg) { //处理收到的别人的发送信息
        Player play;
        if (!mPlayers.TryGetValue(sender, out play)) {
            return;
        }

        string senderName = play.name;
        string targetName = string.Empty;
        if (mPlayers.TryGetValue(to, out play)) {
            targetName = play.name;
        }

        if (sender == gameServer.myPlyData.id) {
            senderName = string.Empty;
        }

        gameUI.receChatMsg(senderName, targetName, msg);
    }

    /// <summary>
    /// Moves the chat target to the next tank in mTransforms, skipping the main player. From id 0,
    /// it picks the first tank that is not the main player. Otherwise it finds the current target,
    /// steps one forward with wraparound and skips the main player once more. If it lands back on
    /// the same id (for example when only one other tank exists), the target is reset to id 0 with
    /// an empty name.
    /// </summary>
    public void nextChatTarget(ref ChatTarget ct) { //下一个聊天目标
        if (mTransforms.Count <= 0) {
            return;
        }

        int index = 0;
        Transform t = null;

        if (ct.id == 0) {
            for (index = 0; index < mTransforms.Count; index++) {
                t = mTransforms[index] as Transform;
                if (t != mMainPlayer) {
                    ct.id = t.GetComponent<GameData>().playerID;
                    ct.name = mPlayers[ct.id].name;
                    ct.font = gameServer.lan.strFont(ct.name);
                    break;
                }
            }
        } else {
            for (index = 0; index < mTransforms.Count; index++) {
                t = mTransforms[index] as Transform;
                int id = t.GetComponent<GameData>().playerID;
                if (id == ct.id) {
                    break;
                }
            }
            // If the current id was not found, index equals Count here and wraps to 0.
            index++;
            if (index >= mTransforms.Count) {
                index = 0;
            }
            t = mTransforms[index] as Transform;
            if (t == mMainPlayer) {
                index++;
                if (index >= mTransforms.Count) {
                    index = 0;
                }
                t = mTransforms[index] as Transform;
            }
            if (ct.id == t.GetComponent<GameData>().playerID) {
                ct.id = 0;
                ct.name = string.Empty;
            } else {
                ct.id = t.GetComponent<GameData>().playerID;
                ct.name = mPlayers[ct.id].name;
                ct.font = gameServer.lan.strFont(ct.name);
            }
        }
    }

    /// <summary>
    /// Moves the camera to the next (or previous) tank in mTransforms that is neither dead nor
    /// stealthed, checking at most Count tanks. If the current target is not in the list, the
    /// search starts from the end, so going forward begins at index 0. If every tank is dead or
    /// stealthed, the camera target is left unchanged.
    /// </summary>
    public void toggleWatchedPlayer(bool next) {
        if (mTransforms.Count <= 0) {
            return;
        }

        SmoothFollow sf = Camera.main.GetComponent<SmoothFollow>();
        Transform ts = sf.getFollowTarget();

        // find index of watched player
        int index = 0;
        for (index = 0; index < mTransforms.Count; index++) {
            if (mTransforms[index] == ts) {
                break;
            }
        }

        // change index by 1
        int tog = next ? 1 : -1;

        // find next player or nearest player
        for (int i = 0; i < mTransforms.Count; i++) {
            index += tog;
            if (index >= mTransforms.Count) {
                index = 0;
            } else if (index < 0) {
                index = mTransforms.Count - 1;
            }

            ts = mTransforms[index] as Transform;

            GameData data = ts.GetComponent<GameData>();

            if (data.dead) {
                continue;
            }

            if (data.hasAura(GameAura.Type.Stealth)) {
                continue;
            }

            sf.setFollowTarget(ts);
            gameUI.onUpdateStatue(ts);
            return;
        }
    }

    /// <summary>
    /// Replaces a tank's body model. It destroys any existing "body" child, clones the skin mesh
    /// for the tank's meshID (the main player's from gameServer.plyTmpl, other tanks' from their
    /// own GameData template), reattaches the two water rings, and tells FireCtrl and GameData to
    /// pick up the new body. It then pushes the tank's layer down to its children.
    /// </summary>
    protected void changeCharModel(Transform ply) {
        Transform body;
        body = ply.FindChild("body");
        if (body != null) {
            // Detaching before Destroy takes the old body out of the hierarchy immediately,
            // because Destroy only takes effect at the end of the frame and the new body is added
            // in the same frame.
            body.parent = null;
            // Don't want to use the parents bounds
            Destroy(body.gameObject);
            body = null;
        }

        int meshID;
        // The randomly picked id is replaced by one of the two branches below, so the body comes
        // from a template either way.
        int[] charlist = { 1000, 1001, 1400, 1100 };
        int randIndex = UnityEngine.Random.Range(0, charlist.Length);
        meshID = charlist[randIndex];
        if (ply == mMainPlayer) {
            meshID = gameServer.plyTmpl.meshID;
        } else {
            meshID = ply.GetComponent<GameData>().template.meshID;
        }

        TankSkin ts = DataMgr.tank(meshID);
        body = (Transform)Instantiate(ts.mesh.transform, Vector3.zero, Quaternion.identity);
        body.name = "body";
        body.parent = ply;
        body.localPosition = Vector3.zero;
        body.localRotation = Quaternion.identity;

        GameObject waConn = Instantiate(warterRingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        waConn.transform.parent = body.Find("_WarterEffect/Pos1");
        waConn.transform.localPosition = Vector3.zero;
        waConn.transform.localEulerAngles = Vector3.zero;

        GameObject waConn2 = Instantiate(warterRingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        waConn2.transform.parent = body.Find("_WarterEffect/Pos2");
        waConn2.transform.localPosition = Vector3.zero;

        ply.GetComponent<FireCtrl>().refreshTransform();
        ply.GetComponent<GameData>().onBodyChanged();

        int tankld = ply.gameObject.layer;

        // Children on layer 23 keep their layer; all other children take the tank's layer.
        ResetGameObjectLayer(ply, tankld, 23);
    }

    /// <summary>
    /// Same body rebuild, using the mesh id stored on the Player record. The server respawn path
    /// calls this version.
    /// </summary>
    protected void changeCharModel(Player ply) {
        Transform body;
        body = ply.ts.FindChild("body");
        if (body != null) {
            body.parent = null;
            // Don't want to use the parents bounds
            Destroy(body.gameObject);
            body = null;
        }

        TankSkin ts = DataMgr.tank(ply.meshID);
        body = (Transform)Instantiate(ts.mesh.transform, Vector3.zero, Quaternion.identity);
        body.name = "body";
        body.parent = ply.ts;
        body.localPosition = Vector3.zero;
        body.localRotation = Quaternion.identity;

        GameObject waConn = Instantiate(warterRingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        waConn.transform.parent = body.Find("_WarterEffect/Pos1");
        waConn.transform.localPosition = Vector3.zero;
        waConn.transform.localEulerAngles = Vector3.zero;

        GameObject waConn2 = Instantiate(warterRingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        waConn2.transform.parent = body.Find("_WarterEffect/Pos2");
        waConn2.transform.localPosition = Vector3.zero;
        ply.ts.GetComponent<FireCtrl>().refreshTransform();
        ply.ts.GetComponent<GameData>().onBodyChanged();

        int tankld = ply.ts.gameObject.layer;

        ResetGameObjectLayer(ply.ts, tankld, 23);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown player id.
    /// </summary>
    public void changeAvatar(int plyid, PlayerTmpl t) {
        changeCharModel(mPlayers[plyid], t);
    }

    /// <summary>
    /// Copies the target collider's center and size into src, then destroys the target.
    /// </summary>
    void ResetCollider(BoxCollider src, BoxCollider tar) {
        src.center = tar.center;
        src.size = tar.size;
        Destroy(tar);
    }

    /// <summary>
    /// Same rebuild using a template, and it also stores the template's mesh and skin ids on the
    /// Player record. The changeCharModel(Player) overload reads that mesh id back on a later
    /// respawn.
    /// </summary>
    protected void changeCharModel(Player ply, PlayerTmpl t) {
        Transform body;
        body = ply.ts.FindChild("body");
        if (body != null) {
            body.parent = null;
            // Don't want to use the parents bounds
            Destroy(body.gameObject);
            body = null;
        }

        TankSkin ts = DataMgr.tank(t.meshID);
        body = (Transform)Instantiate(ts.mesh.transform, Vector3.zero, Quaternion.identity);
        body.name = "body";
        body.parent = ply.ts;
        body.localPosition = Vector3.zero;
        body.localRotation = Quaternion.identity;

        GameObject waConn = Instantiate(warterRingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        waConn.transform.parent = body.Find("_WarterEffect/Pos1");
        waConn.transform.localPosition = Vector3.zero;
        waConn.transform.localEulerAngles = Vector3.zero;

        GameObject waConn2 = Instantiate(warterRingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        waConn2.transform.parent = body.Find("_WarterEffect/Pos2");
        waConn2.transform.localPosition = Vector3.zero;
        waConn2.transform.localEulerAngles = Vector3.zero;

        ply.meshID = t.meshID;
        ply.skinID = t.skinID;
        ply.ts.GetComponent<FireCtrl>().refreshTransform();
        ply.ts.GetComponent<GameData>().onBodyChanged();

        int tankld = ply.ts.gameObject.layer;

        ResetGameObjectLayer(ply.ts, tankld, 23);
    }

    /// <summary>
    /// Creates the local tank once and wires it to the UI, the minimap and the follow camera.
    /// Offline it removes the "warship_port2" object under the CARPORT tag; online it removes the
    /// LocalGame-tagged object. Its layer is teamid + 7, so team 1 becomes layer 8.
    /// </summary>
    public void createMainPlayer(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int k, int d, string cty, int rank) {
        if (mMainPlayer != null)
            return;

        if (singleGame) {
            Destroy(GameObject.FindWithTag("CARPORT").transform.Find("warship_port2").gameObject);
        } else {
            Destroy(GameObject.FindWithTag("LocalGame"));
        }

        p.y = posTran.position.y;

        mMainPlayer = (Transform)Instantiate(Character, p, q);
        // The main player moves with MoveCtrl, so the remote-movement MoveSimulator is removed.
        Destroy(mMainPlayer.GetComponent<MoveSimulator>());
        mMainPlayer.gameObject.name = name;

        GameData data = mMainPlayer.GetComponent<GameData>();
        BotAI ai = mMainPlayer.GetComponent<BotAI>();
        MoveCtrl ctrl = mMainPlayer.GetComponent<MoveCtrl>();

        mMainPlayer.gameObject.layer = teamid + 7;

        // Online both team layers stop colliding with the StopEnemy layer; offline only the
        // player's own layer does.
        if (!singleGame) {
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Group1"), LayerMask.NameToLayer("StopEnemy"), true);
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Group2"), LayerMask.NameToLayer("StopEnemy"), true);
        } else {
            Physics.IgnoreLayerCollision(teamid + 7, LayerMask.NameToLayer("StopEnemy"), true);
        }

        mMainPlayer.rigidbody.useGravity = true;
        mMainPlayer.rigidbody.useConeFriction = false;

        data.isMainPlayer = true;
        data.playerID = id;
        data.template = t;

        ctrl.enabled = true;

        ai.enabled = true;
        ai.isMainPlayer = true;
        ai.isPlayerCtrled = true;
        ai.isSingleGame = singleGame;
        ai.isNetTester = false;

        gameUI.setMainPlayer(mMainPlayer);
        gameUI.onPlayerJoined(id, name, k, d, teamid, cty);
        gameUI.onUpdateStatue(mMainPlayer);

        data.showCharName(name, teamid, winMode, rank);

        Player play = new Player();
        play.id = id;
        play.teamid = teamid;
        play.name = name;
        play.ts = mMainPlayer;
        play.kills = k;
        play.death = d;
        play.ctry = cty;

        mPlayers.Add(id, play);
        mTransforms.Add(mMainPlayer);

        changeCharModel(play, t);
        refreshCharNames();

        // Static fields read by every BotAI: the tank they are targeting and the mode that decides
        // who is an enemy.
        BotAI.mainPlayer = play.ts;
        BotAI.winMode = winMode;

        createBlood(play);

        GameObject minimapCam = GameObject.FindGameObjectWithTag("MinimapCamera");
        minimapCam.GetComponent<Minimap>().SetTarget(mMainPlayer);

        Camera.main.GetComponent<SmoothFollow>().setFollowTarget(mMainPlayer);
        Camera.main.GetComponent<SmoothFollow>().enabled = true;

        PlayMusic.i.PlayHOF3Sound();

        // In the NEWTD room mode, each join refreshes the team balance UI.
        if (gameServer.myPlyData.roomMode == (int)RoomMode.NEWTD) {
            gameUI.UpdateBalanceUI(mPlayers);
        }
    }

    /// <summary>
    /// Creates a tank driven by another human player online. MoveCtrl is removed and MoveSimulator
    /// replays the server's move messages. Duplicate ids are logged and ignored. In winMode 2 every
    /// such tank goes on layer 9 whatever its team.
    /// </summary>
    public void createPlayer(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int k, int d, string cty, int rank) {
        if (mPlayers.ContainsKey(id)) {
            Debuger.Log("player " + id + " already created.");
            return;
        }

        p.y = posTran.position.y;
        Transform player = (Transform)Instantiate(Character, p, q);
        Destroy(player.GetComponent<MoveCtrl>());

        player.gameObject.name = name;
        player.gameObject.layer = (winMode == 2 ? 9 : teamid + 7);
        player.GetComponent<GameData>().playerID = id;
        player.GetComponent<GameData>().template = t;
        player.GetComponent<GameData>().isMainPlayer = false;

        player.GetComponent<GameData>().showCharName(name, teamid, winMode, rank);

        player.GetComponent<MoveSimulator>().enabled = true;
        player.GetComponent<BotAI>().enabled = true;
        player.GetComponent<BotAI>().isMainPlayer = false;
        player.GetComponent<BotAI>().isPlayerCtrled = true;
        player.GetComponent<BotAI>().isNetTester = false;
        player.GetComponent<BotAI>().isSingleGame = singleGame;

        player.rigidbody.useGravity = true;
        player.rigidbody.useConeFriction = false;

        Player play = new Player();
        play.id = id;
        play.teamid = teamid;
        play.name = name;
        play.ts = player;
        play.kills = k;
        play.death = d;
        play.ctry = cty;

        mPlayers.Add(id, play);
        mTransforms.Add(player);

        changeCharModel(play, t);

        gameUI.onPlayerJoined(id, name, k, d, teamid, cty);

        // A player who joins while already dead (health 0 or less) is shown without a tank body.
        if (t.health <= 0) {
            player.GetComponent<GameData>().hideTankBody();
        }

        createBlood(play);

        if (gameServer.myPlyData.roomMode == (int)RoomMode.NEWTD) {
            gameUI.UpdateBalanceUI(mPlayers);
        }
    }

    /// <summary>
    /// Creates the tank's floating health bar under the UI's "_Blood_Root". It is first placed
    /// 10000 units up, well away from the view, and it is registered with BloodMgr under the player
    /// id.
    /// </summary>
    private void createBlood(Player mp) {
        Transform temp = Instantiate(BloodPrefab) as Transform;
        mp.ts.GetComponent<GameData>().SetBloodUI(temp);
        temp.position = Vector3.up * 10000;
        temp.parent = gameUI.AliveUIGO.transform.Find("_Blood_Root").transform;
        temp.name = "_BLOOD_" + mp.ts.name;
        temp.localScale = Vector3.one;
        BloodMgr.i.Add(mp.id, temp);
    }

    /// <summary>
    /// Creates a networked test tank controlled by BotAI at AI level 2, with isNetTester set.
    /// needNetWork reports true for it, so its shots and explosions are sent to the server like the
    /// main player's.
    /// </summary>
    public void createTester(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int ti, int k, int d, string ct, int rank) {
        if (mPlayers.ContainsKey(id)) {
            return;
        }

        p.y = posTran.position.y;
        Transform nPlayer = (Transform)Instantiate(Character, p, q);
        Destroy(nPlayer.GetComponent<MoveCtrl>());

        nPlayer.gameObject.name = name;
        nPlayer.gameObject.layer = (winMode == 2 ? 9 : teamid + 7);
        nPlayer.GetComponent<GameData>().playerID = id;
        nPlayer.GetComponent<GameData>().template = t;
        nPlayer.GetComponent<GameData>().isMainPlayer = false;

        nPlayer.GetComponent<GameData>().showCharName(name, teamid, winMode, rank);

        nPlayer.GetComponent<MoveSimulator>().enabled = true;
        nPlayer.GetComponent<BotAI>().enabled = true;
        nPlayer.GetComponent<BotAI>().isMainPlayer = false;
        nPlayer.GetComponent<BotAI>().isPlayerCtrled = false;
        nPlayer.GetComponent<BotAI>().isSingleGame = false;
        nPlayer.GetComponent<BotAI>().isNetTester = true;
        nPlayer.GetComponent<BotAI>().testerIndex = ti;
        nPlayer.GetComponent<BotAI>().aiLevel = 2;
        nPlayer.GetComponent<BotAI>().playerID = id;

        nPlayer.rigidbody.useGravity = true;
        nPlayer.rigidbody.useConeFriction = false;

        Player play = new Player();
        play.id = id;
        play.teamid = teamid;
        play.name = name;
        play.ts = nPlayer;
        play.kills = k;
        play.death = d;
        play.ctry = ct;

        mPlayers.Add(id, play);
        mTransforms.Add(nPlayer);

        changeCharModel(play, t);

        gameUI.onPlayerJoined(id, name, k, d, teamid, ct);

        createBlood(play);
    }

    /// <summary>
    /// Creates an offline bot that targets the main player. Its rank label is random from 1 to 10
    /// (Range with ints excludes 11). The AI level is set twice, and the later value from the
    /// template is the one that stays.
    /// </summary>
    public void createBOT(int id, int teamid, string name, Vector3 p, Quaternion q, PlayerTmpl t, int k, int d) {
        if (mPlayers.ContainsKey(id)) {
            Debuger.Log("tester " + id + " already created.");
            return;
        }

        p.y = posTran.position.y;
        Transform nPlayer = (Transform)Instantiate(Character, p, q);
        Destroy(nPlayer.GetComponent<MoveCtrl>());

        nPlayer.gameObject.name = name;
        nPlayer.gameObject.layer = (winMode == 2 ? 9 : teamid + 7);
        nPlayer.GetComponent<GameData>().playerID = id;
        nPlayer.GetComponent<GameData>().template = t;
        nPlayer.GetComponent<GameData>().isMainPlayer = false;
        nPlayer.GetComponent<GameData>().showCharName(name, teamid, winMode, UnityEngine.Random.Range(1, 11));

        nPlayer.GetComponent<MoveSimulator>().enabled = true;
        nPlayer.GetComponent<BotAI>().enabled = true;
        nPlayer.GetComponent<BotAI>().isMainPlayer = false;
        nPlayer.GetComponent<BotAI>().isPlayerCtrled = false;
        nPlayer.GetComponent<BotAI>().isSingleGame = true;
        nPlayer.GetComponent<BotAI>().isNetTester = false;
        nPlayer.GetComponent<BotAI>().aiLevel = this.singleGameHardLevel + 1;
        nPlayer.GetComponent<BotAI>()._TARGET = mMainPlayer;
        nPlayer.GetComponent<BotAI>().playerID = id;
        nPlayer.GetComponent<BotAI>().aiLevel = t.aiLevel;
        nPlayer.GetComponent<BotAI>().rank = t.rank;

        nPlayer.rigidbody.useGravity = true;
        nPlayer.rigidbody.useConeFriction = false;

        Player play = new Player();
        play.id = id;
        play.teamid = teamid;
        play.name = name;
        play.ts = nPlayer;
        play.kills = k;
        play.death = d;

        mPlayers.Add(id, play);
        mTransforms.Add(nPlayer);

        changeCharModel(play, t);

        gameUI.onPlayerJoined(id, name, k, d, teamid, play.ctry);
        createBlood(play);
    }

    /// <summary>
    /// If the camera was following the tank, it moves to the next watchable tank first. The tank is
    /// then removed from both collections before its GameObject is destroyed, so no later lookup
    /// finds the destroyed object.
    /// </summary>
    public void destroyPlayer(int id) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {

            if (Camera.mainCamera.GetComponent<SmoothFollow>().getFollowTarget() == play.ts) {
                toggleWatchedPlayer(true);
            }

            play.ts.GetComponent<GameData>().onPlayerDestroy(id);
            mTransforms.Remove(play.ts);
            mPlayers.Remove(id);

            Destroy(play.ts.gameObject);

            gameUI.onPlayerExited(id, play.name, play.ctry);
        }
    }

    /// <summary>
    /// Server movement callbacks for one tank id. Unknown ids are ignored, and the work is handed
    /// to MoveSimulator or FireCtrl.
    /// </summary>
    public void movePlayer(int id, Vector3 fp, Quaternion fr, Vector3 dir, float spd, Vector3 tp, float rotspd) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            play.ts.GetComponent<MoveSimulator>().runStart(fp, fr, dir, spd, tp, rotspd);
        }
    }

    public void stopPlayer(int id, Vector3 p, Quaternion r) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            play.ts.GetComponent<MoveSimulator>().runStop(p, r);
        }
    }

    public void rotateAim(int id, Quaternion r) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            play.ts.GetComponent<FireCtrl>().setAimRotation(r);
        }
    }

    public void shoot(int id, Vector3 p, Quaternion r, Vector3 tp, Quaternion tr) {
        Debuger.LogError("SHOOOT\t-------------------\t" + id);
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            play.ts.GetComponent<FireCtrl>().simulateFire(r);
        }
    }

    public void switchTurret(int id, int turretNO) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            play.ts.GetComponent<FireCtrl>().switchTurret(turretNO);
        }
    }

    //callback
    //
    public void updatePlayerData(int id, PlayerTmpl t, int kills, int death) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            // A main player whose health did not drop falls into the else branch, where the
            // difference is zero or less and no number is shown.
            if (play.ts == mMainPlayer && mMainPlayer.GetComponent<GameData>().template.health > t.health) {         //only for self
                gameUI.OnPlayDamageEffect();
                PlayChineseSound.i.PlayBattleSound2(1);
            } else {
                float damageValue = play.ts.GetComponent<GameData>().template.health - t.health;
                if ((damageValue - float.Epsilon) > 0)                              //other player
                    LabelDamageMgr.i.PlayDamageEffect(play.ts, damageValue);
            }

            play.kills = kills;
            play.death = death;
            play.ts.GetComponent<GameData>().onDataChanged(t);
        }
    }

    public void updatePlayerHealth(int id, float health) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            play.ts.GetComponent<GameData>().onHealthChanged(health);
        }
    }

    public void onShowKillInfo(int killer, int number, int rewardMoney) {
        Player play;
        if (!mPlayers.TryGetValue(killer, out play)) {
            return;
        }

        gameUI.onShowKillInfo(play, number, rewardMoney);
    }

    /// <summary>
    /// Server death callback. A missing victim stops here, but a missing killer still lets the
    /// death play out with a null attacker. Landmine kills use their own kill message; ordinary
    /// kills are announced only when the killer is known.
    /// </summary>
    public void onPlayerDead(int killer, int death, bool landmineKilled) {
        Player att, act;
        bool fattcker = mPlayers.TryGetValue(killer, out att);
        bool fvictim = mPlayers.TryGetValue(death, out act);
        if (!fvictim) {
            return;
        }

        PlayChineseSound.i.PlayBattleSound(0);
        if (act.ts == mMainPlayer) {
            // Counts the local player's deaths for the UI.
            act.dCount++;
            gameUI.onSelfDCountChanged(act.dCount);
        }
        onPlayerDead(fattcker ? att.ts : null, act.ts);

        if (landmineKilled) {
            gameUI.onPlyKillDeathByLM(fattcker ? att : null, act);
        } else if (fattcker) {
            gameUI.onPlayerKillDeath(killer, death, att.name, act.name, att.teamid, act.teamid, att.ctry, act.ctry);
        }
    }

    /// <summary>
    /// Server respawn: rebuilds the body from the stored mesh id, places the tank at the given
    /// position at posTran's height, applies the new template and restarts its AI. For the main
    /// player it also returns the camera and hides the control panel.
    /// </summary>
    public void onPlayerRespawn(int id, PlayerTmpl t, Vector3 pos, Quaternion rot) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            changeCharModel(play);

            pos.y = posTran.position.y;

            play.ts.position = pos;
            play.ts.rotation = rot;

            play.ts.GetComponent<GameData>().onDataChanged(t);
            play.ts.GetComponent<BotAI>().onRespawn();
            refreshCharName(play.ts);

            if (play.ts == mMainPlayer) {
                Camera.main.GetComponent<SmoothFollow>().setFollowTarget(mMainPlayer);
                gameUI.onUpdateStatue(mMainPlayer);
                gameUI.showCtrlPanel(false);
            }
        }
    }

    public void onPlayerBuyRelive(int id) {
        Player play;
        if (mPlayers.TryGetValue(id, out play)) {
            gameUI.addMessage("[" + play.name + "]" + gameServer.lan.str("buyanewtank"), Color.blue);  //"buy a new tank!"
        }
    }

    /// <summary>
    /// Spawns a server bonus box. The template number doubles as the aura type, so template 2 gives
    /// aura type 2. Duplicate ids are ignored.
    /// </summary>
    public void createBonusBox(int id, int tmpl, int aura, Vector3 pos, float life) {
        if (mBBoxes.ContainsKey(id)) {
            Debuger.Log("[createBonusBox] has been created : " + id);
            return;
        }

        Transform nBox = (Transform)Instantiate(BonusBox, pos, Quaternion.identity);
        BonusBox bbox = nBox.GetComponent<BonusBox>();
        bbox.id = id;
        bbox.lifeTime = life;
        bbox.propTmpl = tmpl;
        bbox.auraType = (GameAura.Type)tmpl;
        bbox.callback += onBonusBoxUsed;
        bbox.createAura(false);

        mBBoxes.Add(id, nBox);
    }

    /// <summary>
    /// Places a landmine at the given x and z, at half a unit below the "BoxAuraPos" object's
    /// height. It is visible to its owner, and also to the owner's teammates when layer matches the
    /// local team and the mode is not winMode 2.
    /// </summary>
    public void createLandMine(int id, int tmpl, int owner, Vector3 pos, int layer) {
        if (mLMines.ContainsKey(id)) {
            Debuger.Log("[createLandMine] has been created : " + id);
            return;
        }


        Vector3 altPos = GameObject.Find("BoxAuraPos").transform.position;
        altPos = new Vector3(pos.x, altPos.y - 0.5f, pos.z);

        Transform nLandmine = (Transform)Instantiate(LandMine, altPos, Quaternion.identity);

        LandMine lm = nLandmine.GetComponent<LandMine>();
        lm.id = id;
        lm.tmpl = tmpl;
        lm.owner = owner;
        lm.layer = layer;
        lm.isMine = (owner == gameServer.myPlyData.id);
        lm.callback += onLandMineUsed;

        mLMines.Add(id, nLandmine);

        bool lmview = (layer == gameServer.myPlyData.team && winMode != 2);
        lm.setVisible(lm.isMine || lmview);

        Player play;
        if (mPlayers.TryGetValue(owner, out play)) {
            gameUI.onSetLandmine(play);
        }
    }

    /// <summary>
    /// The remove methods do nothing for unknown ids. removeBonusBox lets the box play its dying
    /// sequence, enlarged when animate is set, while removeAllBonusBoxes destroys boxes at once.
    /// </summary>
    public void removeLandMine(int lmid) {
        Transform lm = null;
        if (mLMines.TryGetValue(lmid, out lm)) {
            Destroy(lm.gameObject);
            mLMines.Remove(lmid);
        }
    }


    public void removeBonusBox(int id, bool animate) {
        Transform box = null;
        if (mBBoxes.TryGetValue(id, out box)) {
            box.GetComponent<BonusBox>().biggerWhenDestroy = animate;
            box.GetComponent<BonusBox>().makeDying();
            mBBoxes.Remove(id);
        }
    }

    public void removeAllBonusBoxes() {
        foreach (KeyValuePair<int, Transform> kvp in mBBoxes) {
            Destroy(kvp.Value.gameObject);
        }
        mBBoxes.Clear();
    }

    /// <summary>
    /// Applies the visible part of an aura by template number: 2 shows the invincible effect, 10
    /// and 11 change the missile type and 12 starts the stealth look.
    /// </summary>
    public void addAura(int plyid, int auraid, int tmpl)
    {
        Player play;
        if (mPlayers.TryGetValue(plyid, out play)) {
            if (tmpl == 1) {
                play.ts.localScale = Vector3.one;
            } else if (tmpl == 2) {
                play.ts.GetComponent<GameData>().showAuraEffect(GameAura.Type.Invincible);
            } else if (tmpl == 10) {
                play.ts.GetComponent<FireCtrl>().setMissileType(Missile.Type.Cross);
            } else if (tmpl == 11) {
                play.ts.GetComponent<FireCtrl>().setMissileType(Missile.Type.Shoot3);
            } else if (tmpl == 12) {
                play.ts.GetComponent<GameData>().stealthAuraEffect(true);
            }

            SmoothFollow sf = Camera.main.GetComponent<SmoothFollow>();
            // When the tank the camera follows goes stealthed and is not the main player, the
            // camera moves to the next tank. If nothing else could be watched, the target is
            // cleared.
            if (tmpl == 12 && play.ts == sf.getFollowTarget() && play.ts != mMainPlayer) {
                toggleWatchedPlayer(true);

                if (play.ts == sf.getFollowTarget()) {
                    sf.setFollowTarget(null);
                }
            }
        }
    }

    /// <summary>
    /// Undoes the visible part of an aura: 2 and 3 hide the aura effect, 10 and 11 restore normal
    /// missiles and 12 ends stealth.
    /// </summary>
    public void delAura(int plyid, int auraid, int tmpl) {
        Player play;
        if (mPlayers.TryGetValue(plyid, out play)) {
            if (tmpl == 1) {
                play.ts.localScale = Vector3.one;
            } else if (tmpl == 2) {
                play.ts.GetComponent<GameData>().hideAuraEffect();
            } else if (tmpl == 3) {
                play.ts.GetComponent<GameData>().hideAuraEffect();
            } else if (tmpl == 10) {
                play.ts.GetComponent<FireCtrl>().setMissileType(Missile.Type.Normal);
            } else if (tmpl == 11) {
                play.ts.GetComponent<FireCtrl>().setMissileType(Missile.Type.Normal);
            } else if (tmpl == 12) {
                play.ts.GetComponent<GameData>().stealthAuraEffect(false);
            }
        }
    }

    /// <summary>
    /// Stops play, removes all bonus boxes and clears the main player's aura effects.
    /// </summary>
    public void gameDrop() {
        mGamePlaying = false;
        gameUI.onGameDrop();
        removeAllBonusBoxes();
        mMainPlayer.GetComponent<GameData>().resetAuraEffect();
    }

    /// <summary>
    /// Missile id 6 stands for a landmine; the first argument is then used as the landmine key, and
    /// that mine is destroyed with its effect. The local player's own missiles are skipped because
    /// onMissileBoom already handled them when they exploded.
    /// </summary>
    public void misileExplode(int plyid, int missileId, Vector3 p) {
        if (missileId == 6) {
            Transform lm = null;
            if (mLMines.TryGetValue(plyid, out lm)) {
                Destroy(lm.gameObject);
                mLMines.Remove(plyid);
                playLandmineEffect(p);
            }
            return;
        }

        if (plyid == gameServer.myPlyData.id) {
            return;
        }

        Player play;
        if (mPlayers.TryGetValue(plyid, out play)) {
            playBoomEffect(p);
        }
    }

    public void usedActBar(int itemID) {
        gameUI.actionBarCD(itemID);
    }

    public void needTeamBalance(float sec) {
        gameUI.onNeedTeamBalance(sec);
    }

    public void refreshCharNames() {
        foreach (KeyValuePair<int, Player> kvp in mPlayers) {
            refreshCharName(kvp.Value.ts);
        }
    }

    /// <summary>
    /// The name is green for friends and red otherwise.
    /// </summary>
    public void refreshCharName(Transform ts) {
        GameData data = ts.GetComponent<GameData>();
        PlayerTeam team = checkPlayerTeam(ts);
        bool friend = (team == PlayerTeam.Friend);
        // notSelf is true for every tank except the main player. Names therefore
        // show only on other tanks that are alive, and friendly names also need cfg.teamName.
        bool notSelf = (team != PlayerTeam.Self);
        bool szNotDead = notSelf && (!data.dead);
        bool mTeamName = friend ? gameServer.cfg.teamName : true;
        data.showCharName(szNotDead && mTeamName, friend ? Color.green : Color.red);
    }

    /// <summary>
    /// Updates stealthed tanks after team changes: stealthed enemies vanish at once, and stealthed
    /// friends (or the player) are drawn at 40% opacity.
    /// </summary>
    public void refreshStealthView() {
        foreach (KeyValuePair<int, Player> kvp in mPlayers) {
            GameData data = kvp.Value.ts.GetComponent<GameData>();

            if (!data.hasAura(GameAura.Type.Stealth)) {
                continue;
            }

            PlayerTeam team = checkPlayerTeam(kvp.Value.ts);

            if (team == PlayerTeam.Enemy) {
                data.stealthAtOnce();
            } else {
                data.setBodyAlpha(0.4f);
            }
        }
    }

    /// <summary>
    /// Moves a player to another team and layer (team + 7) and recolors the children. In winMode 2
    /// nothing else changes. Otherwise stealth views are refreshed; if the local player moved,
    /// every name and landmine visibility is recomputed, else only that tank's name.
    /// </summary>
    public void changeGroup(int plyid, int team) {
        Player play;
        if (mPlayers.TryGetValue(plyid, out play)) {
            gameUI.onTeamBalanced(plyid, play.name);

            play.teamid = team;

            int tnk = (team + 7);
            play.ts.gameObject.layer = team + 7;
            ResetGameObjectLayer(play.ts, tnk, 23);

            if (winMode == 2) {
                return;
            }

            refreshStealthView();

            if (plyid == gameServer.myPlyData.id) {
                refreshCharNames();

                foreach (KeyValuePair<int, Transform> kvp in mLMines) {
                    LandMine lm = kvp.Value.GetComponent<LandMine>();
                    bool lmview = (lm.layer == gameServer.myPlyData.team && winMode != 2);
                    lm.setVisible(lm.owner == gameServer.myPlyData.id || lmview);
                }
            } else {
                refreshCharName(play.ts);
            }
        }
    }

    /// <summary>
    /// Sets the layer on every descendant of target, at any depth, except those already on
    /// ecdLayer. The target's own layer is left for the caller to set.
    /// </summary>
    private void ResetGameObjectLayer(Transform target, int tarLayer, int ecdLayer) {
        int childCount = target.childCount;

        for (int i = 0; i < childCount; ++i) {
            Transform chlid = target.GetChild(i);
            if (chlid.gameObject.layer != ecdLayer)
                chlid.gameObject.layer = tarLayer;
            ResetGameObjectLayer(chlid, tarLayer, ecdLayer);
        }
    }

    /// <summary>
    /// Reseeds the random generator from the clock, then rolls 0 to 99; above 50 (49 of 100
    /// results) it drops a box with one of six aura ids at the victim's x and z, at the height of
    /// BoxAuraPos.
    /// </summary>
    protected void createRndBounsBox(Transform att, Transform ts) {
        UnityEngine.Random.seed = DateTime.Now.GetHashCode();
        if( UnityEngine.Random.Range( 0, 100 ) > 50 ) {         //create box
            int[] rndBoxArr = { 1, 2, 3, 8, 11, 12 };       //randombox

            int rndBoxId = rndBoxArr[UnityEngine.Random.Range( 0, rndBoxArr.Length )];

            Vector3 altPos = GameObject.Find("BoxAuraPos").transform.position;
            Vector3 bbPos = new Vector3(ts.position.x, altPos.y, ts.position.z);
            Transform gameBonusBox = (Transform)Instantiate(BonusBox, bbPos, Quaternion.identity);
            gameBonusBox.GetComponent<BonusBox>().auraType = (GameAura.Type)rndBoxId;
            gameBonusBox.GetComponent<BonusBox>().propTmpl = rndBoxId;
            gameBonusBox.GetComponent<BonusBox>().callback += onBonusBoxUsed;
            gameBonusBox.GetComponent<BonusBox>().createAura( true );
            Debuger.Log(altPos + "\t\t\t" + gameBonusBox.position + "\t\t");
        }
    }

    /// <summary>
    /// winMode 6 selects preloadWot and other modes select preloadMatch. Start calls this only
    /// offline.
    /// </summary>
    public void preLoad() {
        if (winMode == 6) {
            preloadWot();
        } else {
            preloadMatch();
        }
    }

    /// <summary>
    /// Freezes every tank by disabling its movement, fire and AI components. The movement
    /// components are checked first because tanks carry only one of the two.
    /// </summary>
    public void unload() {
        foreach (KeyValuePair<int, Player> kvp in mPlayers) {
            if (kvp.Value.ts.GetComponent<MoveCtrl>()) {
                kvp.Value.ts.GetComponent<MoveCtrl>().enabled = false;
            }

            if (kvp.Value.ts.GetComponent<MoveSimulator>()) {
                kvp.Value.ts.GetComponent<MoveSimulator>().enabled = false;
            }

            kvp.Value.ts.GetComponent<FireCtrl>().enabled = false;
            kvp.Value.ts.GetComponent<BotAI>().enabled = false;
        }
    }

    /// <summary>
    /// Pools explosion effects as children of BoomEfxs. The first child whose sound is not playing
    /// is moved and fired. If all are busy, child 0 is reused and its sound restarts.
    /// </summary>
    public void playBoomEffect(Vector3 pos) {
        if (!BoomEfxs) {
            return;
        }

        if (BoomEfxs.childCount <= 0) {
            return;
        }

        ParticleEmitter pe = null;
        int eix = 0;
        for (eix = 0; eix < BoomEfxs.childCount; eix++) {
            pe = BoomEfxs.GetChild(eix).particleEmitter;
            if (pe.audio.isPlaying) {
                continue;
            }

            pe.transform.position = pos;
            pe.Emit();
            pe.audio.Play();
            break;
        }
        if (eix == BoomEfxs.childCount) {
            pe = BoomEfxs.GetChild(0).particleEmitter;
            pe.transform.position = pos;
            pe.Emit();
            pe.audio.Play();
        }
    }

    public void playLandmineEffect(Vector3 pos)
    {
        if (!LMineEfxs) {
            return;
        }

        if (LMineEfxs.childCount <= 0) {
            return;
        }

        // Landmine effects farther than 100 units from the camera (squared distance over 10000)
        // are skipped entirely.
        if ((pos - Camera.main.transform.position).sqrMagnitude > Mathf.Pow(100f, 2f)) {
            return;
        }

        ParticleEmitter pe = null;
        int eix = 0;
        for (eix = 0; eix < LMineEfxs.childCount; eix++) {
            pe = LMineEfxs.GetChild(eix).particleEmitter;
            if (pe.audio.isPlaying) {
                continue;
            }

            pe.transform.position = pos;
            pe.Emit();
            pe.audio.Play();
            Handheld.Vibrate();
            Camera.main.GetComponent<SmoothFollow>().shake();
            break;
        }
        if (eix == LMineEfxs.childCount) {
            pe = LMineEfxs.GetChild(0).particleEmitter;
            pe.transform.position = pos;
            pe.Emit();
            pe.audio.Play();
            Handheld.Vibrate();
            Camera.main.GetComponent<SmoothFollow>().shake();
        }
    }

    /// <summary>
    /// A single bullet-hole transform is reused. It is turned to face along the surface normal and
    /// lifted 0.01 along it, so it draws just above the surface.
    /// </summary>
    public void playBulletHole(Vector3 pos, Vector3 nor) {
        if (!BulletHole) {
            return;
        }

        BulletHole.forward = nor;
        BulletHole.transform.position = pos + nor * 0.01f;
        BulletHole.renderer.enabled = true;
    }

    protected void preloadWot() {
    }

    protected void preloadMatch() {
    }

    public void onMyItemsChanged(string str) {
        gameUI.onMyItemsChanged();
    }

    /// <summary>
    /// On losing the server connection, all tanks are hidden, handlers are removed, the server mode
    /// and player data are reset and the UI shows the connection loss.
    /// </summary>
    public void onConnectedFailed(string str) {
        foreach (KeyValuePair<int, Player> kvp in mPlayers) {
            kvp.Value.ts.gameObject.SetActive(false);
        }

        clear();

        gameServer.mode = 0;
        gameServer.myPlyData.reset();
        gameUI.onConnectionLost();
    }

    /// <summary>
    /// Level 1 goes to the message log, 2 to notices, 3 replaces the label text in green, and any
    /// other level goes to both the log and notices.
    /// </summary>
    public void onSvrMsgRec(int lvl, string str) {
        if (lvl == 1) {
            gameUI.addMessage(str);
        } else if (lvl == 2) {
            gameUI.addNotify(str);
        } else if (lvl == 3) {
            msg = str;
            msgLabel.text = "[00ff00]" + str + "[-]";
        } else {
            gameUI.addMessage(str);
            gameUI.addNotify(str);
        }
    }

    /// <summary>
    /// Lets the local player detonate one of their own visible mines by clicking it. A mine that is
    /// not in the table is just destroyed. Otherwise the registered transform is used: offline it
    /// explodes at once, and online a request is sent.
    /// </summary>
    public void onClickLandmine(Transform lm) { //点击地雷炸弹事件监听
        LandMine mine = lm.GetComponent<LandMine>();

        if (!mine.isVisible()) {
            return;
        }

        Player play = null;
        if (!mPlayers.TryGetValue(mine.owner, out play)) {
            return;
        }

        if (mine.owner != gameServer.myPlyData.id) {
            return;
        }

        Transform registered;
        if (!mLMines.TryGetValue(mine.id, out registered)) {
            Destroy(lm.gameObject);
            return;
        }
        lm = registered;

        if (singleGame) {
            onLandMineUsed(play.ts, lm, mine.owner, mine.layer);
        } else {
            Packet pkt = new Packet(12);
            pkt.writeInt32((int)NetCode.CMD_SEND.USER_USE_LANDMINE);
            pkt.writeInt32(play.id);
            pkt.writeInt32(mine.id);
            Instance.gameServer.sentPacket(pkt);
        }
    }

    public void rpcAimRotation(Transform ts, Quaternion r) {
        if (!needNetWork(ts)) {
            return;
        }
        Packet pkt = new Packet();
        pkt.writeInt32((int)NetCode.CMD_SEND.USER_AIM_ROT);
        pkt.writeInt32(ts.GetComponent<GameData>().playerID);
        pkt.writeVector4(r.x, r.y, r.z, r.w);
        gameServer.sentPacket(pkt);
    }

    /// <summary>
    /// Decides whether an action by this tank goes to the server: never offline or for null, always
    /// for the main player, and for other tanks only when their BotAI is a network tester.
    /// </summary>
    public bool needNetWork(Transform ts) {
        if (singleGame) {
            return false;
        }

        if (ts == null) {
            return false;
        }

        if (ts == mMainPlayer) {
            return true;
        }

        BotAI ai = ts.GetComponent<BotAI>();
        if (ai == null) {
            return false;
        }

        return ai.isNetTester;
    }

    /// <summary>
    /// Returns the tanks on layers included in mask that are within d of p, measured in the
    /// horizontal plane only. The squared distance is compared with d squared, so with d = 5 a tank
    /// 3 units across and 4 units along counts (9 + 16 = 25).
    /// </summary>
    public List<Transform> checkSphere(Vector3 p, float d, int mask) {
        List<Transform> list = new List<Transform>();

        foreach (KeyValuePair<int, Player> kvp in mPlayers) {

            // Tanks whose layer's bit is not in the mask are skipped.
            if (((1 << kvp.Value.ts.gameObject.layer) & mask) == 0)
            { continue; }


            Vector3 temp = kvp.Value.ts.position - p;
            temp.y = 0;
            Debuger.Log(kvp.Value.ts.name + " checkSphere distance is " + temp.sqrMagnitude);
            if (temp.sqrMagnitude <= d * d) {
                list.Add(kvp.Value.ts);
            }
        }

        return list;
    }

    /// <summary>
    /// Team relative to the local tank. In winMode 2, and before a main player exists, every other
    /// tank is an enemy. Otherwise tanks on another layer are enemies, and objects without GameData
    /// count as friends.
    /// </summary>
    public PlayerTeam checkPlayerTeam(Transform t) {
        if (t == mMainPlayer) {
            return PlayerTeam.Self;
        }

        if (winMode == 2) {			// PK
            return PlayerTeam.Enemy;
        }

        if (mMainPlayer == null) {
            return PlayerTeam.Enemy;
        }

        if (t.gameObject.GetComponent<GameData>()) {
            if (t.gameObject.layer != mMainPlayer.gameObject.layer) {
                return PlayerTeam.Enemy;
            }
        }

        return PlayerTeam.Friend;
    }

    /**
     * team compare and game mode.
     */
    public PlayerTeam checkPlayerTeam(Transform t1, Transform t2) {
        // Team of t2 relative to t1 by the same rules, with t1 taking the main player's place.
        if (t1 == t2) {
            return PlayerTeam.Self;
        }

        if (winMode == 2) {			// PK
            return PlayerTeam.Enemy;
        }

        if (t1.gameObject.GetComponent<GameData>()) {
            if (t1.gameObject.layer != t2.gameObject.layer) {
                return PlayerTeam.Enemy;
            }
        }

        return PlayerTeam.Friend;
    }

    /// <summary>
    /// Draws an IMGUI button labelled with the tank count, so it takes effect only when called from
    /// OnGUI. Each press switches between showing the rank list and resuming.
    /// </summary>
    public void allPlayersInfo() {
        if (GUI.Button(new Rect(190, 10, 100, 30), "Player:" + mPlayers.Count)) {
            if (mRanksListShow) {
                gameUI.onBtnClicked("OptionMenu_Resume");
            } else {
                gameUI.onBtnClicked("OptionMenu_ShowRank");
            }
            mRanksListShow = !mRanksListShow;
        }
    }

    /// <summary>
    /// Plain record for one tank: ids, team, display name, its transform, score, local death count,
    /// country code (default "zz") and the mesh and skin ids used when its body is rebuilt.
    /// </summary>
    public class Player {

        public int id;
        public int teamid;
        public string name = string.Empty;
        public Transform ts;
        public int kills;
        public int death;
        /// <summary>
        /// Counted only for the main player, in onPlayerDead(int, int, bool).
        /// </summary>
        public int dCount;
        public string ctry = "zz";

        public int meshID = 1000;
        public int skinID = 2000;
        public int rank = 1;
    }

    public UILabel labelTask;
    public UILabel msgLabel;

    /// <summary>
    /// Root searched by Awake for "_LOCALGAME2".
    /// </summary>
    public Transform _BASE;

    /// <summary>
    /// Position in the level's enemy list used by startCreateBOT_OLD; onInitSingleGame resets it to
    /// 0.
    /// </summary>
    private int curEnemy;
}
