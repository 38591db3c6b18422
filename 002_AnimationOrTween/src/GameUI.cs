/*
 * Runs the in-match tank HUD. Start builds the fire-cooldown bar, score frame, info panel and
 * message frame from the inspector's labels and GameObjects, and onGameInited later binds them to
 * the game server's language table, the main player and the match mode. Outside game events arrive
 * through the public on* methods, which update kill counters, score entries and formatted chat
 * lines. The button-named handlers fire, switch turrets, open and save options and send chat.
 * Update ticks the cooldown bar only once gameServer is set, and most handlers read gameServer and
 * mMainPlayer without checks, so onGameInited must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.AddComponentMenu("TankUI/GameUI")]
public class GameUI : MonoBehaviour
{
    /// <summary>
    /// Receives the ResetJoyStick message on view switches and on death, and supplies the position
    /// returned by LeftStickPosition.
    /// </summary>
    public JoyStickNGUI mJoyStickNGUI;

    public GameObject JoyStick1;
    public GameObject JoyStick2;
    /// <summary>
    /// Its first child must carry the UISprite the cooldown bar draws on, and its parent is
    /// re-shown whenever SwitchJoyStick finds the battle view active.
    /// </summary>
    public GameObject FireButton;

    /// <summary>
    /// showCtrlPanel keeps AliveUIGO and DeadUIGO in opposite states; CenterUI holds the NEWMODE,
    /// MODE_3, MODE_4, MODE_SINGLE, RANKLIST and BackGround children that are found by path.
    /// </summary>
    public GameObject AliveUIGO;
    public GameObject DeadUIGO;
    public GameObject CenterUI;

    /// <summary>
    /// Must contain Sprite_effect1, Sprite_effect2 and Sprite_effect3, each with a TweenAlpha, for
    /// OnPlayDamageEffect.
    /// </summary>
    public Transform effectTran;
    /// <summary>
    /// Parent of the rank-list rows; it needs a UIGrid because LoadDataForRankList asks it to
    /// re-lay out after filling.
    /// </summary>
    public Transform rootForRankList;
    public GameObject item_rankList;
    public UILabel Label_Kill;
    public UILabel Label_Time;
    public UILabel label_SYSMSG;

    /// <summary>
    /// ShowResult plays index 0 when the kill count reached the level's enemy count and index 1
    /// otherwise, so at least two clips are required.
    /// </summary>
    public AudioClip[] sound;
    public AudioSource resultSound;
    public AudioSource easeInSound;

    /// <summary>
    /// Hidden in Start, then given the language skin's label font in onGameInited and used as the
    /// info panel's title.
    /// </summary>
    public GUIText gameTitle;

    public GameServer gameServer;
    protected ScoreFrame mScoreFrame;
    protected GameInfoPanel mGameInfoPanel;
    protected RichMsgFrame mRichMsgFrame;
    protected TimerBar mFireCDBar;
    protected Transform mMainPlayer;
    /// <summary>
    /// Copied from GameMaster in onGameInited; until then it is false, so anything that runs
    /// earlier takes the online branches.
    /// </summary>
    protected bool singleGame = false;
	
	/// <summary>
	/// Refreshed from the main player on every accepted fire press.
	/// </summary>
	private FireCtrl fireCtrl;

    void Start()
    {
        
        gameTitle.gameObject.SetActive(false);

        // The bar draws onto the fire button's first child sprite and calls onCDEnd when its time
        // runs out.
        mFireCDBar = new TimerBar();
        mFireCDBar.fireSprite = FireButton.transform.GetChild(0).GetComponent<UISprite>();
        mFireCDBar.onTimeEnd += onCDEnd;
        mScoreFrame = new ScoreFrame();
        mScoreFrame.visible = false;
        mScoreFrame.onBtnClicked += onBtnClicked;                

        // Centred at 60% of screen width and 75% of height; on a 1280x720 screen that is 768x540.
        mScoreFrame.setLayout(0, 0, Screen.width * 0.6f, Screen.height * 0.75f, GUIAlign.Center);
                                                

        mGameInfoPanel = new GameInfoPanel();
        // The same mode value that onGameDrop sets again.
        mGameInfoPanel.mode = 100;
        mGameInfoPanel.Label_Kill = Label_Kill;
        mGameInfoPanel.Label_Time = Label_Time;
        mGameInfoPanel.label_SYSMSG = label_SYSMSG;
        mGameInfoPanel.AliveUIGO = AliveUIGO;
        mGameInfoPanel.DeadUIGO = DeadUIGO;
        mGameInfoPanel.CenterUI = CenterUI;

        mGameInfoPanel.visible = true;        
        mGameInfoPanel.title = gameTitle;
        mGameInfoPanel.onBtnClicked += onBtnClicked;        
        mGameInfoPanel.setLayout(0, 0, Screen.width, Screen.height, GUIAlign.Center);
        // Its language table is assigned later, in onGameInited, so it cannot show localized text
        // before then.
        mRichMsgFrame = new RichMsgFrame();

        
        // Stays null until setMainPlayer is called from onGameInited; the fire, turret and
        // cooldown code uses it without a check.
        mMainPlayer = null;

    }

    /// <summary>
    /// Passing true hides the alive HUD and shows CenterUI's NEWMODE panel; onGameStarted passes
    /// false to undo it.
    /// </summary>
    private void ShowNewMode5UI(bool bTrue)
    {
        AliveUIGO.SetActive(!bTrue);
        CenterUI.transform.Find("NEWMODE").gameObject.SetActive(bTrue);
    }

    /// <summary>
    /// Fills two columns with separate row counters, so own-team players go to LINE1, LINE2...
    /// column 1 and everyone else to column 2 in dictionary order. With A (own team), B (other), C
    /// (own team), A lands in LINE1/Label1, B in LINE1/Label2 and C in LINE2/Label1. A LINEn child
    /// must exist for the larger side's size, and rows not reached keep their previous text.
    /// </summary>
    public void UpdateBalanceUI(Dictionary<int, GameMaster.Player> players)
    {
        Transform tf = CenterUI.transform.Find("NEWMODE/_OFFSET");
        int NameCount = 0;
        int NameCount2 = 0;
        int TeamID = gameServer.myPlyData.team;
        foreach (GameMaster.Player p in players.Values)
        {
            if (TeamID == p.teamid)
            {
                NameCount++;
                // Names are wrapped in NGUI inline colour tags closed by [-], one colour per side.
                tf.Find("LINE" + NameCount + "/Label1").GetComponent<UILabel>().text = "[00ff00]" + p.name + "[-]";
                // The mesh's display name comes from the language key "propname" plus meshID, so
                // meshID 7 looks up "propname7".
                tf.Find("LINE" + NameCount + "/Label_ZJ1").GetComponent<UILabel>().text = "[ff0000]" + DataMgr.lan.str("propname" + p.meshID) + "[-]";
            }
            else
            {
                NameCount2++;
                tf.Find("LINE" + NameCount2 + "/Label2").GetComponent<UILabel>().text = "[ffff00]" + p.name + "[-]";
                tf.Find("LINE" + NameCount2 + "/Label_ZJ2").GetComponent<UILabel>().text = "[ff0000]" + DataMgr.lan.str("propname" + p.meshID) + "[-]";
            }
        }
        
    }

    private void AimedEnemy(bool bAimed)
    {
        // The crosshair sprite is found by path on every call, and the colour then marks whether
        // an enemy is aimed at.
        UISprite Sprite_CenterAim = this.AliveUIGO.transform.Find("Center/_OFFSET/viewport1/ViewPoint").GetComponent<UISprite>();
        Sprite_CenterAim.color = bAimed ? Color.red : Color.white;
    }

    private void ShowResult(Transform target)
    {
        // Compares team-1 kills with the current single-player level's enemy count to pick the
        // clip.
        if (this.mGameInfoPanel.kills1 >= SingleGameInfoMaster.i.curLevel.enemys)
        {
            this.resultSound.clip = this.sound[0];
        }
        else
        {
            this.resultSound.clip = this.sound[1];
        }
        this.resultSound.Play();
        // Started by name, so the coroutine method's name must match this string exactly.
        StartCoroutine("PlayShowResultEffect", target);
    }
    /// <summary>
    /// Reveals the result labels one after another: 1 s, then four steps of 0.3 s, so RESULT
    /// appears 2.2 s after the start, each step with the ease-in sound and the last one playing it
    /// twice.
    /// </summary>
    private IEnumerator PlayShowResultEffect(Transform target)
    {
        yield return new WaitForSeconds(1f);
        target.Find("Label_KILLED").gameObject.SetActive(true);
        this.easeInSound.Play();
        yield return new WaitForSeconds(0.3f);
        target.Find("Label_KillNum").gameObject.SetActive(true);
        this.easeInSound.Play();
        yield return new WaitForSeconds(0.3f);
        target.Find("Label_SCORE").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        this.easeInSound.Play();
        target.Find("Label_ScoreNum").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        this.easeInSound.Play();
        target.Find("RESULT").gameObject.SetActive(true);
        this.easeInSound.Play();
    }

    public void OnPlayDamageEffect()
    {
        // Begin restarts a 0.4 s tween towards alpha 0, and setting from to 1 makes every hit
        // flash from full opacity even when an earlier fade is still running; the same is done for
        // all three sprites.
        TweenAlpha ta = effectTran.Find("Sprite_effect1").GetComponent<TweenAlpha>();
        TweenAlpha.Begin(ta.gameObject, 0.4f, 0);
        ta.from = 1;
        ta.to = 0;
        ta.enabled = true;
        ta = effectTran.Find("Sprite_effect2").GetComponent<TweenAlpha>();
        TweenAlpha.Begin(ta.gameObject, 0.4f, 0);
        ta.from = 1;
        ta.to = 0;
        ta.enabled = true;

        ta = effectTran.Find("Sprite_effect3").GetComponent<TweenAlpha>();
        TweenAlpha.Begin(ta.gameObject, 0.4f, 0);
        ta.from = 1;
        ta.to = 0;
        ta.enabled = true;

    }

    //==========================================

    private void ON_BUTTON_CLICKED_FIRE_HANDLER()
    {
        // Firing is accepted only in the battle view and only while the cooldown bar is hidden, so
        // presses during a cooldown are ignored.
        if (SmoothFollow.i.BattleView)
        {
            if (!mFireCDBar.visible)
            {
			
                fireCtrl = mMainPlayer.GetComponent<FireCtrl>();
				
                if (singleGame)
                {

                    // Whichever mode applies, the cooldown that reaches setLength is 0.3 s for
                    // turret 1 and 4 s for any other turret.
                    if (fireCtrl.curSelectTurretNO == 1)
                    {
                        fireCtrl.fireCDTime = 0.3f;
                    }
                    else
                        fireCtrl.fireCDTime = 4;
                }
                else
                {
                    fireCtrl.fireCDTime = gameServer.myPlyData.hdtime;
                    if (fireCtrl.curSelectTurretNO == 1)
                    {
                        fireCtrl.fireCDTime = 0.3f;
                    }
                    else
                        fireCtrl.fireCDTime = 4;
                }
 
                // Fires, then sizes the bar to that cooldown and shows it, which blocks the next
                // press until the bar is hidden again.
                mMainPlayer.GetComponent<FireCtrl>().autoFire(Vector3.zero);
                mFireCDBar.setLength(fireCtrl.fireCDTime);
                onCDBegin();
                mFireCDBar.visible = true;
            }
        }
    }

    /// <summary>
    /// Each sight handler selects a turret on the main player and then lets SwitchJoyStick bring
    /// the controls in line with the camera view.
    /// </summary>
    private void ON_BUTTON_CLICKED_SIGHT_BACK_HANDLER()
    {
        mMainPlayer.GetComponent<FireCtrl>().SelectBackTurret();

        SwitchJoyStick();
    }

    private void ON_BUTTON_CLICKED_SIGHT_FORWARD_HANDLER()
    {
        mMainPlayer.GetComponent<FireCtrl>().SelectForwardTurret();

        SwitchJoyStick();
    }

    private void ON_BUTTON_CLICKED_SIGHT_MIDDLE_HANDLER()
    {
        mMainPlayer.GetComponent<FireCtrl>().SelectMiddleTurret();

        SwitchJoyStick();
    }

    /// <summary>
    /// Leaves battle mode on the camera's SmoothFollow; showCtrlPanel also calls this when the tank
    /// is destroyed.
    /// </summary>
    private void ON_BUTTON_CLICKED_SIGHT_ENTERTOBATTLEMODE_HANDLER()
    {
        Camera.main.GetComponent<SmoothFollow>().ExitBattleMode();

        SwitchJoyStick();
    }

    /// <summary>
    /// In the battle view the stick is reset and the fire button's parent shown; outside it
    /// GameMaster's scaleHTran object is hidden.
    /// </summary>
    private void SwitchJoyStick()
    {
        if (SmoothFollow.i.BattleView)
        {
            mJoyStickNGUI.SendMessage("ResetJoyStick", SendMessageOptions.DontRequireReceiver);
            FireButton.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            GameMaster.Instance.scaleHTran.gameObject.SetActive(false);
        } 
    }


    //=========================================================

    void hideAll()
    {
    }

    void showAll()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Until onGameInited assigns gameServer the cooldown bar is not ticked.
        if (gameServer == null)
        {
            return;
        }
        mFireCDBar.update();        
    }

    public Vector2 LeftStickPosition()
    {
        return mJoyStickNGUI.joystickPos;
    }
    /// <summary>
    /// Order matters: the main player and gameServer are set first, because every later line reads
    /// gameServer's language table or config.
    /// </summary>
    public void onGameInited()
    {
        setMainPlayer(GameMaster.Instance.getMainPlayer());
        gameServer = GameMaster.Instance.gameServer;
        gameTitle.font = gameServer.lan.skin().label.font;
        gameTitle.material = gameServer.lan.skin().label.font.material;
        mGameInfoPanel.lan = gameServer.lan;
        mRichMsgFrame.lan = gameServer.lan;
        mScoreFrame.lan = gameServer.lan;
        LodChecker.factor = gameServer.cfg.lodfactor;

        Debuger.Log("================================================================================================================");
        Debuger.Log("onGameInited  LodChecker.factor: " + LodChecker.factor + "\t\tgameServer.cfg.lodfactor: " + gameServer.cfg.lodfactor);
        Debuger.Log("================================================================================================================");

        // The score frame caption is the localized "Room " text followed by the room id.
        mScoreFrame.text = gameServer.lan.str("Room ") + gameServer.myPlyData.roomid;
        mGameInfoPanel.title.enabled = true;

        mGameInfoPanel.title.text = gameServer.lan.str("Waiting...");

        mGameInfoPanel.title.material.color = Color.white;

        // NEWTD rooms show the NEWMODE panel while waiting; onGameStarted hides it again.
        if (gameServer.myPlyData.roomMode == (int)RoomMode.NEWTD)
        {
            ShowNewMode5UI(true);
        }

        singleGame = GameMaster.Instance.singleGame;
        GameMaster.Instance.refreshCharNames();
    }

    /// <summary>
    /// Rebuilds the aura bar from scratch after AuraMgr.Reset, equipping the first three used aura
    /// items in slot order at positions 0, 1 and 2 and skipping the rest. For mesh and skin items
    /// the last used slot of each type wins.
    /// </summary>
    public void onMyItemsChanged()
    {
        int auracount = 0;
        int newMesh = -1;
        int newSkin = -1;
        AuraMgr.i.Reset();
        for (int i = 0; i < gameServer.slots.Count; i++)
        {
            Slot blj = gameServer.slots[i] as Slot;
            PropData pp = DataMgr.prop(blj.tmpl);
            if (blj.used && pp.type.Equals("aura") && auracount < 3)
            {
                AuraMgr.i.equipAuras(auracount++, pp.icon, pp.tmpl, blj.num);
            }
            if (blj.used && pp.type.Equals("mesh"))
            {
                newMesh = blj.tmpl;
            }
            if (blj.used && pp.type.Equals("skin"))
            {
                newSkin = blj.tmpl;
            }
        }
        // A single game stops after the auras and never touches the server avatar.
        if (singleGame)
        {
            return;
        }
        // With no mesh item in use, the server is sent equipItem with the fixed arguments shown.
        if (newMesh == -1)
        {
            gameServer.equipItem(1000, -1);
        }
        // The avatar changes only when both a mesh and a skin were found and one differs: current
        // mesh 5, skin 9 and new mesh 5, skin 11 give change true and changeAvatar(5, 11).
        bool change = newMesh != gameServer.myPlyData.tmpl.meshID || newSkin != gameServer.myPlyData.tmpl.skinID;
        if (newMesh != -1 && newSkin != -1 && change)
        {
            gameServer.changeAvatar(newMesh, newSkin);
        }
    }

    public void setMainPlayer(Transform p)
    {

        mMainPlayer = p;
    }

    public void onPlayerJoined(int id, String name, int k, int d, int team, String ctry)
    {
        // The join line is a |-separated string of prefixed segments for addFormatedStr, the
        // country segment prefixed 1 and the text segments prefixed 0.
        mScoreFrame.addScoreItem(id, name, k, d, team, ctry);
        mRichMsgFrame.addFormatedStr("1:" + ctry + "|0:[|0:" + name + "|0:" + gameServer.lan.str("] Joined Game."));
    }
    public void onPlayerExited(int id, String name, string ctry)
    {
        mScoreFrame.removeScoreItem(id);
        mRichMsgFrame.addFormatedStr("1:" + ctry + "|0:[|0:" + name + "|0:" + gameServer.lan.str("] Left Game."));
        // If the leaving player was the chat target, its id is reset to 0 so later messages are
        // not addressed to the departed id.
        if (mRichMsgFrame.chatTarget.id == id)
        {
            mRichMsgFrame.chatTarget.id = 0;
        }
    }
    public void onChatTarMiss(ChatTarget ct)
    {
        mRichMsgFrame.addMessage("[", ct.name, gameServer.lan.str("] can't be found."), Color.white);
    }

    /// <summary>
    /// An empty sender means an echo of the local player's own message, split into world (empty
    /// target) and named target. From others, an empty target is a public line and a target equal
    /// to the local name is private; any other target shows nothing.
    /// </summary>
    public void receChatMsg(String send, String tar, String msg)
    {
        if (send.Length <= 0)
        { //MSG
            if (tar.Length <= 0)
            { //WORLD
                mRichMsgFrame.addMessage(gameServer.lan.str("You said:"), msg, Color.white);
            }
            else
            { //TEAM
                mRichMsgFrame.addMessage(gameServer.lan.str("You said to ["), tar, "]:", msg, Color.white);
            }
        }
        else
        { //CHAT
            if (tar.Length <= 0)
            {
                mRichMsgFrame.addMessage("[", send, gameServer.lan.str("] said:"), msg, Color.white);
            }
            else if (tar == gameServer.myPlyData.name)
            { //PRIVATE
                mRichMsgFrame.addMessage("[", send, gameServer.lan.str("] said to you:"), msg, Color.white);
            }
        }
    }

    public void onNeedTeamBalance(float sec)
    {
        // The countdown is rounded by f0, so 2.6 shows "3s"; anything under one second is reported
        // as cancelled.
        if (sec >= 1)
        {
            mRichMsgFrame.addMessage(gameServer.lan.str("Team Balance will start in ") + sec.ToString("f0") + "s", Color.yellow);
        }
        else
        {
            mRichMsgFrame.addMessage(gameServer.lan.str("Team Balance canceled"), Color.yellow);
        }
    }
    public void onTeamBalanced(int id, string name)
    {
        mRichMsgFrame.addMessage(gameServer.lan.str("Team Balanced") + " : [", name, "]", Color.yellow);
    }

    public void onSetLandmine(GameMaster.Player p)
    {
        // Own landmines get their own message, everyone else's the named form.
        if (p.id == gameServer.myPlyData.id)
        {
            mRichMsgFrame.addMessage(gameServer.lan.str("Your have plant a landmine."), Color.blue);
        }
        else
        {
            mRichMsgFrame.addMessage("[", p.name, gameServer.lan.str("] has plant a landmine."), Color.white);
        }
    }

    public void onPlyKillDeathByLM(GameMaster.Player k, GameMaster.Player d)
    {
        // The killer gets a kill only when present and not the victim; the victim always gets a
        // death. Messages then cover no owner, own mine (self or other victim), own tank hit by
        // another's mine, and third parties.
        if (k != null && k.id != d.id)
        {
            mScoreFrame.addScoreItem(k.id, k.name, 1, 0, k.teamid, k.ctry);
        }
        mScoreFrame.addScoreItem(d.id, d.name, 0, 1, d.teamid, d.ctry);
        if (k == null)
        {
            if (d.id == gameServer.myPlyData.id)
            {
                mRichMsgFrame.addMessage(gameServer.lan.str("Your tank is destroyed by a landmine."), Color.red);
            }
            else
            {
                mRichMsgFrame.addMessage("[", d.name, gameServer.lan.str("] is destroyed by a landmine."), Color.white);
            }
        }
        else if (k.id == gameServer.myPlyData.id)
        {
            if (k.id == d.id)
            {
                mRichMsgFrame.addMessage(gameServer.lan.str("Your tank is destroyed by your landmine."), Color.red);
            }
            else
            {
                mRichMsgFrame.addMessage("[", d.name, gameServer.lan.str("] is destroyed by your landmine."), Color.green);
            }
        }
        else if (d.id == gameServer.myPlyData.id)
        {
            mRichMsgFrame.addMessage("[", k.name, gameServer.lan.str("]'s landmine destroyed your tank."), Color.red);
        }
        else
        {
            mRichMsgFrame.addMessage("[", d.name, gameServer.lan.str("] is destroyed by ["), k.name, gameServer.lan.str("]'s landmine."), Color.white);
        }
    }

    /// <summary>
    /// For other players single kills (num 1 or less) announce nothing. For the local player a
    /// single kill adds mny to allrewardMoney and shows it only when online, then returns. Kills of
    /// two or more are announced in the chat, green for the local player and blue otherwise, with
    /// the coin amount only online; an own online kill with num 1 and mny 50 raises allrewardMoney
    /// by 50.
    /// </summary>
    public void onShowKillInfo(GameMaster.Player k, int num, int mny)
    {
        if (k.id != gameServer.myPlyData.id)
        {
            if (num <= 1)
                return;
        }
        else   //击杀者是自己
        {   
            if (num <= 1)
            {
                if (gameServer.online)
                {
                    gameServer.allrewardMoney = gameServer.allrewardMoney + mny;
                    mGameInfoPanel.addSysMsg("+" + mny.ToString() + gameServer.lan.str("moneyIcon"), Color.red);
                }
                return;
            }               
        }

        Color c = k.id == gameServer.myPlyData.id ? Color.green : Color.blue;
        if (gameServer.online)
            mRichMsgFrame.addFormatedStr("1:" + k.ctry + "|0:[|0:" + k.name + "|0:" + gameServer.lan.str("] destroyed1shot ") + num + gameServer.lan.str("tanksinoneshot,gotcoin") + mny, c);
        else
            mRichMsgFrame.addFormatedStr("1:" + k.ctry + "|0:[|0:" + k.name + "|0:" + gameServer.lan.str("] destroyed1shot ") + num + gameServer.lan.str("tanksinoneshot"), c);
    } 

    public void onPlayerKillDeath(int id1, int id2, String n1, String n2, int t1, int t2, String c1, String c2)
    {
        // Outside winMode 2 a same-team kill only prints the teammate message and returns before
        // any score change; otherwise team 1 raises kills1, team 2 raises kills2 and other team
        // ids raise neither.
        if (GameMaster.Instance.winMode != 2)
        {
            if (t1 == t2)
            {
                mRichMsgFrame.addMessage("[", n1, gameServer.lan.str("] kill a teammate."), Color.white);
                return;
            }
            if (t1 == 1)
            {
                mGameInfoPanel.kills1++;
            }
            else if (t1 == 2)
            {
                mGameInfoPanel.kills2++;
            }
            mGameInfoPanel.UpdateData();
        }
        // The killer is credited one kill and the victim one death in the score frame.
        mScoreFrame.addScoreItem(id1, n1, 1, 0, t1, c1);
        mScoreFrame.addScoreItem(id2, n2, 0, 1, t2, c2);
        if (id1 == gameServer.myPlyData.id)
        {
            mRichMsgFrame.addMessage(gameServer.lan.str("You destroyed ["), n2, "]", Color.green);
        }
        else
        {
            mRichMsgFrame.addMessage("[", n1, gameServer.lan.str("] destroyed ["), n2, "]", Color.white);
        }
    }

    public void actionBarCD(int tmpl)
    {
        // Starts the cooldown for that item template with the fixed value 30.
        AuraMgr.i.StartCD(tmpl, 30);
    }

    /// <summary>
    /// True means the tank is destroyed: the alive HUD swaps for the dead one, the stick is reset,
    /// both viewports hidden and battle mode left. False restores the Top bar for a new tank. An
    /// object tagged MinimapCamera must exist, and its camera is off exactly while dead.
    /// </summary>
    public void showCtrlPanel(bool b)
    {
        AliveUIGO.SetActive(!b);
        DeadUIGO.SetActive(b);

        if (b)
        {
            mJoyStickNGUI.SendMessage("ResetJoyStick", SendMessageOptions.DontRequireReceiver);
            AliveUIGO.transform.Find("Center/_OFFSET/viewport1").gameObject.SetActive(false);
            AliveUIGO.transform.Find("Center/_OFFSET/viewport2").gameObject.SetActive(false);
            ON_BUTTON_CLICKED_SIGHT_ENTERTOBATTLEMODE_HANDLER();
            mGameInfoPanel.addSysMsg(gameServer.lan.str("Your tank has been destroyed!"), Color.red);
        }
        else
        {
            

            AliveUIGO.transform.Find("Top").gameObject.SetActive(true);
            mGameInfoPanel.addSysMsg(gameServer.lan.str("You get a new tank!"), Color.red);
        }
        
        GameObject.FindWithTag("MinimapCamera").GetComponent<Camera>().enabled = !b;       
    }

    public void addMessage(String t)
    {
        // Messages are dropped while the frame is hidden or when the text is empty.
        if (mRichMsgFrame.visible && t.Length > 0)
        {
            mRichMsgFrame.addMessage(t);
        }
    }

    public void addMessage(String t, Color col)
    {
        if (mRichMsgFrame.visible && t.Length > 0)
        {
            mRichMsgFrame.addMessage(t, col);
        }
    }

    public void addNotify(String t)
    {
        // Empty notices are skipped.
        if (t.Length > 0)
        {
            mGameInfoPanel.addSysMsg(t);
        }
    }

    /// <summary>
    /// Reads the cooldown from the player data, hides the bar whenever the FireCtrl is not cooling
    /// down or is disabled, and otherwise sizes and shows it on the first call before drawing it
    /// every call.
    /// </summary>
    protected void cdTimebar()
    {
        FireCtrl fc = mMainPlayer.GetComponent<FireCtrl>();
        fc.fireCDTime = gameServer.myPlyData.hdtime;
        if (!fc.cding() || !fc.enabled)
        {
            mFireCDBar.visible = false;
            return;
        }
        if (!mFireCDBar.visible)
        {
        
            mFireCDBar.setLength(fc.fireCDTime);
            mFireCDBar.visible = true;
            onCDBegin();
        }
        mFireCDBar.draw();
    }
    
    public float GetCDRate()
    {
        return mFireCDBar.GetRate();
    }

    public void onMMapBtnClicked()
    {
        mRichMsgFrame.chatShow = !mRichMsgFrame.chatShow;
    }

    public void onPauseBtnClicked()
    {
    }

    public void onShopBtnClicked()
    {
        hideAll();
    }

    /// <summary>
    /// Copies the server's mode, both team kill counts, kill limit and time left, hides NEWMODE and
    /// shows the "Game Start" title before refreshing.
    /// </summary>
    public void onGameStarted(int mode, int k1, int k2, int mk, float tl)
    {
        ShowNewMode5UI(false);
        showAll();
        mGameInfoPanel.mode = mode;
        mGameInfoPanel.kills1 = k1;
        mGameInfoPanel.kills2 = k2;
        mGameInfoPanel.maxkill = mk;
        mGameInfoPanel.timeLeft = tl;
        mGameInfoPanel.visible = true;
        mGameInfoPanel.title.enabled = true;
        mGameInfoPanel.title.text = gameServer.lan.str("Game Start");
        mGameInfoPanel.title.material.color = Color.white;
        mGameInfoPanel.UpdateData();
    }

    public void onGameDrop()
    {
        mGameInfoPanel.mode = 100;
        mGameInfoPanel.visible = true;
        mGameInfoPanel.UpdateData();
    }

    public void onGameInfoUpdate(float tl)
    {
        // Negative remaining time is clamped, so -0.2 is stored as 0.
        mGameInfoPanel.timeLeft = tl <= 0 ? 0 : tl;
        mGameInfoPanel.UpdateData();
    }

    public void onQuitRoom()
    {
        hideAll();
        mGameInfoPanel.mode = 4;
        mGameInfoPanel.timeLeft = 0;
        mGameInfoPanel.visible = true;
        mGameInfoPanel.title.enabled = true;
        mGameInfoPanel.title.text = gameServer.lan.str("Disconnected from room");
        mGameInfoPanel.title.material.color = Color.white;
        mGameInfoPanel.UpdateData();
    }


    /// <summary>
    /// Hides both HUDs and the MODE_3 and MODE_4 panels, shows MODE_SINGLE with mode 6, and
    /// schedules OnRoundOver after 5 s.
    /// </summary>
    void ShowResultUI()
    {
        AliveUIGO.SetActive(false);
        DeadUIGO.SetActive(false);
        
        CenterUI.transform.Find("MODE_3").gameObject.SetActive(false);
        CenterUI.transform.Find("MODE_4").gameObject.SetActive(false);

        Transform target = CenterUI.transform.Find("MODE_SINGLE");
        target.gameObject.SetActive(true);

        this.mGameInfoPanel.mode = 6;
        this.mGameInfoPanel.UpdateData();
        Invoke("OnRoundOver", 5f);
    }

    /// <summary>
    /// Both branches stop the music and all sounds. A single game shows the result UI 2 s later, so
    /// it ends about 7 s after this call; an online game switches the panel to mode 6 at once.
    /// </summary>
    public void onGameOver(String str)
    {
        if (singleGame)
        {
            PlayMusic.i.source.Stop();
            PlayMusic.i.source.enabled = false;

			PlayChineseSound.i.StopAllAudioSource();
            Invoke("ShowResultUI", 2f);
        }
        else
        {
            PlayMusic.i.source.Stop();
            PlayMusic.i.source.enabled = false;

			PlayChineseSound.i.StopAllAudioSource();
            this.mGameInfoPanel.mode = 6;
            this.mGameInfoPanel.UpdateData();
        }
		
        //隐藏小地图
        GameObject.FindWithTag("MinimapCamera").GetComponent<Camera>().enabled = false;
    }

    /// <summary>
    /// Sets mode 3 with a "Connection Lost" title, the same pattern onQuitRoom uses with mode 4.
    /// </summary>
    public void onConnectionLost()
    {
        hideAll();
        mGameInfoPanel.mode = 3;
        mGameInfoPanel.visible = true;
        mGameInfoPanel.title.enabled = true;
        mGameInfoPanel.title.text = gameServer.lan.str("Connection Lost");
        mGameInfoPanel.title.material.color = Color.white;
        mGameInfoPanel.UpdateData();
    }

    public void onUpdateStatue(Transform ts)
    {
        GameData gd = ts.GetComponent<GameData>();
    }

    public void onSelfDCountChanged(int d)
    {
    }

    public void onCDEnd(TimerBar tb)
    {
    }

    public void onCDBegin()
    {
    }

    public void onBtnClicked(String btnName)
    {
    }

    //==============================设置面板================================================

    public void OnGameUISettingEventHandler()
    {
    }

    /// <summary>
    /// Reloads the saved settings and copies them into the OptionUI controls; pictureQuality
    /// indexes the popup's items, so it must lie within that list. Then the clicked button's parent
    /// is hidden and its sibling OptionUI shown.
    /// </summary>
    void ON_BTN_CLICKED_FUNC_OPTION_SETTING(GameObject _GO)
    {
        ConfigParser cfgParser = gameServer.cfg;
        cfgParser.readSetting();

        Transform optionUITR = _GO.transform.parent.parent.Find("OptionUI");
        optionUITR.transform.Find("Checkbox_Music").GetComponent<UICheckbox>().isChecked = cfgParser.bOpenMusic;
        optionUITR.transform.Find("Checkbox_Shadow").GetComponent<UICheckbox>().isChecked = cfgParser.bOpenShadaw;
        optionUITR.transform.Find("Checkbox_Sound").GetComponent<UICheckbox>().isChecked = cfgParser.bOpenSound;
        optionUITR.transform.Find("Graphysic_Sensitity").GetComponent<UISlider>().sliderValue = cfgParser.sensitity;
        UIPopupList pictureQualityList = optionUITR.transform.Find("PictureQuality").GetComponent<UIPopupList>();
        pictureQualityList.selection = pictureQualityList.items[cfgParser.pictureQuality];

        _GO.transform.parent.gameObject.SetActive(false);
        _GO.transform.parent.parent.Find("OptionUI").gameObject.SetActive(true);
    }

    void ON_BTN_CLICKED_FUNC_EXIT()
    {
        GameMaster.Instance.returnRoomList();
    }

    void ShowFunctionUI()
    {
        GameObject.FindGameObjectWithTag("MinimapCamera").GetComponent<Camera>().enabled = false;
    }


    /// <summary>
    /// Writes the controls back into the config, turning the popup's selected text back into its
    /// index; if no item matches, the old pictureQuality stays. After saving, the menu returns to
    /// OPT_MAIN and sensitivity, music and sound take effect at once.
    /// </summary>
    void ON_BTN_CLICKED_FUNC_OPTION_SETTING_BACK(GameObject _GO)
    {
        GameObject.FindGameObjectWithTag("MinimapCamera").GetComponent<Camera>().enabled = true;

        ConfigParser cfgParser = gameServer.cfg;

        Transform _OPTION_UITR = _GO.transform.parent.parent.Find("OptionUI");
        cfgParser.bOpenMusic = _OPTION_UITR.transform.Find("Checkbox_Music").GetComponent<UICheckbox>().isChecked;
        cfgParser.bOpenShadaw = _OPTION_UITR.transform.Find("Checkbox_Shadow").GetComponent<UICheckbox>().isChecked;
        cfgParser.bOpenSound = _OPTION_UITR.transform.Find("Checkbox_Sound").GetComponent<UICheckbox>().isChecked;
        cfgParser.sensitity = _OPTION_UITR.transform.Find("Graphysic_Sensitity").GetComponent<UISlider>().sliderValue;
        UIPopupList pictureQualityList = _OPTION_UITR.transform.Find("PictureQuality").GetComponent<UIPopupList>();
        string pictureQualityStr = pictureQualityList.selection;
        for (int i = 0; i < pictureQualityList.items.Count; i++)
        {
            if (pictureQualityStr.Equals(pictureQualityList.items[i]))
            {
                cfgParser.pictureQuality = i;
                break;
            }
        }
        cfgParser.writeSetting();

        _GO.transform.parent.gameObject.SetActive(false);
        _GO.transform.parent.parent.Find("OPT_MAIN").gameObject.SetActive(true);

        JoyStickNGUI.i._SENSITYTY = gameServer.cfg.sensitity;
        PlayMusic.i.enablePlayMusic(gameServer.cfg.bOpenMusic);
        PlayChineseSound.i.enablePlaySound(gameServer.cfg.bOpenSound);
    }

    /// <summary>
    /// Shows the slider as a rounded percentage, so 0.473 reads "47%"; nothing happens when no
    /// Graphysic_Sensitity object is found.
    /// </summary>
    void ON_SLIDER_CHANGE_FUNC_OPTION_SETTING(float sliderValue)
    {
        GameObject _OPTION_UI_GO = GameObject.Find("Graphysic_Sensitity");
        if (null != _OPTION_UI_GO)
        {
            _OPTION_UI_GO.transform.Find("Label_Value").GetComponent<UILabel>().text = (sliderValue * 100).ToString("0") + "%";
        }
    }
    /// <summary>
    /// Reached through Invoke from ShowResultUI; it flags the game as over and stores the local
    /// player's kills, looked up by name in the score frame, before returning to the room list.
    /// </summary>
    void OnRoundOver()
    {
        this.gameServer.isGameOver = true;
        this.gameServer.iGameEndKills = this.mScoreFrame.getkillnum(gameServer.myPlyData.name);
        GameMaster.Instance.returnRoomList();
    }

    //=============================

    private void RoundOver_ShowRank(GameObject target)
    {
        //加载数据
        LoadDataForRankList(rootForRankList, item_rankList);

        CenterUI.transform.Find("MODE_4").gameObject.SetActive(false);
        CenterUI.transform.Find("RANKLIST").gameObject.SetActive(true);
    }

    void ShowRankList()
    {
        //加载数据
        LoadDataForRankList(rootForRankList, item_rankList);

        AliveUIGO.SetActive(false);
        CenterUI.transform.Find("BackGround").gameObject.SetActive(false);
        CenterUI.transform.Find("RANKLIST").gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys the existing rows, then instantiates one row per statistics entry with zeroed local
    /// transform so the UIGrid alone places it. Row names start after the entry count, so three
    /// entries give Item4, Item5 and Item6.
    /// </summary>
    private void LoadDataForRankList(Transform root, GameObject prefabItem)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            UnityEngine.Object.Destroy(root.GetChild(i).gameObject);
        }
        int indexForName = gameServer.mStatistics.Count;

        foreach (PlayerData pd in gameServer.mStatistics.Values)
        {
            GameObject instantObj = GameObject.Instantiate(prefabItem) as GameObject;
            indexForName++;
            instantObj.name = "Item" + indexForName.ToString();
            instantObj.transform.parent = root;
            instantObj.transform.localPosition = Vector3.zero;
            instantObj.transform.localScale = Vector3.one;
            instantObj.transform.localRotation = Quaternion.identity;


            instantObj.transform.Find("field1").GetComponent<UILabel>().text = pd.ctry;
            instantObj.transform.Find("field2").GetComponent<UILabel>().text = pd.name;
            instantObj.transform.Find("field3").GetComponent<UILabel>().text = pd.damages.ToString();
            instantObj.transform.Find("field4").GetComponent<UILabel>().text = pd.destroys.ToString();
            instantObj.transform.Find("field5").GetComponent<UILabel>().text = pd.money.ToString();
            instantObj.transform.Find("field6").GetComponent<UILabel>().text = pd.exp.ToString();
        }

        // Asks the grid to lay out the new rows.
        root.GetComponent<UIGrid>().repositionNow = true;
    }

    void ON_BTN_RANKLIST_CANCEL_HANDLER()
    {
        // After the game ends, cancelling returns to MODE_4; during play it brings back the alive
        // HUD.
        if (GameMaster.Instance.isGameEnded())
        {
            CenterUI.transform.Find("RANKLIST").gameObject.SetActive(false);
            CenterUI.transform.Find("MODE_4").gameObject.SetActive(true);
        }
        else
        {
            CenterUI.transform.Find("RANKLIST").gameObject.SetActive(false);
            AliveUIGO.SetActive(true);
        }
        
    }

    //===========================

    void OnGameExitForConnectionLost()
    {
        // Reloads the main scene whose name GameMaster holds.
        Application.LoadLevel(GameMaster.Instance.mainSceneStr);
    }

    //====================chat

    void ON_BTN_CLICKED_CHAT_SEND(GameObject _GO)
    {
        UILabel label = _GO.transform.parent.Find("Input/Label").GetComponent<UILabel>();
        // Only non-empty input is sent to the current chat target, and the input is cleared
        // afterwards.
        if (label.text.Length > 0)
        {
            GameMaster.Instance.sendChatMessage(mRichMsgFrame.chatTarget, label.text);
            label.text = string.Empty;
        }
    }

    //====================action bar clicked

    void ON_BTN_CLICKED_AURA_HANDLER(GameObject _GO)
    {
        // The clicked slot's ItemInfo supplies the item template to use.
        ItemInfo info = _GO.GetComponent<ItemInfo>();
        onActionBtn(info.it.tmpl);
    }

    public void onActionBtn(int tmpl)
    {
        // Before the game starts a notice is shown and the action is not forwarded.
        if (!GameMaster.Instance.isGameStarted())
        {
            mGameInfoPanel.addSysMsg(gameServer.lan.str("Game Not Started Yet"));
        }
        else
        {
            GameMaster.Instance.onActionBarClicked(tmpl);
        }
    }
}
