// The start's scenes: the lobby's garage screen (status, items, ships, chat, battle button).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The garage screen: status, my items, ships by country, chat and the battle button's panel.</summary>
	static void LobbyGarage(GameObject cam, DataManager dm)
	{
		GameObject garage = At(dm.mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui, "Anchor/GARAGE1"), mp = At(garage, "MutiPlayer");
		Add<UIPanel>(cam, "Anchor/Panel");
		// The status: VIP and month-card timers, level, ship, name, the ship's five bars, money and gold, the ship's detail.
		// Gold and money sit beside MutiPlayer, which the research screen hides, so they stay in sight with the parts' prices.
		foreach (string l in new[] { "TOP/_OFFSET/Label_VIPTime", "TOP/_OFFSET/Label_CardTime", "STATUS/Label_Level", "STATUS/Label_Name",
			"FUNCTION_LEFTTOP_Garage/FN2/Label_UserName" })
			Add<UILabel>(mp, l);
		foreach (string l in new[] { "Gold", "Money" }) Add<UILabel>(garage, "FUNCTION_RIGHTTOP_Garage/FN5/" + l + "/Label");
		for (int i = 1; i <= 5; i++) { Add<UILabel>(mp, "STATUS/STATUS_Bar/status" + i + "_v"); Add<UISprite>(mp, "STATUS/STATUS_Bar/status" + i); }
		Add<UISprite>(mp, "FUNCTION_LEFTTOP_Garage/FN1/Icon");
		Add<UISprite>(Button(mp, "FUNCTION_LEFTTOP_Garage/FN2/Button_VIP", EventTypeForNGUI.ON_BUTTON_CLICKED_VIP_SHOP, null), "Background");
		Button(mp, "STATUS/BTN_SHIP", cam, "ShowMeshDetail");
		// The function list's button shows or hides the list (shop, research, ranks, ...) and turns its arrow.
		At(Button(mp, "FUNCTION/BTN_FUNC", cam, "On_BUTTON_CLICKED_GARAGE_FUNC"), "Show");
		// My items: the cells of the unused auras (with a delete button) and of the ships; each equips or takes off its item.
		GameObject aura = Cell("AuraCell"), ship = Cell("ShipCell");
		Button(aura, "BTN_DELETE", EventTypeForNGUI.ON_BUTTON_CLICKED_GARAGE_DELETE_ITEM, null);
		Add<UISprite>(ship, "Sprite_Cty"); Add<UISprite>(ship, "Sprite_Right");
		dm.slotPrefabs = aura; dm.warshipPrefabs = ship;
		// Owned ships by country: opened from the garage, a tab per country, back to the garage.
		GameObject zj = At(garage, "ZJianGarage");
		Add<UITable>(zj, "WarshipShop/ScrollView/List/GRID");
		Button(mp, "BTN_ZJGARAGE", EventTypeForNGUI.ON_BUTTON_CLICKED_ZJGARAGE, zj);
		for (int i = 0; i < 4; i++) Button(zj, "COUNTRY/BTN_COUNTRY" + (i + 1), EventTypeForNGUI.ON_BUTTON_CLICKED_COUNTRY1 + i, zj);
		Closes(Button(zj, "BTN_BACK", EventTypeForNGUI.ON_BUTTON_CLICKED_BACKTOGARAGE, null), zj);
		zj.SetActive(false);
		MeshDetail(cam, cam.GetComponent<InfoUIManage>().mInfoGos[(int)InfoUIManage.UINFO_INDEX.U_INDEX_MESH_DETAIL].target);
		// The chat: its list, the input line and send button, and the check box that shows or hides it.
		GameObject chat = At(garage, "ChatSystem"), list = At(chat, "_OFFSET/UP/LIST");
		list.AddComponent<UIDraggablePanel>().verticalScrollBar = Add<UIScrollBar>(chat, "_OFFSET/UP/ScrollBar");
		Add<UITable>(list, "GRID");
		Add<UILabel>(chat, "_OFFSET/DOWN/Input/Label");
		Button(chat, "_OFFSET/DOWN/BTN_SEND", cam, "ON_BTN_MSG_SYS_SEND_HANLDER");
		UICheckbox box = Add<UICheckbox>(garage, "CHAT_SWITCH/Checkbox");
		box.eventReceiver = cam; box.functionName = "ON_BTN_CHECK_BOX_HANDLER";
		// The battle panel: a count with plus and minus for each of four battle auras, the totals, the battle button.
		GameObject battle = At(mp, "MaintainUI");
		for (int i = 1; i <= 4; i++)
		{
			GameObject line = At(battle, "LINE" + i);
			Add<UILabel>(line, "Label_NUM").text = "0";
			Add<UILabel>(line, "Label_MONEY");
			Button(line, "BTN_ADD", cam, "AddButtonForMaintainUI");
			Button(line, "BTN_MINUS", cam, "MinusButtonForMaintainUI");
		}
		Add<UILabel>(battle, "_TOTAL/Label_SILVER"); Add<UILabel>(battle, "_TOTAL/Label_COIN");
		Button(battle, "BTN_BATTLE", EventTypeForNGUI.ON_BUTTON_CLICKED_BATTLE, battle);
	}

	/// <summary>An item cell of the garage (a scene prefab): its label, icon and item; a click equips or takes off the item.</summary>
	static GameObject Cell(string name)
	{
		GameObject cell = Button(prefabs, name, EventTypeForNGUI.ON_BUTTON_CLICKED_GARAGE_USE_ITEM, null);
		cell.AddComponent<SlotItemInfo>();
		Add<UILabel>(cell, "Label"); Add<UISprite>(cell, "Icon");
		return cell;
	}

	/// <summary>A ship's attributes as InfoUIManage.LoadDataForMeshDetail fills them, in the detail and in the shop's
	/// buy prompt: title, text, icon, flag, armour, damage, speed, the ship's id and its values.</summary>
	static void MeshAttributes(GameObject d)
	{
		foreach (string l in new[] { "Label_Des", "Label_Title", "Nor/_STATUS/Label_ARM_Back", "Nor/_STATUS/Label_ARM_For", "Nor/_STATUS/Label_ARM_Left",
			"Nor/_STATUS/Label_ARM_Right", "Nor/_STATUS/Label_Damage", "Nor/_STATUS/Label_Speed", "Nor/_STATUS/Label_MeshId" })
			Add<UILabel>(d, l);
		for (int i = 1; i <= 5; i++) Add<UILabel>(d, "Pargmas/_STATUS/Value/Label_VALUE" + i);
		Add<UISprite>(d, "Sprite_Icon"); Add<UISprite>(d, "Sprite_Cty");
	}

	/// <summary>InfoUIManage's ship detail, named as MenuUI finds it: the ship's attributes and its buttons (the second
	/// equips the ship shown; back to the garage).</summary>
	static void MeshDetail(GameObject cam, GameObject d)
	{
		d.name = "Mesh Detail";
		MeshAttributes(d);
		At(d, "Nor/BUTONS/BTN1"); At(d, "Nor/BUTONS/BTN3");
		Closes(Button(d, "Nor/BUTONS/BTN_BACK", EventTypeForNGUI.ON_BUTTON_CLICKED_BACKTOGARAGE, null), d);
		// Equipping goes back to the garage too, whose screen the items' refresh fills; the detail hides last, as the
		// equip handler finds it among the shown objects.
		Button(d, "Nor/BUTONS/BTN2", EventTypeForNGUI.ON_BUTTON_CLICKED_BACKTOGARAGE, null);
		Closes(Button(d, "Nor/BUTONS/BTN2", cam, "ON_BUTTON_CLICKED_MY_GARAGE_EQUIP_MESH_HANDLER"), d);
	}
}
