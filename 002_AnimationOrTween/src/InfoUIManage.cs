/*
 * Drives a set of info screens. ShowUI hides every screen in mInfoGos, records the chosen index,
 * fills that screen's labels and list grids from GameServer and DataMgr data, activates it and
 * sets the camera clear mode. The enum value is cast to int to index mInfoGos, so the list order
 * must follow UINFO_INDEX. The public mode fields pick which sub-panel a screen shows and must be
 * set before ShowUI runs. In the army group screen a row button opens a confirm frame through
 * BTN_MSG_ARMY_GROUP, which stores the row's key in temp1; BTN_MSG_CONFIRM then sends the matching
 * server request with that key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InfoUIManage : MonoBehaviour
{
	/// <summary>
	/// Pairs a screen root that is shown or hidden with the row prefab that its lists clone.
	/// </summary>
	[Serializable]
    public class Prefab
    {
        /// <summary>
        /// Root GameObject of one screen; HideAll deactivates it and LoadData activates it again.
        /// </summary>
        public GameObject target;
        /// <summary>
        /// Row template cloned for list screens; the army member list and the join request list use
        /// other templates instead.
        /// </summary>
        public GameObject prefab;
    }
    public enum UINFO_INDEX
    {
        U_INDEX_LOADING = 0,
        U_INDEX_GARAGE = 1,
        U_INDEX_MESH_DETAIL = 2,
        U_INDEX_RANKLIST = 3,
        U_INDEX_ZJRECORD = 4,
        U_INDEX_ARM_GROUP = 5,
    }
    public GameObject item_myarmygroup;
    public GameObject MsgFrame;

    /// <summary>
    /// Indexed by the int value of UINFO_INDEX, so entry 3 must be the rank list screen, entry 5
    /// the army group screen, and so on.
    /// </summary>
    public List<Prefab> mInfoGos;
    private UINFO_INDEX curSelect;

    /// <summary>
    /// 0 fills the personal ranking from mUserRank, 1 fills the group ranking from mTopArmy; other
    /// values only activate the screen.
    /// </summary>
    public int RankMode;
    /// <summary>
    /// 0 shows the fixed summary rows, 1 builds one row per tank from mTankZJ.
    /// </summary>
    public int ZJRecordMode;
    /// <summary>
    /// -1 shows the create panel, 0 the player's own group members, 1 the list of other groups, 2
    /// the join requests; the same value also decides what BTN_MSG_ARMY_GROUP and BTN_MSG_CONFIRM
    /// do.
    /// </summary>
    public int ArmyGroupMode;

    /// <summary>
    /// Set in Awake so other code can reach this component as InfoUIManage.i; if several instances
    /// exist, the last one to wake wins.
    /// </summary>
    public static InfoUIManage i;
    void Awake(){
        i=this;
    }
    /// <summary>
    /// Deactivates every screen root so that only the one LoadData turns on stays visible.
    /// </summary>
    void HideAll(){
        foreach(Prefab p in mInfoGos){
            p.target.SetActive(false);
        }
    }    
    /// <summary>
    /// Order matters here: curSelect must be set before LoadData, because LoadData reads curSelect
    /// rather than its argument to find the screen root.
    /// </summary>
    public void ShowUI(UINFO_INDEX uIndex){
        Debuger.LogError (uIndex.ToString());
		HideAll ();
		curSelect = uIndex;
        LoadData (curSelect);
        // The loading screen clears to a solid black background; every other screen clears depth
        // only, so whatever was drawn behind stays visible.
        if(uIndex==UINFO_INDEX.U_INDEX_LOADING){
            camera.backgroundColor=Color.black;
            camera.clearFlags=CameraClearFlags.SolidColor;
        } else {
            camera.backgroundColor=Color.black;
            camera.clearFlags=CameraClearFlags.Depth;
        }
    }
    /// <summary>
    /// Fills only the mesh detail, rank list, record and army group screens; garage and loading are
    /// just activated.
    /// </summary>
    private void LoadData(UINFO_INDEX uIndex){
        int tidx =(int) curSelect;
        GameObject tgo = mInfoGos [tidx].target;
        switch (uIndex) {
			case UINFO_INDEX.U_INDEX_MESH_DETAIL:
				LoadDataForMeshDetail (tgo.transform);
                break;
            case UINFO_INDEX.U_INDEX_RANKLIST:
                LoadDataForRankList(tgo.transform);
				break;
			case UINFO_INDEX.U_INDEX_ZJRECORD:
				LoadDataForZJRecord (tgo.transform);
				break;
			case UINFO_INDEX.U_INDEX_ARM_GROUP:
				LoadDataForArmyGroup (tgo.transform);
				break;
		}
		// Activation happens after filling, so a screen appears with its data already in place.
		tgo.SetActive (true);
    }
	/// <summary>
	/// Acts on temp1, which must first have been set by BTN_MSG_ARMY_GROUP under the same
	/// ArmyGroupMode.
	/// </summary>
	private void BTN_MSG_CONFIRM(){
		// Mode 0: a master who picked his own name dismisses the group, a master who picked
		// another name kicks that member, and a non-master leaves the group.
		if(ArmyGroupMode==0){
			if (GameServer.i.myPlyData.bMaster) {
				if (temp1.Equals (GameServer.i.myPlyData.name)) {
					GameServer.i.DeleteArmyGroup(GameServer.i.myPlyData.armygroupid);
				} else {
					GameServer.i.KickArmyGroup (GameServer.i.myPlyData.armygroupid, temp1);
				}
            } else {
                GameServer.i.ExitArmyGroup(GameServer.i.myPlyData.armygroupid);
            }
		} else if(ArmyGroupMode==1){			
			GameServer.i.ApplyJoinArmyGroup(temp1);
		} else if(ArmyGroupMode==2){
			GameServer.i.JoinArmyGroup(GameServer.i.myPlyData.armygroupid,temp1);
		}
		// After the request is sent, the loading screen replaces the current one.
		ShowUI(UINFO_INDEX.U_INDEX_LOADING);
	}
	/// <summary>
	/// Undoes BTN_MSG_ARMY_GROUP: hides the confirm frame and shows the sibling Army List panel
	/// again.
	/// </summary>
	private void BTN_MSG_CANCEL(){
		MsgFrame.SetActive (false);
		MsgFrame.transform.parent.Find ("Army List").gameObject.SetActive (true);	
	}
    /// <summary>
    /// Key of the row the player last clicked; it is shared between BTN_MSG_ARMY_GROUP, which
    /// writes it, and BTN_MSG_CONFIRM, which reads it.
    /// </summary>
    private string temp1 = string.Empty;
	/// <summary>
	/// Called through UIButtonMessage on a row's field6 button, with that button as go, so
	/// go.transform.parent is the row holding the field labels.
	/// </summary>
	private void BTN_MSG_ARMY_GROUP(GameObject go){
        Debug.LogError(go.name + "\t\t\t" + ArmyGroupMode);

        // Hides the list while the confirm frame is open; BTN_MSG_CANCEL reverses this.
        MsgFrame.transform.parent.Find("Army List").gameObject.SetActive(false);
		UILabel label_content = MsgFrame.transform.Find ("_OFFSET/Label_Content").GetComponent<UILabel>();
		if(ArmyGroupMode==0){
            // Mode 0 rows hold the member name in field2, which BTN_MSG_CONFIRM compares with the
            // player's own name.
            temp1 = go.transform.parent.Find("field2").GetComponent<UILabel>().text;
			
			if(GameServer.i.myPlyData.bMaster){
				if(GameServer.i.myPlyData.name.Equals(temp1)){
					// For a master, #name# is replaced with an empty string, so the dismiss and
					// kick texts show no name.
					label_content.text=DataMgr.lan.str("DismissArmy").Replace("#name#",string.Empty);
				}else{
					label_content.text=DataMgr.lan.str("TickMember").Replace("#name#",string.Empty);
				}
			} else {
                // The [ffa500]...[-] wrapper is NGUI colour markup that colours the inserted name.
                label_content.text = DataMgr.lan.str("ExitArmy").Replace("#name#", "[ffa500]" + temp1 + "[-]");
            }
		} else if(ArmyGroupMode==1){
			temp1 = go.transform.parent.Find("armygroupid").GetComponent<UILabel>().text;
			// The stored key is the group id, but the prompt shows the group name taken from
			// field2.
			label_content.text=DataMgr.lan.str("ApplyArmy").Replace("#name#","[ffa500]"+go.transform.parent.Find("field2").GetComponent<UILabel>().text+"[-]");
		} else if(ArmyGroupMode==2){
            temp1 = go.transform.parent.Find("field1").GetComponent<UILabel>().text;
			label_content.text=DataMgr.lan.str("AllowJoinArmy").Replace("#name#","[ffa500]"+temp1+"[-]");

        }
        MsgFrame.SetActive(true);
    }
	
    /// <summary>
    /// Reads the name and slogan from the current screen, so it only finds its fields while the
    /// army group screen is selected; an empty string goes as the middle argument.
    /// </summary>
    public void CreateArmyGroup(){
		int idx =(int) curSelect;
        Transform target = mInfoGos[idx].target.transform;
		Transform createFrame = target.Find("Army List/DOWN/Fields_MyGroup/Create Army");
		string name = createFrame.Find("Input_ArmyName/Label").GetComponent<UILabel>().text;
		string slogan = createFrame.Find("Input_ArmySlogan/Label").GetComponent<UILabel>().text;
		GameServer.i.CreateArmyGroup (name, string.Empty, slogan);
	}
	
	/// <summary>
	/// Switches the army group sub-panels according to ArmyGroupMode, then rebuilds the matching
	/// list grid.
	/// </summary>
	private void LoadDataForArmyGroup(Transform target){
		Transform grid =null;
        target.Find("Army List").gameObject.SetActive(true);
        target.Find("ArmyMsgTip").gameObject.SetActive(false);
		// Mode -1 shows only the create panel and leaves grid null, so the method returns before
		// any list is built.
		if(ArmyGroupMode==-1){
            target.Find("Army List/DOWN/Fields_MyGroup").gameObject.SetActive(true);
            target.Find("Army List/DOWN/Fields_MyGroup/Create Army").gameObject.SetActive(true);
			target.Find("Army List/DOWN/Fields_MyGroup/HaveArmygroup").gameObject.SetActive(false);
			target.Find("Army List/DOWN/Fields_MyGroup/MemberApplyList").gameObject.SetActive(false);            
            target.Find("Army List/DOWN/Fields_OtherGroup").gameObject.SetActive(false);
        }else if(ArmyGroupMode==0){
			target.Find("Army List/DOWN/Fields_MyGroup").gameObject.SetActive(true);
            target.Find("Army List/DOWN/Fields_MyGroup/Create Army").gameObject.SetActive(false);
            target.Find("Army List/DOWN/Fields_MyGroup/HaveArmygroup").gameObject.SetActive(true);
			target.Find("Army List/DOWN/Fields_MyGroup/MemberApplyList").gameObject.SetActive(false);           
            target.Find("Army List/DOWN/Fields_OtherGroup").gameObject.SetActive(false);
			grid = target.Find("Army List/DOWN/Fields_MyGroup/HaveArmygroup/List/Grid");         
			
		} else if(ArmyGroupMode==1){
			target.Find("Army List/DOWN/Fields_MyGroup").gameObject.SetActive(false);
			target.Find("Army List/DOWN/Fields_OtherGroup").gameObject.SetActive(true);
            grid = target.Find("Army List/DOWN/Fields_OtherGroup/_OFFSET/List/Grid");
        
        }else if(ArmyGroupMode==2){
			target.Find("Army List/DOWN/Fields_MyGroup").gameObject.SetActive(true);
            target.Find("Army List/DOWN/Fields_MyGroup/Create Army").gameObject.SetActive(false);
            target.Find("Army List/DOWN/Fields_MyGroup/HaveArmygroup").gameObject.SetActive(false);
			target.Find("Army List/DOWN/Fields_MyGroup/MemberApplyList").gameObject.SetActive(true);
			target.Find("Army List/DOWN/Fields_OtherGroup").gameObject.SetActive(false);
			grid = target.Find("Army List/DOWN/Fields_MyGroup/MemberApplyList/List/Grid");
            
        }
        // The top buttons are hidden in mode 2; in the other modes BTN_MSG shows only for a group
        // master viewing his own group.
        if(ArmyGroupMode==2){
            target.Find("Army List/UP/BUTTONS").gameObject.SetActive(false);
        } else {
            target.Find("Army List/UP/BUTTONS").gameObject.SetActive(true);
            if(ArmyGroupMode==0 && GameServer.i.myPlyData.bMaster){
                target.Find("Army List/UP/BUTTONS/BTN_MSG").gameObject.SetActive(true);
            }else{
                target.Find("Army List/UP/BUTTONS/BTN_MSG").gameObject.SetActive(false);
            }
        }
        // Reached with a null grid for mode -1 and for any mode value not handled above.
        if(null==grid){return;}
        if(ArmyGroupMode==0){
            // Destroy removes objects at the end of the frame, so childCount stays the same during
            // this loop and every old row gets cleared before new ones are added.
            for(int i=0;i<grid.childCount;i++){
                Destroy(grid.GetChild(i).gameObject);
            }
            ArrayList alist = GameServer.i.myPlyData.mMyArmyGroupInfo.mArmyMember;
            GameObject prefab=item_myarmygroup;
            int listCount = alist.Count;
            ArmyMember info = null;
            for(int i=0;i<listCount;i++){
                info = alist[i] as ArmyMember;	
                // Each clone is reparented to the grid and reset to unit scale, no rotation and
                // zero position; UIGrid then lays the rows out when repositionNow is set.
                GameObject tgo = Instantiate(prefab) as GameObject;
                tgo.name = "Item" + (i + 1);
                tgo.transform.parent = grid;
                tgo.transform.localScale = Vector3.one;
                tgo.transform.localRotation = Quaternion.identity;
                tgo.transform.localPosition = Vector3.zero;
            
                tgo.transform.Find("field1").GetComponent<UILabel>().text=info.NO.ToString();
                tgo.transform.Find("field2").GetComponent<UILabel>().text=info.name;
                tgo.transform.Find("field3").GetComponent<UILabel>().text=info.rank;
                tgo.transform.Find("field4").GetComponent<UILabel>().text=info.combatPower1.ToString("0");
                tgo.transform.Find("field5").GetComponent<UILabel>().text=info.allDamage.ToString("0");
            
                // The click message goes to the GameObject of the current UI camera, so the object
                // carrying this component must receive it for BTN_MSG_ARMY_GROUP to run.
                tgo.transform.Find("field6").GetComponent<UIButtonMessage>().target = UICamera.currentCamera.gameObject;
                tgo.transform.Find("field6").GetComponent<UIButtonMessage>().functionName = "BTN_MSG_ARMY_GROUP";
                // A non-master keeps the button only on his own row; a master keeps it on every
                // row, his own included.
                if(!GameServer.i.myPlyData.bMaster){
                    if(!info.name.Equals(GameServer.i.myPlyData.name)){
                        tgo.transform.Find("field6").gameObject.SetActive(false);
                    }
                }
            }
			grid.GetComponent<UIGrid>().repositionNow=true;
        } else if(ArmyGroupMode==1){
            for(int i=0;i<grid.childCount;i++){
                Destroy(grid.GetChild(i).gameObject);
            }
            ArrayList alist = GameServer.i.mArmyList;
            int tidx=(int) curSelect;
            GameObject prefab=mInfoGos[tidx].prefab;
            int listCount = alist.Count;
            TopArmyGroup info = null;
			// A player who already belongs to a group gets no apply button on any row.
			bool bHaveArmy = GameServer.i.myPlyData.bJoinGroup;
            for(int i=0;i<listCount;i++){
                info = alist[i] as TopArmyGroup;	
                GameObject tgo = Instantiate(prefab) as GameObject;
                tgo.name = "Item" + (i + 1);
                tgo.transform.parent = grid;
                tgo.transform.localScale = Vector3.one;
                tgo.transform.localRotation = Quaternion.identity;
                tgo.transform.localPosition = Vector3.zero;
                
				// Both field1 and field2 show the group name; BTN_MSG_ARMY_GROUP takes the prompt
				// text from field2 and the key from armygroupid.
				tgo.transform.Find("field1").GetComponent<UILabel>().text=info.name;
				tgo.transform.Find("field2").GetComponent<UILabel>().text=info.name;
				tgo.transform.Find("field3").GetComponent<UILabel>().text=info.master;
				tgo.transform.Find("field4").GetComponent<UILabel>().text=info.combatPower.ToString("0");
				tgo.transform.Find("field5").GetComponent<UILabel>().text=info.allDamages.ToString("0");
				tgo.transform.Find("armygroupid").GetComponent<UILabel>().text=info.groupId;
				if(bHaveArmy){
					tgo.transform.Find("field6").gameObject.SetActive(false);
				}else{
					tgo.transform.Find("field6").gameObject.SetActive(true);
					tgo.transform.Find("field6").GetComponent<UIButtonMessage>().target = UICamera.currentCamera.gameObject;
					tgo.transform.Find("field6").GetComponent<UIButtonMessage>().functionName = "BTN_MSG_ARMY_GROUP";
				}
            }
			grid.GetComponent<UIGrid>().repositionNow=true;
		} else if(ArmyGroupMode==2){
			for(int i=0;i<grid.childCount;i++){
				Destroy(grid.GetChild(i).gameObject);
			}
			ArrayList alist = GameServer.i.mApplyCurArmyGroupMemberList;
			// The row template for join requests is loaded from Resources on each rebuild instead
			// of coming from mInfoGos.
			GameObject prefab=Resources.Load("Prefabs/ArmyGroup/Item_MemberList") as GameObject;
			int listCount = alist.Count;
			ArmyMember info = null;
			for(int i=0;i<listCount;i++){
				info = alist[i] as ArmyMember;	
				GameObject tgo = Instantiate(prefab) as GameObject;
				tgo.name = "Item" + (i + 1);
				tgo.transform.parent = grid;
				tgo.transform.localScale = Vector3.one;
				tgo.transform.localRotation = Quaternion.identity;
				tgo.transform.localPosition = Vector3.zero;

				// Only the applicant name is filled; BTN_MSG_ARMY_GROUP reads it back from field1
				// as the key for JoinArmyGroup.
				tgo.transform.Find("field1").GetComponent<UILabel>().text=info.name;
				tgo.transform.Find("field6").GetComponent<UIButtonMessage>().target = UICamera.currentCamera.gameObject;
				tgo.transform.Find("field6").GetComponent<UIButtonMessage>().functionName = "BTN_MSG_ARMY_GROUP";
            }
            grid.GetComponent<UIGrid>().repositionNow = true;
        }
    }
    private void LoadDataForZJRecord(Transform target){
        // Mode 0 writes into fixed rows Item1 to Item10 that already exist under the grid, so
        // nothing is cloned or destroyed.
        if(ZJRecordMode==0){
            target.Find("DOWN/Fields/RankList1").gameObject.SetActive(true);
            target.Find("DOWN/Fields/RankList2").gameObject.SetActive(false);
            Transform grid = target.Find("DOWN/Fields/RankList1/List/Grid");
			GameRecord grd = GameServer.i.myPlyData.mGameRecord;
			
			grid.Find("Item1/value").GetComponent<UILabel>().text=grd.numOfGames.ToString();
			grid.Find("Item2/value").GetComponent<UILabel>().text=grd.compatPower.ToString();
			grid.Find("Item3/value").GetComponent<UILabel>().text=grd.rateOfWinning.ToString();
			grid.Find("Item4/value").GetComponent<UILabel>().text=grd.rateOfAlive.ToString();
			grid.Find("Item5/value").GetComponent<UILabel>().text=grd.allDamages.ToString();
			grid.Find("Item6/value").GetComponent<UILabel>().text=grd.avgDamage.ToString();
			grid.Find("Item7/value").GetComponent<UILabel>().text=grd.maxDamage.ToString();
			grid.Find("Item8/value").GetComponent<UILabel>().text=grd.allDestroys.ToString();
			grid.Find("Item9/value").GetComponent<UILabel>().text=grd.avgDestroy.ToString();
			grid.Find("Item10/value").GetComponent<UILabel>().text=grd.maxDestroy.ToString();
			grid.GetComponent<UIGrid>().repositionNow=true;
        } else if(ZJRecordMode==1){
            target.Find("DOWN/Fields/RankList1").gameObject.SetActive(false);
            target.Find("DOWN/Fields/RankList2").gameObject.SetActive(true);
            Transform grid = target.Find("DOWN/Fields/RankList2/List/Grid");
            for(int i=0;i<grid.childCount;i++){
                Destroy(grid.GetChild(i).gameObject);
            }
            ArrayList alist = GameServer.i.myPlyData.mGameRecord.mTankZJ;
            int tidx=(int) curSelect;
            GameObject prefab=mInfoGos[tidx].prefab;
            int listCount = alist.Count;
            TankRecord info = null;
            for(int i=0;i<listCount;i++){
				info = alist[i] as TankRecord;	
                GameObject tgo = Instantiate(prefab) as GameObject;
                tgo.name = "Item" + (i + 1);
                tgo.transform.parent = grid;
                tgo.transform.localScale = Vector3.one;
                tgo.transform.localRotation = Quaternion.identity;
                tgo.transform.localPosition = Vector3.zero;
                
				// field1 is the row's 1-based position in the list, not a value taken from the
				// record.
				tgo.transform.Find("field1").GetComponent<UILabel>().text=(i+1).ToString();
                // The tank's display name is a language string keyed by "propname" followed by its
                // id.
                tgo.transform.Find("field2").GetComponent<UILabel>().text=DataMgr.lan.str("propname"+info.id);
				tgo.transform.Find("field3").GetComponent<UILabel>().text=info.numOfBattle.ToString();
				tgo.transform.Find("field4").GetComponent<UILabel>().text=info.winRate.ToString("0");
				tgo.transform.Find("field5").GetComponent<UILabel>().text=info.avgDamage.ToString("0");
				tgo.transform.Find("field6").GetComponent<UILabel>().text=info.avgDestroy.ToString("0");
            }
            grid.GetComponent<UIGrid>().repositionNow = true;
        }
    }
	
	/// <summary>
	/// Shows GameServer.i.curTankAtts, so that value must be set before this runs; it is public, so
	/// it can also be called outside ShowUI.
	/// </summary>
	public void LoadDataForMeshDetail(Transform target){
		Transform tstatus = target.Find ("Nor/_STATUS");
		TankAtts atts = GameServer.i.curTankAtts;
        target.Find("Label_Des").GetComponent<UILabel>().text = DataMgr.lan.str("propdesc" + atts.tankid);
        target.Find("Label_Title").GetComponent<UILabel>().text = DataMgr.lan.str("propname" + atts.tankid);
        // Armour per side is derived from the front value: with arm 200, the labels read back 100,
        // front 200, left and right 140, each rounded to a whole number by the "0" format.
        tstatus.Find("Label_ARM_Back").GetComponent<UILabel>().text = (atts.arm*0.5f).ToString("0");
		tstatus.Find("Label_ARM_For").GetComponent<UILabel>().text = atts.arm.ToString("0");
		tstatus.Find("Label_ARM_Left").GetComponent<UILabel>().text = (atts.arm * 0.7f).ToString("0");
		tstatus.Find("Label_ARM_Right").GetComponent<UILabel>().text = (atts.arm * 0.7f).ToString("0");
		tstatus.Find("Label_Damage").GetComponent<UILabel>().text = atts.dmg.ToString("0");
		tstatus.Find("Label_Speed").GetComponent<UILabel>().text = atts.speed.ToString("0");
        tstatus.Find("Label_MeshId").GetComponent<UILabel>().text = atts.tankid.ToString("0");
        target.Find("Sprite_Icon").GetComponent<UISprite>().spriteName = "warship" + atts.tankid;
        // The hundreds digit of the id picks the flag sprite: with tankid 1403, 1403 / 100 is 14
        // and 14 % 10 is 4, giving "gb"; digits 2, 3 and 6 to 9 leave the sprite unchanged.
        int country = (atts.tankid / 100) % 10;
        if (country == 0){
            target.Find("Sprite_Cty").GetComponent<UISprite>().spriteName = "gm";
        } else if (country == 1) {
            target.Find("Sprite_Cty").GetComponent<UISprite>().spriteName = "us";
        }else if (country == 4){
            target.Find("Sprite_Cty").GetComponent<UISprite>().spriteName = "gb";
        }else if (country == 5){
            target.Find("Sprite_Cty").GetComponent<UISprite>().spriteName = "jp";
        }
        Transform tvalue = target.Find("Pargmas/_STATUS/Value");
        tvalue.Find("Label_VALUE1").GetComponent<UILabel>().text = atts.hp.ToString("0");
        tvalue.Find("Label_VALUE2").GetComponent<UILabel>().text = atts.dmg.ToString("0");
        tvalue.Find("Label_VALUE3").GetComponent<UILabel>().text = atts.arm.ToString("0");
        tvalue.Find("Label_VALUE4").GetComponent<UILabel>().text = atts.speed.ToString("0");
        tvalue.Find("Label_VALUE5").GetComponent<UILabel>().text = atts.jc.ToString("0");
        Debuger.LogError(DataManager.i.strTip + "\t\t2");
        // The strTip value decides which single button stays visible; with any other value the
        // buttons keep their previous state.
        if (DataManager.i.strTip == "ShowEquipMeshAttr") {
            target.Find("Nor/BUTONS/BTN1").gameObject.SetActive(true);
            target.Find("Nor/BUTONS/BTN2").gameObject.SetActive(false);
            target.Find("Nor/BUTONS/BTN3").gameObject.SetActive(false);
        } else if(DataManager.i.strTip == "ShowCheckedMeshAttr"){            
            // BTN2 is shown for a tank other than the player's current mesh, BTN3 when it is that
            // same mesh.
            if (atts.tankid != GameServer.i.myPlyData.tmpl.meshID) {
                target.Find("Nor/BUTONS/BTN1").gameObject.SetActive(false);
                target.Find("Nor/BUTONS/BTN2").gameObject.SetActive(true);
                target.Find("Nor/BUTONS/BTN3").gameObject.SetActive(false);

            } else {
                target.Find("Nor/BUTONS/BTN1").gameObject.SetActive(false);
                target.Find("Nor/BUTONS/BTN2").gameObject.SetActive(false);
                target.Find("Nor/BUTONS/BTN3").gameObject.SetActive(true);
            }
		}

	}
	/// <summary>
	/// Mode 0 rebuilds the personal ranking, mode 1 the group ranking; each clears the grid, clones
	/// the screen's prefab once per entry, and numbers the rows from 1 in list order.
	/// </summary>
	private void LoadDataForRankList(Transform target){
        if(RankMode==0){
            target.Find("DOWN/Fields/Rank2_Group").gameObject.SetActive(false);
            target.Find("DOWN/Fields/Rank1_Person").gameObject.SetActive(true);
            Transform grid = target.Find("DOWN/Fields/Rank1_Person/List/Grid");
            for(int i=0;i<grid.childCount;i++){
                Destroy(grid.GetChild(i).gameObject);
            }
            ArrayList alist = GameServer.i.mUserRank;
            int tidx=(int) curSelect;
            GameObject prefab=mInfoGos[tidx].prefab;
            int listCount = alist.Count;
            PlayerInfo info = null;
            for(int i=0;i<listCount;i++){
                info = alist[i] as PlayerInfo;	
                GameObject tgo = Instantiate(prefab) as GameObject;
                tgo.name = "Item" + (i + 1);
                tgo.transform.parent = grid;
                tgo.transform.localScale = Vector3.one;
                tgo.transform.localRotation = Quaternion.identity;
                tgo.transform.localPosition = Vector3.zero;
                
                tgo.transform.Find("field1").GetComponent<UILabel>().text=(i+1).ToString();
                tgo.transform.Find("field2").GetComponent<UILabel>().text=info.country;
                tgo.transform.Find("field3").GetComponent<UILabel>().text=info.userName;
                tgo.transform.Find("field4").GetComponent<UILabel>().text=info.combatPower.ToString("0");
                tgo.transform.Find("field5").GetComponent<UILabel>().text=info.weekDamage.ToString("0");
                tgo.transform.Find("field6").GetComponent<UILabel>().text=info.weekDestroy.ToString("0");
            }
            grid.GetComponent<UIGrid>().repositionNow = true;
        } else if(RankMode==1){
            target.Find("DOWN/Fields/Rank2_Group").gameObject.SetActive(true);
            target.Find("DOWN/Fields/Rank1_Person").gameObject.SetActive(false);
            Transform grid = target.Find("DOWN/Fields/Rank2_Group/List/Grid");
            for(int i=0;i<grid.childCount;i++){
                Destroy(grid.GetChild(i).gameObject);
            }
            ArrayList alist = GameServer.i.mTopArmy;
            int tidx=(int) curSelect;
            GameObject prefab=mInfoGos[tidx].prefab;
            int listCount = alist.Count;
            TopArmyGroup info = null;
            for(int i=0;i<listCount;i++){
                info = alist[i] as TopArmyGroup;	
                GameObject tgo = Instantiate(prefab) as GameObject;
                tgo.name = "Item" + (i + 1);
                tgo.transform.parent = grid;
                tgo.transform.localScale = Vector3.one;
                tgo.transform.localRotation = Quaternion.identity;
                tgo.transform.localPosition = Vector3.zero;
                
				tgo.transform.Find("field1").GetComponent<UILabel>().text=(i+1).ToString();
                tgo.transform.Find("field2").GetComponent<UILabel>().text=info.name;
                tgo.transform.Find("field3").GetComponent<UILabel>().text=info.master;
                tgo.transform.Find("field4").GetComponent<UILabel>().text=info.combatPower.ToString("0");
                tgo.transform.Find("field5").GetComponent<UILabel>().text=info.allDamages.ToString("0");
                tgo.transform.Find("field6").GetComponent<UILabel>().text=info.allDestroys.ToString("0");
            }
            grid.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
