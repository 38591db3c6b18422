/*
 * Starts the lobby for a new player and for a veteran account, then follows the sign-in screen:
 * its day label, the reward it pays and the move on to the garage.
 */
using System.Reflection;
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
		// A new player is on day 1, so the label ends with 1 and the localized day word.
		Assert.EndsWith("1" + DataMgr.lan.str("daystring"), sign.transform.Find("_OFFSET/Label_Day").GetComponent<UILabel>().text);
		int money = GameServer.i.myPlyData.money;
		Press(sign, "_OFFSET/_DOWN/_OFFSET/BTN_SIGNUP");
		Until(() => sign.transform.Find("_RESULT").gameObject.activeSelf);
		Assert.Equal(1, GameServer.i.myPlyData.iSigned);
		Assert.True(GameServer.i.myPlyData.money > money);
		Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_GARAGE);
		Assert.True(GameObject.FindWithTag("Garage").activeInHierarchy);

		// Another new player, on another device: registered with a password of its own.
		string name = GameServer.i.myPlyData.name, pass = PlayerPrefs.GetString("userpass");
		// Disconnecting and a fresh World start the next lobby without the first player's prefs.
		GameServer.i.disconnect();
		World.Fresh();
		Lobby();
		Until(() => Screen(UIINDEX.U_INDEX_SIGNUI).activeSelf);
		Assert.NotEqual(name, GameServer.i.myPlyData.name);
		Assert.NotEqual(pass, PlayerPrefs.GetString("userpass"));
	}

	[Fact]
	public void APlayerWhoSignedInMoreDaysThanTheRewardsSeesTheSignInScreen()
	{
		DataMgr.loadAllData();
		Registered(World.Player("Veteran", server.Port), "veteran", "pw", string.Empty).disconnect();
		// findAccount is private, so reflection fetches the server's account record to edit
		// signDays directly.
		TankServer.Account veteran = (TankServer.Account)typeof(TankServer).GetMethod("findAccount", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(server, new object[] { "veteran" });
		veteran.signDays = server.data.signIns.Count + 1;   // a day past the last reward
		LobbyAs("veteran", "pw");
		GameObject sign = null;
		Until(() => (sign = Screen(UIINDEX.U_INDEX_SIGNUI)).activeSelf);
		// The label shows signDays plus one, beyond the last reward, and signing in still reaches
		// the garage with no exception.
		Assert.EndsWith((veteran.signDays + 1) + DataMgr.lan.str("daystring"), sign.transform.Find("_OFFSET/Label_Day").GetComponent<UILabel>().text);
		Press(sign, "_OFFSET/_DOWN/_OFFSET/BTN_SIGNUP");
		Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_GARAGE);
		Assert.Empty(Host.Exceptions);
	}
}
