using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The old immediate-mode frames as MenuUI and GameUI drive them.
public class FramesTests
{
    // A language table with one blank skin, enough for MenuUI.OnGUI's lan.skin().
    class SkinnedLan : Languager
    {
        public SkinnedLan() { skins = new GUISkin[] { new GUISkin() }; }
    }

    // GameUI with its frames in reach.
    class ExposedGameUI : GameUI
    {
        public ScoreFrame Score { get { return mScoreFrame; } }
        public RichMsgFrame Msgs { get { return mRichMsgFrame; } }
        public TimerBar Bar { get { return mFireCDBar; } }
    }

    // A GameServer that is not running (no connection, no settings read).
    static GameServer IdleServer()
    {
        GameObject go = new GameObject("GameServer");
        GameServer gs = go.AddComponent<GameServer>();
        gs.enabled = false;
        gs.cfg = go.AddComponent<ConfigParser>();
        return gs;
    }

    static ExposedGameUI BattleUI(out GameObject fireButton, out UISprite fireSprite)
    {
        World.Fresh();
        GameObject uiGo = new GameObject("GameUI");
        ExposedGameUI ui = uiGo.AddComponent<ExposedGameUI>();
        ui.gameTitle = new GameObject("Title").AddComponent<GUIText>();
        fireButton = new GameObject("FireButton");
        GameObject sprite = new GameObject("Sprite");
        sprite.transform.parent = fireButton.transform;
        fireSprite = sprite.AddComponent<UISprite>();
        UIButtonMessage msg = fireButton.AddComponent<UIButtonMessage>();
        msg.target = uiGo;
        msg.functionName = "ON_BUTTON_CLICKED_FIRE_HANDLER";
        ui.FireButton = fireButton;
        Host.Step(0.1f);
        ui.gameServer = IdleServer();
        return ui;
    }

    [Fact]
    public void StartSplashEndsInBeginSplashShowingTheGarage()
    {
        World.Fresh();
        GameObject root = new GameObject("UI Root");
        root.AddComponent<Camera>();
        DataManager dm = root.AddComponent<DataManager>();
        dm.mUIList = new List<UIDesc>();
        GameServer gs = IdleServer();
        gs.lan = new SkinnedLan();
        gs.online = true;
        new GameObject("Main Camera").AddComponent<MenuUI>();

        Host.Frames(19, 0.1f);   // Start, then the splash closes in for 1.8 s
        Assert.Equal(UIINDEX.U_INDEX_LOADING, dm.curUIINDEX);
        Host.Frames(3, 0.1f);    // past NeedTime: BeginSplash acts on SHOW_CHECKCOUNTRY
        Assert.Equal(UIINDEX.U_INDEX_GARAGE, dm.curUIINDEX);
    }

    [Fact]
    public void FireButtonLockedForCoolDownOpensOnTimeEnd()
    {
        GameObject fireButton;
        UISprite fill;
        ExposedGameUI ui = BattleUI(out fireButton, out fill);
        GameObject camGo = new GameObject("Main Camera");
        camGo.SetActive(false);
        SmoothFollow.i = camGo.AddComponent<SmoothFollow>();
        typeof(SmoothFollow).GetField("battleView", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SmoothFollow.i, true);
        GameObject player = new GameObject("Player");
        player.SetActive(false);
        player.AddComponent<FireCtrl>();
        ui.setMainPlayer(player.transform);
        int ends = 0;
        ui.Bar.onTimeEnd += tb => ends++;

        fireButton.SendMessage("OnClick");          // main turret: 4 s cool-down
        Host.Frames(10, 0.1f);
        fireButton.SendMessage("OnClick");          // locked: the cool-down goes on
        Host.Frames(10, 0.1f);
        Assert.InRange(fill.fillAmount, 0.49f, 0.51f);
        Assert.Equal(0, ends);

        Host.Frames(21, 0.1f);
        Assert.Equal(1, ends);
        Assert.Equal(1f, fill.fillAmount);
        fireButton.SendMessage("OnClick");          // open again: a new cool-down starts
        Host.Step(0.1f);
        Assert.InRange(fill.fillAmount, 0.02f, 0.03f);
    }

    [Fact]
    public void KillsAndDeathsReachTheScoreBoard()
    {
        GameObject fireButton;
        UISprite fill;
        ExposedGameUI ui = BattleUI(out fireButton, out fill);
        GameObject gmGo = new GameObject("GameMaster");
        gmGo.SetActive(false);
        GameMaster.Instance = gmGo.AddComponent<GameMaster>();

        ui.onPlayerKillDeath(1, 2, "Ann", "Bob", 1, 2, "us", "gm");
        ui.onPlayerKillDeath(1, 2, "Ann", "Bob", 1, 2, "us", "gm");
        ui.onPlayerKillDeath(2, 1, "Bob", "Ann", 2, 1, "gm", "us");
        ui.onPlayerKillDeath(3, 2, "Cid", "Bob", 2, 2, "ru", "gm");   // teammate: not counted
        Assert.Equal(2, ui.Score.getkillnum("Ann"));
        Assert.Equal(1, ui.Score.getkillnum("Bob"));
        Assert.Equal(0, ui.Score.getkillnum("Cid"));
    }

    [Fact]
    public void ChatMessageReachesTheRichMessageFrame()
    {
        GameObject fireButton;
        UISprite fill;
        ExposedGameUI ui = BattleUI(out fireButton, out fill);

        ui.receChatMsg("Bob", string.Empty, "hello");
        ui.addMessage("system note");
        string[] lines = ui.Msgs.lines.Select(l => string.Concat(l.parts.Select(p => p.text))).ToArray();
        Assert.Equal(new[] { "[Bob] said:hello", "system note" }, lines);
    }
}
