/*
 * Drives the single-player garage scene, loaded from World.Data, by sending OnClick to buttons
 * under its root object and reading widgets by path. Prefs saved before loading decide coins,
 * owned ships, level progress and VIP payouts. A second start reuses persistentDataPath on a fresh
 * World to check what was saved. Msg reads the label where purchase refusals and payment results
 * appear.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The single-player garage (jobs 17-19) as Player builds it, driven through its own buttons.</summary>
public class SingleGameTests
{
	/// <summary>
	/// Set by Garage; every path below is relative to it.
	/// </summary>
	Transform root;

	/// <summary>
	/// Sending OnClick acts as a button press.
	/// </summary>
	void Press(string path) { root.Find(path).gameObject.SendMessage("OnClick"); }
	bool Shown(string path) { return root.Find(path).gameObject.activeSelf; }
	T Get<T>(string path) where T : Component { return root.Find(path).GetComponent<T>(); }
	static string Msg { get { return UICamera.currentCamera.transform.Find("Anchor/Panel/Label_BuyMsg").GetComponent<UILabel>().text; } }
	static SingleGameInfoMaster.SinglePlayerInfo Me { get { return SingleGameInfoMaster.i._MyInfo; } }

	void Garage()
	{
		Scenes.Setup(World.Data);
		Host.LoadScene("Garage-SingleGame");
		root = GameObject.Find("Order 1 SingleGame").transform;
		// Three frames let the scene's scripts start before the first press.
		Host.Frames(3, 0.02f);
	}

	/// <summary>Saved prefs of a player with coins who owns the first ship.</summary>
	static void Saved(int coins)
	{
		// Written before Garage loads, so the player starts with these coins and owns mesh 1000.
		PlayerPrefs.SetString("com.jc.zjiansingleandroid-reset", "YES");
		PlayerPrefs.SetInt("ZJIAN_COIN", coins);
		PlayerPrefs.SetInt("ZJIAN_MESH_WARSHIP_1000", 1);
	}

	[Fact]
	public void MenusHelpAboutMoreGamesExitAndTheSettingsSavedAndShownAgain()
	{
		const string S = "SubMenu_3/_OFFSET_SETTING/";
		World.Fresh();
		Garage();
		AudioSource music = root.GetComponent<SingleEventController>().soundMusic;
		Assert.True(music.isPlaying && Shown("MainMenu/OFFSET_RIGHTTOP/BTN_HELP"));

		Press("MainMenu/_OFFSET_MAINMENU/BTN3");
		// The settings panel hides the main menu and the help button.
		Assert.True(Shown("SubMenu_3/_OFFSET_SETTING") && !Shown("MainMenu/_OFFSET_MAINMENU") && !Shown("MainMenu/OFFSET_RIGHTTOP/BTN_HELP"));
		Assert.True(Get<UICheckbox>(S + "Checkbox_Music").isChecked);
		Assert.Equal("High", Get<UIPopupList>(S + "PictureQuality").selection);
		Host.Frames(2, 0.02f);
		Press(S + "Checkbox_Music");
		Press(S + "Checkbox_Shadow");
		Get<UISlider>(S + "Graphysic_Sensitity").sliderValue = 0.5f;
		Get<UIPopupList>(S + "PictureQuality").selection = "Low";
		Press(S + "BTN_BACK");
		Assert.True(Shown("MainMenu/_OFFSET_MAINMENU") && !Shown("SubMenu_3/_OFFSET_SETTING") && Shown("MainMenu/OFFSET_RIGHTTOP/BTN_HELP"));
		// Leaving settings applies them: the music stops, the listener volume is 0, and every
		// choice is in the prefs, with Low quality stored as 0.
		Assert.False(music.isPlaying);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("OpenMusic"));
		Assert.Equal(0, PlayerPrefs.GetInt("OpenSound"));          // the music switch sets the sound too
		Assert.Equal(0, PlayerPrefs.GetInt("OpenShadaw"));
		Assert.Equal(0, PlayerPrefs.GetInt("PictureQuality"));

		// The next start shows the saved settings.
		string saved = Application.persistentDataPath;
		World.Fresh();
		Application.persistentDataPath = saved;
		Garage();
		// On the next start the music stays off, and the panel shows every saved choice.
		Assert.False(root.GetComponent<SingleEventController>().soundMusic.isPlaying);
		Press("MainMenu/_OFFSET_MAINMENU/BTN3");
		Assert.False(Get<UICheckbox>(S + "Checkbox_Music").isChecked || Get<UICheckbox>(S + "Checkbox_Shadow").isChecked || Get<UICheckbox>(S + "Checkbox_Sound").isChecked);
		Assert.Equal(0.5f, Get<UISlider>(S + "Graphysic_Sensitity").sliderValue);
		Assert.Equal("Low", Get<UIPopupList>(S + "PictureQuality").selection);
		Press(S + "BTN_BACK");

		// Help: three pages, the last one's button reads Finish and leaves; back from the first page leaves too.
		Press("MainMenu/OFFSET_RIGHTTOP/BTN_HELP");
		Assert.True(Shown("UI_HELP") && !Shown("MainMenu"));
		// The pages are textures intro0 to intro2; on the last one BTN_NEXT reads Finish and
		// closes help.
		Assert.Equal("intro0", Get<UITexture>("UI_HELP/_OFFSET/Texture").mainTexture.name);
		Press("UI_HELP/_OFFSET_RIGHTBOTTOM/BTN_NEXT");
		Press("UI_HELP/_OFFSET_RIGHTBOTTOM/BTN_NEXT");
		Assert.Equal("intro2", Get<UITexture>("UI_HELP/_OFFSET/Texture").mainTexture.name);
		Assert.Equal("Finish", Get<UILabel>("UI_HELP/_OFFSET_RIGHTBOTTOM/BTN_NEXT/Label").text);
		Press("UI_HELP/_OFFSET_RIGHTBOTTOM/BTN_NEXT");
		Assert.True(!Shown("UI_HELP") && Shown("MainMenu"));
		Press("MainMenu/OFFSET_RIGHTTOP/BTN_HELP");
		Press("UI_HELP/_OFFSET_LEFTBOTTOM/BTN_BACK");
		Assert.True(!Shown("UI_HELP") && Shown("MainMenu"));

		Press("MainMenu/OFFSET_LEFTBOTTOM/BTN_ABOUT");
		Assert.True(Shown("UI_ABOUT") && !Shown("MainMenu"));
		Press("UI_ABOUT/BTN_BACK");
		Assert.True(!Shown("UI_ABOUT") && Shown("MainMenu"));
		Press("MainMenu/OFFSET_RIGHTBOTTOM/BTN_MORE");
		Press("MainMenu/_OFFSET_MAINMENU/BTN_EXIT");                 // the carrier's Java side exits
		Host.Frames(2, 0.02f);
		// Exit removes _SingleGameMaster and leaves GameServer.i in mode 0.
		Assert.Null(GameObject.Find("_SingleGameMaster"));
		Assert.Equal(0, GameServer.i.mode);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void LevelSelectUnlocksFromSavedProgressPicksTheLevelAndGoesBack()
	{
		const string L = "SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST/_MAIN/LEVEL/BTN_LEVEL";
		World.Fresh();
		// Progress for stage BTN_STATE2 is saved at level 3 before the scene loads.
		PlayerPrefs.SetInt("BTN_STATE2_Level", 3);
		Garage();
		Press("MainMenu/_OFFSET_MAINMENU/BTN1");
		Assert.Equal("25%", Get<UILabel>("SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST/LIST_STAGE/LEFT/BTN_STATE2/Label").text);

		Press("SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST/LIST_STAGE/LEFT/BTN_STATE2");
		Assert.True(Shown("SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST"));
		Func<int, bool> open = i => Get<UIButtonMessage>(L + i).enabled;
		Func<int, bool> done = i => Get<UILabel>(L + i + "/Label_CMP").enabled;
		// Levels up to 3 are open and marked complete, level 4 is open but not done, and level 5
		// is locked.
		Assert.True(open(3) && done(3));
		Assert.True(open(4) && !done(4));
		Assert.True(!open(5) && Get<UISprite>(L + "5/Sprit_Lock").enabled);

		Press(L + "5");                                  // locked: no level, no start button
		Assert.False(Shown("SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST/_MAIN/BTN_START"));
		Press(L + "4");
		Assert.True(Shown("SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST/_MAIN/BTN_START"));
		// Picking level 4 stores the level, its data with 2 enemies, and the stage button's name
		// as the map.
		Assert.Equal(4, SingleGameInfoMaster.i.level);
		Assert.Equal(2, SingleGameInfoMaster.i.curLevel.enemys);
		Assert.Equal("BTN_STATE2", SingleGameInfoMaster.i.map);

		Press("SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST/_MAIN/BTN_BACK");
		Assert.True(Shown("SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST") && !Shown("SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST"));
		Press("SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST/BTN_BACK");
		Assert.True(Shown("MainMenu/_OFFSET_MAINMENU") && Shown("MainMenu/OFFSET_RIGHTTOP/BTN_HELP"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ShipAndAuraBoughtWithCoinsShortOrdersRefusedAndAnUnpaidRechargeAddsNothing()
	{
		const string Z = "SHOP/_OFFSET_ZJIANMSG/", G = "SHOP/_OFFSET/LISTVIEW/Grid_AURA/Item2/BUY/";
		World.Fresh();
		Saved(1100);
		Garage();

		// The second ship for 1000 coins; the third, at 1000 too, is refused with 100 left.
		Press("MainMenu/_OFFSET_MAINMENU/BTN2");
		Assert.False(Shown("SubMenu_2/_OFFSET_SUBMENU2/INFO/LOCK"));
		Press("SubMenu_2/_OFFSET_SUBMENU2/BTN_NEXT");
		Assert.True(Shown("SubMenu_2/_OFFSET_SUBMENU2/INFO/LOCK"));
		Press("SubMenu_2/_OFFSET_SUBMENU2/INFO/LOCK/BTN_BUY");
		Assert.Equal("Buy Destroyer for 1000 coins?", Get<UILabel>(Z + "Label_BUYMESSAGE").text);
		Press(Z + "BTN_OK");
		// 1100 coins less 1000 leave 100.
		Assert.Equal(100, Me.GetMyCoin());
		Assert.Equal(1, PlayerPrefs.GetInt("ZJIAN_MESH_WARSHIP_1001"));
		Assert.False(Shown("SubMenu_2/_OFFSET_SUBMENU2/INFO/LOCK"));
		Press("SubMenu_2/_OFFSET_SUBMENU2/BTN_NEXT");
		Press("SubMenu_2/_OFFSET_SUBMENU2/INFO/LOCK/BTN_BUY");
		Press(Z + "BTN_OK");
		// The third ship at 1000 is refused, and the coins stay at 100.
		Assert.Equal("Not enough gold.", Msg);
		Assert.Equal(100, Me.GetMyCoin());
		Press(Z + "BTN_CANCEL");
		Press("SubMenu_2/_OFFSET_SUBMENU2/BTN_BACK");

		// Two Power Ups at 50 coins; a third is refused; money-priced auras need money.
		Press("MainMenu/_OFFSET_MAINMENU/BTN4");
		Assert.Equal("Coins: 100", Get<UILabel>("SHOP/_OFFSET/Label_GOLD").text);
		// Each Power Up costs 50: two add up to the 100 held, so the third add is refused.
		Press(G + "BTN_ADD"); Press(G + "BTN_ADD"); Press(G + "BTN_ADD");
		Assert.Equal("2", Get<UILabel>(G + "Label_NUM").text);
		Assert.Equal("Not enough gold.", Msg);
		// Item1 is priced in money, and with no money the add is refused.
		Press("SHOP/_OFFSET/LISTVIEW/Grid_AURA/Item1/BUY/BTN_ADD");
		Assert.Equal("Not enough coins.", Msg);
		Press("SHOP/_OFFSET/BUTTONS/Aura/BTN_BUY");
		Assert.Equal("Spend 100 gold and 0 coins?", Get<UILabel>("SHOP/_OFFSET_AURAMSG/Label_BUYMESSAGE").text);
		// Buying spends the two Power Ups' 100 coins, leaving 0, and stores 2 in ZJIAN_TYPE_CJ.
		Press("SHOP/_OFFSET_AURAMSG/BTN_OK");
		Assert.Equal(0, Me.GetMyCoin());
		Assert.Equal(2, PlayerPrefs.GetInt("ZJIAN_TYPE_CJ"));

		// A recharge of 600 coins: the carrier answers unpaid.
		Press("SHOP/_OFFSET/BUTTONS/Aura/BTN_CJ");
		Press("SHOP/_OFFSET/LISTVIEW/Grid_CJ_3/Item4106");
		Assert.Equal("\t\t\tPay 6 yuan for 600 coins?", Get<UILabel>("SHOP/_OFFSET_CJPROMT/Label_BUYMESSAGE").text);
		Press("SHOP/_OFFSET_CJPROMT/BTN_OK");
		// _BCANBUY is false while the payment is pending; 200 frames later (4 s) the unpaid answer
		// sets it back, shows the failure and adds no coins.
		Assert.False(SDKController._BCANBUY);
		Host.Frames(200, 0.02f);
		Assert.True(SDKController._BCANBUY);
		Assert.Equal("Payment failed.", Msg);
		Assert.Equal(0, Me.GetMyCoin());
		Press("SHOP/_OFFSET/BUTTONS/CJ/BTN_BACK");
		Press("SHOP/_OFFSET/BTN_BACK");
		Assert.True(Shown("MainMenu/_OFFSET_MAINMENU"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void VipCoinsArePaidOnceADayKeepingTheRestOfTheSave()
	{
		World.Fresh();
		Saved(100);
		PlayerPrefs.SetInt("ZJIAN_MONEY", 50);
		PlayerPrefs.SetInt("ZJIAN_TYPE_CJ", 3);
		PlayerPrefs.SetInt("ZJIAN_VIP_MODE", 6);
		PlayerPrefs.SetInt("ZJIAN_VIP_COIN", 25);
		// The VIP start and last prize times are a day back, so a payout is due on this start.
		PlayerPrefs.SetString("ZJIAN_VIP_BEGINTIME", DateTime.Now.AddDays(-1).ToString());
		PlayerPrefs.SetString("ZJIAN_VIP_LASTGETPRIZETIME", DateTime.Now.AddDays(-1).ToString());
		PlayerPrefs.SetInt("ZJIAN_GETTED_PRIZE", 1);
		PlayerPrefs.Save();
		Garage();
		// The 100 saved coins plus the 25 VIP coins make 125; money, aura count and the owned ship
		// keep their saved values.
		Assert.Equal(125, Me.GetMyCoin());
		Assert.Equal(50, Me.money);
		Assert.Equal(3, Me.auras[1].num);
		Assert.True(Me.meshList.meshs[0].bBuyed);

		// The next start the same day: a new player process on the same saved prefs.
		string saved = Application.persistentDataPath;
		World.Fresh();
		Application.persistentDataPath = saved;
		Garage();
		// A second start on the same day pays nothing more, so the coins stay at 125.
		Assert.Equal(125, Me.GetMyCoin());
		Assert.Equal(50, PlayerPrefs.GetInt("ZJIAN_MONEY"));
		Assert.Empty(Host.Exceptions);
	}
}
