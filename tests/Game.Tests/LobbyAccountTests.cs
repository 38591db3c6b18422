/*
 * Drives the lobby's account screens by pressing their buttons, after LobbyTest's Lobby or
 * InGarage has connected to a TankServer, and uses Until to wait for the screen index or a login
 * flag to change. Form and Type reach the login screen's two forms and fill their inputs. Each
 * test ends by checking that no logged exception was thrown from a method of these screens,
 * matched by the method's name.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The lobby's account screens through their buttons: the main menu's reconnect, login, registration, the
/// player's info, log out and exit, the settings screen and the notices.</summary>
public class LobbyAccountTests : LobbyTest
{
	/// <summary>
	/// Both the login and the register form sit under the login screen's _OFFSET child.
	/// </summary>
	static GameObject Form(string name) { return Screen(UIINDEX.U_INDEX_LOGIN).transform.Find("_OFFSET/" + name).gameObject; }
	/// <summary>
	/// Fills an input by setting the text of its Label child.
	/// </summary>
	static void Type(GameObject form, string input, string text) { form.transform.Find(input + "/Label").GetComponent<UILabel>().text = text; }

	/// <summary>No exception came from these screens' own methods (other areas' screens may lack widgets until merged).</summary>
	static void NoneFromTheseScreens()
	{
		// TargetSite is the method that threw; the pattern matches these screens' method names, so
		// exceptions from other screens do not fail the test.
		Assert.DoesNotContain(Host.Exceptions, e => Regex.IsMatch(e.TargetSite.Name, "Login|Regis|Message|Setting|CheckBox|SLIDER|Notice|MAINMENU|CHECKCOUNTRY|UserInfo|USERINFO"));
	}

	[Fact]
	public void AConnectionFailureShowsTheMainMenuWhoseReconnectSignsIn()
	{
		// The server is down before the lobby starts, so the connection fails and the main menu
		// shows.
		server.Stop();
		Lobby();
		Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_MAINMENU);
		// A new server on the same port and data lets the reconnect button sign in.
		TankServer again = new TankServer(server.Port, server.data);
		again.Start();
		try
		{
			Press(Screen(UIINDEX.U_INDEX_MAINMENU), "BUTTONS/BTN_Reconnect");
			Until(() => Screen(UIINDEX.U_INDEX_SIGNUI).activeSelf);
			Assert.True(GameServer.i.isLoginOK);
		}
		finally { again.Stop(); }
		NoneFromTheseScreens();
	}

	[Fact]
	public void LogOutThenAWrongPasswordIsShownATypedLoginOpensTheGarageAndBackExits()
	{
		InGarage();
		string name = GameServer.i.myPlyData.name, pass = PlayerPrefs.GetString("userpass");
		Press(Garage, "MutiPlayer/TOP/_OFFSET/BTN_Setting");
		// BTN_2 of the settings screen logs out and opens the login form.
		Press(Screen(UIINDEX.U_INDEX_SETTINGUI), "_OFFSET/SettingUI/_OFFSET/Other/BUTTONS/BTN_2");
		Assert.False(GameServer.i.isLoginOK);
		GameObject login = Form("USERINFO_LOGIN");
		Assert.True(login.activeInHierarchy);
		Type(login, "Input_Name", name);
		Type(login, "Input_Password", "nope");
		Press(login, "BUTTONS/BTN_Login");
		// A wrong password ends in the message box showing the WRONG_PASSWORD text; closing it
		// returns to the login form, still open.
		Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_MESSAGEINFO);
		GameObject box = Screen(UIINDEX.U_INDEX_MESSAGEINFO);
		Assert.Equal(DataMgr.lan.str("WRONG_PASSWORD"), Text(box.transform, "Message"));
		Press(box, "BUTTONS/Button_Close");
		Assert.True(login.activeInHierarchy);
		Type(login, "Input_Name", name);
		Type(login, "Input_Password", pass);             // the password the lobby registered the new player with
		Press(login, "BUTTONS/BTN_Login");
		Until(() => GameServer.i.isLoginOK && DataManager.i.curUIINDEX == UIINDEX.U_INDEX_GARAGE);
		Assert.Equal(name, GameServer.i.myPlyData.name);
		// The garage's back button opens the login screen, whose back button leaves the game.
		Press(Garage, "MutiPlayer/RIGHT/BTN_Back");
		Press(Screen(UIINDEX.U_INDEX_LOGIN), "_OFFSET/BUTTONS/BTN_Back");
		Assert.True(Host.QuitRequested);
		Assert.False(GameServer.i.isLoginOK);
		NoneFromTheseScreens();
	}

	[Fact]
	public void TheRegisterFormRefusesMismatchedPasswordsThenRegistersAndFastRegistrationMakesAnotherPlayer()
	{
		InGarage();
		Press(Garage, "MutiPlayer/RIGHT/BTN_Back");
		GameObject register = Form("USERINFO_REGISTER");
		// The register form is looked up first, because BTN_ToRegister hides the login form.
		Press(Form("USERINFO_LOGIN"), "BUTTONS/BTN_ToRegister");
		Assert.True(register.activeInHierarchy);
		Assert.False(Form("USERINFO_LOGIN").activeSelf);
		Type(register, "Input_Name", "sam");
		Type(register, "Input_Password", "sea1");
		Type(register, "Input_Password2", "sea2");
		// Mismatched passwords keep the login screen and clear the second password field.
		Press(register, "BUTTONS/BTN_Register");
		Assert.Equal(UIINDEX.U_INDEX_LOGIN, DataManager.i.curUIINDEX);
		Assert.Equal("", Text(register.transform, "Input_Password2/Label"));
		Type(register, "Input_Password", "sea1");
		Type(register, "Input_Password2", "sea1");
		Press(register, "BUTTONS/BTN_Register");
		Until(() => GameServer.i.myPlyData.name == "sam" && Screen(UIINDEX.U_INDEX_SIGNUI).activeSelf);
		// Registration stores the name in the username pref and opens the new player's sign-in
		// screen.
		Assert.Equal("sam", PlayerPrefs.GetString("username"));

		// From the sign-in screen of the player just registered: signed in, the garage, back to the login screen, and a
		// fast registration from the register form.
		System.Action registerFast = () =>
		{
			Until(() => Screen(UIINDEX.U_INDEX_SIGNUI).activeSelf);
			Press(Screen(UIINDEX.U_INDEX_SIGNUI), "_OFFSET/_DOWN/_OFFSET/BTN_SIGNUP");
			Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_GARAGE);
			Press(Garage, "MutiPlayer/RIGHT/BTN_Back");
			Press(Form("USERINFO_LOGIN"), "BUTTONS/BTN_ToRegister");
			Press(register, "BUTTONS/BTN_Fast");
		};
		// The first fast registration makes a player not named sam, whose name and password land
		// in the prefs.
		registerFast();
		Until(() => GameServer.i.myPlyData.name.Length > 0 && GameServer.i.myPlyData.name != "sam");
		string fast = GameServer.i.myPlyData.name, pass = PlayerPrefs.GetString("userpass");
		Assert.Equal(fast, PlayerPrefs.GetString("username"));

		// A second fast registration: another player, with a password of its own.
		registerFast();
		Until(() => GameServer.i.myPlyData.name != fast);
		Assert.NotEqual(pass, PlayerPrefs.GetString("userpass"));
		NoneFromTheseScreens();
	}

	[Fact]
	public void TheInfoButtonShowsThePlayersNameMoneyAndSignInDaysAndBackReturnsToTheGarage()
	{
		InGarage();
		PlayerNetData me = GameServer.i.myPlyData;
		Press(Garage, "MutiPlayer/TOP/_OFFSET/BTN_UserInfo");
		Transform info = Screen(UIINDEX.U_INDEX_USERINFO).transform.Find("USERINFO_BASE");
		// Each label is the localized caption followed by the value, with a colon before the
		// money.
		Assert.Equal(DataMgr.lan.str("Name") + me.name, Text(info, "Label_Name"));
		Assert.Equal(DataMgr.lan.str("GoldCoin") + ":" + me.money, Text(info, "Label_Money"));
		Assert.Equal(DataMgr.lan.str("SignDays") + 1, Text(info, "Label_SignDays"));
		Press(info.gameObject, "BTN_Back");
		Assert.Equal(UIINDEX.U_INDEX_GARAGE, DataManager.i.curUIINDEX);
		NoneFromTheseScreens();
	}

	static Transform OpenSettings()
	{
		Press(Garage, "MutiPlayer/TOP/_OFFSET/BTN_Setting");
		Host.Step(0.05f);                                // the new checkboxes start
		return Screen(UIINDEX.U_INDEX_SETTINGUI).transform.Find("_OFFSET/SettingUI/_OFFSET");
	}
	static UISlider Slider(Transform ui, int line) { return ui.Find("Music/Line" + line + "/Slider").GetComponent<UISlider>(); }
	/// <summary>
	/// Reads the checkmark sprite's alpha: 1 while checked, 0 once unchecked.
	/// </summary>
	static float Mark(Transform ui, int line) { return ui.Find("Music/Line" + line + "/Checkbox/Checkmark").GetComponent<UISprite>().color.a; }

	[Fact]
	public void SettingsConfirmedAreSavedAndShownOnANewStartAndCancelLeavesThem()
	{
		InGarage();
		Transform ui = OpenSettings();
		Assert.Equal(1f, Mark(ui, 1));
		Press(ui.gameObject, "Music/Line1/Checkbox");    // music off
		Slider(ui, 2).sliderValue = 0.25f;
		Press(ui.gameObject, "BUTTONS/BTN_Confirm");
		Assert.Equal(UIINDEX.U_INDEX_GARAGE, DataManager.i.curUIINDEX);

		// A new start of the program with the same prefs.
		string prefs = Application.persistentDataPath;
		// Disconnecting and making a fresh World while keeping persistentDataPath acts as a new
		// start on the same saved prefs.
		GameServer.i.disconnect();
		World.Fresh();
		Application.persistentDataPath = prefs;
		Lobby();
		Until(() => DataManager.i.curUIINDEX == UIINDEX.U_INDEX_GARAGE);
		ui = OpenSettings();
		Assert.Equal(new[] { 0f, 1f, 1f }, new[] { Mark(ui, 1), Mark(ui, 2), Mark(ui, 3) });
		Assert.Equal(0.25f, Slider(ui, 2).sliderValue);
		Slider(ui, 3).sliderValue = 0.5f;
		Press(ui.gameObject, "BUTTONS/BTN_Cancel");
		Assert.Equal(UIINDEX.U_INDEX_GARAGE, DataManager.i.curUIINDEX);
		Assert.Equal(1f, PlayerPrefs.GetFloat("sound"));
		NoneFromTheseScreens();
	}

	[Fact]
	public void NewsAndActivitiesShowInTheNoticePanelAndAnItemOpensItsDetail()
	{
		InGarage();
		Transform garage = Garage.transform, notice = garage.Find("NoticeUI/_OFFET");
		// The notice button hides the garage's MutiPlayer panel while the notices show.
		Press(garage.gameObject, "MutiPlayer/TOP/_OFFSET/BTN_Notice");
		Assert.False(garage.Find("MutiPlayer").gameObject.activeSelf);
		Transform news = notice.Find("ScrollView/_OFFSET_News/Grid");
		Assert.Equal(new[] { "Update", "Ships" }, new[] { Text(news, "Item1/Label_Title"), Text(news, "Item2/Label_Title") });
		Assert.Equal(2, notice.Find("ScrollView/_OFFSET_Activity/Grid").childCount);
		// Pressing a news item fills the Detail view from that item and hides the scroll lists.
		Press(news.gameObject, "Item1");
		Assert.Equal("Update", Text(notice, "Detail/Label_Title"));
		Assert.Equal(Text(news, "Item1/Label_Content"), Text(notice, "Detail/Label_Content"));
		Assert.False(notice.Find("ScrollView").gameObject.activeSelf);
		Press(notice.gameObject, "BUTTONS/BTN_BACK");    // back to the lists
		Assert.True(notice.Find("ScrollView").gameObject.activeSelf);
		Transform first = news.Find("Item1");
		Press(notice.gameObject, "BUTTONS/BTN_Update");
		// Update rebuilds the news list: the old Item1 is destroyed, so it compares equal to null,
		// and two new items take its place.
		Until(() => first == null && news.childCount == 2);
		Press(notice.gameObject, "BUTTONS/BTN_BACK");    // closes the panel
		Assert.True(garage.Find("MutiPlayer").gameObject.activeSelf);
		Assert.False(garage.Find("NoticeUI").gameObject.activeSelf);
		NoneFromTheseScreens();
	}
}
