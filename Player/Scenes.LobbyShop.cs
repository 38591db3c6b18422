// The start's scenes: the lobby's shop and parts research.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The shop screen and the parts research.</summary>
	static void LobbyShop(GameObject cam, DataManager dm)
	{
		dm.mShopInfo = ShopPages(dm.mUIList[(int)UIINDEX.U_INDEX_SHOP].ui);
	}

	/// <summary>The shop screen's pages, indexed by SHOPTYPE as DataManager reads them (the money exchange last): the
	/// ship page, and the page the other kinds share with its exchange view and two button groups; each with its goods
	/// list in a scroll view, the goods' item prefab and its promotion bar.</summary>
	static ShopInfo[] ShopPages(GameObject shop)
	{
		GameObject ships = At(shop, "SHOP/WarshipShop"), others = At(shop, "SHOP/AuraShop");
		foreach (string p in new[] { "SHOP", "SwitchUI", "BUTTON_LIST/SHOP1", "BUTTON_LIST/SHOP2" }) At(others, p);
		Add<ItemInfo>(prefabs, "ShopItem");
		List<ShopInfo> pages = new List<ShopInfo>();
		for (SHOPTYPE t = SHOPTYPE.TYPE_WARSHIP; t <= SHOPTYPE.TYPE_CJ; t++)
		{
			GameObject root = t == SHOPTYPE.TYPE_WARSHIP ? ships : others;
			GameObject view = At(root, "SHOP/" + t), list = At(view, "Grid");
			view.AddComponent<UIDraggablePanel>().verticalScrollBar = Add<UIScrollBar>(view, "ScrollBar");
			if (t == SHOPTYPE.TYPE_WARSHIP) list.AddComponent<UITable>(); else list.AddComponent<UIGrid>();
			pages.Add(new ShopInfo { type = t, ShopRoot = root, itemRoot = list.transform, shopItemPrefabs = prefabs.transform.Find("ShopItem"),
				SecpromTran = At(root, "Promotion").transform });
		}
		pages.Add(new ShopInfo { type = SHOPTYPE.TYPE_SWITCH_MONEY, ShopRoot = others, SecpromTran = At(others, "Promotion").transform });
		return pages.ToArray();
	}
}
