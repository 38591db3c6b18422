using System;
using UnityEngine;
using Xunit;
using EV = SingleEventController.SingEventType;

/// <summary>The single-player garage (jobs 17-19): the scene Player builds, with the widgets its code walks into
/// beyond what the scene holds.</summary>
public class SingleGameTests
{
	Transform root, main, setting, stages, missions, grid;
	AudioSource music, bgMusic;

	static Transform At(Transform parent, string path) { return Scenes.At(parent.gameObject, path).transform; }
	static T Add<T>(Transform parent, string path) where T : Component { return Scenes.Add<T>(parent.gameObject, path); }
	static void Click(Transform button) { button.gameObject.SendMessage("OnClick"); }
	static string Msg { get { return UICamera.currentCamera.transform.Find("Anchor/Panel/Label_BuyMsg").GetComponent<UILabel>().text; } }

	// A button that sends a SingleEventReceiver event to the garage, as the menu's buttons do.
	Transform EventButton(Transform at, EV ev, Transform source, Transform target)
	{
		Scenes.EventButton(at.gameObject, root.gameObject, ev, source.gameObject, target.gameObject);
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

	// The Garage-SingleGame scene, and the settings, shop, about and help panels it does not hold.
	void Garage()
	{
		Scenes.Setup(World.Data);
		Host.LoadScene("Garage-SingleGame");
		root = GameObject.Find("Order 1 SingleGame").transform;
		main = root.Find("MainMenu/_OFFSET_MAINMENU");
		stages = root.Find("SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST");
		missions = root.Find("SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST");
		music = root.GetComponent<SingleEventController>().soundMusic;
		bgMusic = root.GetComponent<SingleEventController>().bgMusic;
		Host.Build(() =>
		{
			setting = At(root, "SubMenu_3/_OFFSET_SETTING");
			setting.gameObject.AddComponent<TweenTransform>();
			foreach (string c in new[] { "Checkbox_Music", "Checkbox_Shadow", "Checkbox_Sound" }) Add<UICheckbox>(setting, c);
			Add<UISlider>(setting, "Graphysic_Sensitity");
			Add<UIPopupList>(setting, "PictureQuality").items.AddRange(new[] { "Low", "Mid", "High" });
			Transform shop = At(root, "SHOP");
			foreach (string l in new[] { "_OFFSET/Label_GOLD", "_OFFSET/Label_MONEY", "_OFFSET_AURAMSG/Label_BUYMESSAGE", "_OFFSET_CJPROMT/Label_BUYMESSAGE" }) Add<UILabel>(shop, l);
			grid = At(shop, "_OFFSET/LISTVIEW/Grid_AURA");
			grid.parent.parent.gameObject.AddComponent<TweenTransform>();
			At(root, "UI_ABOUT").gameObject.SetActive(false);
			HelpController help = Add<HelpController>(root, "UI_HELP");
			help.uroot = root.GetComponent<UIRoot>();
			Add<UITexture>(help.transform, "_OFFSET/Texture"); Add<UILabel>(help.transform, "_OFFSET_RIGHTBOTTOM/BTN_NEXT/Label");
			help.gameObject.SetActive(false);
			setting.gameObject.SetActive(false);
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
	public void LevelSelectUnlocksFromSavedProgressAndPicksTheLevel()
	{
		World.Fresh();
		PlayerPrefs.SetInt("BTN_STATE2_Level", 3);
		Garage();
		Click(main.Find("BTN1"));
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
