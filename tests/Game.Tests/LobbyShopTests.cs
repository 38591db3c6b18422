using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The lobby's shop and parts research, reached from the garage through the scene's buttons.</summary>
public class LobbyShopTests : LobbyTest
{
	static GameObject Shop { get { return Screen(UIINDEX.U_INDEX_SHOP); } }
	static GameObject Message { get { return Screen(UIINDEX.U_INDEX_MESSAGEINFO); } }

	/// <summary>Opens a shop from the garage's button list and waits for its goods.</summary>
	static void OpenShop(string button)
	{
		Press(Garage, "MutiPlayer/FUNCTION/BUTTON_LIST/" + button);
		Until(() => Shop.activeSelf);
	}

	/// <summary>Buys, then closes the message the purchase is answered in.</summary>
	static string Buy(GameObject prompt)
	{
		Press(prompt, "BTN_Buy");
		Until(() => Message.activeSelf);
		string msg = Text(Message, "Message");
		Press(Message, "BUTTONS/Button_Close");
		return msg;
	}

	[Fact]
	public void AuraBoughtWithAQuantityShipTooDearRefusedGoldExchangedVipForGoldRealMoneyUnpaid()
	{
		InGarage();
		Host.Exceptions.Clear();                        // the other areas' screens before the garage
		PlayerNetData me = GameServer.i.myPlyData;
		int money = me.money, gold = me.gold;
		OpenShop("BTN_AuraShop");
		Press(Shop, "SHOP/AuraShop/SHOP/TYPE_AURA/Grid/Item1");
		GameObject prompt = Shop.transform.Find("SHOP/AuraPrompt").gameObject;
		foreach (string b in new[] { "BTN_ADD", "BTN_ADD", "BTN_ADD", "BTN_MINUS" }) Press(prompt, "AuraBuy/" + b);
		Assert.Equal("3", Text(prompt, "AuraBuy/Label_NUM"));
		Assert.Equal(DataMgr.lan.str("BUY_SUCCESSED"), Buy(prompt));
		Assert.Equal(money - 3 * 100, me.money);
		Until(() => Shop.activeSelf && DataManager.i.mAuraSlots.Exists(a => a.tmpl == 1 && a.num == 3));   // my items after the buy

		// Japan's first ship costs more than the player has: refused, and the exchange opens.
		Press(Shop, "BUTTONS/BTN_Back");
		OpenShop("BTN_WarshipShop");
		Press(Shop, "SHOP/WarshipShop/COUNTRY/BTN_Country3");
		Host.Step(0.05f);
		Press(Shop, "SHOP/WarshipShop/SHOP/TYPE_WARSHIP/GRID_WARSHIP_SHOP/Item1");
		GameObject ship = Shop.transform.Find("SHOP/WarshipPrompt").gameObject;
		Until(() => ship.activeInHierarchy);
		Assert.Equal("150", Text(ship, "Pargmas/_STATUS/Value/Label_VALUE1"));
		Assert.Equal(DataMgr.lan.str("NoEnoughMoney"), Buy(ship));
		Assert.Equal(money - 300, me.money);
		GameObject exchange = Shop.transform.Find("SHOP/AuraShop/SwitchUI").gameObject;
		Until(() => exchange.activeInHierarchy);
		foreach (string b in new[] { "BTN_ADD", "BTN_ADD", "BTN_ADD", "BTN_MINUS" }) Press(exchange, "LINE3/Left/" + b);
		Assert.Equal(((money - 300) + 20).ToString(), Text(exchange, "LINE4/Right/Input/Label"));
		Press(exchange, "BTN_Confirm");
		Until(() => Message.activeSelf);
		Assert.Equal(gold - 2, me.gold);
		Assert.Equal(money - 300 + 20, me.money);
		Press(Message, "BUTTONS/Button_Close");
		Until(() => Shop.activeSelf);
		Assert.Equal((gold - 2).ToString(), Text(exchange, "LINE2/Left/Input/Label"));

		// The VIP card is paid in gold.
		Press(Shop, "SHOP/AuraShop/BUTTON_LIST/SHOP2/BTN_F5");
		Until(() => Shop.activeSelf && Shop.transform.Find("SHOP/AuraShop/SHOP/TYPE_VIP/Grid").childCount > 0);
		Press(Shop, "SHOP/AuraShop/SHOP/TYPE_VIP/Grid/Item1");
		Assert.Equal(DataMgr.lan.str("BUY_SUCCESSED"), Buy(prompt));
		Assert.Equal(gold - 2 - 50, me.gold);
		Until(() => Shop.activeSelf);

		// A coin pack for real money goes to the carrier's billing, which answers unpaid.
		Press(Shop, "SHOP/AuraShop/BUTTON_LIST/SHOP2/BTN_F4");
		Until(() => Shop.activeSelf && Shop.transform.Find("SHOP/AuraShop/SHOP/TYPE_CJ/Grid").childCount > 0);
		Press(Shop, "SHOP/AuraShop/SHOP/TYPE_CJ/Grid/Item1");
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		try { Console.SetOut(log); Press(prompt, "BTN_Buy"); Host.Frames(20, 0.05f); }
		finally { Console.SetOut(console); }
		Assert.Contains("Recharge:", log.ToString());
		Assert.True(prompt.activeInHierarchy);
		Assert.Equal(money - 280, me.money);
		Assert.Equal(gold - 52, me.gold);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PartResearchedBoughtAndUsed()
	{
		InGarage();
		Host.Exceptions.Clear();                        // the other areas' screens before the garage
		PlayerNetData me = GameServer.i.myPlyData;
		int money = me.money;
		GameObject garage = Garage;
		Press(garage, "MutiPlayer/FUNCTION/BUTTON_LIST/BTN_Research");
		Until(() => garage.transform.Find("ResearchUI/_OFFSET/PARTS") != null);
		Transform research = garage.transform.Find("ResearchUI/_OFFSET"), part = research.Find("PARTS/_OFFSET/Line1/Part12");
		Press(part.gameObject, "ICON1");
		GameObject prompt = research.Find("SECPROMPT").gameObject;
		Assert.True(prompt.activeInHierarchy);
		Assert.Equal("1", Text(prompt, "Label_Level"));
		Assert.Equal(DataMgr.lan.str("Buy"), Text(prompt, "BTN_Confirm/Label"));
		Press(prompt, "BTN_Confirm");
		Until(() => me.tmpl.mCmptAura[0].level == 1 && research.Find("PARTS").gameObject.activeInHierarchy);
		Assert.Equal(money - 300, me.money);
		// A part is no shop purchase: no "Bought." message, the money told as the garage shows it.
		Assert.NotEqual(DataMgr.lan.str("BUY_SUCCESSED"), Text(Message, "Message"));
		Assert.Equal((money - 300).ToString(), Text(garage, "FUNCTION_RIGHTTOP_Garage/FN5/Money/Label"));
		Press(part.gameObject, "ICON1");
		Assert.Equal(DataMgr.lan.str("ToUse"), Text(prompt, "BTN_Confirm/Label"));
		Press(prompt, "BTN_Confirm");
		Until(() => me.tmpl.mCmptAura[0].used == 1 && research.Find("PARTS").gameObject.activeInHierarchy);
		Assert.True(part.Find("Sprite_Right").GetComponent<UISprite>().enabled);
		Assert.Equal(money - 300, me.money);
		Assert.Empty(Host.Exceptions);
	}
}
