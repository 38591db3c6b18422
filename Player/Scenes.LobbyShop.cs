// The start's scenes: the lobby's shop and parts research.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The garage's shop and research buttons (the research screen is Research/ResearchUI) and the shop screen
	/// with its back button.</summary>
	static void LobbyShop(GameObject cam, DataManager dm)
	{
		GameObject shop = dm.mUIList[(int)UIINDEX.U_INDEX_SHOP].ui;
		dm.mShopInfo = ShopPages(shop, cam);
		Button(shop, "BUTTONS/BTN_Back", EventTypeForNGUI.ON_BUTTON_CLICKED_BACKTOGARAGE, null);
		GameObject list = At(dm.mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui, "Anchor/GARAGE1/MutiPlayer/FUNCTION/BUTTON_LIST");
		Button(list, "BTN_WarshipShop", EventTypeForNGUI.ON_BUTTON_CLICKED_WARSHIP_SHOP, null);
		Button(list, "BTN_AuraShop", EventTypeForNGUI.ON_BUTTON_CLICKED_AURA_SHOP, null);
		Button(list, "BTN_AuraPerShop", EventTypeForNGUI.ON_BUTTON_CLICKED_AURA_PER_SHOP, null);
		Button(list, "BTN_DriverShop", EventTypeForNGUI.ON_BUTTON_CLICKED_DRIVER_SHOP, null);
		Button(list, "BTN_VipShop", EventTypeForNGUI.ON_BUTTON_CLICKED_VIP_SHOP, null);
		Button(list, "BTN_CjShop", EventTypeForNGUI.ON_BUTTON_CLICKED_CJ_SHOP, null);
		Button(list, "BTN_Research", cam, "ON_BUTTON_CLICKED_GARAGE_YF_HANDLER");
	}

	/// <summary>The shop screen's pages, indexed by SHOPTYPE as DataManager reads them (the money exchange last): the
	/// ship page with its country buttons (their source the shop's "SHOP", as the handlers ask), and the page the other
	/// kinds share with the exchange view and the kind buttons in two groups; each with its goods list in a scroll view
	/// (the ship list GRID_WARSHIP_SHOP, as ShowMeshDetail knows it), the goods' item prefab, and a buy prompt beside
	/// the page, which hides while the prompt shows.</summary>
	static ShopInfo[] ShopPages(GameObject shop, GameObject cam)
	{
		GameObject ships = At(shop, "SHOP/WarshipShop"), others = At(shop, "SHOP/AuraShop");
		GameObject shipPrompt = ShipPrompt(At(shop, "SHOP/WarshipPrompt")), prompt = AuraPrompt(At(shop, "SHOP/AuraPrompt"));
		for (int i = 1; i <= 4; i++)
			Button(ships, "COUNTRY/BTN_Country" + i, EventTypeForNGUI.ON_BUTTON_CLICKED_COUNTRY1 + i - 1, At(shop, "SHOP"));
		for (int i = 1; i <= 6; i++)
			Button(others, "BUTTON_LIST/SHOP" + (i < 4 ? 1 : 2) + "/BTN_F" + i, EventTypeForNGUI.ON_BUTTON_CLICKED_AURASHOW_F1 + i - 1, null);
		SwitchUI(At(others, "SwitchUI"), cam);
		GameObject item = Button(prefabs, "ShopItem", EventTypeForNGUI.ON_BUTTON_CLICKED_SHOP_SHOW_SECPROMP, null);
		item.AddComponent<ItemInfo>();
		foreach (string s in new[] { "ICON", "INFO/Money_Icon", "Sprite", "Sprite_Cty", "Sprite_dir", "INFO/Sprite_Green" }) Add<UISprite>(item, s);
		foreach (string s in new[] { "Label_Name", "Label_Desc", "INFO/Money" }) Add<UILabel>(item, s);
		List<ShopInfo> pages = new List<ShopInfo>();
		for (SHOPTYPE t = SHOPTYPE.TYPE_WARSHIP; t <= SHOPTYPE.TYPE_CJ; t++)
		{
			bool ship = t == SHOPTYPE.TYPE_WARSHIP;
			GameObject root = ship ? ships : others;
			GameObject view = At(root, "SHOP/" + t), grid = At(view, ship ? "GRID_WARSHIP_SHOP" : "Grid");
			view.AddComponent<UIDraggablePanel>().verticalScrollBar = Add<UIScrollBar>(view, "ScrollBar");
			if (ship) grid.AddComponent<UITable>(); else grid.AddComponent<UIGrid>();
			pages.Add(new ShopInfo { type = t, ShopRoot = root, itemRoot = grid.transform, shopItemPrefabs = item.transform,
				SecpromTran = (ship ? shipPrompt : prompt).transform });
		}
		pages.Add(new ShopInfo { type = SHOPTYPE.TYPE_SWITCH_MONEY, ShopRoot = others, SecpromTran = prompt.transform });
		return pages.ToArray();
	}

	/// <summary>The buy prompt of a ship: the ship's attributes, and the buy and close buttons.</summary>
	static GameObject ShipPrompt(GameObject prompt)
	{
		MeshAttributes(prompt);
		return PromptButtons(prompt);
	}

	/// <summary>The buy prompt of the other kinds: the goods' icon, name, description, price and pay type, the
	/// quantity with its plus and minus buttons (their source the quantity label), and the buy and close buttons.</summary>
	static GameObject AuraPrompt(GameObject prompt)
	{
		foreach (string s in new[] { "Up/Name", "Up/Desc", "Up/Money", "Up/Label_Title" }) Add<UILabel>(prompt, s);
		Add<UISprite>(prompt, "Up/Icon"); Add<UISprite>(prompt, "Up/Money_Icon");
		GameObject num = Add<UILabel>(prompt, "AuraBuy/Label_NUM").gameObject;
		Button(prompt, "AuraBuy/BTN_ADD", EventTypeForNGUI.ON_BUTTON_CLICKED_SHOP_SECPROMP_NUM_ADD, num);
		Button(prompt, "AuraBuy/BTN_MINUS", EventTypeForNGUI.ON_BUTTON_CLICKED_SHOP_SECPROMP_NUM_MINUS, num);
		return PromptButtons(prompt);
	}

	static GameObject PromptButtons(GameObject prompt)
	{
		Button(prompt, "BTN_Buy", EventTypeForNGUI.ON_BUTTON_CLICKED_SHOP_SECPROMP_BUY, null);
		Button(prompt, "BTN_Close", EventTypeForNGUI.ON_BUTTON_CLICKED_SHOP_SECPROMP_CLOSE, null);
		prompt.SetActive(false);
		return prompt;
	}

	/// <summary>The gold-to-money exchange: the rate (LINE1, one gold for the server's ten), gold and money now (LINE2),
	/// the gold to exchange with its plus and minus buttons and the money it gives (LINE3), gold and money after
	/// (LINE4), and the confirm button that sends it.</summary>
	static void SwitchUI(GameObject ui, GameObject cam)
	{
		foreach (string line in new[] { "LINE1", "LINE2", "LINE3", "LINE4" })
			foreach (string side in new[] { "Left", "Right" }) Add<UILabel>(ui, line + "/" + side + "/Input/Label");
		ui.transform.Find("LINE1/Left/Input/Label").GetComponent<UILabel>().text = "1";
		ui.transform.Find("LINE1/Right/Input/Label").GetComponent<UILabel>().text = "10";
		ui.transform.Find("LINE3/Left/Input/Label").GetComponent<UILabel>().text = "0";
		Button(ui, "LINE3/Left/BTN_ADD", cam, "AddButtonForSwitchUI");
		Button(ui, "LINE3/Left/BTN_MINUS", cam, "MinusButtonForSwitchUI");
		Button(ui, "BTN_Confirm", cam, "ConfirmButtonForSwitchUI");
	}
}
