using UnityEngine;
using Xunit;
using static World;

/// <summary>The lobby's start: a new player's sign-in reward.</summary>
public class LobbyTests : LobbyTest
{
	[Fact]
	public void NewPlayerTakesTheDaysSignInRewardAndTheGarageOpens()
	{
		Lobby();
		Until(() => Screen(UIINDEX.U_INDEX_SIGNUI).activeSelf);
		GameObject sign = Screen(UIINDEX.U_INDEX_SIGNUI);
		Assert.EndsWith("1" + DataMgr.lan.str("daystring"), sign.transform.Find("_OFFSET/Label_Day").GetComponent<UILabel>().text);
		int money = GameServer.i.myPlyData.money;
		Press(sign, "_OFFSET/_DOWN/_OFFSET/BTN_SIGNUP");
		Until(() => sign.transform.Find("_RESULT").gameObject.activeSelf);
		Assert.Equal(1, GameServer.i.myPlyData.iSigned);
		Assert.True(GameServer.i.myPlyData.money > money);
		Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_GARAGE);
		Assert.True(GameObject.FindWithTag("Garage").activeInHierarchy);
	}
}
