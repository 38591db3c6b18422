using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using garvoTia.PreDefine;
using Xunit;

// The offline battle as GameMaster runs it: the level scene Player builds, entered from the single-player
// garage's buttons, and the rules under it.
public class BattleTests
{
	static void Click(Transform root, string path) { root.Find(path).gameObject.SendMessage("OnClick"); }

	// From the single-player garage into level 1 of the first map, as a player starts it: the start button, the
	// map, the level, start. The level starts and its bot appears.
	static GameMaster EnterLevel(System.Action<Level> edit)
	{
		World.Fresh();
		Scenes.Setup(World.Data);
		Host.LoadScene("Garage-SingleGame");
		Host.Frames(3, 0.1f);
		Transform root = GameObject.Find("Order 1 SingleGame").transform;
		Click(root, "MainMenu/_OFFSET_MAINMENU/BTN1");
		Click(root, "SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST/LIST_STAGE/LEFT/BTN_STATE1");
		Click(root, "SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST/_MAIN/LEVEL/BTN_LEVEL1");
		if (edit != null) edit(SingleGameInfoMaster.i.curLevel);
		Click(root, "SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST/_MAIN/BTN_START");
		Host.Frames(3, 0.1f);                          // the level loads at the end of the frame
		return GameMaster.Instance;
	}

	static Transform Bot() { return GameObject.Find("Bot11").transform; }

	// Runs make inside the next frame, after the scripts' Update, as a server's message is handled.
	static IEnumerator InAFrame(System.Action make) { yield return null; make(); }

	// Through the battle's own buttons: the fire button fires only in a turret's sight view; the back turret's gun
	// cools down 4 s (the button locked, its sprite filling), the middle's 0.3 s. The enemy's hits flash the screen,
	// which fades; the quick gun sinks the enemy, the level ends on the kill, the result is shown and saved, and the
	// garage comes back.
	[Fact]
	public void LevelWonByFiringThroughTheSightViewTheResultSavedAndTheGarageBack()
	{
		GameMaster gm = EnterLevel(null);
		Transform me = gm.getMainPlayer(), ui = GameObject.Find("UI Camera").transform;
		GameData bot = Bot().GetComponent<GameData>();   // armour 4, health 110
		Assert.Equal(20f, me.GetComponent<GameData>().template.damage);   // the garage's first ship
		FireCtrl ctrl = me.GetComponent<FireCtrl>();
		UISprite fill = ui.Find("Alive/RightBottom/BattleBTN/FIRE/Sprite").GetComponent<UISprite>();
		UISprite flash = ui.Find("Effects/Sprite_effect1").GetComponent<UISprite>();
		Transform result = ui.Find("Center/MODE_SINGLE");
		System.Action<string> sight = b => Click(ui, "Alive/RightBottom/SIGHT/BTN_" + b);
		System.Action fire = () => Click(ui, "Alive/RightBottom/BattleBTN/FIRE");

		fire();                                        // the free view: nothing
		Assert.False(ctrl.cding());
		sight("BACK");
		Assert.Equal(2, ctrl.curSelectTurretNO);
		Assert.True(SmoothFollow.i.BattleView);
		fire();
		Assert.True(ctrl.cding());
		Host.Frames(20, 0.1f);
		fire();                                        // locked: the cool-down goes on
		Assert.InRange(fill.fillAmount, 0.49f, 0.51f);
		sight("ENTERTOBATTLEMODE");
		Assert.False(SmoothFollow.i.BattleView);
		Host.Frames(21, 0.1f);
		Assert.Equal(1f, fill.fillAmount);

		// The bot's turret turns to the player and its shells hit: the screen flashes, then fades in 0.4 s.
		for (int f = 0; f < 200 && flash.color.a < 0.5f; f++) Host.Step(0.1f);
		Assert.InRange(flash.color.a, 0.5f, 1f);
		Host.Frames(5, 0.1f);
		Assert.Equal(0f, flash.color.a);

		// Each quick shell bursts at the bot's bow: (20 - 4) x (1 - distance / 100) a shot.
		sight("MIDDLE");
		Assert.Equal(1, ctrl.curSelectTurretNO);
		for (int f = 1; f < 300 && !bot.dead; f++) { Host.Step(0.1f); if (f % 4 == 0) fire(); }
		Assert.True(bot.dead);
		Assert.True(gm.isGameEnded());
		Host.Frames(45, 0.1f);                         // the result after 2 s, its lines one by one in 2.2 s
		Assert.True(result.Find("RESULT").gameObject.activeInHierarchy);
		Assert.Equal("1", result.Find("Label_KillNum").GetComponent<UILabel>().text);
		Assert.Equal("650", result.Find("Label_ScoreNum").GetComponent<UILabel>().text);   // 600 a kill + 50 x level 1
		Host.Frames(30, 0.1f);                         // back to the garage 5 s after the result
		Assert.Equal("Garage-SingleGame", Host.LoadedLevel);
		Assert.Equal(650, PlayerPrefs.GetInt("ZJIAN_MONEY"));
		Assert.Equal(1, PlayerPrefs.GetInt("BTN_STATE1_Level"));
		Assert.Empty(Host.Exceptions);
	}

	// A hit in the sight view shakes the camera on top of the follow: a sight button pressed while the shake runs still
	// brings the camera to that turret's eye.
	[Fact]
	public void ASightButtonBringsTheCameraToItsTurretWhileAHitShakesIt()
	{
		Transform me = EnterLevel(null).getMainPlayer(), ui = GameObject.Find("UI Camera").transform;
		Transform cam = Camera.main.transform, eye = me.Find("body/Body/Turret_1/pos");
		Click(ui, "Alive/RightBottom/SIGHT/BTN_FORWARD");
		Camera.main.SendMessage("shake");               // as GameMaster's hit on the main player sends it
		float start = Vector3.Distance(cam.position, eye.position);
		Host.Frames(20, 0.1f);                          // the shake lasts 25 frames
		Assert.True(Vector3.Distance(cam.position, eye.position) < start / 2f);
	}

	// The function menu's option screen shows the saved settings, its slider shows its value, and its back button saves
	// them and applies the stick's sensitivity; the exit leaves the level for the result and the garage.
	[Fact]
	public void OptionScreenSavesTheSettingsAndTheExitLeavesTheLevel()
	{
		EnterLevel(null);
		Transform func = GameObject.Find("UI Camera/FUNC").transform;
		Camera minimap = GameObject.FindWithTag("MinimapCamera").GetComponent<Camera>();
		Click(func, "BTN_FUNC");
		Assert.False(minimap.enabled);
		Click(func, "OPT_MAIN/BTN_OPTION");
		Assert.False(func.Find("OPT_MAIN").gameObject.activeSelf);
		Transform option = func.Find("OptionUI");
		Assert.True(option.gameObject.activeSelf);
		Assert.Equal("High", option.Find("PictureQuality").GetComponent<UIPopupList>().selection);
		Host.Step(0.1f);
		bool music = option.Find("Checkbox_Music").GetComponent<UICheckbox>().isChecked;
		Click(option, "Checkbox_Music");
		option.Find("Graphysic_Sensitity").GetComponent<UISlider>().sliderValue = 0.6f;
		Assert.Equal("60%", option.Find("Graphysic_Sensitity/Label_Value").GetComponent<UILabel>().text);
		option.Find("PictureQuality").GetComponent<UIPopupList>().selection = "Low";
		Click(option, "BTN_BACK");
		Assert.True(func.Find("OPT_MAIN").gameObject.activeSelf);
		Assert.False(option.gameObject.activeSelf);
		Assert.True(minimap.enabled);
		Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("OpenMusic"));
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("Sensitity"));
		Assert.Equal(0, PlayerPrefs.GetInt("PictureQuality"));
		Assert.Equal(0.6f, JoyStickNGUI.i._SENSITYTY);

		Click(func, "OPT_MAIN/BTN_EXIT");
		Host.Frames(3, 0.1f);
		Assert.Equal("Garage-SingleGame", Host.LoadedLevel);
		Assert.Empty(Host.Exceptions);
	}

	// A touch on the stick that the system cancels (a call comes in) lets go of the stick as a lifted finger does: the ship
	// runs down and stops, the engine's sound with it. The camera set on the ship again, as a respawn does, comes in from behind.
	[Fact]
	public void ACancelledTouchLetsGoOfTheStickAndTheCameraFollowsAgainFromBehind()
	{
		Transform me = EnterLevel(null).getMainPlayer();
		AudioSource engine = me.GetComponent<MoveCtrl>().moveAudio;
		World.Stick(TouchPhase.Began, 0f, 0f);
		Host.Step(0.1f);
		for (int f = 0; f < 10; f++) { World.Stick(TouchPhase.Moved, 0f, 0.45f); Host.Step(0.1f); }
		Assert.InRange(engine.volume, 0.5f, 1f);
		World.Stick(TouchPhase.Canceled, 0f, 0.45f);
		Host.Step(0.1f);
		Input.touches = new Touch[0];
		Assert.Equal(Vector3.zero, JoyStickNGUI.i.joystickPos);
		Host.Frames(10, 0.1f);
		Vector3 stopped = me.position;
		Assert.Equal(0f, engine.volume);
		Host.Frames(5, 0.1f);
		Assert.Equal(stopped, me.position);

		SmoothFollow.i.setFollowTarget(me);
		Host.Step(0.1f);
		Assert.True(Vector3.Scale(Camera.main.transform.position - me.position, new Vector3(1f, 0f, 1f)).magnitude >= 75f);
	}

	[Fact]
	public void BotWalksTheNodesOfItsRanksPath()
	{
		GameMaster gm = EnterLevel(l => { l.mEnemys[0].aiLevel = 2; l.mEnemys[0].rank = 0; l.mEnemys[0].speed = 40; });
		gm.getMainPlayer().position = new Vector3(0f, 2f, -1000f);   // out of the bot's sight: it patrols
		BuildPath path = PathManager.i.pathManager.Find(p => p.tarRank == 0);
		BotAI ai = Bot().GetComponent<BotAI>();

		List<PathNode> seen = new List<PathNode>();
		for (int f = 0; f < 100; ++f)
		{
			Host.Step(0.1f);
			if (ai.curNode != null && (seen.Count == 0 || seen[seen.Count - 1] != ai.curNode)) seen.Add(ai.curNode);
		}
		Assert.Equal(new[] { path.pathNodeList[0], path.pathNodeList[1], path.pathNodeList[2], path.pathNodeList[0] }, seen.GetRange(0, 4).ToArray());
	}

	[Fact]
	public void DamageFallsOnArmorAndHealthThresholdsAndOffWithDistance()
	{
		GameMaster gm = EnterLevel(null);
		Transform me = gm.getMainPlayer();
		GameData bot = Bot().GetComponent<GameData>();   // armor 4, health 110
		bot.onDamaged(me, 4f, 1f);                        // not above armor: nothing
		Assert.Equal(110f, bot.template.health);
		bot.onDamaged(me, 44f, 0.5f);                     // (44 - 4) x 0.5
		Assert.Equal(90f, bot.template.health);
		Assert.False(bot.bigFireSys.gameObject.activeSelf);

		Missile shell = me.GetComponent<FireCtrl>().getFreeMissile();
		shell.transform.position = Bot().position + new Vector3(0f, 0f, 60f);
		me.GetComponent<GameData>().template.damage = 54f;
		gm.onMissileBoom(shell);                          // (54 - 4) x (1 - 60/100)
		Assert.Equal(70f, bot.template.health, 3);
		shell.transform.position = Bot().position + new Vector3(0f, 0f, 101f);
		gm.onMissileBoom(shell);                          // out of reach
		Assert.Equal(70f, bot.template.health, 3);

		GameObject mine = new GameObject("Mine");
		mine.transform.position = Bot().position + new Vector3(5f, 0f, 0f);
		mine.AddComponent<LandMine>();
		gm.onLandMineUsed(Bot(), mine.transform, 0, 8);   // 120 x (20 - 5) / 15 - 4 = 116: below half, then dead
		Assert.True(bot.bigFireSys.gameObject.activeSelf);
		Assert.Equal(0f, bot.template.health);
		Assert.True(bot.dead);
		Assert.True(gm.isGameEnded());                    // the level's one enemy
	}

	[Fact]
	public void BonusBoxAurasStartActAndExpire()
	{
		GameMaster gm = EnterLevel(null);
		Transform me = gm.getMainPlayer();
		GameData data = me.GetComponent<GameData>();
		int boxes = 0;
		// A box made inside a frame, as the server's message makes one online; my ship's collider entering it takes it.
		System.Action<GameAura.Type, Vector3> box = (type, at) =>
		{
			int id = ++boxes;
			gm.StartCoroutine(InAFrame(() => gm.createBonusBox(id, (int)type, 0, at, 20f)));
			Host.Frames(2, 0.1f);
		};
		box(GameAura.Type.Powerful, me.position + me.forward * 30f);   // ahead: the stick pushed forward drives onto it
		Assert.False(data.hasAura(GameAura.Type.Powerful));
		World.Stick(TouchPhase.Began, 0f, 0f);
		Host.Step(0.1f);
		for (int f = 0; f < 100 && !data.hasAura(GameAura.Type.Powerful); f++) { World.Stick(TouchPhase.Moved, 0f, 0.45f); Host.Step(0.1f); }
		World.LetGo();
		box(GameAura.Type.Powerful, me.position);      // again: the timer is refreshed, no second bonus
		box(GameAura.Type.Invincible, me.position);
		Assert.Equal(120f, data.template.damage);      // the first ship's 20 and 10, each raised by 100
		Assert.Equal(110f, data.template.armor);
		Assert.True(data.hasAura(GameAura.Type.Invincible));
		data.onDamaged(Bot(), 100f, 1f);               // within the raised armor
		Assert.Equal(100f, data.template.health);
		data.onDamaged(Bot(), 125f, 1f);
		Assert.Equal(85f, data.template.health);
		box(GameAura.Type.Restore, me.position);
		Assert.Equal(100f, data.template.health);

		box(GameAura.Type.SpeedUp, me.position + me.forward * 30f);
		Host.Frames(41, 0.5f);                          // 20 s
		BonusBox seen = (BonusBox)System.Array.Find(Object.FindObjectsOfType(typeof(BonusBox)), b => ((BonusBox)b).id == boxes);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, seen.transform.rotation), 1f, 180f);   // in the camera's view: it spins
		Assert.Equal(20f, data.template.damage);
		Assert.Equal(10f, data.template.armor);
		Assert.False(data.hasAura(GameAura.Type.Powerful));
	}

	[Fact]
	public void TeamsGoByLayerAndModeAndTheGameEndsByMode()
	{
		GameMaster gm = EnterLevel(null);
		Transform me = gm.getMainPlayer(), bot = Bot();
		Transform mate = Object.Instantiate(gm.Character) as Transform;
		mate.gameObject.layer = 8;
		Assert.Equal(PlayerTeam.Self, gm.checkPlayerTeam(me));
		Assert.Equal(PlayerTeam.Enemy, gm.checkPlayerTeam(bot));
		Assert.Equal(PlayerTeam.Friend, gm.checkPlayerTeam(mate));
		Assert.Equal(PlayerTeam.Enemy, gm.checkPlayerTeam(bot, mate));
		Assert.Equal(PlayerTeam.Friend, gm.checkPlayerTeam(me, mate));
		gm.winMode = 2;                                // PK: everyone else is an enemy
		Assert.Equal(PlayerTeam.Enemy, gm.checkPlayerTeam(mate));
		Assert.Equal(PlayerTeam.Enemy, gm.checkPlayerTeam(me, mate));

		// mode, team 1 kills, kill limit, time limit, time left: ended?
		object[][] rounds = {
			new object[] { 0, 59, 60, 600f, 100f, false }, new object[] { 0, 60, 60, 600f, 100f, true },
			new object[] { 1, 0, 60, 600f, 1f, false }, new object[] { 1, 0, 60, 600f, 0f, true },
			new object[] { 2, 99, 60, 600f, 0f, true }, new object[] { 3, 0, 60, 600f, 100f, true },
			new object[] { 4, 0, 60, 600f, 599f, false }, new object[] { 4, 0, 60, 600f, 600f, true } };
		foreach (object[] r in rounds)
		{
			gm.gameStarted((int)r[0], (int)r[1], 0, (int)r[2], (float)r[3], (float)r[4]);
			Assert.Equal((bool)r[5], gm.checkGameEnd());
		}
	}

	[Fact]
	public void ReportedMovesPullTheSimulatedTankTowardThem()
	{
		EnterLevel(null);
		Transform bot = Bot();
		MoveSimulator sim = bot.GetComponent<MoveSimulator>();
		Vector3 at = bot.position;
		sim.runStart(at + new Vector3(0.1f, 0f, 0f), Quaternion.identity, Vector3.forward, 0f, at, 0f);   // within 0.14: kept
		Assert.Equal(at, bot.position);
		sim.runStart(at + new Vector3(10f, 0f, 0f), Quaternion.identity, Vector3.forward, 10f, at, 0f);   // 20% of the way
		Assert.Equal(at.x + 2f, bot.position.x, 3);
		Vector3 before = bot.position;
		Host.Step(0.1f);                                  // runs on toward where the report will be in 1 s
		Assert.True(bot.position.z > before.z);
		Assert.True(bot.position.x > before.x);
		sim.runStop(at, Quaternion.identity);
		Assert.Equal(at, bot.position);
		Assert.False(sim.isRunning());
	}
}
