// The start's scenes: the lobby's info screens (ranks, records, army group).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>InfoUIManage's screens: ranks (players by the list chosen, army groups), battle records (totals, per
	/// ship) and the army group (create form, members, applicants, other groups, the confirm frame); the garage's
	/// buttons that open them. MenuUI's and InfoUIManage's handlers both sit on the UI camera. InfoUIManage's loading and
	/// garage screens are DataManager's (Lobby finds them by the same names), so an info screen hides the garage; each
	/// has a back button to it.</summary>
	static void LobbyInfo(GameObject cam, InfoUIManage info)
	{
		GameObject list = At(cam.GetComponent<DataManager>().mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui, "Anchor/GARAGE1/MutiPlayer/FUNCTION/BUTTON_LIST");
		Button(list, "BTN_RANK", cam, "ShowRankListForPerson");
		Button(list, "BTN_RECORD", cam, "OnGetBattleInfo");
		Button(list, "BTN_ARMY", cam, "ShowMyArmyGroupUI");
		// A row of six labels: a player, a group or a ship of the rank and record lists.
		GameObject row = At(prefabs, "InfoRow");
		for (int i = 1; i <= 6; i++) Add<UILabel>(row, "field" + i);

		GameObject rank = info.mInfoGos[(int)InfoUIManage.UINFO_INDEX.U_INDEX_RANKLIST].target;
		info.mInfoGos[(int)InfoUIManage.UINFO_INDEX.U_INDEX_RANKLIST].prefab = row;
		Button(rank, "UP/BUTTONS/BTN_PERSON", cam, "ShowRankListForPerson");
		Button(rank, "UP/BUTTONS/BTN_GROUP", cam, "ShowRankListForArmyGroup");
		UIPopupList lists = Add<UIPopupList>(rank, "DOWN/Fields/Rank1_Person/PopupList");
		lists.items = new List<string> { "Kills", "Level", "Wealth", "Army Groups" };   // Language.xml's UserList0..3
		lists.eventReceiver = cam;
		lists.functionName = "OnSelectionChangeForRankList";
		Add<UIGrid>(rank, "DOWN/Fields/Rank1_Person/List/Grid");
		Add<UIGrid>(rank, "DOWN/Fields/Rank2_Group/List/Grid");

		GameObject record = info.mInfoGos[(int)InfoUIManage.UINFO_INDEX.U_INDEX_ZJRECORD].target;
		info.mInfoGos[(int)InfoUIManage.UINFO_INDEX.U_INDEX_ZJRECORD].prefab = row;
		Button(record, "UP/BUTTONS/BTN_ALL", cam, "OnGetBattleInfo");
		Button(record, "UP/BUTTONS/BTN_SHIPS", cam, "OnGetBattleInfoForTank");
		GameObject totals = At(record, "DOWN/Fields/RankList1/List/Grid");
		totals.AddComponent<UIGrid>();
		for (int i = 1; i <= 10; i++) Add<UILabel>(totals, "Item" + i + "/value");
		Add<UIGrid>(record, "DOWN/Fields/RankList2/List/Grid");

		GameObject army = info.mInfoGos[(int)InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP].target;
		// Back shows the garage through DataManager, which does not hide InfoUIManage's screens: the button hides its own.
		foreach (GameObject screen in new[] { rank, record, army })
			Closes(Button(screen, "UP/BTN_BACK", EventTypeForNGUI.ON_BUTTON_CLICKED_BACKTOGARAGE, null), screen);
		// A group's or a member's row: its labels, the group id and the action button (apply, kick, leave or disband).
		GameObject armyRow = At(prefabs, "ArmyRow");
		foreach (string f in new[] { "field1", "field2", "field3", "field4", "field5", "armygroupid" }) Add<UILabel>(armyRow, f);
		Add<UIButtonMessage>(armyRow, "field6");
		info.mInfoGos[(int)InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP].prefab = info.item_myarmygroup = armyRow;
		At(army, "ArmyMsgTip");
		Button(army, "Army List/UP/BUTTONS/BTN_MYGROUP", cam, "ShowMyArmyGroupUI");
		Button(army, "Army List/UP/BUTTONS/BTN_OTHERGROUP", cam, "ShowOtherArmyGroupUI");
		Button(army, "Army List/UP/BUTTONS/BTN_MSG", cam, "ON_BTN_CLICKED_ARMY_MYGROUP_GET_APPLY_MSG");
		GameObject mine = At(army, "Army List/DOWN/Fields_MyGroup");
		Add<UILabel>(mine, "Create Army/Input_ArmyName/Label");
		Add<UILabel>(mine, "Create Army/Input_ArmySlogan/Label");
		Button(mine, "Create Army/BTN_CREATE", cam, "CreateArmyGroup");
		Add<UIGrid>(mine, "HaveArmygroup/List/Grid");
		Add<UIGrid>(mine, "MemberApplyList/List/Grid");
		Add<UIGrid>(army, "Army List/DOWN/Fields_OtherGroup/_OFFSET/List/Grid");
		info.MsgFrame = At(army, "MsgFrame");
		Add<UILabel>(info.MsgFrame, "_OFFSET/Label_Content");
		// The confirm sends the request and shows the loading screen, leaving the frame shown: the button closes it, as the cancel does.
		Closes(Button(info.MsgFrame, "_OFFSET/BTN_CONFIRM", cam, "BTN_MSG_CONFIRM"), info.MsgFrame);
		Button(info.MsgFrame, "_OFFSET/BTN_CANCEL", cam, "BTN_MSG_CANCEL");
		info.MsgFrame.SetActive(false);
	}
}
