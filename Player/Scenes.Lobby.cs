// The start's scenes: the lobby (MainMenu, Garage-MutiGame).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The lobby: the 3D garage with its TankShow, and the UI camera holding DataManager (one empty screen per
	/// UIINDEX; the settings screen tagged "SettingUI", the garage screen's Anchor/GARAGE1 tagged "Garage"; the shop's
	/// pages), InfoUIManage (its loading and garage screens are DataManager's, its other screens hidden until its ShowUI
	/// shows one), EventController and MenuUI.</summary>
	static void Lobby()
	{
		GameObject gameServer = GameServerPrefab();
		GameObject garage = At(null, "MutiGarage");
		At(garage, "TankShow/Stand/body");
		garage.transform.Find("TankShow").gameObject.AddComponent<TankShow>();
		GameObject cam = Tagged(At(null, "Main Camera"), "UICamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>().clip = Clip("garage", 120f);
		cam.AddComponent<UICamera>();
		DataManager dm = cam.AddComponent<DataManager>();
		dm.mUIList = new List<UIDesc>();
		for (int i = 0; i <= (int)UIINDEX.U_INDEX_INIT; i++)
			dm.mUIList.Add(new UIDesc { ui = At(cam, ((UIINDEX)i).ToString()) });
		Tagged(dm.mUIList[(int)UIINDEX.U_INDEX_SETTINGUI].ui, "SettingUI");
		Tagged(At(dm.mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui, "Anchor/GARAGE1"), "Garage");
		dm.MutiGarage = garage;
		InfoUIManage info = cam.AddComponent<InfoUIManage>();
		info.mInfoGos = new List<InfoUIManage.Prefab>();
		foreach (InfoUIManage.UINFO_INDEX i in Enum.GetValues(typeof(InfoUIManage.UINFO_INDEX)))
		{
			GameObject screen = At(cam, i.ToString());
			if (i >= InfoUIManage.UINFO_INDEX.U_INDEX_MESH_DETAIL) screen.SetActive(false);
			info.mInfoGos.Add(new InfoUIManage.Prefab { target = screen });
		}
		SignIn(dm.mUIList[(int)UIINDEX.U_INDEX_SIGNUI].ui);
		LobbyAccount(cam, dm);
		LobbyGarage(cam, dm);
		LobbyShop(cam, dm);
		LobbyInfo(cam, info);
		cam.AddComponent<EventController>();
		MenuUI menu = cam.AddComponent<MenuUI>();
		menu.gameServerObj = gameServer;
		menu.bgMusic = menu.bgSmallMusic = cam.GetComponent<AudioSource>();
		menu.loadTex = new Texture[0];
		menu.gameScenes = Array.ConvertAll(Array.FindAll(Names, n => n.StartsWith("Stage")), n => new MapDesc { name = n });
	}

	/// <summary>The daily sign-in screen: the day's title, the seven days' reward cells, the sign-in button, and the
	/// result whose fading mark opens the garage.</summary>
	static void SignIn(GameObject ui)
	{
		Add<UILabel>(ui, "_OFFSET/Label_Day");
		for (int i = 1; i <= 7; i++)
			foreach (string icon in new[] { "_ICON", "_ICON_MESH" }) Add<UISprite>(ui, "_OFFSET/_DOWN/_OFFSET/ITEMS/Item" + i + "/" + icon);
		Button(ui, "_OFFSET/_DOWN/_OFFSET/BTN_SIGNUP", EventTypeForNGUI.ON_BUTTON_CLICKED_GARAGE_SIGNUP, null);
		Add<TweenColor>(ui, "_RESULT/_RIGHTI").enabled = false;
	}
}
