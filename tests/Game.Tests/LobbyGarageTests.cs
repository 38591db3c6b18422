using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The lobby's garage screen through its buttons: my items, ships by country and their detail, the chat, and
/// the battle button.</summary>
public class LobbyGarageTests : LobbyTest
{
	/// <summary>No exception came from the garage's screens.</summary>
	static void NoneFromTheGarage()
	{
		string[] mine = { "LoadDataForGarageStatus", "refreahMySlots", "LoadDataForZJianGarage", "LoadDataForMeshDetail", "ShowMeshDetail",
			"ChatSystem", "MaintainUI", "BATTLE", "GARAGE_USE_ITEM", "EQUIP_MESH", "onChatSystemMsgHandler", "MSG_SYS_SEND" };
		Assert.DoesNotContain(Host.Exceptions, e => mine.Any(m => e.ToString().Contains(m)));
	}

	static Transform Cell(Transform list, int tmpl) { return list.Cast<Transform>().First(t => t.GetComponent<SlotItemInfo>().si.tmpl == tmpl); }

	[Fact]
	public void GarageCellsEquipAnAuraAShipAndASkinShipsByCountryTheirDetailAndTheVipTimer()
	{
		// A returning player who bought a second ship, a skin, an aura and the VIP card (the shop's path, here straight to the
		// server) and signed in today: the lobby logs in with the saved account and opens the garage.
		DataMgr.loadAllData();
		GameServer shopper = Registered(World.Player("Shopper", server.Port), "eve", "pw", "eve@mail");
		int done = 0;
		shopper.onShopBuy += m => done++;
		shopper.onSignUpSuccess += m => done++;
		shopper.requestShopBuy(1, true, 1);             // ship 1001
		shopper.requestShopBuy(8, true, 1);             // skin 2002
		shopper.requestShopBuy(9, true, 1);             // aura 1
		shopper.requestShopBuy(16, true, 1);            // the VIP card
		shopper.UserSignUp();
		Until(() => done == 5);
		shopper.disconnect();
		LobbyAs("eve", "pw");
		Transform mp = null;
		Until(() => (mp = Garage?.transform.Find("MutiPlayer")) != null && mp.Find("EquitemsUI") != null);
		Transform auras = mp.Find("EquitemsUI/Auras/_OFFSET/Scroll View/LIST_AURAS").GetChild(0);
		Transform ships = mp.Find("EquitemsUI/Warship/_OFFSET/Scroll View/LIST_WARSHIPS").GetChild(0);
		Until(() => auras.childCount == 1 && ships.childCount == 4);   // ships 1000, 1001, skins 2000, 2002
		Assert.True(mp.Find("TOP/_OFFSET/Label_VIPTime").gameObject.activeSelf);
		Assert.False(mp.Find("TOP/_OFFSET/Label_CardTime").gameObject.activeSelf);
		Assert.Equal("eve", mp.Find("FUNCTION_LEFTTOP_Garage/FN2/Label_UserName").GetComponent<UILabel>().text);

		// The aura's cell puts it on: it leaves the list for the first equipped cell; a ship's or skin's cell equips it.
		Press(auras.gameObject, auras.GetChild(0).name);
		Transform worn = mp.Find("EquitemsUI/Auras/_OFFSET/ITEMS_EQUIPED/Item1");
		Until(() => worn.GetComponent<UIButtonMessage>().enabled && auras.childCount == 0);
		Assert.Equal(1, worn.GetComponent<SlotItemInfo>().si.tmpl);
		Cell(ships, 1001).SendMessage("OnClick");       // pressed: the cells share a name
		Until(() => GameServer.i.myPlyData.tmpl.meshID == 1001 && ships.childCount == 4);
		Assert.True(Cell(ships, 1001).Find("Sprite_Right").GetComponent<UISprite>().enabled);
		Cell(ships, 2002).SendMessage("OnClick");
		Until(() => GameServer.i.myPlyData.tmpl.skinID == 2002 && ships.childCount == 4 && Cell(ships, 2002).Find("Sprite_Right").GetComponent<UISprite>().enabled);
		Assert.Equal(1001, GameServer.i.myPlyData.tmpl.meshID);
		Assert.False(Cell(ships, 2000).Find("Sprite_Right").GetComponent<UISprite>().enabled);

		// Owned ships by country: both are German; none American.
		Transform zj = mp.parent.Find("ZJianGarage"), grid = zj.Find("WarshipShop/ScrollView/List/GRID");
		Press(mp.gameObject, "BTN_ZJGARAGE");
		Until(() => grid.childCount == 2);
		Assert.True(zj.gameObject.activeSelf);
		Assert.True(grid.Find("Item2/Sprite_Used").gameObject.activeSelf);
		Press(zj.gameObject, "COUNTRY/BTN_COUNTRY2");
		Until(() => grid.childCount == 0);
		Press(zj.gameObject, "BTN_BACK");
		Assert.False(zj.gameObject.activeSelf);
		Press(mp.gameObject, "BTN_ZJGARAGE");
		Press(zj.gameObject, "COUNTRY/BTN_COUNTRY1");
		Until(() => grid.childCount == 2);

		// A ship's detail, then equipping it from there; the status's ship button shows the equipped one's.
		Press(grid.gameObject, "Item1");
		GameObject detail = InfoUIManage.i.mInfoGos[(int)InfoUIManage.UINFO_INDEX.U_INDEX_MESH_DETAIL].target;
		Until(() => detail.activeSelf);
		Assert.False(zj.gameObject.activeSelf);
		Assert.Equal("1000", detail.transform.Find("Nor/_STATUS/Label_MeshId").GetComponent<UILabel>().text);
		Press(detail, "Nor/BUTONS/BTN2");
		Until(() => GameServer.i.myPlyData.tmpl.meshID == 1000 && Cell(ships, 1000).Find("Sprite_Right").GetComponent<UISprite>().enabled);
		Assert.Equal(UIINDEX.U_INDEX_GARAGE, DataManager.i.curUIINDEX);
		Assert.False(detail.activeSelf);
		Press(mp.gameObject, "STATUS/BTN_SHIP");
		Until(() => detail.activeSelf && detail.transform.Find("Nor/BUTONS/BTN1").gameObject.activeSelf);
		NoneFromTheGarage();
	}

	[Fact]
	public void AShipTheShipTableDoesNotDrawIsEquippedFromItsCell()
	{
		// Bought (the shop's path, here straight to the server); its message closed, the shop left, its cell equips it.
		InGarage();
		GameServer.i.requestShopBuy(2, true, 1);       // ship 1101
		GameObject message = Screen(UIINDEX.U_INDEX_MESSAGEINFO);
		Until(() => message.activeSelf);
		Press(message, "BUTTONS/Button_Close");
		Press(Screen(UIINDEX.U_INDEX_SHOP), "BUTTONS/BTN_Back");
		Transform ships = Garage.transform.Find("MutiPlayer/EquitemsUI/Warship/_OFFSET/Scroll View/LIST_WARSHIPS").GetChild(0);
		Until(() => ships.Cast<Transform>().Any(t => t.GetComponent<SlotItemInfo>().si.tmpl == 1101));
		Cell(ships, 1101).SendMessage("OnClick");
		Until(() => GameServer.i.myPlyData.tmpl.meshID == 1101 && Cell(ships, 1101).Find("Sprite_Right").GetComponent<UISprite>().enabled);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AChatLineTypedInTheLobbyReachesASecondPlayer()
	{
		InGarage();
		GameServer me = GameServer.i;
		GameServer other = Other("pong");
		bool entered = false;
		other.onMyItemsChanged += m => entered = true;
		other.EnterChatRoom(1);
		other.requestMyItems();                         // its answer: the room entered before
		Until(() => entered);
		Transform chat = Garage.transform.Find("ChatSystem"), grid = chat.Find("_OFFSET/UP/LIST/GRID");
		chat.Find("_OFFSET/DOWN/Input/Label").GetComponent<UILabel>().text = "hello";
		Press(chat.gameObject, "_OFFSET/DOWN/BTN_SEND");
		// One line from each player's connection: the writer's echo and the other's; in one process both land in MenuUI's list.
		Until(() => grid.childCount == 2);
		foreach (Transform t in grid)
			Assert.Equal("[FFA500]" + me.myPlyData.name + "[-]:[FFFF00]hello[-]", t.Find("Label").GetComponent<UILabel>().text);
		Assert.Equal(string.Empty, chat.Find("_OFFSET/DOWN/Input/Label").GetComponent<UILabel>().text);
		Press(chat.parent.gameObject, "CHAT_SWITCH/Checkbox");
		Assert.False(chat.gameObject.activeSelf);
		NoneFromTheGarage();
	}

	[Fact]
	public void TheBattleButtonWithTwoAurasBoughtReachesTheBattle()
	{
		InGarage();
		GameServer gs = GameServer.i;
		Transform panel = Garage.transform.Find("MutiPlayer/MaintainUI");
		int money = gs.myPlyData.money, price = gs.iAuras[0].money;
		Press(panel.gameObject, "LINE1/BTN_ADD");
		Press(panel.gameObject, "LINE1/BTN_ADD");
		Press(panel.gameObject, "LINE2/BTN_MINUS");
		Assert.Equal("2", panel.Find("LINE1/Label_NUM").GetComponent<UILabel>().text);
		Assert.Equal("0", panel.Find("LINE2/Label_NUM").GetComponent<UILabel>().text);
		Assert.Equal((2 * price).ToString(), panel.Find("_TOTAL/Label_SILVER").GetComponent<UILabel>().text);
		Press(panel.gameObject, "BTN_BATTLE");
		Until(() => GameMaster.Instance != null && GameMaster.Instance.getMainPlayer() != null);
		Assert.StartsWith("Stage", Host.LoadedLevel);
		Assert.Equal(money - 2 * price, gs.myPlyData.money);
		Assert.Equal(gs.myPlyData.id, GameMaster.Instance.getMainPlayer().GetComponent<GameData>().playerID);
		NoneFromTheGarage();
	}
}
