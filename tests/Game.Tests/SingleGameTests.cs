using System;
using UnityEngine;
using Xunit;
using EV = SingleEventController.SingEventType;

/// <summary>The single-player garage (jobs 17-19) on the minimal widget tree its code walks into.</summary>
public class SingleGameTests
{
	Transform root, main, setting, stages, missions, grid;
	AudioSource music, bgMusic;

	static Transform At(Transform parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform t = parent.Find(name);
			if (t == null) { t = new GameObject(name).transform; t.parent = parent; }
			parent = t;
		}
		return parent;
	}
	static T Add<T>(Transform parent, string path) where T : Component { return At(parent, path).gameObject.AddComponent<T>(); }
	static void Click(Transform button) { button.gameObject.SendMessage("OnClick"); }
	static string Msg { get { return UICamera.currentCamera.transform.Find("Anchor/Panel/Label_BuyMsg").GetComponent<UILabel>().text; } }

	// A button that sends a SingleEventReceiver event to the garage, as the menu's buttons do.
	Transform EventButton(Transform at, EV ev, Transform source, Transform target)
	{
		SingleEventReceiver r = at.gameObject.AddComponent<SingleEventReceiver>();
		r.EVENT = ev; r.receiver = root;
		r.args = new SingleEventReceiver.EventArgs { source = source.gameObject, target = target.gameObject };
		at.gameObject.AddComponent<UIButtonMessage>().functionName = "EventHandler";
		return at;
	}
	Transform MessageButton(Transform at, string function)
	{
		UIButtonMessage m = at.gameObject.AddComponent<UIButtonMessage>();
		m.target = root.gameObject; m.functionName = function;
		return at;
	}
	Transform AuraRow(string name, int tmpl, int paytype, int price)
	{
		Transform row = At(grid, name);
		row.gameObject.AddComponent<ItemInfo>().it = new Item { tmpl = tmpl, paytype = paytype, money = price, num = 1 };
		foreach (string l in new[] { "Label_Desc", "Label_Name", "BUY/Label_NUM" }) Add<UILabel>(row, l).text = "0";
		return MessageButton(At(row, "BUY/BTN_ADD"), "ON_BTN_CLICK_SHOP_ADD_AURA");
	}

	// The Garage-SingleGame scene: main camera with the ship stands, the UI camera, the UI root with the garage, and its prefabs.
	void Garage()
	{
		Host.Build(() =>
		{
			GameObject prefabs = new GameObject("prefabs");
			Transform gs = At(prefabs.transform, "GameServer");
			gs.gameObject.AddComponent<GameServer>().cfg = gs.gameObject.AddComponent<ConfigParser>();
			Add<SingleGameInfoMaster>(prefabs.transform, "SingleGame");
			prefabs.SetActive(false);

			GameObject ui = new GameObject("UICamera", typeof(Camera), typeof(UICamera));
			Add<UILabel>(ui.transform, "Anchor/Panel/Label_BuyMsg");

			root = new GameObject("Order 1 SingleGame").transform;
			main = At(root, "MainMenu/_OFFSET_MAINMENU");
			setting = At(root, "SubMenu_3/_OFFSET_SETTING");
			stages = At(root, "SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST");
			missions = At(root, "SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST");
			foreach (Transform panel in new[] { main, setting, stages, missions }) panel.gameObject.AddComponent<TweenTransform>();
			foreach (string b in new[] { "OFFSET_LEFTBOTTOM/BTN_ABOUT", "OFFSET_RIGHTBOTTOM/BTN_MORE", "OFFSET_RIGHTTOP/BTN_HELP" }) At(root, "MainMenu/" + b);
			for (int i = 1; i <= 6; i++)
			{
				Transform b = At(stages, "LIST_STAGE/" + (i <= 3 ? "LEFT" : "RIGHT") + "/BTN_STATE" + i);
				Add<UILabel>(b, "Label");
				b.gameObject.AddComponent<StageInfo>()._Info = new SingleEventController.SceneInfo { name = "Stage" + i };
				EventButton(b, EV.ON_BTN_CLICKED_SUBMENU_STAGELIST, b, missions);
			}
			Add<UILabel>(missions, "_MAIN/Label_TITLE");
			for (int i = 1; i <= 12; i++)
			{
				Transform b = At(missions, "_MAIN/LEVEL/BTN_LEVEL" + i);
				b.gameObject.AddComponent<UIButtonTween>();
				b.gameObject.AddComponent<MissionInfo>()._Info = new SingleEventController.Info { level = i };
				EventButton(b, EV.ON_BTN_CLICKED_SUBMENU_MISSIONLIST, b, missions);
				Add<UILabel>(b, "Label_CMP"); Add<UISprite>(b, "Sprit_Lock");
			}
			foreach (string c in new[] { "Checkbox_Music", "Checkbox_Shadow", "Checkbox_Sound" }) Add<UICheckbox>(setting, c);
			Add<UISlider>(setting, "Graphysic_Sensitity");
			Add<UIPopupList>(setting, "PictureQuality").items.AddRange(new[] { "Low", "Mid", "High" });
			Transform info = At(root, "SubMenu_2/_OFFSET_SUBMENU2/INFO");
			Add<UILabel>(info, "Label_Name");
			for (int i = 1; i <= 4; i++) { Add<UISprite>(info, "STATUS/status" + i + "/Progress_v"); Add<UILabel>(info, "STATUS/status" + i + "/Label_AttValue"); }
			Transform lockPanel = At(info, "LOCK");
			Add<UILabel>(lockPanel, "LabelMSG");
			Transform shop = At(root, "SHOP");
			foreach (string l in new[] { "_OFFSET/Label_GOLD", "_OFFSET/Label_MONEY", "_OFFSET_AURAMSG/Label_BUYMESSAGE", "_OFFSET_CJPROMT/Label_BUYMESSAGE" }) Add<UILabel>(shop, l);
			grid = At(shop, "_OFFSET/LISTVIEW/Grid_AURA");
			grid.parent.parent.gameObject.AddComponent<TweenTransform>();
			At(root, "UI_ABOUT").gameObject.SetActive(false);
			HelpController help = Add<HelpController>(root, "UI_HELP");
			help.uroot = root.gameObject.AddComponent<UIRoot>();
			Add<UITexture>(help.transform, "_OFFSET/Texture"); Add<UILabel>(help.transform, "_OFFSET_RIGHTBOTTOM/BTN_NEXT/Label");
			help.gameObject.SetActive(false);
			foreach (Transform panel in new[] { setting, stages, missions, At(root, "Loading") }) panel.gameObject.SetActive(false);

			SingleEventController sec = root.gameObject.AddComponent<SingleEventController>();
			sec._UIROOT = root;
			sec.gameServerObj = gs.gameObject;
			sec.SingleGameObj = prefabs.transform.Find("SingleGame").gameObject;
			sec.soundMusic = music = root.gameObject.AddComponent<AudioSource>();
			sec.bgMusic = bgMusic = Add<AudioSource>(root, "BgMusic");
			sec.audioClips = new[] { new AudioClip { length = 60f } };

			GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(SDKController)) { tag = "MainCamera" };
			CameraCtrl ctrl = cam.AddComponent<CameraCtrl>();
			ctrl._STATUS = info.Find("STATUS"); ctrl._LOCK = lockPanel.gameObject;
			ctrl._POSS = new Transform[2];
			for (int i = 0; i < 2; i++)
			{
				WarShipInfo ws = new GameObject("Stand" + i).AddComponent<WarShipInfo>();
				ws.mPlayerTmpl = new PlayerTmpl { tmpl = 1000 + i, meshID = 1000 + i, damage = 40, armor = 15, health = 150, maxHealth = 150 };
				ctrl._POSS[i] = ws.transform;
			}
		});
		Host.Frames(3, 0.02f);
	}

	static SingleGameInfoMaster.SinglePlayerInfo Me { get { return SingleGameInfoMaster.i._MyInfo; } }

	[Fact]
	public void MenuMovesBetweenPanelsOnItsEventsAndSavesTheSettings()
	{
		World.Fresh();
		Garage();
		Assert.True(music.isPlaying && bgMusic.isPlaying);
		Assert.True(root.Find("MainMenu/OFFSET_RIGHTTOP/BTN_HELP").gameObject.activeSelf);

		Click(EventButton(At(main, "BTN3"), EV.ON_BTN_CLICKED_MAINMENU_BTN3, main, setting));
		Assert.False(main.gameObject.activeSelf);
		Assert.True(setting.gameObject.activeSelf);
		Assert.False(root.Find("MainMenu/OFFSET_RIGHTTOP/BTN_HELP").gameObject.activeSelf);
		Assert.True(setting.Find("Checkbox_Music").GetComponent<UICheckbox>().isChecked);
		Assert.Equal("Mid", setting.Find("PictureQuality").GetComponent<UIPopupList>().selection);

		Host.Frames(2, 0.02f);
		Click(setting.Find("Checkbox_Music"));
		setting.Find("Graphysic_Sensitity").GetComponent<UISlider>().sliderValue = 0.5f;
		setting.Find("PictureQuality").GetComponent<UIPopupList>().selection = "High";
		Click(EventButton(At(setting, "BACK"), EV.ON_BTN_CLICKED_SUBMENU_SETTING_BACKTOMAINMENU, setting, main));
		Assert.True(main.gameObject.activeSelf);
		Assert.False(setting.gameObject.activeSelf);
		Assert.True(root.Find("MainMenu/OFFSET_RIGHTTOP/BTN_HELP").gameObject.activeSelf);
		Assert.False(music.isPlaying || bgMusic.isPlaying);
		Host.Frames(100, 1f);
		Assert.False(bgMusic.isPlaying);
		Assert.Equal(0f, AudioListener.volume);

		// Help pages: three pages, then back to the main menu.
		Click(MessageButton(At(main, "HELP"), "ON_BTN_CLICKED_MAINMENU_HELP_HANDLER"));
		Transform help = root.Find("UI_HELP");
		Assert.True(help.gameObject.activeSelf);
		Assert.False(root.Find("MainMenu").gameObject.activeSelf);
		Transform next = MessageButton(At(help, "NEXT"), "ON_BTN_CLICKED_HELP_NEXT_HANDLER");
		Click(next); Click(next);
		Assert.Equal("Finish", help.Find("_OFFSET_RIGHTBOTTOM/BTN_NEXT/Label").GetComponent<UILabel>().text);
		Click(next);
		Assert.False(help.gameObject.activeSelf);
		Assert.True(root.Find("MainMenu").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);

		ConfigParser saved = new GameObject("cfg").AddComponent<ConfigParser>();
		saved.readSetting();
		Assert.False(saved.bOpenMusic);
		Assert.False(saved.bOpenSound);
		Assert.Equal(0.5f, saved.sensitity);
		Assert.Equal(2, saved.pictureQuality);
	}

	[Fact]
	public void LevelSelectUnlocksFromSavedProgressAndStartsTheLevel()
	{
		World.Fresh();
		PlayerPrefs.SetInt("BTN_STATE2_Level", 3);
		Garage();
		Click(EventButton(At(main, "BTN1"), EV.ON_BTN_CLICKED_MAINMENU_BTN1, main, stages));
		Assert.Equal("25%", stages.Find("LIST_STAGE/LEFT/BTN_STATE2/Label").GetComponent<UILabel>().text);

		Click(stages.Find("LIST_STAGE/LEFT/BTN_STATE2"));
		Assert.True(missions.gameObject.activeSelf);
		Transform level = missions.Find("_MAIN/LEVEL");
		Func<int, bool> open = i => level.Find("BTN_LEVEL" + i).GetComponent<UIButtonMessage>().enabled;
		Func<int, bool> done = i => level.Find("BTN_LEVEL" + i + "/Label_CMP").GetComponent<UILabel>().enabled;
		Assert.True(open(3) && done(3));
		Assert.True(open(4) && !done(4));
		Assert.True(!open(5) && level.Find("BTN_LEVEL5/Sprit_Lock").GetComponent<UISprite>().enabled);

		Click(level.Find("BTN_LEVEL4"));
		Assert.Equal(4, SingleGameInfoMaster.i.level);
		Assert.Equal(2, SingleGameInfoMaster.i.curLevel.enemys);
		Click(MessageButton(level.Find("BTN_LEVEL4"), "ShowSplash"));
		Host.Step(0.02f);
		Assert.Equal("Stage2", Host.LoadedLevel);
		Assert.Equal("BTN_STATE2", SingleGameInfoMaster.i.map);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AuraShopChargesLocalCoinsRefusesWhenShortAndAnUnpaidRechargeAddsNothing()
	{
		World.Fresh();
		PlayerPrefs.SetString("com.jc.zjiansingleandroid-reset", "YES");
		PlayerPrefs.SetInt("ZJIAN_COIN", 100);
		Transform shield = null, mine = null;
		Garage();
		Host.Build(() => { shield = AuraRow("Shield", 2, 1, 40); mine = AuraRow("Mine", 1, 0, 10); });
		Click(EventButton(At(main, "BTN4"), EV.ON_BTN_CLICKED_MAINMENU_BTN4, main, At(root, "SHOP/_OFFSET")));
		Assert.Equal("Coins: 100", root.Find("SHOP/_OFFSET/Label_GOLD").GetComponent<UILabel>().text);

		Click(shield); Click(shield); Click(shield);
		Assert.Equal("2", shield.parent.Find("Label_NUM").GetComponent<UILabel>().text);
		Assert.Equal("Not enough gold.", Msg);
		Click(mine);
		Assert.Equal("0", mine.parent.Find("Label_NUM").GetComponent<UILabel>().text);

		Click(MessageButton(At(root, "SHOP/_OFFSET/BUY"), "ON_BTN_CLICKED_SHOP_BUY_HANDLER"));
		Assert.Equal("Spend 80 gold and 0 coins?", root.Find("SHOP/_OFFSET_AURAMSG/Label_BUYMESSAGE").GetComponent<UILabel>().text);
		Click(MessageButton(At(root, "SHOP/_OFFSET_AURAMSG/OK"), "ON_BUY_CLICK_SHOP_BUYMESSAGE_CONFIRM"));
		Assert.Equal(20, Me.GetMyCoin());
		Assert.Equal(2, Me.auras[1].num);
		Assert.Equal(20, PlayerPrefs.GetInt("ZJIAN_COIN"));
		Assert.Equal(2, PlayerPrefs.GetInt("ZJIAN_TYPE_CJ"));

		Transform pack = At(grid.parent, "Pack600");
		pack.gameObject.AddComponent<ItemInfo>().it = new Item { tmpl = 4006, money = 6, localName = "600 coins" };
		Click(MessageButton(pack, "ON_BTN_CLICKED_SHOP_BUY_CZ_HANDLER"));
		Assert.True(root.Find("SHOP/_OFFSET_CJPROMT").gameObject.activeSelf);
		Click(MessageButton(At(root, "SHOP/_OFFSET_CJPROMT/OK"), "ON_BTN_CONFIRM_CJPOMPT_CLICKED_HANDLER"));
		Assert.False(SDKController._BCANBUY);
		Host.Frames(200, 0.02f);
		Assert.True(SDKController._BCANBUY);
		Assert.Equal("Payment failed.", Msg);
		Assert.Equal(20, Me.GetMyCoin());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void VipCoinsArePaidOnceADayKeepingTheRestOfTheSave()
	{
		World.Fresh();
		PlayerPrefs.SetString("com.jc.zjiansingleandroid-reset", "YES");
		PlayerPrefs.SetInt("ZJIAN_COIN", 100);
		PlayerPrefs.SetInt("ZJIAN_MONEY", 50);
		PlayerPrefs.SetInt("ZJIAN_TYPE_CJ", 3);
		PlayerPrefs.SetInt("ZJIAN_MESH_WARSHIP_1001", 1);
		PlayerPrefs.SetInt("ZJIAN_VIP_MODE", 6);
		PlayerPrefs.SetInt("ZJIAN_VIP_COIN", 25);
		PlayerPrefs.SetString("ZJIAN_VIP_BEGINTIME", DateTime.Now.AddDays(-1).ToString());
		PlayerPrefs.SetString("ZJIAN_VIP_LASTGETPRIZETIME", DateTime.Now.AddDays(-1).ToString());
		PlayerPrefs.SetInt("ZJIAN_GETTED_PRIZE", 1);
		PlayerPrefs.Save();
		Garage();
		Assert.Equal(125, Me.GetMyCoin());
		Assert.Equal(50, Me.money);
		Assert.Equal(3, Me.auras[1].num);
		Assert.True(Me.meshList.meshs[1].bBuyed);

		// The next start the same day: a new player process on the same saved prefs.
		string saved = Application.persistentDataPath;
		World.Fresh();
		Application.persistentDataPath = saved;
		Host.Reset();
		Garage();
		Assert.Equal(125, Me.GetMyCoin());
		Assert.Equal(50, PlayerPrefs.GetInt("ZJIAN_MONEY"));
		Assert.Empty(Host.Exceptions);
	}
}
