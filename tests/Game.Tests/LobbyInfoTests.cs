/*
 * Drives the info screens that InfoUIManage opens over the garage (rank lists, battle records and
 * the army group screens) by pressing buttons and waiting with Until. A second GameServer made by
 * Other acts as another player. Its calls change the server state that the lobby then shows.
 * Column reads one field from each row ItemN of a grid, so rows compare as arrays. Each test ends
 * by checking that no logged exception mentions InfoUIManage.
 */
using System;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The lobby's info screens through their buttons: ranks and records, the army group's life. The other player
/// is a plain GameServer logged in as setup.</summary>
public class LobbyInfoTests : LobbyTest
{
	/// <summary>
	/// The other player, logged in by Other.
	/// </summary>
	GameServer mate;

	/// <summary>
	/// mInfoGos is indexed by the UINFO_INDEX value, and target is the screen's object.
	/// </summary>
	static Transform Info(InfoUIManage.UINFO_INDEX i) { return InfoUIManage.i.mInfoGos[(int)i].target.transform; }
	static string[] Column(Transform grid, string field)
	{
		string[] values = new string[grid.childCount];
		// Rows are named Item1, Item2 and so on, so the array follows row order.
		for (int i = 0; i < values.Length; i++) values[i] = Text(grid, "Item" + (i + 1) + "/" + field);
		return values;
	}
	static void PressGarage(string button) { Press(Screen(UIINDEX.U_INDEX_GARAGE), "Anchor/GARAGE1/MutiPlayer/FUNCTION/BUTTON_LIST/" + button); }
	static void NoneFromInfo() { Assert.DoesNotContain(Host.Exceptions, e => e.ToString().Contains("InfoUIManage")); }

	[Fact]
	public void RankListsAndBattleRecordsShownByTheirButtons()
	{
		InGarage();
		mate = Other("rich");
		bool made = false;
		mate.onCreateArmyGroupSuccess += r => made = true;
		mate.CreateArmyGroup("Navy", string.Empty, "Sail");         // rich leads the army group list, the lobby's player the others
		Until(() => made);
		string me = GameServer.i.myPlyData.name;
		Transform rank = Info(InfoUIManage.UINFO_INDEX.U_INDEX_RANKLIST), persons = rank.Find("DOWN/Fields/Rank1_Person/List/Grid");
		// No info screen stands over the garage until its button opens it.
		for (int i = (int)InfoUIManage.UINFO_INDEX.U_INDEX_MESH_DETAIL; i < InfoUIManage.i.mInfoGos.Count; i++)
			Assert.False(InfoUIManage.i.mInfoGos[i].target.activeSelf);
		PressGarage("BTN_RANK");
		Until(() => rank.gameObject.activeSelf && persons.childCount == 2);
		UIPopupList lists = rank.Find("DOWN/Fields/Rank1_Person/PopupList").GetComponent<UIPopupList>();
		// Every list in the popup shows two ranked rows; only the army group list puts rich first.
		foreach (string list in lists.items)
		{
			lists.selection = list;
			Until(() => rank.gameObject.activeSelf && persons.childCount == 2);
			Assert.Equal(new[] { "1", "2" }, Column(persons, "field1"));
			Assert.Equal(list == "Army Groups" ? new[] { "rich", me } : new[] { me, "rich" }, Column(persons, "field3"));
		}
		Press(rank.gameObject, "UP/BUTTONS/BTN_GROUP");
		Transform groups = rank.Find("DOWN/Fields/Rank2_Group/List/Grid");
		// The group list holds rich's Navy alone.
		Until(() => rank.gameObject.activeSelf && groups.childCount == 1);
		Assert.Equal("Navy", Text(groups, "Item1/field2"));
		Assert.Equal("rich", Text(groups, "Item1/field3"));

		Transform record = Info(InfoUIManage.UINFO_INDEX.U_INDEX_ZJRECORD);
		Press(rank.gameObject, "UP/BTN_BACK");
		Assert.False(rank.gameObject.activeSelf);
		PressGarage("BTN_RECORD");
		Until(() => record.gameObject.activeSelf);
		// Item2 of the first record list shows the player's compatPower.
		Assert.Equal(GameServer.i.myPlyData.mGameRecord.compatPower.ToString(), Text(record, "DOWN/Fields/RankList1/List/Grid/Item2/value"));
		Press(record.gameObject, "UP/BUTTONS/BTN_SHIPS");
		Transform ships = record.Find("DOWN/Fields/RankList2/List/Grid");
		// The ship list has one row, the localized name of the player's mesh.
		Assert.Equal(new[] { DataMgr.lan.str("propname" + GameServer.i.myPlyData.tmpl.meshID) }, Column(ships, "field2"));
		NoneFromInfo();
	}

	[Fact]
	public void ArmyGroupFoundedJoinedKickedDeletedAndLeftByItsButtons()
	{
		InGarage();
		mate = Other("mate");
		string me = GameServer.i.myPlyData.name;
		Transform army = Info(InfoUIManage.UINFO_INDEX.U_INDEX_ARM_GROUP), mine = army.Find("Army List/DOWN/Fields_MyGroup");
		Transform members = mine.Find("HaveArmygroup/List/Grid"), form = mine.Find("Create Army");
		// Waits for the army screen to be open in the given ArmyGroupMode; the test uses 0 for the
		// member list, 2 for applicants, 1 for other groups and -1 for no group.
		Func<int, Func<bool>> shown = mode => () => army.gameObject.activeSelf && InfoUIManage.i.ArmyGroupMode == mode;
		// Presses a row's field6 button, which opens MsgFrame, then its confirm button, which
		// closes it again.
		Action<Transform, string> confirm = (grid, row) =>
		{
			Press(grid.gameObject, row + "/field6");
			Assert.True(InfoUIManage.i.MsgFrame.activeSelf);
			Press(InfoUIManage.i.MsgFrame, "_OFFSET/BTN_CONFIRM");
			Assert.False(InfoUIManage.i.MsgFrame.activeSelf);
		};
		PressGarage("BTN_ARMY");
		Until(() => army.gameObject.activeSelf && form.gameObject.activeSelf);
		// A nameless group is refused: the label message fades in with the verdict, then out.
		Press(form.gameObject, "BTN_CREATE");
		Transform label = Screen(UIINDEX.U_INDEX_LAABEL_MESSAGE).transform.Find("_OFFSET/INFO/Label");
		// Waits for the label to reach full alpha, then further down for it to fade to zero.
		Until(() => label.gameObject.activeInHierarchy && label.GetComponent<UILabel>().color.a == 1f);
		Assert.Equal(DataMgr.lan.str("Legion_NameNull"), label.GetComponent<UILabel>().text);
		Until(() => label.GetComponent<UILabel>().color.a == 0f);
		PressGarage("BTN_ARMY");
		Until(() => army.gameObject.activeSelf && form.gameObject.activeSelf);
		form.Find("Input_ArmyName/Label").GetComponent<UILabel>().text = "Navy";
		form.Find("Input_ArmySlogan/Label").GetComponent<UILabel>().text = "Sail";
		int money = GameServer.i.myPlyData.money;
		Press(form.gameObject, "BTN_CREATE");
		Until(() => shown(0)() && members.childCount == 1);
		// Founding the group costs legionPrice from the server's data.
		Assert.Equal(money - server.data.legionPrice, GameServer.i.myPlyData.money);
		Assert.Equal(new[] { me }, Column(members, "field2"));
		// mate applies; the master opens the applicants, accepts mate, then kicks mate and disbands the group.
		bool applied = false;
		mate.onApplyJoinArmyGroupSuccess += r => applied = true;
		mate.ApplyJoinArmyGroup(GameServer.i.myPlyData.armygroupid);
		Until(() => applied);
		Press(army.gameObject, "Army List/UP/BUTTONS/BTN_MSG");
		Transform applicants = mine.Find("MemberApplyList/List/Grid");
		Until(() => shown(2)() && applicants.childCount == 1);
		confirm(applicants, "Item1");
		Until(() => shown(0)() && members.childCount == 2);
		Assert.Equal(new[] { me, "mate" }, Column(members, "field2"));
		confirm(members, "Item2");
		// Kicking mate clears mate's bJoinGroup; the master then confirms on its own row, which
		// disbands the group and brings back mode -1.
		Until(() => shown(0)() && members.childCount == 1 && !mate.myPlyData.bJoinGroup);
		confirm(members, "Item1");
		Until(() => shown(-1)() && !GameServer.i.myPlyData.bJoinGroup);
		// mate founds a group; the lobby's player applies from the list, is accepted and leaves.
		bool made = false, accepted = false;
		mate.onCreateArmyGroupSuccess += r => made = true;
		mate.onJoinArmyGroupSuccess += r => accepted = true;
		mate.CreateArmyGroup("Fleet", string.Empty, "Row");
		Until(() => made);
		Press(army.gameObject, "Army List/UP/BUTTONS/BTN_OTHERGROUP");
		Transform others = army.Find("Army List/DOWN/Fields_OtherGroup/_OFFSET/List/Grid");
		Until(() => shown(1)() && others.childCount == 1);
		Assert.Equal("Fleet", Text(others, "Item1/field2"));
		// Confirming on Fleet's row sends the application, and the screen drops back to mode -1
		// until mate accepts.
		confirm(others, "Item1");
		Until(() => shown(-1)());
		mate.JoinArmyGroup(mate.myPlyData.armygroupid, me);
		Until(() => accepted && GameServer.i.myPlyData.bJoinGroup);
		Press(army.gameObject, "Army List/UP/BUTTONS/BTN_MYGROUP");
		Until(() => shown(0)() && members.childCount == 2);
		// Item1 hides its field6 button and Item2 shows it; confirming on Item2 leaves the group.
		Assert.Equal(new[] { false, true }, Array.ConvertAll(new[] { "Item1", "Item2" }, r => members.Find(r + "/field6").gameObject.activeSelf));
		confirm(members, "Item2");
		Until(() => shown(-1)() && !GameServer.i.myPlyData.bJoinGroup);
		NoneFromInfo();
	}
}
