// The start's scenes: the lobby's account screens (login, register, message box, settings, notices, player info).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The main menu shown on a connection failure (reconnect, online game, cancel), the login screen with its
	/// login and register forms (their buttons below the form, which they read as source.parent.parent) and the buttons
	/// that switch between them, the message box, the label message, the settings screen's holder (MenuUI fills it from
	/// Setting/SettingUI), the player's info screen, and the garage's buttons for settings, notices, the player's info,
	/// the login screen and logging out to the start.</summary>
	static void LobbyAccount(GameObject cam, DataManager dm)
	{
		GameObject menu = dm.mUIList[(int)UIINDEX.U_INDEX_MAINMENU].ui;
		Button(menu, "BUTTONS/BTN_Reconnect", EventTypeForNGUI.ON_BUTTON_CLICKED_MAINMENU_RECONECT, null);
		Button(menu, "BUTTONS/BTN_MutiGame", EventTypeForNGUI.ON_BUTTON_CLICKED_MUTIGAME, null);
		Button(menu, "BUTTONS/BTN_Cancel", EventTypeForNGUI.ON_BUTTON_CLICKED_MAINMENU_CANCEL, null);

		GameObject login = dm.mUIList[(int)UIINDEX.U_INDEX_LOGIN].ui;
		GameObject loginForm = At(login, "_OFFSET/USERINFO_LOGIN"), registerForm = At(login, "_OFFSET/USERINFO_REGISTER");
		foreach (string input in new[] { "Input_Name", "Input_Password" }) Add<UILabel>(loginForm, input + "/Label");
		foreach (string input in new[] { "Input_Name", "Input_Password", "Input_Password2" }) Add<UILabel>(registerForm, input + "/Label");
		Button(loginForm, "BUTTONS/BTN_Login", EventTypeForNGUI.ON_BUTTON_CLICKED_USERINFO_LOGIN, null);
		Button(registerForm, "BUTTONS/BTN_Register", EventTypeForNGUI.ON_BUTTON_CLICKED_USERINFO_REGISTER, null);
		Button(registerForm, "BUTTONS/BTN_Fast", cam, "ON_BUTTON_CLICKED_USERINFO_REGISTER_FAST_HANDLER");
		Switch(loginForm, "BUTTONS/BTN_ToRegister", registerForm);
		Switch(registerForm, "BUTTONS/BTN_ToLogin", loginForm);
		Button(login, "_OFFSET/BUTTONS/BTN_Back", EventTypeForNGUI.ON_BUTTON_CLICKED_LOGIN_UI_BACK, null);

		// The close button's source is the message, which CloseMessageInfo compares with the shop's refusals.
		GameObject box = dm.mUIList[(int)UIINDEX.U_INDEX_MESSAGEINFO].ui;
		Add<UILabel>(box, "BUTTONS/Button_Close/Label");
		Button(box, "BUTTONS/Button_Close", EventTypeForNGUI.ON_BUTTON_CLICKED_MESSAGEINFO_CLOSE, Add<UILabel>(box, "Message").gameObject);

		// The label message: its background and label fade in, then out (DataManager.ShowLabelMessage, HideLabelMessage).
		GameObject labelMessage = dm.mUIList[(int)UIINDEX.U_INDEX_LAABEL_MESSAGE].ui;
		foreach (UIWidget w in new UIWidget[] { Add<UISprite>(labelMessage, "_OFFSET/INFO/_Background"), Add<UILabel>(labelMessage, "_OFFSET/INFO/Label") })
			w.gameObject.AddComponent<TweenAlpha>().enabled = false;

		At(dm.mUIList[(int)UIINDEX.U_INDEX_SETTINGUI].ui, "_OFFSET");

		GameObject info = At(dm.mUIList[(int)UIINDEX.U_INDEX_USERINFO].ui, "USERINFO_BASE");
		Add<UISprite>(info, "Icon");
		foreach (string label in new[] { "Label_Name", "Label_VIP", "Label_EXP", "Label_Money", "Label_SignDays" }) Add<UILabel>(info, label);
		Button(info, "BTN_Back", EventTypeForNGUI.ON_BUTTON_CLICKED_BACKTOGARAGE, null);

		GameObject garage = At(dm.mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui, "Anchor/GARAGE1/MutiPlayer");
		Button(garage, "TOP/_OFFSET/BTN_Setting", cam, "ON_BTN_CLICKED_SETTING_HANDLER");
		Button(garage, "TOP/_OFFSET/BTN_Notice", cam, "ShowNoticeUI");
		Button(garage, "TOP/_OFFSET/BTN_UserInfo", EventTypeForNGUI.ON_BUTTON_CLICKED_USERINFO_SHOW, null);
		Button(garage, "RIGHT/BTN_Back", EventTypeForNGUI.ON_BUTTON_CLICKED_GARAGE_RIGHT_BACK, null);
		Button(garage, "RIGHT/BTN_Exit", EventTypeForNGUI.ON_BUTTON_CLICKED_CHECKCOUNTRY_BACK, null);
	}

	/// <summary>A button that shows another form in place of its own.</summary>
	static void Switch(GameObject form, string path, GameObject other)
	{
		Closes(At(form, path), form).AddComponent<UIButtonActivate>().target = other;
	}
}
