using System.Collections.Generic;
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

    static ExposedGameUI BattleUI()
    {
        World.Fresh();
        GameObject uiGo = new GameObject("GameUI");
        ExposedGameUI ui = uiGo.AddComponent<ExposedGameUI>();
        ui.gameTitle = new GameObject("Title").AddComponent<GUIText>();
        ui.FireButton = new GameObject("FireButton");
        new GameObject("Sprite").transform.parent = ui.FireButton.transform;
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
    public void KillsAndDeathsReachTheScoreBoard()
    {
        ExposedGameUI ui = BattleUI();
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
}
