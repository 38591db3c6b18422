// The start's scenes: the single-player garage (Garage-SingleGame).
using System;
using System.Collections.Generic;
using UnityEngine;
using EV = SingleEventController.SingEventType;

public static partial class Scenes
{
	/// <summary>The ship stands of the single garage: each ship with the values of the ships' table (the server's
	/// "tank" lines: health, damage, armour, speed), turning on its stand.</summary>
	static readonly int[,] Ships = { { 1000, 100, 20, 10, 4 }, { 1001, 120, 22, 12, 4 }, { 1400, 150, 26, 16, 4 } };

	/// <summary>The shop's aura rows, the four auras the shop credits: tmpl, pay type (1 coins, 0 money), price; and the
	/// recharge rows of the SDK's grid (Grid_CJ_3: SDKController.Init sets isTno 3): tmpl, price in yuan.</summary>
	static readonly int[,] Auras = { { 1, 0, 500 }, { 2, 1, 50 }, { 3, 0, 800 }, { 8, 0, 500 } };
	static readonly int[,] Recharges = { { 4101, 1 }, { 4106, 6 }, { 4110, 10 } };

	/// <summary>The controller's buttons that send their function name to it: the main menu's about, more games and
	/// help, the help pages' next and back, about's back, the shop's buy, recharge tab and its back, each row's add
	/// and minus, the recharge rows, and the confirm and cancel of the shop's three prompts.</summary>
	static readonly string[,] SingleButtons = {
		{ "MainMenu/OFFSET_LEFTBOTTOM/BTN_ABOUT", "ON_BTN_CLICKED_MAINMENU_ABOUT_HANDLER" },
		{ "MainMenu/OFFSET_RIGHTBOTTOM/BTN_MORE", "ON_BTN_CLICKED_MAINMENU_MOER_HANDLER" },
		{ "MainMenu/OFFSET_RIGHTTOP/BTN_HELP", "ON_BTN_CLICKED_MAINMENU_HELP_HANDLER" },
		{ "UI_HELP/_OFFSET_RIGHTBOTTOM/BTN_NEXT", "ON_BTN_CLICKED_HELP_NEXT_HANDLER" },
		{ "UI_HELP/_OFFSET_LEFTBOTTOM/BTN_BACK", "ON_BTN_CLICKED_HELP_BACK_HANDLER" },
		{ "UI_ABOUT/BTN_BACK", "ON_BTN_CLICKED_ABOUT_BACK_HANDLER" },
		{ "SubMenu_2/_OFFSET_SUBMENU2/INFO/LOCK/BTN_BUY", "ON_BTN_CLICKED_SUBMENU2_LOCK" },
		{ "SHOP/_OFFSET/BUTTONS/Aura/BTN_BUY", "ON_BTN_CLICKED_SHOP_BUY_HANDLER" },
		{ "SHOP/_OFFSET/BUTTONS/Aura/BTN_CJ", "ON_BTN_CLICKED_CJBTN_HANDLER" },
		{ "SHOP/_OFFSET/BUTTONS/CJ/BTN_BACK", "ON_BTN_CLICKED_CJSHOP_BACK_HANDLER" },
		{ "SHOP/_OFFSET_AURAMSG/BTN_OK", "ON_BUY_CLICK_SHOP_BUYMESSAGE_CONFIRM" },
		{ "SHOP/_OFFSET_AURAMSG/BTN_BACK", "ON_BUY_CLICK_SHOP_BUYMESSAGE_BACK" },
		{ "SHOP/_OFFSET_CJPROMT/BTN_OK", "ON_BTN_CONFIRM_CJPOMPT_CLICKED_HANDLER" },
		{ "SHOP/_OFFSET_CJPROMT/BTN_CANCEL", "ON_BTN_CANCEL_CJPOMPT_CLICKED_HANDLER" },
		{ "SHOP/_OFFSET_ZJIANMSG/BTN_OK", "ON_BTN_CLICKED_ZJIANSHOP_CONFIRM" },
		{ "SHOP/_OFFSET_ZJIANMSG/BTN_CANCEL", "ON_BTN_CLICKED_ZJIANSHOP_CANCEL" } };

	/// <summary>The single-player garage: the main camera with the ship stands and the SDK's receiver, the UI camera
	/// with the shop message, and the UI root with SingleEventController and its screens: the main menu (start, ships,
	/// settings, shop, exit, about, more games, help), the stage and level lists with their start and back buttons,
	/// the ship screen, the settings, the help pages, about, the shop with its prompts, and the loading panel.</summary>
	static void SingleGarage()
	{
		GameObject gameServer = GameServerPrefab();
		GameObject single = Add<SingleGameInfoMaster>(prefabs, "_SingleGameMaster").gameObject;

		GameObject ui = Tagged(At(null, "UI Camera"), "UICamera");
		ui.AddComponent<Camera>().orthographic = true;
		ui.AddComponent<UICamera>();
		Add<UILabel>(ui, "Anchor/Panel/Label_BuyMsg");
		GameObject cam = Tagged(At(null, "Main Camera"), "MainCamera");

		GameObject root = At(null, "Order 1 SingleGame");
		root.AddComponent<UIRoot>();
		foreach (string panel in new[] { "MainMenu/_OFFSET_MAINMENU", "SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST", "SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST",
			"SubMenu_2/_OFFSET_SUBMENU2", "SubMenu_3/_OFFSET_SETTING", "SHOP/_OFFSET" })
			Add<TweenTransform>(root, panel);
		for (int i = 0; i < SingleButtons.GetLength(0); i++) Button(root, SingleButtons[i, 0], root, SingleButtons[i, 1]);
		GameObject sub1 = At(root, "SubMenu_1/_OFFSET_SUBMENU1");
		At(sub1, "INFO");
		GameObject stages = At(sub1, "STAGELIST/_OFFSET_STAGELIST"), missions = At(sub1, "MISSIONLIST");
		GameObject main = At(root, "MainMenu/_OFFSET_MAINMENU"), ships = At(root, "SubMenu_2/_OFFSET_SUBMENU2");
		GameObject setting = At(root, "SubMenu_3/_OFFSET_SETTING"), shop = At(root, "SHOP/_OFFSET");
		EventButton(At(main, "BTN1"), root, EV.ON_BTN_CLICKED_MAINMENU_BTN1, main, stages);
		EventButton(At(main, "BTN2"), root, EV.ON_BTN_CLICKED_MAINMENU_BTN2, main, ships);
		EventButton(At(main, "BTN3"), root, EV.ON_BTN_CLICKED_MAINMENU_BTN3, main, setting);
		EventButton(At(main, "BTN4"), root, EV.ON_BTN_CLICKED_MAINMENU_BTN4, main, shop);
		EventButton(At(main, "BTN_EXIT"), root, EV.ON_BTN_CLICKED_MAINMENU_EXIT, main, main);
		foreach (GameObject back in new[] { stages, ships, shop })
			EventButton(At(back, "BTN_BACK"), root, EV.ON_BTN_CLICKED_SUBMENU_BACKTOMAINMENU, back, main);
		EventButton(At(missions, "_MAIN/BTN_BACK"), root, EV.ON_BTN_CLICKED_SUBMENU1_MISSIONLIST_BACK, missions, stages);
		EventButton(At(setting, "BTN_BACK"), root, EV.ON_BTN_CLICKED_SUBMENU_SETTING_BACKTOMAINMENU, setting, main);
		Add<UILabel>(missions, "_MAIN/Label_TITLE");
		for (int i = 1; i <= 6; i++)
		{
			GameObject b = At(stages, "LIST_STAGE/" + (i <= 3 ? "LEFT" : "RIGHT") + "/BTN_STATE" + i);
			Add<UILabel>(b, "Label");
			b.AddComponent<StageInfo>()._Info = new SingleEventController.SceneInfo { name = "Stage" + i };
			EventButton(b, root, EV.ON_BTN_CLICKED_SUBMENU_STAGELIST, b, missions);
		}
		for (int i = 1; i <= 12; i++)
		{
			GameObject b = At(missions, "_MAIN/LEVEL/BTN_LEVEL" + i);
			b.AddComponent<MissionInfo>()._Info = new SingleEventController.Info { level = i };
			EventButton(b, root, EV.ON_BTN_CLICKED_SUBMENU_MISSIONLIST, b, missions);
			b.AddComponent<UIButtonTween>().tweenTarget = At(missions, "_MAIN/BTN_START");
			Add<UILabel>(b, "Label_CMP"); Add<UISprite>(b, "Sprit_Lock");
		}
		Button(missions, "_MAIN/BTN_START", root, "ShowSplash").SetActive(false);   // shown by a level's button
		GameObject info = At(ships, "INFO");
		Add<UILabel>(info, "Label_Name");
		for (int i = 1; i <= 4; i++) { Add<UISprite>(info, "STATUS/status" + i + "/Progress_v"); Add<UILabel>(info, "STATUS/status" + i + "/Label_AttValue"); }
		Add<UILabel>(info, "LOCK/LabelMSG");
		Button(ships, "BTN_NEXT", cam, "NexWarShip");
		Button(ships, "BTN_PRE", cam, "PreWarSip");
		SingleMenus(root, setting);
		GameObject cj = SingleShop(root, shop);
		foreach (string panel in new[] { "UI_ABOUT", "UI_HELP", "Loading", "SHOP/_OFFSET_AURAMSG", "SHOP/_OFFSET_CJPROMT", "SHOP/_OFFSET_ZJIANMSG", "SHOP/_OFFSET/BUTTONS/CJ" })
			At(root, panel).SetActive(false);
		foreach (GameObject panel in new[] { stages, missions, ships, setting, shop, cj }) panel.SetActive(false);
		SingleEventController sec = root.AddComponent<SingleEventController>();
		sec.bgMusic = root.AddComponent<AudioSource>();
		sec.soundMusic = Add<AudioSource>(root, "Sound");
		sec.soundMusic.clip = Clip("garage", 120f);
		sec.audioClips = Clips("garage", 3, 120f);
		sec.gameServerObj = gameServer;
		sec.SingleGameObj = single;
		sec._UIROOT = root.transform;

		cam.AddComponent<Camera>();
		cam.AddComponent<SDKController>();
		CameraCtrl ctrl = cam.AddComponent<CameraCtrl>();
		ctrl._STATUS = info.transform.Find("STATUS");
		ctrl._LOCK = info.transform.Find("LOCK").gameObject;
		ctrl._POSS = new Transform[Ships.GetLength(0)];
		for (int i = 0; i < ctrl._POSS.Length; i++)
		{
			WarShipInfo stand = Add<WarShipInfo>(null, "POS" + i);
			stand.transform.position = new Vector3(30f * i, 0f, 0f);
			stand.mPlayerTmpl = new PlayerTmpl { tmpl = Ships[i, 0], meshID = Ships[i, 0], health = Ships[i, 1], maxHealth = Ships[i, 1],
				damage = Ships[i, 2], armor = Ships[i, 3], speed = Ships[i, 4] };
			Add<WarShipRotation>(stand.gameObject, "ship");
			ctrl._POSS[i] = stand.transform;
		}
	}

	/// <summary>The settings screen: music, shadow and sound checkboxes (music and sound tell the controller of a
	/// change), the sensitivity slider and the picture quality list; the help pages' texture and next label.</summary>
	static void SingleMenus(GameObject root, GameObject setting)
	{
		foreach (string c in new[] { "Music", "Shadow", "Sound" })
		{
			UICheckbox box = Add<UICheckbox>(setting, "Checkbox_" + c);
			if (c != "Shadow") { box.eventReceiver = root; box.functionName = "ON_CHECKBOX_SETTING_" + c.ToUpper() + "_CLICKED"; }
		}
		Add<UISlider>(setting, "Graphysic_Sensitity");
		Add<UIPopupList>(setting, "PictureQuality").items.AddRange(Qualities);
		HelpController help = Add<HelpController>(root, "UI_HELP");
		help.uroot = root.GetComponent<UIRoot>();
		Add<UITexture>(help.gameObject, "_OFFSET/Texture");
		Add<UILabel>(help.gameObject, "_OFFSET_RIGHTBOTTOM/BTN_NEXT/Label");
	}

	/// <summary>The shop: coins and money, the aura rows (name, description, quantity with add and minus), the
	/// recharge rows in their grid, and the prompts' messages. Returns the recharge grid, hidden until its tab.</summary>
	static GameObject SingleShop(GameObject root, GameObject shop)
	{
		Add<UILabel>(shop, "Label_GOLD"); Add<UILabel>(shop, "Label_MONEY");
		foreach (string p in new[] { "_OFFSET_AURAMSG", "_OFFSET_CJPROMT", "_OFFSET_ZJIANMSG" }) Add<UILabel>(shop.transform.parent.gameObject, p + "/Label_BUYMESSAGE");
		GameObject list = At(shop, "LISTVIEW"), cj = At(list, "Grid_CJ_3");
		list.AddComponent<UIDraggablePanel>();
		for (int i = 0; i < Auras.GetLength(0); i++)
		{
			GameObject row = At(list, "Grid_AURA/Item" + Auras[i, 0]);
			row.AddComponent<ItemInfo>().it = new Item { tmpl = Auras[i, 0], paytype = Auras[i, 1], money = Auras[i, 2], num = 1 };
			foreach (string l in new[] { "Label_Desc", "Label_Name", "BUY/Label_NUM" }) Add<UILabel>(row, l).text = "0";
			Button(row, "BUY/BTN_ADD", root, "ON_BTN_CLICK_SHOP_ADD_AURA");
			Button(row, "BUY/BTN_MINUS", root, "ON_BTN_CLICK_SHOP_MINUS_AURA");
		}
		for (int i = 0; i < Recharges.GetLength(0); i++)
			Button(cj, "Item" + Recharges[i, 0], root, "ON_BTN_CLICKED_SHOP_BUY_CZ_HANDLER").AddComponent<ItemInfo>().it = new Item { tmpl = Recharges[i, 0], money = Recharges[i, 1] };
		return cj;
	}

	/// <summary>A button that sends a SingleEventReceiver event to the garage's controller, as the menu's buttons do.</summary>
	public static void EventButton(GameObject button, GameObject receiver, EV ev, GameObject source, GameObject target)
	{
		SingleEventReceiver r = button.AddComponent<SingleEventReceiver>();
		r.EVENT = ev; r.receiver = receiver.transform;
		r.args = new SingleEventReceiver.EventArgs { source = source, target = target };
		button.AddComponent<UIButtonMessage>().functionName = "EventHandler";
	}
}
