/*
 * Acts as the menu's screen switcher and data binder. ShowUI hides every screen in mUIList, turns
 * on the one whose position equals the UIINDEX value, and calls LoadData to fill it from
 * GameServer data. The garage path sorts owned slots into lists in refreshMyItems, then rebuilds
 * the equipped, aura and ship lists and the status bars. The shop path filters server items by
 * shop kind and country, opens a second prompt and sends buys to requestShopBuy or MenuUI
 * recharge. Settings, notice and research panels are instantiated from Resources on first use and
 * wired to the UI camera by handler name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds no data of its own beyond lists and selection state. mUIList, mShopInfo, gameServer and
/// the prefabs are never created here, so they must be assigned before ShowUI or any shop call
/// runs.
/// </summary>
public class DataManager : MonoBehaviour
{	
    #region 游戏公共数据
    /// <summary>
    /// Indexed everywhere by casting a UIINDEX to int, so the list order must match the enum: entry
    /// n is the screen for the enum value n.
    /// </summary>
    public List<UIDesc> mUIList;
    #endregion

    #region 商店相关
    /// <summary>
    /// Chosen shop kind, set by SelectShop and CloseMessageInfo. ShowSecPromp and CloseSecPromp use
    /// it as an index into mShopInfo, and LoadData passes it to LoadDataForShop when the shop
    /// screen opens.
    /// </summary>
    public SHOPTYPE curShopType;
    /// <summary>
    /// Indexed by (int)SHOPTYPE in LoadDataForShop and ShowSecPromp; CloseSecPromp uses the last
    /// entry for the money exchange.
    /// </summary>
    public ShopInfo[] mShopInfo;
    #endregion

    #region 相当于管理器
    /// <summary>
    /// Set in Awake to the running component; other code reaches this manager through it, and
    /// BuyGoods calls ShowBuyMsg through it.
    /// </summary>
    public static DataManager i;
    /// <summary>
    /// LoadData returns early when this is null, but the other methods dereference it without a
    /// check.
    /// </summary>
    public GameServer gameServer;
    #endregion

    #region 游戏车库数据
    /// <summary>
    /// Shown by LoadData only while the server reports online, and hidden otherwise.
    /// </summary>
    public GameObject MutiGarage;
    /// <summary>
    /// Owned auras that are not equipped; they fill the scrolling aura list in refreahMySlots.
    /// </summary>
    public List<SlotItem> mAuraSlots;
    /// <summary>
    /// Every owned ship, equipped or not, in server slot order; UseNextWarship and UsePreWarship
    /// step through this order.
    /// </summary>
    public List<SlotItem> mWarshipSlots ;
    /// <summary>
    /// Owned drivers, filled by refreshMyItems.
    /// </summary>
    public List<SlotItem> mDrivers ;
    /// <summary>
    /// Owned skins; refreahMySlots lists them after the ships in the same scroll table.
    /// </summary>
    public List<SlotItem> mSkins;
    /// <summary>
    /// Equipped auras. refreahMySlots has only Item1 to Item3 to show them, and itemUseTrue refuses
    /// a fourth, so this holds at most three.
    /// </summary>
    public List<SlotItem> mSlots;
    
    /// <summary>
    /// Prefab cloned once per entry of mAuraSlots in the aura list.
    /// </summary>
    public GameObject slotPrefabs;
    /// <summary>
    /// Prefab cloned once per owned ship or skin in the warship list.
    /// </summary>
    public GameObject warshipPrefabs;

    /// <summary>
    /// Screen last passed to ShowUI. It is written before LoadData runs, so the loaders that index
    /// mUIList by it reach the screen being opened.
    /// </summary>
    public UIINDEX curUIINDEX;
    #endregion

    #region notice
    /// <summary>
    /// Which notice list LoadForNotice shows, set by LoadDataForNotice.
    /// </summary>
    public NOTICE curNotice;
    #endregion

    /// <summary>
    /// Country whose ships the shop and the garage picker list; its int value is also the position
    /// read from the semicolon list in buytanklevel.
    /// </summary>
    public CTRYFORSHOP curSelectCtry;

    /// <summary>
    /// Shop entry chosen in ShowSecPromp and read by BuyGoods; CloseSecPromp sets it back to null.
    /// </summary>
    private ItemInfo curSelectItem;
    /// <summary>
    /// Quantity sent with requestShopBuy; ship purchases and CloseMessageInfo reset it to 1.
    /// </summary>
    public int buyNum=1;
    public string strTip;

    /// <summary>
    /// Screen that CloseMessageInfo returns to; ShowBuyMsg sets it to the shop,
    /// ShowLoginOrRegisterMsg to the login screen.
    /// </summary>
    private UIINDEX tarUIIndex=UIINDEX.U_INDEX_SHOP;

    #region message...
    /// <summary>
    /// Runs before any Start, so i is in place before other components look it up in their own
    /// Start.
    /// </summary>
    void Awake() 
    {
        i=this;
    }
    #endregion

    #region unity lifecycle
    /// <summary>
    /// The item lists are created here, so refreshMyItems and the garage loaders must not run
    /// before this Start.
    /// </summary>
    void Start() 
    {
        mAuraSlots = new List<SlotItem>();
        mWarshipSlots  = new List<SlotItem>();
        mDrivers       = new List<SlotItem>();
        mSkins =new List<SlotItem>();
        mSlots =new List<SlotItem>();
    }
    #endregion

    #region hide all the GUI
    /// <summary>
    /// Deactivates every screen root; a null ui in any entry would stop the loop with an exception.
    /// </summary>
    void HideAll() 
    {
        foreach(UIDesc node in mUIList)
        {
            node.ui.SetActive(false);
        }
    }
    #endregion

    #region show some GUI
    /// <summary>
    /// Shows one screen by enum value, records it, and loads its data. LoadData may call ShowUI
    /// again, as the garage does when the player has not signed in today.
    /// </summary>
    public void ShowUI(UIINDEX uid) 
    {
        // Hiding first makes the new screen the only one active.
        HideAll();
        Debuger.LogError("SHOWUI\t\t"+uid);
        // Recorded before the index check, so curUIINDEX changes even when no screen exists at
        // that position.
        curUIINDEX=uid;
        int index=(int)uid;
        // An enum value past the end of mUIList shows nothing and loads nothing, but the camera
        // setting below still runs.
        if(index < this.mUIList.Count) {
            mUIList[index].ui.SetActive(true);
            LoadData(uid);
        }
        // On the init screen the Camera on this object clears to solid black; on every other
        // screen it clears depth only, so whatever rendered earlier in the frame stays visible
        // behind the UI.
        if(uid== UIINDEX.U_INDEX_INIT)
        {
            camera.backgroundColor=Color.black;
            camera.clearFlags=CameraClearFlags.Color;
        }
        else
        {
            camera.backgroundColor=Color.black;
            camera.clearFlags=CameraClearFlags.Depth;
        }
    }
    #endregion

    #region...
    /// <summary>
    /// Fills the screen just shown; values with no case here only get shown.
    /// </summary>
    private void LoadData(UIINDEX uIndex) 
    {
        // Without a server there is nothing to load, so the screen stays as its prefab left it.
        if(null==this.gameServer)return;
        Debuger.LogError(uIndex.ToString()+"\t\t\tLoadData");
        switch(uIndex) 
        {
            case UIINDEX.U_INDEX_GARAGE:
                // Offline, the multiplayer garage root is hidden and no status is loaded.
                if(gameServer.online) {
                    this.MutiGarage.SetActive(true);
                    Debuger.LogError("LoadData\t"+uIndex.ToString()+"\t\t\t"+gameServer.myPlyData.iSigned+"\t\t"+Time.time);
                    // iSigned equal to 1 means today's sign-in is done and the garage status
                    // loads; any other value opens the sign-in screen instead.
                    if(gameServer.myPlyData.iSigned==1)
                    {
                        LoadDataForGarageStatus();
                    }
                    else
                    {
                        // ShowUI sets curUIINDEX to the sign-in screen before UpdateDataForSignUI
                        // runs, which reads its root through curUIINDEX; the nested LoadData finds
                        // no case for that screen and does nothing.
                        ShowUI(UIINDEX.U_INDEX_SIGNUI);//显示签到界面
                        UpdateDataForSignUI();
                    }
                }
                else
                {
                    this.MutiGarage.SetActive(false);    
                }
                break;
            case UIINDEX.U_INDEX_SHOP:
            // Filtering by country reads the curSelectCtry field inside LoadDataForShop.
            LoadDataForShop(curShopType,CTRYFORSHOP.Germany);
                break;
            case UIINDEX.U_INDEX_USERINFO:
                LoadDataForUserInfo();
                break;
            case UIINDEX.U_INDEX_LOGIN:
                LoadDataForLoginUI();
                break;
            case UIINDEX.U_INDEX_SETTINGUI:
                ShowSettingUI();
                break;
        }
    }
    #endregion

    #region setting gui
    /// <summary>
    /// Builds or reuses the settings panel under the current screen's _OFFSET node, wires its
    /// controls to handlers on the UI camera by name, then syncs it with the config. It is created
    /// once and named SettingUI, so later calls find it, and the checkbox handlers find it by
    /// GameObject.Find.
    /// </summary>
    private void ShowSettingUI()
    {
        // Uses curUIINDEX, so the settings panel belongs to whichever screen was last shown.
        Transform contaner=mUIList[(int)curUIINDEX].ui.transform;
        Transform tmp=contaner.Find("_OFFSET/SettingUI");
        // A missing panel is loaded from Resources and reset to the parent's local origin, scale
        // and rotation so it lines up with the screen.
        if(null==tmp)
        {
            tmp=(Instantiate(Resources.Load("Prefabs/Setting/SettingUI") as GameObject)as GameObject).transform;
            tmp.name="SettingUI";
            tmp.parent           =contaner.Find("_OFFSET");
            tmp.localPosition    =Vector3.zero;
            tmp.localScale       =Vector3.one;
            tmp.localRotation    =Quaternion.identity;
        }
        // Each checkbox sends its change to a named method on the active UI camera's object; the
        // wiring is redone on every call, so it follows whichever camera is current.
        tmp.Find("_OFFSET/Music/Line1/Checkbox").GetComponent<UICheckbox>().eventReceiver= 
        UICamera.currentCamera.gameObject;
        tmp.Find("_OFFSET/Music/Line1/Checkbox").GetComponent<UICheckbox>().functionName="ON_LINE1_CheckBoxChange";
        tmp.Find("_OFFSET/Music/Line2/Checkbox").GetComponent<UICheckbox>().eventReceiver= 
        UICamera.currentCamera.gameObject;
        tmp.Find("_OFFSET/Music/Line2/Checkbox").GetComponent<UICheckbox>().functionName="ON_LINE2_CheckBoxChange";
        tmp.Find("_OFFSET/Music/Line3/Checkbox").GetComponent<UICheckbox>().eventReceiver= 
        UICamera.currentCamera.gameObject;
        tmp.Find("_OFFSET/Music/Line3/Checkbox").GetComponent<UICheckbox>().functionName="ON_LINE3_CheckBoxChange";

        // startsChecked carries the config's on or off state into each checkbox.
        ConfigParser cfg=this.gameServer.cfg;
        tmp.Find("_OFFSET/Music/Line1/Checkbox").GetComponent<UICheckbox>().startsChecked=cfg.bOpenMusic;
        tmp.Find("_OFFSET/Music/Line2/Checkbox").GetComponent<UICheckbox>().startsChecked=cfg.bOpenGarageMusic;
        tmp.Find("_OFFSET/Music/Line3/Checkbox").GetComponent<UICheckbox>().startsChecked=cfg.bOpenSound;

        // Slider changes go to ON_SETTING_SLIDER1 to 3_CHANGE, which write volumes back into the
        // config.
        tmp.Find("_OFFSET/Music/Line1/Slider").GetComponent<UISlider>().eventReceiver=
        UICamera.currentCamera.gameObject;
        tmp.Find("_OFFSET/Music/Line1/Slider").GetComponent<UISlider>().functionName="ON_SETTING_SLIDER1_CHANGE";
        tmp.Find("_OFFSET/Music/Line2/Slider").GetComponent<UISlider>().eventReceiver=
        UICamera.currentCamera.gameObject;
        tmp.Find("_OFFSET/Music/Line2/Slider").GetComponent<UISlider>().functionName="ON_SETTING_SLIDER2_CHANGE";
        tmp.Find("_OFFSET/Music/Line3/Slider").GetComponent<UISlider>().eventReceiver=
        UICamera.currentCamera.gameObject;
        tmp.Find("_OFFSET/Music/Line3/Slider").GetComponent<UISlider>().functionName="ON_SETTING_SLIDER3_CHANGE";

        // Cancel and Confirm send their messages to the current UI camera's object, under the
        // names shown.
        tmp.transform.Find("_OFFSET/BUTTONS/BTN_Cancel"	).GetComponent<UIButtonMessage>().functionName="HideSettingUI";
        tmp.transform.Find("_OFFSET/BUTTONS/BTN_Cancel"	).GetComponent<UIButtonMessage>().target          =UICamera.currentCamera.gameObject;
        tmp.transform.Find("_OFFSET/BUTTONS/BTN_Confirm").GetComponent<UIButtonMessage>().functionName    ="ON_BUTTON_CLICKED_SETTING_CONFIRM_HANDLER";
        tmp.transform.Find("_OFFSET/BUTTONS/BTN_Confirm").GetComponent<UIButtonMessage>().target          =UICamera.currentCamera.gameObject ;

        // The second button under Other sends the return-to-login message.
        tmp.transform.Find("_OFFSET/Other/BUTTONS/BTN_2").GetComponent<UIButtonMessage>().functionName	   ="ON_BTN_SETTING_BACK_TO_LOGIN_UI_HANDLER";
        tmp.transform.Find("_OFFSET/Other/BUTTONS/BTN_2").GetComponent<UIButtonMessage>().target	   =UICamera.currentCamera.gameObject;

        // Runs before the panel is shown, so sliders and checkmarks already match the config when
        // it appears.
        this.ResetSettingUIValue();
        contaner.gameObject.SetActive(true);
        tmp  .gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors the three config switches onto the settings panel: a switch that is on enables its
    /// slider and makes its checkmark opaque, one that is off disables the slider and makes the
    /// mark fully transparent, keeping the mark's other colour channels. It then copies the three
    /// volumes into the sliders. The panel must already exist under the current screen.
    /// </summary>
    private void ResetSettingUIValue()
    {
        Transform contaner=mUIList[(int)curUIINDEX].ui.transform;
        Transform rt      =contaner.Find("_OFFSET/SettingUI");
        ConfigParser cfg=this.gameServer.cfg;
        // Alpha 1 shows the checkmark and alpha 0 hides it, without turning its object off.
        if(cfg.bOpenMusic)
        {
            rt.Find("_OFFSET/Music/Line1/Slider").GetComponent<UISlider>().enabled=true;
            UISprite mark=rt.Find("_OFFSET/Music/Line1/Checkbox/Checkmark").GetComponent<UISprite>();
            Color color=mark.color;
            color.a=1.0f;
            mark.color=color;
        }
        else
        {
            rt.Find("_OFFSET/Music/Line1/Slider").GetComponent<UISlider>().enabled=false;
            UISprite mark=rt.Find("_OFFSET/Music/Line1/Checkbox/Checkmark").GetComponent<UISprite>();
            Color color=mark.color;
            color.a=0f;
            mark.color=color;
        }
        if(cfg.bOpenGarageMusic)
        {
            rt.Find("_OFFSET/Music/Line2/Slider").GetComponent<UISlider>().enabled=true;
            UISprite mark=rt.Find("_OFFSET/Music/Line2/Checkbox/Checkmark").GetComponent<UISprite>();
            Color color=mark.color;
            color.a=1.0f;
            mark.color=color;
        }
        else
        {
            rt.Find("_OFFSET/Music/Line2/Slider").GetComponent<UISlider>().enabled=false;
            UISprite mark=rt.Find("_OFFSET/Music/Line2/Checkbox/Checkmark").GetComponent<UISprite>();
            Color color=mark.color;
            color.a=0f;
            mark.color=color;
        }
        if(cfg.bOpenSound)
        {
            rt.Find("_OFFSET/Music/Line3/Slider").GetComponent<UISlider>().enabled=true;
            UISprite mark=rt.Find("_OFFSET/Music/Line3/Checkbox/Checkmark").GetComponent<UISprite>();
            Color color=mark.color;
            color.a=1.0f;
            mark.color=color;
        }
        else
        {
            rt.Find("_OFFSET/Music/Line3/Slider").GetComponent<UISlider>().enabled=false;
            UISprite mark=rt.Find("_OFFSET/Music/Line3/Checkbox/Checkmark").GetComponent<UISprite>();
            Color color=mark.color;
            color.a=0f;
            mark.color=color;
        }
        // Slider values are set on every call, so they show the config even after a slider was
        // disabled.
        rt.Find("_OFFSET/Music/Line1/Slider").GetComponent<UISlider>().sliderValue=cfg.musicVolume;
        rt.Find("_OFFSET/Music/Line2/Slider").GetComponent<UISlider>().sliderValue=cfg.musicVolumeOfGarage;
        rt.Find("_OFFSET/Music/Line3/Slider").GetComponent<UISlider>().sliderValue=cfg.soundVolume;
    }

    /// <summary>
    /// Handler for the first checkbox. The slider and thumb colliders follow the new state, so a
    /// switched-off line cannot be dragged; the config is updated before ResetSettingUIValue reads
    /// it.
    /// </summary>
    void ON_LINE1_CheckBoxChange(bool bTrue)
    {
        GameObject settingObj= GameObject.Find("SettingUI");
        settingObj.transform.Find("_OFFSET/Music/Line1/Slider").GetComponent<BoxCollider>().enabled=bTrue;
        settingObj.transform.Find("_OFFSET/Music/Line1/Slider/Thumb").GetComponent<BoxCollider>().enabled=bTrue;
        // This line only writes the flag; no music is started or stopped here.
        this.gameServer.cfg.bOpenMusic=bTrue;

        ResetSettingUIValue();
    }

    /// <summary>
    /// Second checkbox: besides the config flag it starts or stops MenuUI's background music right
    /// away.
    /// </summary>
    void ON_LINE2_CheckBoxChange(bool bTrue)
    {
        GameObject settingObj= GameObject.Find("SettingUI");
        settingObj.transform.Find("_OFFSET/Music/Line2/Slider").GetComponent<BoxCollider>().enabled=bTrue;
        settingObj.transform.Find("_OFFSET/Music/Line2/Slider/Thumb").GetComponent<BoxCollider>().enabled=bTrue;
        this.gameServer.cfg.bOpenGarageMusic=bTrue;
        // isPlaying is checked first so an already playing track is not restarted and a stopped
        // one is not stopped again.
        if(bTrue)
        {
            if(!MenuUI.i.bgMusic.isPlaying)
            {
                MenuUI.i.bgMusic.Play();
            }
        }
        else
        {
            if(MenuUI.i.bgMusic.isPlaying)
            {
                MenuUI.i.bgMusic.Stop();
            }
        }
        ResetSettingUIValue();
    }

    /// <summary>
    /// Third checkbox: updates only the collider state and the config flag.
    /// </summary>
    void ON_LINE3_CheckBoxChange(bool bTrue)
    {
        GameObject settingObj= GameObject.Find("SettingUI");
        settingObj.transform.Find("_OFFSET/Music/Line3/Slider").GetComponent<BoxCollider>().enabled=bTrue;
        settingObj.transform.Find("_OFFSET/Music/Line3/Slider/Thumb").GetComponent<BoxCollider>().enabled=bTrue;
        this.gameServer.cfg.bOpenSound=bTrue;
        ResetSettingUIValue();
    }

    /// <summary>
    /// Writes the first volume to the config only; nothing plays with it here.
    /// </summary>
    void ON_SETTING_SLIDER1_CHANGE(float v)
    {
        this.gameServer.cfg.musicVolume=v;
    }

    /// <summary>
    /// The second volume is also applied at once to the background music source.
    /// </summary>
    void ON_SETTING_SLIDER2_CHANGE(float v)
    {
        this.gameServer.cfg.musicVolumeOfGarage=v;
        MenuUI.i.bgMusic.volume=v;
    }

    /// <summary>
    /// Writes the third volume to the config only.
    /// </summary>
    void ON_SETTING_SLIDER3_CHANGE(float v)
    {
        this.gameServer.cfg.soundVolume=v;
    }
    #endregion

    /// <summary>
    /// Clears the name and both password labels on the login and register panels, then leaves the
    /// login panel open and the register panel hidden.
    /// </summary>
    private void LoadDataForLoginUI()
    {

        int index=(int)UIINDEX.U_INDEX_LOGIN;
        Transform rootTrans=this.mUIList[index].ui.transform;	

        rootTrans.transform.Find("_OFFSET/USERINFO_LOGIN/Input_Name/Label").GetComponent<UILabel>().text=string.Empty;
        rootTrans.transform.Find("_OFFSET/USERINFO_LOGIN/Input_Password/Label").GetComponent<UILabel>().text=string.Empty;
        rootTrans.transform.Find("_OFFSET/USERINFO_REGISTER/Input_Name/Label").GetComponent<UILabel>().text=string.Empty;
        rootTrans.transform.Find("_OFFSET/USERINFO_REGISTER/Input_Password/Label").GetComponent<UILabel>().text=string.Empty;
        rootTrans.transform.Find("_OFFSET/USERINFO_REGISTER/Input_Password2/Label").GetComponent<UILabel>().text=string.Empty;
        // Whatever panel was open last time, the screen always reopens on login.
        rootTrans.transform.Find("_OFFSET/USERINFO_LOGIN"   ).gameObject.SetActive(true);
        rootTrans.transform.Find("_OFFSET/USERINFO_REGISTER").gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the current screen's _OFFSET content, shows its _RESULT panel and runs a two-second
    /// colour tween on _RIGHTI toward the tween's own target colour. When the tween ends it calls
    /// ShowGarageAfterSignSuccess on the UI camera's object.
    /// </summary>
    public void SignUpSuccess(string msg)
    {
        int index=(int)curUIINDEX;
        this.mUIList[index].ui.transform.Find("_OFFSET").gameObject.SetActive(false);
        GameObject resultpanle=this.mUIList[index].ui.transform.Find("_RESULT").gameObject;
        resultpanle.SetActive(true);

        TweenColor tween=resultpanle.transform.Find("_RIGHTI").GetComponent<TweenColor>();
        // Begin restarts the tween from the current colour; the receiver and callback set just
        // after take effect when it finishes.
        TweenColor.Begin(tween.gameObject, 2.0f, tween.to);
        tween.from.a=1.0f;
        tween.eventReceiver=UICamera.currentCamera.gameObject;
        tween.callWhenFinished="ShowGarageAfterSignSuccess";
    }

    //sent after sign in success
    void ShowGarageAfterSignSuccess()
    {
        // Reached by name from the tween's callWhenFinished, so the method name must match that
        // string.
        ShowUI(UIINDEX.U_INDEX_GARAGE);
    }

    /// <summary>
    /// Fills the sign-in screen from the number of days already signed (nays): Item2 to Item4 show
    /// the rewards for days, days+1 and days+2, and Item1 shows the day before. Example with 2 days
    /// signed and 7 rewards: Item2 to Item4 take rewards 2, 3 and 4, and Item1 takes reward 1; with
    /// 6 signed, Item2 takes reward 6 and Item3 and Item4 keep what they showed before.
    /// </summary>
    private void UpdateDataForSignUI()
    {
        // curUIINDEX is the sign-in screen here because LoadData called ShowUI for it first.
        int index=(int)curUIINDEX;
        Transform rootTrans=this.mUIList[index].ui.transform.Find("_OFFSET");
        // Hides any leftover result panel from an earlier success, so the reward list is what
        // shows.
        rootTrans.parent.Find("_RESULT").gameObject.SetActive(false);
        rootTrans.gameObject.SetActive(true);
        Transform itemsTrans=rootTrans.Find("_DOWN/_OFFSET/ITEMS");

        PlayerNetData p=gameServer.myPlyData;
        int days=p.nays;

        // The day shown counts from 1: 0 days signed reads as the first day.
        rootTrans.Find("Label_Day").GetComponent<UILabel>().text=DataMgr.lan.str("Order")+(days+1)+DataMgr.lan.str("daystring");

        List<DaySignedItem> signedItems=gameServer.mDaySignedItems;

        for(int i=0;i<3;i++)
        {
            // Rewards past the end of the list leave that item as it was, without clearing it.
            if(days+i>= signedItems.Count)continue;
            Transform t=itemsTrans.transform.Find("Item"+(i+2));

            // Reward type comes from two strings: mesh "0" with driver "0" is a coin, mesh "0"
            // with another driver is a driver, and any other mesh is a ship.
            if(signedItems[i+days].mesh.Equals("0"))
            {
                if(!signedItems[i+days].driver.Equals("0"))
                {
                    t.Find("_ICON_MESH").gameObject.SetActive(false);
                    // int.Parse throws on a driver string that is not a number.
                    int driverid=int.Parse(signedItems[i+days].driver);
                    // Driver ids fall in groups of three: 19 to 21 map to driver1, 22 to 24 to
                    // driver2, 25 to 27 to driver3 and 28 to 30 to driver4; other ids keep the old
                    // icon.
                    if(driverid>=19 && driverid<=21)
                    {
                        t.Find("_ICON").GetComponent<UISprite>().spriteName="driver1";
                    }
                    else if(driverid>=22 && driverid<=24)
                    {
                        t.Find("_ICON").GetComponent<UISprite>().spriteName="driver2";
                    }
                    else if(driverid>=25 && driverid<=27)
                    {
                        t.Find("_ICON").GetComponent<UISprite>().spriteName="driver3";
                    }
                    else if(driverid>=28 && driverid<=30)
                    {
                        t.Find("_ICON").GetComponent<UISprite>().spriteName="driver4";
                    }
                }
                else
                {
                    // Coin rewards hide the mesh icon and show only CoinSign.
                    t.Find("_ICON_MESH").gameObject.SetActive(false);
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="CoinSign";
                }
            }
            else
            {
                int mesh_id=int.Parse(signedItems[i+days].mesh);
                // The hundreds digit picks the flag; for example 1203 / 100 gives 12, and 12 % 10
                // gives 2, which maps to "ru". Digits with no branch here (3, or above 5) leave
                // _ICON unchanged.
                int country=(mesh_id/100%10);	
                if(country==0)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="gm";
                }
                
                else if(country==1)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="us";
                }
                
                else if(country==2)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="ru";
                }
                
                else if(country==4)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="gb";
                }
                
                else if(country==5)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="jp";
                }
                
                
                // A ship reward shows both the flag and a sprite whose name is the mesh string
                // itself.
                t.Find("_ICON_MESH").gameObject.SetActive(true);
                t.Find("_ICON_MESH").GetComponent<UISprite>().spriteName=signedItems[i+days].mesh;
            }
        }
        
        // Item1 shows yesterday's reward, and only from the second day on; a day past the end of the
        // reward list leaves it unchanged, as above.
        if(days>0 && days<=signedItems.Count)
        {
            Transform t=itemsTrans.transform.Find("Item1");
            // days-1 is the last day already signed; the existing bound keeps the index within the
            // list.
            DaySignedItem lastItem=signedItems[days-1];

            // Same mapping as the loop above, applied to the previous day's reward in Item1.
            if(lastItem.mesh.Equals("0"))
            {
                if(!lastItem.driver.Equals("0"))
                {
                    t.Find("_ICON_MESH").gameObject.SetActive(false);
                    int driverid=int.Parse(lastItem.driver);
                    if(driverid>=19 && driverid<=21)
                    {
                        t.Find("_ICON").GetComponent<UISprite>().spriteName="driver1";
                    }
                    else if(driverid>=22 && driverid<=24)
                    {
                        t.Find("_ICON").GetComponent<UISprite>().spriteName="driver2";
                    }
                    else if(driverid>=25 && driverid<=27)
                    {
                        t.Find("_ICON").GetComponent<UISprite>().spriteName="driver3";
                    }
                    else if(driverid>=28 && driverid<=30)
                    {
                        t.Find("_ICON").GetComponent<UISprite>().spriteName="driver4";
                    }
                }
                else
                {
                    t.Find("_ICON_MESH").gameObject.SetActive(false);
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="CoinSign";
                }
            }
            else
            {
                int mesh_id=int.Parse(lastItem.mesh);
                int country=(mesh_id/100%10);
                if(country==0)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="gm";
                }
                else if(country==1)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="us";
                }
                else if(country==2)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="ru";
                }
                else if(country==4)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="gb";
                }
                else if(country==5)
                {
                    t.Find("_ICON").GetComponent<UISprite>().spriteName="jp";
                }

                t.Find("_ICON_MESH").gameObject.SetActive(true);
                t.Find("_ICON_MESH").GetComponent<UISprite>().spriteName=lastItem.mesh;
            }
        }
    }

    /// <summary>
    /// Fills the user info panel from the player's data.
    /// </summary>
    private void LoadDataForUserInfo()
    {
        PlayerNetData node=gameServer.myPlyData;
        // GameObject.Find only returns active objects, so USERINFO_BASE must be shown before this
        // runs.
        Transform trans=GameObject.Find("USERINFO_BASE").transform;
        UISprite icon=trans.Find("Icon").GetComponent<UISprite>();
        // The icon is "level" followed by the level itself, for example level 5 gives "level5".
        icon.spriteName="level"+node.level;
        // Each label joins a localised caption from DataMgr.lan with the raw value; the experience
        // line reads exp/maxExp.
        trans.Find("Label_Name").GetComponent<UILabel>().text=DataMgr.lan.str("Name")+node.name;
        trans.Find("Label_VIP" ).GetComponent<UILabel>().text="VIP:"+node.vip;
        trans.Find("Label_EXP" ).GetComponent<UILabel>().text=DataMgr.lan.str("Exp")+node.exp+"/"+node.maxExp;
        trans.Find("Label_Money" ).GetComponent<UILabel>().text=DataMgr.lan.str("GoldCoin")+":"+node.money;
        trans.Find("Label_SignDays")	 .GetComponent<UILabel>().text=DataMgr.lan.str("SignDays")+node.nays;
        
    }

    /// <summary>
    /// Fills the multiplayer garage from the player's data: timers, name, ship stats as percentages
    /// and fill bars, the VIP button, the level icon and currency, then rebuilds the slot lists.
    /// The garage is found by its Garage tag, and every path below is relative to it except the
    /// top-right block.
    /// </summary>
    private void LoadDataForGarageStatus()
    {

        //显示个人信息
        Transform trans= GameObject.FindGameObjectWithTag("Garage").transform;
        // Utility.timeToString formats the remaining VIP time; the label is shown only while that
        // time is above zero.
        UILabel vipLabel=trans.Find("MutiPlayer/TOP/_OFFSET/Label_VIPTime").GetComponent<UILabel>();
        vipLabel.text=Utility.timeToString(gameServer.vipLife);
        // Turned off at zero so an expired VIP shows no timer.
        vipLabel.gameObject.SetActive(gameServer.vipLife>0);
        
        UILabel cardLabel=trans.Find("MutiPlayer/TOP/_OFFSET/Label_CardTime").GetComponent<UILabel>();	
        cardLabel.text=Utility.timeToString(gameServer.mcardLife);
        cardLabel.gameObject.SetActive(gameServer.mcardLife>0);
        
        // Level and ship name labels sit next to the stat bar, under its parent.
        Transform uis=trans.Find("MutiPlayer/STATUS/STATUS_Bar").transform;
        uis.parent.Find("Label_Level").GetComponent<UILabel>().text=DataMgr.lan.str("Level")+GameServer.i.myPlyData.level.ToString();
        uis.parent.Find("Label_Name").GetComponent<UILabel>().text=DataMgr.lan.str("propname"+gameServer.myPlyData.tmpl.meshID);
        trans.Find("MutiPlayer/FUNCTION_LEFTTOP_Garage/FN2/Label_UserName")	.GetComponent<UILabel>().text=GameServer.i.myPlyData.name;
        PlayerTmpl tempTmpl=GameServer.i.myPlyData.tmpl;
        // Each stat is scaled by a fixed maximum: health by 1000, armour by 100, damage by 500,
        // speed by 10 and hdtime by 10. For example maxHealth 750 gives 750 / 1000 * 100, shown as
        // "75%"; ToString("0") rounds to a whole number.
        uis.Find("status1_v").GetComponent<UILabel>().text=(tempTmpl.maxHealth/1000f*100f).ToString("0")+"%";
        uis.Find("status2_v").GetComponent<UILabel>().text=(tempTmpl.armor/100f*100f).ToString("0")+"%";
        uis.Find("status3_v").GetComponent<UILabel>().text=(tempTmpl.damage/500f*100f).ToString("0")+"%";
        uis.Find("status4_v").GetComponent<UILabel>().text=(tempTmpl.speed/10f*100f).ToString("0")+"%";
        uis.Find("status5_v").GetComponent<UILabel>().text=(GameServer.i.myPlyData.hdtime/10f*100f).ToString("0")+"%";
        
        // The bar fill uses the same fraction as the label, so health 750 fills 0.75 of its bar.
        uis.Find("status1").GetComponent<UISprite>().fillAmount=tempTmpl.maxHealth/1000.0f;
        uis.Find("status2").GetComponent<UISprite>().fillAmount=tempTmpl.armor/100.0f;
        uis.Find("status3").GetComponent<UISprite>().fillAmount=tempTmpl.damage/500.0f;
        uis.Find("status4").GetComponent<UISprite>().fillAmount=tempTmpl.speed/10.0f;	
        uis.Find("status5").GetComponent<UISprite>().fillAmount=GameServer.i.myPlyData.hdtime/10.0f;
        
        PlayerNetData node=GameServer.i.myPlyData;
        // Found below the garage as above: the research screen hides MutiPlayer, where GameObject.Find finds nothing.
        Transform left=trans.Find("MutiPlayer/FUNCTION_LEFTTOP_Garage");	
        left.Find("FN2/Label_UserName").GetComponent<UILabel>().text=node.name;
        
        // A player with VIP 0 gets an enabled VIP button tinted gray; any other VIP value disables
        // it and tints it red.
        if(node.vip==0)
        {
            left.Find("FN2/Button_VIP").GetComponent<UIButtonMessage>().enabled=true;
            left.Find("FN2/Button_VIP/Background").GetComponent<UISprite>().color=Color.gray;
        }
        else
        {
            left.Find("FN2/Button_VIP").GetComponent<UIButtonMessage>().enabled=false;
            left.Find("FN2/Button_VIP/Background").GetComponent<UISprite>().color=Color.red;
        }
        // Levels below 19 use "level" plus level minus one, for example level 5 gives "level4"; 19
        // to 30 use driver1 to driver4 in steps of three; levels above 30 keep the old icon.
        int lv=node.level;
        if(lv<19){
            left.Find("FN1/Icon").GetComponent<UISprite>().spriteName="level"+(node.level-1);		
        }
        else if(lv>=19 && lv<=21){	
            left.Find("FN1/Icon").GetComponent<UISprite>().spriteName="driver1";	
        }	
        else if(lv>=22 && lv<=24){
            left.Find("FN1/Icon").GetComponent<UISprite>().spriteName="driver2";	
        }		
        else if(lv>=25 && lv<=27){
            left.Find("FN1/Icon").GetComponent<UISprite>().spriteName="driver3";	
        }		
        else if(lv>=28 && lv<=30){
            left.Find("FN1/Icon").GetComponent<UISprite>().spriteName="driver4";	
        }	
        
        // Found by name across the scene, so FUNCTION_RIGHTTOP_Garage must be active.
        Transform right=GameObject.Find("FUNCTION_RIGHTTOP_Garage").transform;	
        right.Find("FN5/Gold/Label").GetComponent<UILabel>().text=node.gold.ToString("0");
        right.Find("FN5/Money/Label").GetComponent<UILabel>().text=node.money.ToString("0");
        //刷新物品列表
        refreahMySlots();
        
    }

    /// <summary>
    /// Rebuilds the garage item panel. The three equipped-aura slots are cleared and then filled
    /// from mSlots, the aura list is rebuilt from mAuraSlots, and the ship list from mWarshipSlots
    /// followed by mSkins. Each entry's SlotItemInfo carries its SlotItem, which UseItem reads back
    /// when the entry is clicked.
    /// </summary>
    private void refreahMySlots()
    {
        Transform trans     = GameObject.FindGameObjectWithTag("Garage").transform;
        Transform itemTran=trans.Find("MutiPlayer/EquitemsUI");
        // The panel is created once from Resources under MutiPlayer and anchored to Anchor/Panel
        // of the object tagged UICamera.
        if(itemTran==null)
        {
            
            GameObject sourceObj=Resources.Load("Prefabs/Garage/EquitemsUI") as GameObject;
            itemTran=(Instantiate(sourceObj) as GameObject).transform;
            itemTran.name="EquitemsUI";
            itemTran.parent=trans.Find("MutiPlayer");
            itemTran.localPosition=Vector3.zero;
            itemTran.localScale=Vector3.one;
            itemTran.localRotation=Quaternion.identity;
            itemTran.GetComponent<UIAnchor>().panelContainer=GameObject.FindGameObjectWithTag("UICamera").transform.Find("Anchor/Panel").GetComponent<UIPanel>();
        }
        // ITEMS_EQUIPED has exactly Item1 to Item3, which is why mSlots must not grow past three.
        Transform tmp=itemTran.Find("Auras/_OFFSET/ITEMS_EQUIPED");
        
        // All three slots are emptied first, so a slot beyond mSlots.Count stays blank and cannot
        // be clicked.
        tmp.Find("Item1").GetComponent<UIButtonMessage>().enabled=false;
        tmp.Find("Item1/Icon").GetComponent<UISprite>().enabled=false;
        tmp.Find("Item1/Label").GetComponent<UILabel>().enabled=false;
        tmp.Find("Item2").GetComponent<UIButtonMessage>().enabled=false;
        tmp.Find("Item2/Icon").GetComponent<UISprite>().enabled=false;
        tmp.Find("Item2/Label").GetComponent<UILabel>().enabled=false;
        tmp.Find("Item3").GetComponent<UIButtonMessage>().enabled=false;
        tmp.Find("Item3/Icon").GetComponent<UISprite>().enabled=false;
        tmp.Find("Item3/Label").GetComponent<UILabel>().enabled=false;
        
        for(int i=0;i<mSlots.Count;i++)
        {
            SlotItem si=mSlots[i];
            // Slot i goes to Item(i+1); each filled slot shows its count and icon and becomes
            // clickable.
            Transform t=tmp.Find("Item"+(i+1));
            t.GetComponent<UIButtonMessage>().enabled=true;
            t.Find("Label").GetComponent<UILabel>().text=si.num.ToString();
            t.Find("Icon").GetComponent<UISprite>().spriteName=si.iconName;
            t.Find("Label").GetComponent<UILabel>().enabled=true;
            t.Find("Icon").GetComponent<UISprite>().enabled=true;
            // Links the UI slot to its data so a click on it can unequip that aura.
            t.GetComponent<SlotItemInfo>().si=si;

        }
        
        // Entries live under the first child of LIST_AURAS, and that child is the one given the
        // UITable.
        Transform auraTable=itemTran.Find("Auras/_OFFSET/Scroll View/LIST_AURAS").transform.GetChild(0);		
        // Destroy takes effect at the end of the frame, so childCount stays the same during this
        // loop and every old entry is removed.
        for(int i=0;i<auraTable.childCount;i++)
        {
            Destroy(auraTable.GetChild(i).gameObject);
        }
        
        // One list entry is cloned from slotPrefabs for each unequipped aura.
        foreach(SlotItem si in mAuraSlots)
        {
            GameObject tmpGO=Instantiate(slotPrefabs) as GameObject;
            tmpGO.transform.parent=auraTable;
            tmpGO.transform.localScale=Vector3.one;
            tmpGO.transform.localPosition=Vector3.zero;
            tmpGO.transform.Find("Label").GetComponent<UILabel>().text=si.name;
            tmpGO.transform.Find("Icon").GetComponent<UISprite>().spriteName=si.iconName;
            tmpGO.GetComponent<SlotItemInfo>().si=si;
        }
        
        // Scrolls back to the top and asks the table to lay itself out on its next update.
        itemTran.Find("Auras/_OFFSET/Scroll View/Scroll Bar").GetComponent<UIScrollBar>().scrollValue=0;
        auraTable.GetComponent<UITable>().repositionNow=true;
        
        // The same variable is reused for the ship table under LIST_WARSHIPS.
        auraTable=itemTran.Find("Warship/_OFFSET/Scroll View/LIST_WARSHIPS").transform.GetChild(0);		
        for(int i=0;i<auraTable.childCount;i++)
        {
            Destroy(auraTable.GetChild(i).gameObject);
        }
        
        // The skins owned are listed, and equipped, after the ships.
        List<SlotItem> owned=new List<SlotItem>(mWarshipSlots);
        // The combined list is a new copy, so adding skins leaves mWarshipSlots with ships only.
        owned.AddRange(mSkins);
        foreach(SlotItem si in owned)
        {
            GameObject tmpGO=Instantiate(warshipPrefabs) as GameObject;
            tmpGO.transform.parent=auraTable;
            tmpGO.transform.localScale=Vector3.one;
            tmpGO.transform.localPosition=Vector3.zero;
            tmpGO.transform.Find("Label").GetComponent<UILabel>().text=si.name	;
            tmpGO.transform.Find("Icon").GetComponent<UISprite>().spriteName	=si.iconName;
            tmpGO.GetComponent<SlotItemInfo>().si=si;
            // Flag from the hundreds digit of the template: 0 gm, 1 us, 2 ru, 3 cn, 4 gb, 5 and 6
            // jp. For example 1405 / 100 = 14, and 14 % 10 = 4, so gb.
            int country=(si.tmpl/100%10);
            UISprite contryImg=tmpGO.transform.Find("Sprite_Cty").GetComponent<UISprite>();
            if(country==0)
            {
                contryImg.spriteName="gm";
            }
            
            else if(country==1)
            {
                contryImg.spriteName="us";
            }
            
            else if(country==2)
            {
                contryImg.spriteName="ru";
            }
            
            else if(country==3)
            {
                contryImg.spriteName="cn";
            }
            
            else if(country==4)
            {
                contryImg.spriteName="gb";
            }
            
            else if(country==5)
            {
                contryImg.spriteName="jp";
            }
            
            else if(country==6)
            {
                contryImg.spriteName="jp";
            }
            
            // The green mark flags the ship and the skin now equipped.
            if(si.tmpl==gameServer.myPlyData.tmpl.meshID || si.tmpl==gameServer.myPlyData.tmpl.skinID)
                tmpGO.transform.Find("Sprite_Right").GetComponent<UISprite>().enabled=true;
            else tmpGO.transform.Find("Sprite_Right").GetComponent<UISprite>().enabled=false;
        }
        
        itemTran.Find("Warship/_OFFSET/Scroll View/Scroll Bar").GetComponent<UIScrollBar>().scrollValue=0;
        auraTable.GetComponent<UITable>().repositionNow=true;
        // The ship table is laid out at once with Reposition, besides being flagged for the next
        // update.
        auraTable.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// Turns shop roots on and off for the chosen kind. A warship shop shows only the warship root.
    /// AURA, DRIVER, AURA_PER, CJ, VIP and SWITCH_MONEY show the roots of the first five kinds with
    /// their SHOP part and hide SwitchUI; the SWITCH_MONEY root turns on only when it is the kind
    /// chosen and was inactive. Every other kind hides all roots.
    /// </summary>
    public void SelectShop(SHOPTYPE stype)
    {
        this.curShopType=stype;
        foreach(ShopInfo info in mShopInfo)
        {
            // The bare else further down has no braces, so it binds to the following if and makes
            // this a three-way if / else-if / else chain.
            if(curShopType==SHOPTYPE.TYPE_WARSHIP)
            {
                if(curShopType==info.type)
                {
                    if(!info.ShopRoot.activeSelf)
                        info.ShopRoot.SetActive(true);
                }
                else
                {
                    info.ShopRoot.SetActive(false);
                }
            }	
            else


            if(curShopType==SHOPTYPE.TYPE_AURA 
               || curShopType == SHOPTYPE.TYPE_DRIVER
               || curShopType == SHOPTYPE.TYPE_AURA_PER
               || curShopType == SHOPTYPE.TYPE_CJ
               || curShopType == SHOPTYPE.TYPE_VIP
               || curShopType == SHOPTYPE.TYPE_SWITCH_MONEY
               )
            {
                // These five share a layout: their roots are switched on together, each with the
                // goods list showing.
                if(info.type==SHOPTYPE.TYPE_AURA 
                   || info.type == SHOPTYPE.TYPE_DRIVER 
                   || info.type == SHOPTYPE.TYPE_AURA_PER
                   || info.type == SHOPTYPE.TYPE_CJ
                   || info.type == SHOPTYPE.TYPE_VIP)
                {
                    if(!info.ShopRoot.activeSelf)info.ShopRoot.SetActive(true);
                    info.ShopRoot.transform.Find("SHOP").gameObject.SetActive(true);
                    info.ShopRoot.transform.Find("SwitchUI").gameObject.SetActive(false);

                    // AURA, DRIVER and AURA_PER show the SHOP1 button row, CJ and VIP show SHOP2.
                    if(curShopType==SHOPTYPE.TYPE_AURA 
                       || curShopType == SHOPTYPE.TYPE_DRIVER 
                       || curShopType == SHOPTYPE.TYPE_AURA_PER)
                    {
                        info.ShopRoot.transform.Find("BUTTON_LIST/SHOP1").gameObject.SetActive(true);
                        info.ShopRoot.transform.Find("BUTTON_LIST/SHOP2").gameObject.SetActive(false);
                    }
                    else
                    {
                        info.ShopRoot.transform.Find("BUTTON_LIST/SHOP1").gameObject.SetActive(false);
                        info.ShopRoot.transform.Find("BUTTON_LIST/SHOP2").gameObject.SetActive(true);
                    }
                    
                }
                else if(info.type==SHOPTYPE.TYPE_SWITCH_MONEY )
                {
                    // The exchange root is shown, with its SwitchUI, only when it is the kind
                    // chosen and was inactive; otherwise it is left as it is.
                    if(curShopType== info.type)
                    {
                        if(!info.ShopRoot.activeSelf)
                        {
                            info.ShopRoot.SetActive(true);
                            info.ShopRoot.transform.Find("SwitchUI").gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    info.ShopRoot.SetActive(false);
                }
            }
            else
            {
                // A kind outside both groups hides every root.
                info.ShopRoot.SetActive(false);
            }
        }	
    }

    /// <summary>
    /// The exchange kind shows SwitchUI with the player's gold and money. Every other kind clears
    /// that shop's list, walks GameServer.i.items, keeps the entries that match the kind, and
    /// clones one entry per match, named Item1, Item2 and so on in order. Warship entries also get
    /// flags, arrows and a buy lock based on how many ships of the selected country were already
    /// bought.
    /// </summary>
    public void LoadDataForShop(SHOPTYPE sType, CTRYFORSHOP ctry=CTRYFORSHOP.Germany)
    {
        Debuger.LogError("LoadDataForShop\t\t\t"+sType);

        // The exchange page is found by path under the shop screen rather than through mShopInfo.
        if(sType==SHOPTYPE.TYPE_SWITCH_MONEY)
        {
            int index=(int)UIINDEX.U_INDEX_SHOP;
            Transform rootTran=this.mUIList[index].ui.transform.Find("SHOP/AuraShop");
            rootTran.Find("SHOP").gameObject.SetActive(false);
            Transform switchUI=  rootTran.Find("SwitchUI");
            switchUI.gameObject.SetActive(true);
            
            switchUI.Find("LINE2/Left/Input/Label").GetComponent<UILabel>().text=GameServer.i.myPlyData.gold.ToString();
            switchUI.Find("LINE2/Right/Input/Label").GetComponent<UILabel>().text=GameServer.i.myPlyData.money.ToString();
            switchUI.Find("LINE4/Left/Input/Label").GetComponent<UILabel>().text=GameServer.i.myPlyData.gold.ToString();
            switchUI.Find("LINE4/Right/Input/Label").GetComponent<UILabel>().text=GameServer.i.myPlyData.money.ToString();
            
        }
        else
        {
            // Without the server there are no items to list, and the old entries stay.
            if(null==GameServer.i)
                return;
            int sType_=(int)sType;
            // The shop kind's int value picks its ShopInfo, which supplies the container and the
            // entry prefab.
            Transform goodsContainer=mShopInfo[sType_].itemRoot;
            Transform shopItemPrefabs=mShopInfo[sType_].shopItemPrefabs;
            ArrayList itemArray=GameServer.i.items;
            int ds=itemArray.Count;
            // Old entries are destroyed at the end of the frame, so the new ones are added beside
            // them until then.
            for(int i=0;i<goodsContainer.transform.childCount;i++)
            {
                Destroy(goodsContainer.transform.GetChild(i).gameObject);
            }
            // The warship list is a UITable whose child list is cleared too; the other kinds use a
            // UIGrid.
            if(sType==SHOPTYPE.TYPE_WARSHIP)
            {
                goodsContainer.GetComponent<UITable>().children.Clear();
                goodsContainer.GetComponent<UITable>().repositionNow=true;
            }
            else
            {
                goodsContainer.GetComponent<UIGrid>().repositionNow=true;
            }
            
            
            
            // buytanklevel is a semicolon list with one count per country, in CTRYFORSHOP order.
            // For example "3;0;1" with Germany as index 0 gives 3. Countries with index 6 or more,
            // or an empty string, leave the count at 0.
            int coutanklevel=0;
            int curtype=(int)this.curSelectCtry;
            if(gameServer.myPlyData.buytanklevel.Length >0 && curtype < 6){
                
                char[] ctrlcharsingle={';'};
                string [] array=gameServer.myPlyData.buytanklevel.Split(ctrlcharsingle);
                // Convert.ToInt16 throws on a non-numeric part, and a list shorter than the
                // country index throws too.
                coutanklevel=System.Convert.ToInt16(array[curtype]);
            }
            
            int addIndex=0;
            
            GameObject go=null;
            for(int i=0;i<ds;i++)
            {
                bool check=false;
                Item node=itemArray[i]as Item;
                PropData pd=DataMgr.prop(node.tmpl);
                // A ship counts only when its type is "mesh" and its hundreds digit matches the
                // selected country: Germany 0, American 1, TheSovietUnion 2, China 3, England 4,
                // JanPan 5.
                if(sType==SHOPTYPE.TYPE_WARSHIP && pd.type.Equals("mesh"))
                {
                    int country=(node.tmpl/100%10);
                    if(this.curSelectCtry==CTRYFORSHOP.Germany){
                        if(country==0)
                        {
                            check=true;
                        }
                    }
                    else if(curSelectCtry==CTRYFORSHOP.American){
                        if(country==1)
                        {
                            check=true;
                        }
                    }
                    else if(curSelectCtry==CTRYFORSHOP.TheSovietUnion){
                        if(country==2)
                        {
                            check=true;
                        }
                    }
                    else if(curSelectCtry==CTRYFORSHOP.China){
                        if(country==3)
                        {
                            check=true;
                        }
                    }
                    else if(curSelectCtry==CTRYFORSHOP.England){
                        if(country==4)
                        {
                            check=true;
                        }
                    }
                    else if(curSelectCtry==CTRYFORSHOP.JanPan){
                        if(country==5)
                        {
                            check=true;
                        }
                    }
                }
                else if(sType==SHOPTYPE.TYPE_AURA && pd.type.Equals("aura")){
                    // Template 3201 is left out once the player has at least one parking lot;
                    // every other aura is listed.
                    if(pd.tmpl==3201 && gameServer.myPlyData.parkinglots>=1){
                        check=false;
                    }
                    else{
                        check=true;
                    }
                }
                else if(sType==SHOPTYPE.TYPE_AURA_PER && pd.type.Equals("peraura")){
                    // The other kinds match by type name alone: peraura, driver, vip and cmcc.
                    check=true;
                }
                else if(sType==SHOPTYPE.TYPE_DRIVER && pd.type.Equals("driver")){
                    check=true;
                }
                else if(sType==SHOPTYPE.TYPE_VIP && pd.type.Equals("vip")){
                    check=true;
                }
                else if(sType==SHOPTYPE.TYPE_CJ && pd.type.Equals("cmcc")){
                    check=true;
                }
                
                if(!check)continue;
                
                // addIndex counts only the kept items, so names run Item1, Item2 and so on with no
                // gaps, and the last one can be found afterwards.
                addIndex++;
                go=null;
                
                go=Instantiate(shopItemPrefabs.gameObject,Vector3.zero,Quaternion.identity)as GameObject;
                go.name="Item"+addIndex;
                go.transform.parent=goodsContainer;
                go.transform.localPosition=Vector3.zero;
                go.transform.localScale=Vector3.one;
                // The ItemInfo keeps both the server item and its prop data; ShowSecPromp reads
                // them when the entry is clicked.
                go.GetComponent<ItemInfo>().it=node;
                go.GetComponent<ItemInfo>().pd=pd;
                
                // Ship entries use Sprite and a country flag; other kinds use ICON and a
                // description label.
                if(sType==SHOPTYPE.TYPE_WARSHIP)
                {
                    go.transform.Find("Sprite").GetComponent<UISprite>().spriteName=pd.icon;
                    go.transform.Find("Label_Name").GetComponent<UILabel>().text=pd.localName;
                    go.transform.Find("INFO/Money").GetComponent<UILabel>().text=node.money.ToString();
                    int country=(node.tmpl/100%10);
                    if(country==0)
                    {
                        go.transform.Find("Sprite_Cty").GetComponent<UISprite>().spriteName="gm";
                    }
                    
                    else if(country==1)
                    {
                        go.transform.Find("Sprite_Cty").GetComponent<UISprite>().spriteName="us";
                    }
                    
                    else if(country==2)
                    {
                        go.transform.Find("Sprite_Cty").GetComponent<UISprite>().spriteName="ru";
                    }
                    
                    else if(country==3)
                    {
                        go.transform.Find("Sprite_Cty").GetComponent<UISprite>().spriteName="cn";
                    }
                    
                    else if(country==4)
                    {
                        go.transform.Find("Sprite_Cty").GetComponent<UISprite>().spriteName="gb";
                    }
                    
                    else if(country==5)
                    {
                        go.transform.Find("Sprite_Cty").GetComponent<UISprite>().spriteName="jp";
                    }

                    // The arrow to the next entry is hidden on every third, for example Item3 and
                    // Item6, which end a row.
                    if(addIndex%3==0)go.transform.Find("Sprite_dir").GetComponent<UISprite>().enabled=false;
                    else go.transform.Find("Sprite_dir").GetComponent<UISprite>().enabled=true;
                    
                    
                    // With a count of 2 bought, ranks 1 and 2 lose their price panel and cannot be
                    // clicked, rank 3 shows green and can be clicked, and rank 4 and above show
                    // red and cannot be clicked.
                    bool showLock=(node.num<=coutanklevel);
                    if(showLock)
                    {
                        go.transform.Find("INFO").gameObject.SetActive(!showLock);
                        go.GetComponent<UIButtonMessage>().enabled=!showLock;
                    }
                    else
                    {
                        bool showRmb=(node.num==coutanklevel+1);
                        go.transform.Find("INFO/Sprite_Green").GetComponent<UISprite>().spriteName=showRmb?"shopgreen":"shopred";
                        go.GetComponent<UIButtonMessage>().enabled=showRmb;
                    }
                }
                else
                {
                    go.transform.Find("ICON").GetComponent<UISprite>().spriteName=pd.icon;
                    go.transform.Find("Label_Name").GetComponent<UILabel>().text=pd.localName;
                    go.transform.Find("Label_Desc").GetComponent<UILabel>().text=pd.localDesc;
                    go.transform.Find("INFO/Money").GetComponent<UILabel>().text=node.money.ToString();
                }
                
                // Pay type picks the currency icon: 0 silvercoin, 1 coin, 2 rmb; any other value
                // keeps the prefab's icon.
                if(node.paytype == 0)
                {
                    UISprite icon = go.transform.Find("INFO/Money_Icon").GetComponent<UISprite>();
                    icon.spriteName = "silvercoin";
                }
                else  if(node.paytype == 1)
                {
                    UISprite icon = go.transform.Find("INFO/Money_Icon").GetComponent<UISprite>();
                    icon.spriteName = "coin";
                }
                else if(node.paytype == 2)
                {
                    UISprite icon = go.transform.Find("INFO/Money_Icon").GetComponent<UISprite>();
                    icon.spriteName = "rmb";
                }
            }
            
            
            
            if(sType==SHOPTYPE.TYPE_WARSHIP)
            {  
                if(addIndex>0)
                {
                    // The last kept ship also loses its arrow, as there is nothing after it.
                    goodsContainer.Find("Item"+(addIndex) +"/Sprite_dir").GetComponent<UISprite>().enabled=false;
                    Debuger.LogError(goodsContainer.Find("Item"+(addIndex)+"/Sprite_dir").GetComponent<UISprite>().enabled+"\t\t\t"+addIndex);
                }
                // Both layouts start scrolled to the top and are laid out at once.
                goodsContainer.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue=0; 
                goodsContainer.GetComponent<UITable>().repositionNow=true;
                goodsContainer.GetComponent<UITable>().Reposition();
            }
            else
            {
                goodsContainer.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue=0; 
                goodsContainer.GetComponent<UIGrid>().repositionNow=true;
                goodsContainer.GetComponent<UIGrid>().Reposition();
            }
        }
    }

    /// <summary>
    /// Opens the details prompt for a clicked entry: it remembers the selection, hides the current
    /// shop's root and shows its SecpromTran. Ships hand the prompt to InfoUIManage; other kinds
    /// fill icon, name, description, price, title and currency here.
    /// </summary>
    public void ShowSecPromp(ItemInfo itemInfo)
    {
        Debuger.LogError("ShowSecPromp\t\t\t"+itemInfo.it.localName);

        // Kept for BuyGoods and _CURSELECTITEM; CloseSecPromp clears it.
        curSelectItem        = itemInfo;
        int sType_           = (int)curShopType;
        Transform rootTran   = mShopInfo[sType_].SecpromTran;
        GameObject shopRoot  = mShopInfo[sType_].ShopRoot;
        // The list is hidden while the prompt is open, and CloseSecPromp turns it back on.
        shopRoot.SetActive(false);
        
        rootTran.gameObject.SetActive(true);
        if(curShopType==SHOPTYPE.TYPE_WARSHIP)
        {
            int index=(int)UIINDEX.U_INDEX_SHOP;
            // The loading screen is hidden and the shop screen turned on directly, without ShowUI,
            // so curUIINDEX stays as it was.
            mUIList[(int)UIINDEX.U_INDEX_LOADING].ui.SetActive(false);
            mUIList[index].ui.SetActive(true);	
            InfoUIManage.i.LoadDataForMeshDetail(rootTran);
            
        }
        else
        {
            PropData pd=itemInfo.pd;
            // Template 3201 cannot change quantity, so its add and minus buttons are disabled.
            if(pd.tmpl==3201){
                rootTran.Find("AuraBuy/BTN_ADD").GetComponent<UIButtonMessage>().enabled=false;
                rootTran.Find("AuraBuy/BTN_MINUS").GetComponent<UIButtonMessage>().enabled=false;
            }
            else{
                rootTran.Find("AuraBuy/BTN_ADD").GetComponent<UIButtonMessage>().enabled=true;
                rootTran.Find("AuraBuy/BTN_MINUS").GetComponent<UIButtonMessage>().enabled=true;
                
            }
            
            
            rootTran.Find("Up/Icon").GetComponent<UISprite>().spriteName=pd.icon;
            rootTran.Find("Up/Name").GetComponent<UILabel>().text=pd.localName;
            rootTran.Find("Up/Desc").GetComponent<UILabel>().text=pd.localDesc;
            rootTran.Find("Up/Money").GetComponent<UILabel>().text=itemInfo.it.money.ToString();
            
            string title=string.Empty;
            // Only the AURA shop shows the quantity controls, starting at "1"; the other kinds
            // hide them. Each kind gets its own localised title.
            if(curShopType==SHOPTYPE.TYPE_AURA)
            {
                title=DataMgr.lan.str("Gadgets");
                rootTran.Find("AuraBuy").gameObject.SetActive(true);
                rootTran.Find("AuraBuy/Label_NUM").GetComponent<UILabel>().text="1";
            }
            else if(curShopType==SHOPTYPE.TYPE_CJ)
            {
                title=DataMgr.lan.str("YDMakeMoney");
                rootTran.Find("AuraBuy").gameObject.SetActive(false);
            }
            else if(curShopType==SHOPTYPE.TYPE_AURA_PER)
            {
                title=DataMgr.lan.str("PARTS");
                rootTran.Find("AuraBuy").gameObject.SetActive(false);
                
            }
            else if(curShopType==SHOPTYPE.TYPE_DRIVER)
            {
                title=DataMgr.lan.str("Drivers");
                rootTran.Find("AuraBuy").gameObject.SetActive(false);
            }
            else if(curShopType==SHOPTYPE.TYPE_VIP)
            {
                title=DataMgr.lan.str("VIP");
                rootTran.Find("AuraBuy").gameObject.SetActive(false);
            }
            
            rootTran.Find("Up/Label_Title").GetComponent<UILabel>().text=title;
            
            Item tmpItem = itemInfo.it;
            // Same currency icon rule as the list entries: 0 silvercoin, 1 coin, 2 rmb.
            if(tmpItem.paytype == 0)
            {
                UISprite icon = rootTran.Find("Up/Money_Icon").GetComponent<UISprite>();
                icon.spriteName = "silvercoin";
            }
            else if(tmpItem.paytype == 1)
            {
                UISprite icon = rootTran.Find("Up/Money_Icon").GetComponent<UISprite>();
                icon.spriteName = "coin";
            }
            else if(tmpItem.paytype == 2)
            {
                UISprite icon = rootTran.Find("Up/Money_Icon").GetComponent<UISprite>();
                icon.spriteName = "rmb";
            }

            
        }	
    }

    /// <summary>
    /// Read and write access to the selected shop entry.
    /// </summary>
    public ItemInfo _CURSELECTITEM{
        get{return curSelectItem;}
        set{curSelectItem=value;}
    }

    /// <summary>
    /// Reverses ShowSecPromp for the current shop kind: the list comes back, the prompt hides and
    /// the selection is dropped.
    /// </summary>
    public void CloseSecPromp()
    {
        Debuger.Log(curShopType.ToString());

        // The money exchange (-1) is no index: its page is the last, after the six kinds (a message after an
        // exchange closes through here).
        int sType_			=curShopType==SHOPTYPE.TYPE_SWITCH_MONEY?mShopInfo.Length-1:(int)curShopType;
        Transform rootTran	=mShopInfo[sType_].SecpromTran;
        GameObject shopRoot = mShopInfo[sType_].ShopRoot;
        // CloseMessageInfo also comes through here, so the shop root returns after any shop
        // message is closed.
        shopRoot.SetActive(true);
        rootTran.gameObject.SetActive(false);
        this.curSelectItem=null;
    }

    /// <summary>
    /// Buys the selected entry, checking in order: VIP item 3100 when the player already has VIP, a
    /// bag of 200 or more slots for templates 3014 to 3099, then by pay type. Coin-priced ships
    /// (templates 1000 to 1999) are bought with money only up to the next rank for their country;
    /// higher ranks and pay type 2 go to MenuUI recharge. ShowBuyMsg passes its text through
    /// lan.str when showing it.
    /// </summary>
    public void BuyGoods() 
    {
        Item curItem = curSelectItem.it;
        int tmpl    = curItem.tmpl;
        int money=curItem.money;
        // Template 3100 when VIP is already 1 only shows a message.
        if(curItem.tmpl==3100 && gameServer.myPlyData.vip==1){
            i.ShowBuyMsg(DataMgr.lan.str("IS_VIP"));
        }else if(gameServer.slots.Count>=200 && curItem.tmpl>3013 && curItem.tmpl<3100){
            i.ShowBuyMsg("BAG_FULL");
        }else if(curItem.paytype == 0)
        {
            
            if(curItem.tmpl>=1000 && curItem.tmpl<2000)
            {
                int coutanklevel=0;
                int curtype=(int)this.curSelectCtry;
                if(gameServer.myPlyData.buytanklevel.Length >0)
                {
                    char[] ctrlcharsingle={';'};
                    string [] array=gameServer.myPlyData.buytanklevel.Split(ctrlcharsingle);
                    coutanklevel=System.Convert.ToInt16(array[curtype]);
                }
                
                // With 2 bought, ranks up to 3 pass: 2 + 1 >= 3. Rank 4 goes to recharge.
                if(coutanklevel+1 >= curItem.num)
                {
                    if(curItem.money > (gameServer.myPlyData.money))
                    {
                        i.ShowBuyMsg("NoEnoughMoney");
                    }
                    else
                    {
                        // Ship buys always use a quantity of 1 and leave the screen as it is.
                        buyNum=1;
                        gameServer.requestShopBuy(curItem.id, true, buyNum);
                    }
                }
                else
                {
                    // Higher ranks are priced from mTankLevelRMB by the item's level; a level of
                    // 11 or more returns with no action, so the table needs entries 0 to 10.
                    int mTmpl = curItem.tmpl;
                    int level = curItem.level;
                    if(level>=11)return;
                    int rmb =gameServer.mTankLevelRMB[level];
                    MenuUI.i.Recharge(mTmpl, curItem.localName, rmb);//主界面进行充值战舰
                }
            }
            else
            {
                if(curItem.money > (gameServer.myPlyData.money))
                {
                    i.ShowBuyMsg("NoEnoughMoney");
                }
                else
                {
                    // Other coin goods use buyNum and switch to the loading screen while the
                    // server answers.
                    gameServer.requestShopBuy(curItem.id, true, buyNum);
                    ShowUI(UIINDEX.U_INDEX_LOADING);
                }
            }
        }
        else if(curItem.paytype == 1)
        {
            // Pay type 1 is checked against gold instead of money.
            if(curItem.money > (gameServer.myPlyData.gold))
            {
                i.ShowBuyMsg("NoEnoughGold");
            }
            else
            {
                gameServer.requestShopBuy(curItem.id, true, this.buyNum);
                ShowUI(UIINDEX.U_INDEX_LOADING);
            }
        }
        else if(curItem.paytype ==2)
        {
            // Pay type 2 never buys directly: ships are priced from the rank table, other goods at
            // their own price.
            if(curItem.tmpl>=1000 && curItem.tmpl<2000)
            {
                int mTmpl = curItem.tmpl;
                int level = curItem.level;
                // mTmpl of -1 also stops here, just like a level of 11 or more.
                if(level>=11 || mTmpl==-1)return;
                int rmb =gameServer.mTankLevelRMB[level];
                MenuUI.i.Recharge(mTmpl, curItem.localName, rmb);//主界面进行充值战舰
            }
            else
            {
                // Other pay-type-2 goods pass their own template, name and price to recharge.
                MenuUI.i.Recharge(tmpl, curItem.localName, money);
            }
        }
    }

    /// <summary>
    /// Runs the same VIP, bag and balance checks as BuyGoods, with localised keys; when they pass,
    /// it always goes to MenuUI recharge at the item's own price, whatever the pay type.
    /// </summary>
    void Shop_MoneySmSBuy(ItemInfo itemInfo)
    {
        Item mItem = itemInfo.it;
        int tmpl = mItem.tmpl;
        int money = mItem.money;
        string name = itemInfo.pd.localName;
        
        
        if(tmpl==3100 && gameServer.myPlyData.vip==1){
            i.ShowBuyMsg(DataMgr.lan.str("IS_VIP"));
        }else if(gameServer.slots.Count>=200 && tmpl>3013 && tmpl<3100){
            i.ShowBuyMsg(DataMgr.lan.str("BAG_FULL"));
        }else if(mItem.paytype == 1 && gameServer.myPlyData.gold < mItem.money)
        {
            i.ShowBuyMsg(DataMgr.lan.str("NoEnoughGold"));
        }
        else if(mItem.paytype == 0 && gameServer.myPlyData.money < mItem.money)
        {
            i.ShowBuyMsg(DataMgr.lan.str("NoEnoughMoney"));
        }
        else
        {
            MenuUI.i.Recharge(tmpl, name, money);
        }
    }

    /// <summary>
    /// Looks the item up again in gameServer.items by template, so the price and pay type come from
    /// the server list rather than the clicked entry. The 200-slot limit applies to every template
    /// here; a passing check sends requestShopBuy with buyNum and shows the loading screen.
    /// </summary>
    void Shop_MoneyBuy(ItemInfo itemInfo)
    {

        int index           = gameServer.getItemIndex(itemInfo.it.tmpl);
        Item node=gameServer.items[index] as Item;
        // getItemIndex result is used as an index without a check, so the template must be in the
        // server list.
        if(gameServer.slots.Count>=200)
        {
            i.ShowBuyMsg(DataMgr.lan.str("BAG_FULL"));
        }
        else if(node.paytype == 1 && gameServer.myPlyData.gold < node.money)
        {
            i.ShowBuyMsg(DataMgr.lan.str("NoEnoughGold"));
        }
        else if(node.paytype == 0 && gameServer.myPlyData.money < node.money)
        {
            i.ShowBuyMsg(DataMgr.lan.str("NoEnoughMoney"));
        }
        else
        {
            Debug.Log("BUY:"+index+"\t\t\t"+itemInfo.pd.localName);

            gameServer.requestShopBuy(node.id, true, buyNum);
            
            ShowUI(UIINDEX.U_INDEX_LOADING);
        }
    }

    /// <summary>
    /// Buys a ship through the rank rule: after the bag and balance checks, ranks up to one past
    /// the country's bought count go to Shop_MoneyBuy with a quantity of 1, and higher ranks go to
    /// recharge priced from mTankLevelRMB.
    /// </summary>
    void Shop_RMBBuy(ItemInfo itemInfo)
    {
        int coutanklevel=0;
        int curtype=(int)this.curSelectCtry;
        // Same buytanklevel reading as LoadDataForShop, without its limit on the country index.
        if(gameServer.myPlyData.buytanklevel.Length >0){

            char[] ctrlcharsingle={';'};
            string [] array=gameServer.myPlyData.buytanklevel.Split(ctrlcharsingle);
            coutanklevel=System.Convert.ToInt16(array[curtype]);
        }

        Item node= itemInfo.it;
        if(gameServer.slots.Count>=200)
        {
            i.ShowBuyMsg(DataMgr.lan.str("BAG_FULL"));
        }
        else if(node.paytype == 1 && gameServer.myPlyData.gold < node.money)
        {
            i.ShowBuyMsg(DataMgr.lan.str("NoEnoughGold"));
        }
        else if(node.paytype == 0 && gameServer.myPlyData.money < node.money)
        {
            i.ShowBuyMsg(DataMgr.lan.str("NoEnoughMoney"));
        }
        else
        {
            Debuger.Log(coutanklevel+"\t\t"+node.num+"\t\t"+(gameServer.myPlyData.money>= node.money)+"\t\t"+node.money+"\t"+gameServer.myPlyData.money);
            // With 1 bought, ranks 1 and 2 are bought outright and rank 3 goes to recharge.
            if(coutanklevel+1 >=node.num)
            {
                // Set before Shop_MoneyBuy, which sends buyNum as the quantity.
                buyNum = 1;
                Shop_MoneyBuy(itemInfo);
            }
            else
            {
                int mTmpl = node.tmpl;
                int level =node.level;
                // A level of 11 or more is past the rank price table, so nothing happens.
                if(level>=11)return;
                int rmb =gameServer.mTankLevelRMB[level];
                MenuUI.i.Recharge(mTmpl, itemInfo.pd.localName, rmb);
            }
        }
    }

    //获取物品数据...
    public void refreshMyItems()
    {
        // The five lists are emptied first, so each call rebuilds them from gameServer.slots.
        mWarshipSlots.Clear();
        mAuraSlots.Clear();
        mDrivers.Clear();
        mSkins.Clear();
        mSlots.Clear();
        
        // Sorts each server slot into a list by its prop type and records the equipped ship and
        // skin.
        ArrayList slots=gameServer.slots;
        bool bFindMesh=false;
        bool bFindSkin=false;

        // Each slot becomes a new SlotItem carrying its localised name, icon, template, count and
        // equipped flag.
        foreach(Slot node in slots)
        {
            PropData pd=DataMgr.prop((node).tmpl);
            SlotItem item=new SlotItem();
            item.name=pd.localName;
            item.used=node.used;
            item.iconName=pd.icon;
            item.tmpl=node.tmpl;
            item.num=node.num;
            // Ships, drivers and skins are listed whether equipped or not; auras only when not
            // equipped, since equipped ones go into mSlots below.
            if(pd.type.Equals("mesh")){
                mWarshipSlots.Add(item);

            }
            else if(pd.type.Equals("aura") && !item.used){

                mAuraSlots.Add(item);
            }
            else if(pd.type.Equals("driver")){

                mDrivers.Add(item);
            }
            else if(pd.type.Equals("skin")){

                mSkins.Add(item);
            }
			
            // Equipped slots update the player template: a mesh sets meshID and swaps the shown
            // tank, and a skin sets skinID.
            if(node.used){
                if(pd.type.Equals("aura")){

                    mSlots.Add(item);
                }
                else if(pd.type.Equals("mesh")){
                    bFindMesh=true;
                    gameServer.myPlyData.tmpl.meshID=node.tmpl;
                    TankShow.i.resetTankMesh(node.tmpl);
                }
                else if(pd.type.Equals("skin")){
                    gameServer.myPlyData.tmpl.skinID=node.tmpl;
                    bFindSkin=true;
                }
            }

		
        }

        // When no slot is an equipped ship, the player is asked to equip template 1000, and
        // template 2000 for a skin; itemUseTrue sends nothing if that template is already current.
        if(!bFindMesh)
            itemUseTrue(1000,null);
        if(!bFindSkin)
            itemUseTrue(2000,null);    
        
        // The garage views are redrawn only when the garage is the screen now shown; otherwise
        // they refresh the next time it is opened.
        if(this.curUIINDEX==UIINDEX.U_INDEX_GARAGE)
        {
            refreahMySlots();
            LoadDataForZJianGarage(this.curSelectCtry);
            LoadDataForGarageStatus();
        }     
    }
    
    //Use item...
    void itemUseTrue(int id, SlotItem si=null)
    {
        
        // Sends an equip request for a template. Ships and skins are swapped from the current one
        // and nothing is sent when they already match. Auras toggle: an equipped one is
        // unequipped, an unequipped one is equipped only while fewer than three are in mSlots. The
        // aura branch reads si, so auras must come through UseItem(SlotItemInfo), not
        // UseItem(int).
        PropData pData=DataMgr.prop(id);
        Debuger.Log(pData.tmpl+"\t\titemUseTrue  \t\t"+pData.type);
        // Skins also go down this path. A skin is compared against the current skinID and sent as a
        // swap from that skin.
        if(pData.type.Equals("mesh") || pData.type.Equals("skin")){

            int currentMesh =pData.type.Equals("skin")?gameServer.myPlyData.tmpl.skinID:gameServer.myPlyData.tmpl.meshID;

            int destMesh    =pData.tmpl;

            // equipItem takes the new template and the old one; the same template on both sides
            // returns with no request.
            if(destMesh!=currentMesh)
            {
                gameServer.equipItem(destMesh, currentMesh);
            }
            else
            {
                return;
            }
            
        }
        else if(pData.type.Equals("aura"))
        {
            // -1 stands for no template on that side: (-1, tmpl) removes the aura, (tmpl, -1) adds
            // it.
            if(si.used)
            {
                gameServer.equipItem(-1, si.tmpl);
            }
            else
            {
                // With three auras equipped, a fourth is refused silently.
                if (mSlots.Count>=3)return;

                gameServer.equipItem(si.tmpl, -1);
            }
        }
        
    }

    /// <summary>
    /// Uses the item.
    /// </summary>
    /// <param name="itemInfo">Item info.</param>
    public void UseItem(SlotItemInfo itemInfo)
    {
        // Entry point for clicks on slot entries, which carry their SlotItem.
        itemUseTrue(itemInfo.si.tmpl,itemInfo.si);
    }

    public void UseItem(int tmpl)
    {
        // Entry point by template alone; si stays null.
        itemUseTrue(tmpl);			
    }

    /// <summary>
    /// Equips the ship after the current one in mWarshipSlots, wrapping to the first. With 3 ships
    /// and the current one at index 2, index 3 is past the end, so index 0 is used. The list must
    /// hold at least one ship.
    /// </summary>
    void UseNextWarship()
    {
        // When the current ship is not in the list, the search gives 0, so this picks index 1.
        int index = locateMeshIdIndex(gameServer.myPlyData.tmpl.meshID)+1;
        if(index <= mWarshipSlots.Count-1)
        {
            UseItem(mWarshipSlots[index].tmpl);
        }
        else
        {
            UseItem(mWarshipSlots[0].tmpl);
        }
    }

    /// <summary>
    /// Returns the position of the first ship with that template, or 0 when none matches, the same
    /// as a match at the start.
    /// </summary>
    private int locateMeshIdIndex(int meshid)
    {
        SlotItem si=null;
        int ret = 0;
        for(int i=0; i<mWarshipSlots.Count; i++)
        {
            si=mWarshipSlots[i];
            if(si.tmpl==meshid)
            {
                ret = i;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Equips the ship before the current one, wrapping from the first to the last.
    /// </summary>
    void UsePreWarship()
    {
        // A current ship at index 0 gives -1, which selects the last ship.
        int index = locateMeshIdIndex(gameServer.myPlyData.tmpl.meshID)-1;
        if(index >= 0)
        {
            UseItem(mWarshipSlots[index].tmpl);
        }
        else
        {
            UseItem(mWarshipSlots[mWarshipSlots.Count-1].tmpl);
        }
    }

    //show msg on msg board
    public void ShowBuyMsg(string msg)
    {
        // Closing the message returns to the shop flow in CloseMessageInfo.
        tarUIIndex = UIINDEX.U_INDEX_SHOP;
        showMessageFrame(msg);
    }

    public void ShowLoginOrRegisterMsg(string msg)
    {
        // Closing the message returns to the login screen.
        this.tarUIIndex=UIINDEX.U_INDEX_LOGIN;
        showMessageFrame(msg);
    }
    
    /// <summary>
    /// Shows the message screen alone, shows the localised text of msg and a localised Confirm
    /// button, and sets the close button's EventReceiver to the close-message event.
    /// </summary>
    private void showMessageFrame(string msg)
    {
        // ShowUI hides every other screen first and sets curUIINDEX to the message screen.
        ShowUI(UIINDEX.U_INDEX_MESSAGEINFO);
        int index=(int)UIINDEX.U_INDEX_MESSAGEINFO;
        
        Transform rootTrans    =this.mUIList[index].ui.transform;
        UILabel label_msg      =rootTrans.transform.Find("Message").GetComponent<UILabel>();
        // msg is treated as a key for DataMgr.lan.str, not as text to show as is.
        label_msg.text         =DataMgr.lan.str( msg);
        
        Transform t            =rootTrans.transform.Find("BUTTONS/Button_Close");
        t.transform.Find("Label").GetComponent<UILabel>().text=DataMgr.lan.str("Confirm");
        
        EventTypeForNGUI closeEvent = EventTypeForNGUI.ON_BUTTON_CLICKED_MESSAGEINFO_CLOSE;
        t.GetComponent<EventReceiver>().EVENT=closeEvent;
    }

    /// <summary>
    /// Shows a short fading message without hiding other screens: background and label fade in over
    /// one second from 0 to 1, and when each finishes HideLabelMessage starts its fade-out.
    /// </summary>
    public void ShowLabelMessage(string msg)
    {
        int index=(int)UIINDEX.U_INDEX_LAABEL_MESSAGE;
        GameObject rootObj=this.mUIList[index].ui;
        rootObj.SetActive(true);
        TweenAlpha tween1=rootObj.transform.Find("_OFFSET/INFO/_Background").GetComponent<TweenAlpha>();
        TweenAlpha tween2=rootObj.transform.Find("_OFFSET/INFO/Label").GetComponent<TweenAlpha>();
        tween2.GetComponent<UILabel>().text=DataMgr.lan.str(msg);
        // Begin starts each tween; the from, to, delay and callback set just after are in place
        // before it finishes.
        TweenAlpha.Begin(tween1.gameObject, 1.0f, 1.0f);
        TweenAlpha.Begin(tween2.gameObject, 1.0f, 1.0f);
        
        // Both tweens report to the UI camera's object, so HideLabelMessage runs once for each.
        tween1.eventReceiver=UICamera.currentCamera.gameObject;
        tween1.from=0.0f;
        tween1.to  =1.0f;
        tween1.delay=0.0f;
        tween1.callWhenFinished="HideLabelMessage";
        
        tween2.eventReceiver=UICamera.currentCamera.gameObject;
        tween2.from=0.0f;
        tween2.to=1.0f;
        tween2.delay=0.0f;
        tween2.callWhenFinished="HideLabelMessage";
    }

    /// <summary>
    /// Receives the tween that just finished and fades its object out over one second, starting
    /// after half a second.
    /// </summary>
    public void HideLabelMessage(UITweener t)
    {
        TweenAlpha tween=  t.GetComponent<TweenAlpha>();
        TweenAlpha.Begin(tween.gameObject, 1.0f, 0.0f);
        tween.from=1.0f;
        tween.to  =0.0f;
        tween.delay=0.5f;
    }
    
    //confirm cancel..
    public void CloseMessageInfo(Transform _GO)
    {
        // Returns from the message screen according to tarUIIndex. For the shop it closes the buy
        // prompt, resets buyNum, and picks the next page by comparing the label text of _GO with
        // localised keys. For login it reopens the login screen; any other target does nothing.
        Debuger.LogError("CloseMessageInfo\t\t"+this.tarUIIndex);

        if(this.tarUIIndex==UIINDEX.U_INDEX_SHOP)
        {
            this.CloseSecPromp();
            buyNum = 1;
            //进入aura shop购买界面
            int check=_GO.GetComponent<UILabel>().text.Equals(DataMgr.lan.str("ACCT_GNUM_FULL"))?1:0;
            // A full-account message leads to the aura shop.
            if( check==1)
            {
                this.curShopType=SHOPTYPE.TYPE_AURA;
                UICamera.currentCamera.SendMessage("ON_BUTTON_CLICKED_AURA_SHOP_HANDLER");
            }
            else if(_GO.GetComponent<UILabel>().text.Equals(DataMgr.lan.str("NoEnoughGold")))
            {
                // Not enough gold leads to the CJ shop.
                this.curShopType=SHOPTYPE.TYPE_CJ;
                UICamera.currentCamera.SendMessage("ON_BUTTON_CLICKED_CJ_SHOP_HANDLER");
            }
            else if(_GO.GetComponent<UILabel>().text.Equals(DataMgr.lan.str("NoEnoughMoney")))
            {
                // Not enough money leads to the money exchange page.
                this.curShopType=SHOPTYPE.TYPE_SWITCH_MONEY;//首先进行金币兑换
                UICamera.currentCamera.SendMessage("ON_BUTTON_CLICKED_AURASHOW_F6_HANDLER",this.transform);
            }
            else
            {
                // Any other message goes back to the shop screen.
                ShowUI(UIINDEX.U_INDEX_SHOP);
            }
        }
        else if(this.tarUIIndex==UIINDEX.U_INDEX_LOGIN)
        {
            
            ShowUI(UIINDEX.U_INDEX_LOGIN);
        }
        
    }

    /// <summary>
    /// Reads name and both passwords from the panel two levels above the clicked source. Only when
    /// the passwords match and the name is not empty does it save name and password to the config,
    /// write it, send the registration and show the loading screen.
    /// </summary>
    public void Regiser(Transform source)
    {   
        Transform parent = source.parent.parent;
        UILabel nameText=parent.Find("Input_Name/Label").GetComponent<UILabel>();
        UILabel pwdText=parent.Find("Input_Password/Label").GetComponent<UILabel>();
        UILabel pwdText2=parent.Find("Input_Password2/Label").GetComponent<UILabel>();
        // Equal passwords are enough; an empty password that matches passes this check.
        if(pwdText.text.Equals(pwdText2.text)
           &&	nameText.text.Length>0
           )
        {			
            //new user
            gameServer.cfg.userName=nameText.text;
            // Saved before the request is sent, whatever the server answers.
            gameServer.cfg.userPass=pwdText.text;
            gameServer.cfg.write();
            Debuger.LogError(gameServer.cfg.userName+"\t\tRegiser");
            gameServer.registerAccount(nameText.text,
                                       pwdText.text,
                                       "");
            ShowUI(UIINDEX.U_INDEX_LOADING);
        }
        
        // Both password labels are cleared whether or not registration went ahead; the name is
        // kept.
        pwdText.text=string.Empty;
        pwdText2.text=string.Empty;
    }

    /// <summary>
    /// Unlike Regiser, it writes nothing to disk here and stays on the current screen.
    /// ToString("N") gives 32 hex digits with no hyphens.
    /// </summary>
    public void RegistemFast()
    {
        // Fast sign-up registers with an empty name and a random password of the account's own, kept in the
        // config (the login's answer writes it).
        gameServer.cfg.userPass=System.Guid.NewGuid().ToString("N");
        gameServer.registerAccount("",
                                   gameServer.cfg.userPass,
                                   "");
    }

    #region 该fang法用于刷新zhan舰选择列table
    /// <summary>
    /// Rebuilds the garage ship picker for one country from mWarshipSlots. Ships are kept by
    /// template range: Germany 1000 to 1099, American 1100 to 1199, TheSovietUnion 1200 to 1299,
    /// China 1300 to 1399, England 1400 to 1499, JanPan 1500 to 1599. Entries are named Item1 and
    /// up; the equipped ship gets Sprite_Used, and every third entry and the last hide their arrow.
    /// </summary>
    public void LoadDataForZJianGarage(CTRYFORSHOP curSelect) 
    {
        if(null== GameServer.i)return;
        
        Transform trans		    = GameObject.FindGameObjectWithTag("Garage").transform;
        Transform warshipsTrans =trans.Find("ZJianGarage").transform.Find("WarshipShop/ScrollView/List/GRID");
        List<SlotItem> al       =this.mWarshipSlots;
        int l                   =al.Count;
        // Old entries are destroyed at the end of the frame; the table's child list is cleared so
        // it lays out only the new ones.
        for(int i=0;i<warshipsTrans.transform.childCount;i++)
        {
            Destroy(warshipsTrans.transform.GetChild(i).gameObject);		
        }
        warshipsTrans.GetComponent<UITable>().children.Clear();
        warshipsTrans.GetComponent<UITable>().repositionNow=true;
        // target and functionName are set on the loaded prefab itself, so each clone sends
        // ShowMeshDetail to the current UI camera when clicked.
        Transform itemPrefabs=(Resources.Load("Prefabs/ZJGarage/Item_Warship") as GameObject).transform;	

        itemPrefabs.GetComponent<UIButtonMessage>().target=UICamera.currentCamera.gameObject;
        itemPrefabs.GetComponent<UIButtonMessage>().functionName="ShowMeshDetail";
        
        // The equipped ship is read once, before the loop.
        int usedMeshId       =  gameServer.myPlyData.tmpl.meshID;
        int counts           =  0;

        for(int i=0;i<l;i++)
        {

            SlotItem node    = al[i];
            bool check       = false;
            if(curSelect==CTRYFORSHOP.Germany){
                if(node.tmpl>=1000 && node.tmpl<1100)
                {
                    check=true;
                }
            }
            else if(curSelect==CTRYFORSHOP.American){
                if(node.tmpl>=1100 && node.tmpl<1200)
                {
                    check=true;
                }
            }
            else if(curSelect==CTRYFORSHOP.TheSovietUnion){
                if(node.tmpl>=1200 && node.tmpl<1300)
                {
                    check=true;
                }
            }
            else if(curSelect==CTRYFORSHOP.China){
                if(node.tmpl>=1300 && node.tmpl<1400)
                {
                    check=true;
                }
            }
            else if(curSelect==CTRYFORSHOP.England){
                if(node.tmpl>=1400 && node.tmpl<1500)
                {
                    check=true;
                }
            }
            else if(curSelect==CTRYFORSHOP.JanPan){
                if(node.tmpl>=1500 && node.tmpl<1600)
                {
                    check=true;
                }
            }
            
            if(!check)continue;
            
            counts ++;
            PropData pd=DataMgr.prop((node).tmpl);
            // Cloning the prefab's Transform clones its whole object; the clone is then placed at
            // the grid's local origin.
            Transform go=(Instantiate(itemPrefabs,Vector3.zero,Quaternion.identity)as Transform);
            go.name="Item"+counts;
            go.GetComponent<ItemInfo>().pd=pd;
            go.parent=warshipsTrans;
            go.localPosition=Vector3.zero;
            go.localScale   =Vector3.one;
            go.localRotation=Quaternion.identity;
            
            go.Find("Sprite").GetComponent<UISprite>().spriteName=pd.icon;
            go.Find("Label_Name").GetComponent<UILabel>().text=pd.localName;
            
            if(node.tmpl==usedMeshId)
            {
                go.transform.Find("Sprite_Used").gameObject.SetActive(true);
            }
            else
            {
                go.transform.Find("Sprite_Used").gameObject.SetActive(false);
                
            }
            
            // Hiding the arrow on every third entry, such as Item3 and Item6, ends each row.
            if(counts%3 == 0)
                go.transform.Find("Sprite_dir").GetComponent<UISprite>().enabled=false;
            else go.transform.Find("Sprite_dir").GetComponent<UISprite>().enabled=true;
        }
        
        // The last entry also loses its arrow.
        if(counts>0)
        {
            warshipsTrans.Find("Item"+counts+"/Sprite_dir").GetComponent<UISprite>().enabled=false;
        }
        warshipsTrans.GetComponent<UITable>().repositionNow=true;
        warshipsTrans.GetComponent<UITable>().Reposition();
        
    }


    #endregion

    /// <summary>
    /// Opens the notice panel under GARAGE1 of the garage screen, creating it from Resources the
    /// first time and wiring its Back and Update buttons, then lists the chosen kind of notice. The
    /// object is named NoticeUI so later calls find it, and the path uses "_OFFET" as written in
    /// the prefab.
    /// </summary>
    public void LoadDataForNotice(NOTICE notice)
    {
        curNotice   =   notice;
        Transform uiTransNoticeUI		=	mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui.transform.Find("Anchor/GARAGE1");
        Transform noticeTran			=	uiTransNoticeUI.Find("NoticeUI");

        // Button wiring is done only at creation, so it keeps the UI camera that was current then.
        if(noticeTran==null)
        {
            
            GameObject sourceObj=Resources.Load("Prefabs/Notice/NoticeUI") as GameObject;
            noticeTran=(Instantiate(sourceObj) as GameObject).transform;
            noticeTran.parent=uiTransNoticeUI;
            noticeTran.localPosition=Vector3.zero;
            noticeTran.localScale=Vector3.one;
            noticeTran.localRotation=Quaternion.identity;
            noticeTran.name="NoticeUI";
            
            noticeTran.Find("_OFFET/BUTTONS/BTN_BACK").GetComponent<UIButtonMessage>().target=UICamera.currentCamera.gameObject;
            noticeTran.Find("_OFFET/BUTTONS/BTN_BACK").GetComponent<UIButtonMessage>().functionName="HideNoticeUI"; 
            noticeTran.Find("_OFFET/BUTTONS/BTN_Update").GetComponent<UIButtonMessage>().target=UICamera.currentCamera.gameObject;
            noticeTran.Find("_OFFET/BUTTONS/BTN_Update").GetComponent<UIButtonMessage>().functionName="ON_BTN_CLICKED_NOTICE_UPDATE_HANDLER"; 
        }
        
        this.LoadForNotice(noticeTran);
    }

    /// <summary>
    /// Picks the grid and list for curNotice (activities or news), clears the grid, and clones one
    /// entry per notice with its theme and content. Each entry sends ShowNoticeDetail to the UI
    /// camera's object when clicked.
    /// </summary>
    void LoadForNotice(Transform noticeTran)
    {
        Debuger.LogError ("LoadForNotice\t\t\t"+noticeTran.name);

        Transform  itemParent		=	null;
        List<Notice>	items=null;
        if(curNotice==NOTICE.U_INDEX_ACTIVITY)
        {
            itemParent	=	mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui.transform.Find("Anchor/GARAGE1").transform .Find("NoticeUI/_OFFET/ScrollView/_OFFSET_Activity/Grid");
            items	=	gameServer.mActivities;
        }
        else if(curNotice==NOTICE.U_INDEX_NEWS)
        {
            itemParent	=	mUIList[(int)UIINDEX.U_INDEX_GARAGE].ui.transform.Find("Anchor/GARAGE1").transform .Find("NoticeUI/_OFFET/ScrollView/_OFFSET_News/Grid");
            items	=	gameServer.mNews;
        }
        
        // Only the two notice kinds above set items and itemParent.
        int len	=	items.Count;
        
        // Old entries are destroyed at the end of the frame.
        for(int i=0;i<itemParent.transform.childCount;i++)
        {
            Destroy(itemParent.transform.GetChild(i).gameObject);
        }
        
        // Changes made to the loaded prefab carry over to every clone made from it.
        Transform itemPrefabs=	(Resources.Load("Prefabs/Notice/Item") as GameObject).transform;
        
        itemPrefabs.GetComponent<UIButtonMessage>().target=UICamera.currentCamera.gameObject;
        itemPrefabs.GetComponent<UIButtonMessage>().functionName="ShowNoticeDetail";
        itemPrefabs.GetComponent<UIButtonMessage>().target=UICamera.currentCamera.gameObject;
        for(int i=0;i<len ;i++)
        {
            Notice node=items[i];
            Transform go	=	(Instantiate(itemPrefabs,Vector3.zero,Quaternion.identity) as Transform);
            go.name="Item"+(i+1);
            
            go.parent=itemParent;
            go.Find("Label_Title").GetComponent<UILabel>().text=node.theme;
            go.Find("Label_Content").GetComponent<UILabel>().text=node.content;
            go.localPosition=Vector3.zero;
            go.localScale=Vector3.one;
            go.localRotation=Quaternion.identity;
            // Each clone is wired again to the current camera after cloning.
            go.GetComponent<UIButtonMessage>().target=UICamera.currentCamera.gameObject;
            go.GetComponent<UIButtonMessage>().functionName="ShowNoticeDetail";
            

        }
        
        // The grid is laid out at once after all entries are added.
        itemParent.GetComponent<UIGrid>().repositionNow=true;
        itemParent.GetComponent<UIGrid>().Reposition();
    }

    //跳转到yan究院战情详情...
    public void ShowYJPartUI()
    {

        // Opens the research panel under the Garage-tagged object, creating it once from Resources
        // and anchoring its BUTTONS and PARTS blocks to the current UI camera's Anchor/Panel. It
        // sets the ship flag and icon from meshID, wires Back, shows the part grid with SECPROMPT
        // hidden, and fills the parts.
        Transform trans      = GameObject.FindGameObjectWithTag("Garage").transform;
        Transform uiTrans    = trans.Find("ResearchUI");
        if(uiTrans==null)
        {
            GameObject source=Resources.Load("Prefabs/Research/ResearchUI") as GameObject;
            uiTrans=(Instantiate(source) as GameObject).transform;
            uiTrans.parent=trans;
            uiTrans.localPosition=Vector3.zero;
            uiTrans.localScale   =Vector3.one;
            uiTrans.localRotation=Quaternion.identity;
            uiTrans.name="ResearchUI";
            uiTrans.Find("_OFFSET/BUTTONS").GetComponent<UIAnchor>().panelContainer=UICamera.currentCamera.transform.Find("Anchor/Panel").GetComponent<UIPanel>();
            uiTrans.Find("_OFFSET/BUTTONS").localPosition=Vector3.zero;
            uiTrans.Find("_OFFSET/PARTS").GetComponent<UIAnchor>().panelContainer=UICamera.currentCamera.transform.Find("Anchor/Panel").GetComponent<UIPanel>();
            uiTrans.Find("_OFFSET/PARTS").localPosition=Vector3.zero;
        }        

        // Hundreds digit of the equipped ship; for example 1105 gives 11 % 10 = 1, which is "us".
        // Only 0, 1, 4 and 5 change the flag here.
        int country          = (this.gameServer.myPlyData.tmpl.meshID/100%10);

        if(country==0)
        {
            uiTrans.Find("_OFFSET/PARTS/BTN_SHIP/Sprite_CTY").GetComponent<UISprite>().spriteName="gm";
        }
        else if(country==1)
        {
            uiTrans.Find("_OFFSET/PARTS/BTN_SHIP/Sprite_CTY").GetComponent<UISprite>().spriteName="us";
        }
        else if(country==4)
        {
            uiTrans.Find("_OFFSET/PARTS/BTN_SHIP/Sprite_CTY").GetComponent<UISprite>().spriteName="gb";
        }
        else if(country==5)
        {
            uiTrans.Find("_OFFSET/PARTS/BTN_SHIP/Sprite_CTY").GetComponent<UISprite>().spriteName="jp";
        }
        
        uiTrans.Find("_OFFSET/BUTTONS/BTN_BACK").GetComponent<UIButtonMessage>().target=UICamera.currentCamera.gameObject;
        uiTrans.Find("_OFFSET/BUTTONS/BTN_BACK").GetComponent<UIButtonMessage>().functionName="ON_BUTTON_CLICKED_RESOURCH_BACK_HANDLER"; 
        
        // The ship icon sprite is named "warship" followed by the full meshID.
        uiTrans.Find("_OFFSET/PARTS/BTN_SHIP/ZJian_ICON").GetComponent<UISprite>().spriteName="warship"+ this.gameServer.myPlyData.tmpl.meshID;
        
        uiTrans.Find("_OFFSET/PARTS").				gameObject.SetActive(true);
        uiTrans.Find("_OFFSET/BUTTONS").			gameObject.SetActive(true);
        uiTrans.Find("_OFFSET/SECPROMPT").		gameObject.SetActive(false);
        uiTrans.gameObject.SetActive(true);
        this.LoadDataForPartUI(uiTrans.Find("_OFFSET/PARTS/_OFFSET")); 
        
        
    }

    //load data 4 yan究
    private void LoadDataForPartUI(Transform tran)
    {

        // Hides all 16 part cells, four lines of four named Part11 to Part44, then shows only the
        // cells for goods in mTankCmpGoods.
        Transform line=null;
        
        for(int i=0;i<4;i++)
        {
            line=tran.Find("Line"+(i+1));
            for(int j=0;j<4;j++)
            {
              Transform partTran=line.Find("Part"+(i+1)+(j+1));
                partTran.gameObject.SetActive(false);
                
            }
        }
        line=null;
        // Each good's type, 1 to 4, picks its line; a type outside that range reuses the previous
        // good's line.
        List<TankGoods> p=gameServer.mTankCmpGoods;
        for(int i=0; i<p.Count; i++)
        {
            TankGoods node=p[i];
            if(node.type==1)
            {
                line=tran.Find("Line1");
            }
            else if(node.type==2)
            {
                line=tran.Find("Line2");
            }
            else if(node.type==3)
            {
                line=tran.Find("Line3");
            }
            else if(node.type==4)
            {
                line=tran.Find("Line4");
            }
            this.UpdatePartGoods(ref node,ref line);
        }
        line =null;
    }

    /// <summary>
    /// Fills one part cell and sets its state against the player's component record for that type:
    /// the level in use, the level owned and the next level. Example with owned level 2 and level 1
    /// in use: level 1 shows the check mark; levels 0 and 2 can be clicked with no price; level 3
    /// shows a price and can be clicked; level 4 shows a price and cannot be clicked.
    /// </summary>
    private void UpdatePartGoods(ref TankGoods tg,ref Transform lineTran)
    {
        // mCmptAura is indexed by type minus one, so types 1 to 4 need four entries.
        TankComponentAura[] curUsedParts=this.gameServer.myPlyData.tmpl.mCmptAura;
        // The cell name joins type and level plus one; for example type 2 at level 0 gives Part21.
        Transform partTran=lineTran.Find("Part"+tg.type+""+(tg.level+1));
        partTran.Find("Label_Name").GetComponent<UILabel>().text=DataMgr.lan.str("part"+tg.id);
        partTran.Find("Label_Money").GetComponent<UILabel>().text=tg.price.ToString();
        partTran.Find("ICON1").GetComponent<YJPartInfo>().tg=tg;
        // The level in use shows only the check mark, with no price and no click.
        if(tg.level==curUsedParts[tg.type-1].used) //cur is used
        {
            
            partTran.FindChild("Sprite_Right").GetComponent<UISprite>().enabled=true;
            partTran.Find("Label_Money").GetComponent<UILabel>().enabled=false;
            partTran.Find("Money_Icon").GetComponent<UISprite>().enabled=false;
            partTran.Find("ICON1").GetComponent<UIButtonMessage>().enabled=false;
        }
        else
        {
            partTran.FindChild("Sprite_Right").GetComponent<UISprite>().enabled=false;
            
            // Levels already owned hide the price and stay clickable.
            if(tg.level<=curUsedParts[tg.type-1].level)
            {
                partTran.Find("Label_Money").GetComponent<UILabel>().enabled=false;
                partTran.Find("Money_Icon").GetComponent<UISprite>().enabled=false;
                partTran.Find("ICON1").GetComponent<UIButtonMessage>().enabled=true;
            }
            else if(tg.level > curUsedParts[tg.type-1].level+1) //must past 1 level
            {
                // Two or more levels past the owned one show the price but cannot be clicked.
                partTran.Find("Label_Money").GetComponent<UILabel>().enabled=true;
                partTran.Find("Money_Icon").GetComponent<UISprite>().enabled=true;
                partTran.Find("ICON1").GetComponent<UIButtonMessage>().enabled=false;
            }
            else // can be used
            {
                // The level right after the owned one shows its price and can be clicked.
                partTran.Find("Label_Money").GetComponent<UILabel>().enabled=true;	
                partTran.Find("Money_Icon").GetComponent<UISprite>().enabled=true;	
                partTran.Find("ICON1").GetComponent<UIButtonMessage>().enabled=true;
            }
        }
        // The cell is shown last, after LoadDataForPartUI hid every cell.
        partTran.gameObject.SetActive(true);
    }
}
