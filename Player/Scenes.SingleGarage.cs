// The start's scenes: the single-player garage (Garage-SingleGame).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The ship stands of the single garage: each ship with the values of the ships' table (the server's
	/// "tank" lines: health, damage, armour, speed), turning on its stand.</summary>
	static readonly int[,] Ships = { { 1000, 100, 20, 10, 4 }, { 1001, 120, 22, 12, 4 }, { 1400, 150, 26, 16, 4 } };

	/// <summary>The single-player garage: the main camera with the ship stands and the SDK's receiver, the UI camera
	/// with the shop message, and the UI root with SingleEventController and the panels its code reaches: the main
	/// menu's start, the ship info, the stage list, the level list with its start button, and the loading panel.</summary>
	static void SingleGarage()
	{
		GameObject gameServer = GameServerPrefab();
		GameObject single = Add<SingleGameInfoMaster>(prefabs, "_SingleGameMaster").gameObject;

		GameObject ui = Tagged(At(null, "UI Camera"), "UICamera");
		ui.AddComponent<Camera>().orthographic = true;
		ui.AddComponent<UICamera>();
		Add<UILabel>(ui, "Anchor/Panel/Label_BuyMsg");

		GameObject root = At(null, "Order 1 SingleGame");
		root.AddComponent<UIRoot>();
		foreach (string panel in new[] { "MainMenu/_OFFSET_MAINMENU", "SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST", "SubMenu_1/_OFFSET_SUBMENU1/MISSIONLIST" })
			Add<TweenTransform>(root, panel);
		foreach (string button in new[] { "OFFSET_LEFTBOTTOM/BTN_ABOUT", "OFFSET_RIGHTBOTTOM/BTN_MORE", "OFFSET_RIGHTTOP/BTN_HELP" })
			At(root, "MainMenu/" + button);
		GameObject sub1 = At(root, "SubMenu_1/_OFFSET_SUBMENU1");
		At(sub1, "INFO");
		GameObject stages = At(sub1, "STAGELIST/_OFFSET_STAGELIST"), missions = At(sub1, "MISSIONLIST");
		GameObject main = At(root, "MainMenu/_OFFSET_MAINMENU");
		EventButton(At(main, "BTN1"), root, SingleEventController.SingEventType.ON_BTN_CLICKED_MAINMENU_BTN1, main, stages);
		Add<UILabel>(missions, "_MAIN/Label_TITLE");
		for (int i = 1; i <= 6; i++)
		{
			GameObject b = At(stages, "LIST_STAGE/" + (i <= 3 ? "LEFT" : "RIGHT") + "/BTN_STATE" + i);
			Add<UILabel>(b, "Label");
			b.AddComponent<StageInfo>()._Info = new SingleEventController.SceneInfo { name = "Stage" + i };
			EventButton(b, root, SingleEventController.SingEventType.ON_BTN_CLICKED_SUBMENU_STAGELIST, b, missions);
		}
		for (int i = 1; i <= 12; i++)
		{
			GameObject b = At(missions, "_MAIN/LEVEL/BTN_LEVEL" + i);
			b.AddComponent<MissionInfo>()._Info = new SingleEventController.Info { level = i };
			EventButton(b, root, SingleEventController.SingEventType.ON_BTN_CLICKED_SUBMENU_MISSIONLIST, b, missions);
			b.AddComponent<UIButtonTween>();
			Add<UILabel>(b, "Label_CMP"); Add<UISprite>(b, "Sprit_Lock");
		}
		UIButtonMessage start = Add<UIButtonMessage>(missions, "_MAIN/BTN_START");
		start.target = root; start.functionName = "ShowSplash";
		GameObject info = At(root, "SubMenu_2/_OFFSET_SUBMENU2/INFO");
		Add<UILabel>(info, "Label_Name");
		for (int i = 1; i <= 4; i++) { Add<UISprite>(info, "STATUS/status" + i + "/Progress_v"); Add<UILabel>(info, "STATUS/status" + i + "/Label_AttValue"); }
		Add<UILabel>(info, "LOCK/LabelMSG");
		foreach (GameObject panel in new[] { stages, missions, At(root, "Loading") }) panel.SetActive(false);
		SingleEventController sec = root.AddComponent<SingleEventController>();
		sec.bgMusic = root.AddComponent<AudioSource>();
		sec.soundMusic = Add<AudioSource>(root, "Sound");
		sec.soundMusic.clip = Clip("garage", 120f);
		sec.audioClips = Clips("garage", 3, 120f);
		sec.gameServerObj = gameServer;
		sec.SingleGameObj = single;
		sec._UIROOT = root.transform;

		GameObject cam = Tagged(At(null, "Main Camera"), "MainCamera");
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

	/// <summary>A button that sends a SingleEventReceiver event to the garage's controller, as the menu's buttons do.</summary>
	public static void EventButton(GameObject button, GameObject receiver, SingleEventController.SingEventType ev, GameObject source, GameObject target)
	{
		SingleEventReceiver r = button.AddComponent<SingleEventReceiver>();
		r.EVENT = ev; r.receiver = receiver.transform;
		r.args = new SingleEventReceiver.EventArgs { source = source, target = target };
		button.AddComponent<UIButtonMessage>().functionName = "EventHandler";
	}
}
