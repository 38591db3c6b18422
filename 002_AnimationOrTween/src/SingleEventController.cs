/*
 * Runs the single-player front end. It starts the SDK, finds or creates the GameServer and
 * _SingleGameMaster objects, applies the saved audio settings and cycles the background tracks. It
 * also answers UI button messages, mostly by switching panels through TweenTransfromBegin. The
 * shop handlers add up the quantities typed into the Grid_AURA rows as gold and money totals,
 * check those totals against the balances held by SingleGameInfoMaster, and save the result with
 * writeMyInfo. Purchases sent through SDKController are held in yd5cjItem from the moment the
 * prompt opens until it is confirmed or cancelled.
 */
using UnityEngine;
using System.Collections;

public class SingleEventController : MonoBehaviour {

    /// <summary>
    /// bgMusic carries the background tracks rotated by PlayBgMusic. soundMusic is started or
    /// stopped together with the global listener volume by Start and playSound.
    /// </summary>
    public AudioSource bgMusic;
    public AudioSource soundMusic;
    /// <summary>
    /// Tracks played in turn by PlayBgMusic. The array needs at least one clip, because the index
    /// is taken modulo its length.
    /// </summary>
    public AudioClip[] audioClips;

    /// <summary>
    /// Counts the tracks started so far. PlayBgMusic plays audioClips[curIndex % Length] and then
    /// increments, so with three clips the order is 0, 1, 2, 0, 1 and so on.
    /// </summary>
    public int curIndex = 0;

    /// <summary>
    /// Instantiated by Start only when no object named _SingleGameMaster is found.
    /// </summary>
    public GameObject SingleGameObj;

    /// <summary>
    /// Instantiated by createGameServer only when no object named GameServer is found.
    /// </summary>
    public GameObject gameServerObj;
    /// <summary>
    /// Set in createGameServer. Start calls that first and then reads gs.cfg, so gs stays null
    /// until Start runs.
    /// </summary>
    GameServer gs;

    /// <summary>
    /// Root from which every shop, menu, about and help panel path is resolved.
    /// </summary>
    public Transform _UIROOT;

    UILabel shopmsgLabel;

    /// <summary>
    /// Item taken from the clicked CJ row. ShowCJPrompt and the confirm handler read it, and cancel
    /// or confirm set it back to null.
    /// </summary>
    Item yd5cjItem;
    /// <summary>
    /// Length in seconds of each panel TweenTransform started by TweenTransfromBegin.
    /// </summary>
    float duration = 0.5f;
    /// <summary>
    /// Drawn on each CJ button click when isTno is 5. The same value selects both the Item4106
    /// description key and the prompt text key, so the two texts match.
    /// </summary>
    int YD5Index = 1;

    /// <summary>
    /// Looks up the buy-message label under UICamera.currentCamera on first use and caches it, so a
    /// camera must be current the first time this is read.
    /// </summary>
    UILabel _ShopMsg
    {
        get
        {
            if (null == shopmsgLabel)
            {
                shopmsgLabel = UICamera.currentCamera.transform.Find("Anchor/Panel/Label_BuyMsg").GetComponent<UILabel>();
            }
            return shopmsgLabel;
        }
    }

    /// <summary>
    /// Set in Awake. If several instances wake, the last one to wake is kept.
    /// </summary>
    public static SingleEventController i;

    //各个声音开关
    bool bOpenMusic;
    /// <summary>
    /// Together with bOpenMusic above, these copy the config audio flags. bOpenMusic alone decides
    /// whether PlayMusic starts the track loop.
    /// </summary>
    bool bOpenSound;
    bool bOpenGarageMusic;

    /// <summary>
    /// Initialises SDKController in Awake so that SDKController.isTno is ready when Start and
    /// createGameServer read it, because Unity runs Awake before Start.
    /// </summary>
    void Awake()
    {
        i = this;

        Debug.LogError("TEST\tBEFORE SDKCONTROLLER INIT");
        SDKController.Init();
        Debug.LogError("TEST\tAFTER SDKCONTROLLER INIT");
    }

    /// <summary>
    /// Treats msg as a language key, shows its text and fades the label from opaque to clear over
    /// five seconds. from and to are set after Begin so every call restarts at full alpha. The keys
    /// ZJIANCHNSG_1 and BuySuccefull also refresh the shop.
    /// </summary>
    public void ShowBuyMsg(string msg)
    {
        Debug.LogError(DataMgr.lan.str(msg));
        _ShopMsg.text = DataMgr.lan.str(msg);
        var ta = TweenAlpha.Begin(_ShopMsg.gameObject, 5.0f, 0f);
        ta.from = 1.0f;
        ta.to = 0.0f;
        
        if (msg.Equals("ZJIANCHNSG_1") || msg.Equals("BuySuccefull"))
        {
            UpdateShopInfo();
        }
    }

    /// <summary>
    /// createGameServer must run first because gs.cfg is read next. When gs.mode is 0 and isTno is
    /// 1, the audio state comes from the billing instance and is saved by playSound; otherwise the
    /// saved config flags are copied in. PlayMusic runs last so it sees the final bOpenMusic.
    /// </summary>
    void Start()
    {
        createGameServer();
        GameObject sg = GameObject.Find("_SingleGameMaster");
        if (sg == null)
        {
            sg = Instantiate(SingleGameObj, Vector3.zero, Quaternion.identity) as GameObject;
            sg.name = "_SingleGameMaster";
        }

        gs.cfg.readSetting();
        if (gs.mode == 0 && SDKController.isTno == 1)
        {
            playSound(CmBillingAndroid.Instance.IsMusicEnabled());
        }
        else
        {
            bOpenMusic = gs.cfg.bOpenMusic;
            bOpenSound = gs.cfg.bOpenSound;
            bOpenGarageMusic = gs.cfg.bOpenGarageMusic;

            if (bOpenMusic)
            {
                // Music on or off sets the global listener volume, which affects every audio
                // source, not only soundMusic.
                AudioListener.volume = 1;
                soundMusic.Play();
            }
            else
            {
                AudioListener.volume = 0;
                soundMusic.Stop();
            }
        }
        PlayMusic();
    }

    /// <summary>
    /// The about, more and help buttons are shown only when isTno is 1 or 3, and are hidden for
    /// every other value.
    /// </summary>
    void ResetIsTnoUI()
    {
        if (SDKController.isTno == 1 || SDKController.isTno == 3)
        {
            transform.Find("MainMenu/OFFSET_LEFTBOTTOM/BTN_ABOUT").gameObject.SetActive(true);
            transform.Find("MainMenu/OFFSET_RIGHTBOTTOM/BTN_MORE").gameObject.SetActive(true);
            transform.Find("MainMenu/OFFSET_RIGHTTOP/BTN_HELP").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("MainMenu/OFFSET_LEFTBOTTOM/BTN_ABOUT").gameObject.SetActive(false);
            transform.Find("MainMenu/OFFSET_RIGHTBOTTOM/BTN_MORE").gameObject.SetActive(false);
            transform.Find("MainMenu/OFFSET_RIGHTTOP/BTN_HELP").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Passing true does not force the buttons on; it hands over to ResetIsTnoUI, so the isTno rule
    /// still applies. Passing false hides all three buttons, as the handlers do when leaving the
    /// main menu.
    /// </summary>
    void ShowIsTnoUI(bool bTrue)
    {
        if (bTrue)
            ResetIsTnoUI();
        else
        {
            transform.Find("MainMenu/OFFSET_RIGHTBOTTOM/BTN_MORE").gameObject.SetActive(bTrue);
            transform.Find("MainMenu/OFFSET_RIGHTTOP/BTN_HELP").gameObject.SetActive(bTrue);
            transform.Find("MainMenu/OFFSET_LEFTBOTTOM/BTN_ABOUT").gameObject.SetActive(bTrue);
        }
    }

    /// <summary>
    /// Sets music, sound and garage-music flags to the same value, applies the listener volume and
    /// soundMusic, copies the flags into the fields and saves the config. One toggle therefore
    /// switches all three together.
    /// </summary>
    void playSound(bool bTrue)
    {
        Debug.LogError("playSound\t\t\t" + bTrue);
        if (bTrue)
        {
            gs.cfg.bOpenMusic = true;
            gs.cfg.bOpenSound = true;
            gs.cfg.bOpenGarageMusic = true;
            AudioListener.volume = 1;
            soundMusic.Play();
        }
        else
        {
            gs.cfg.bOpenMusic = false;
            gs.cfg.bOpenSound = false;
            gs.cfg.bOpenGarageMusic = false;
            AudioListener.volume = 0;
            soundMusic.Stop();
        }
        bOpenMusic = gs.cfg.bOpenMusic;
        bOpenSound = gs.cfg.bOpenSound;
        bOpenGarageMusic = gs.cfg.bOpenGarageMusic;
        gs.cfg.writeSetting();
    }

    /// <summary>
    /// Stops any running loop and the source before deciding, so repeated calls never leave two
    /// loops running. The loop is started by name because StopCoroutine with a string only stops
    /// coroutines that were started with a string.
    /// </summary>
    void PlayMusic()
    {
        StopCoroutine("PlayBgMusic");
        bgMusic.Stop();
        if (bOpenMusic)
            StartCoroutine("PlayBgMusic");
    }

    /// <summary>
    /// Plays one clip without looping, waits for the clip's length plus a five-second gap, then
    /// restarts itself by name so PlayMusic can still stop it.
    /// </summary>
    IEnumerator PlayBgMusic()
    {

        bgMusic.loop = false;
        bgMusic.clip = audioClips[curIndex++ % audioClips.Length];
        // curIndex equals 1 only right after the very first clip is picked, so only that first
        // play starts 10 seconds in. Later plays of clip 0 start from the beginning.
        if (curIndex == 1)
        {
            bgMusic.time = 10;
        }
        // When the source component is disabled the clip is skipped, but the wait still runs, so
        // the rotation keeps moving.
        if (bgMusic.enabled)
        {
            bgMusic.Play();
        }
        yield return new WaitForSeconds(bgMusic.clip.length);
        yield return new WaitForSeconds(5.0f);
        StartCoroutine("PlayBgMusic");
    }

    /// <summary>
    /// Loads all data and creates the server only when no GameServer object exists, so loading
    /// happens once for each server object. online is set to false on every call.
    /// </summary>
    void createGameServer()
    {
        GameObject go = GameObject.Find("GameServer");
        if (go == null)
        {
            DataMgr.loadAllData();
            go = Instantiate(gameServerObj) as GameObject;
            go.name = "GameServer";
        }
        gs = go.GetComponent<GameServer>();
        gs.online = false;

        // In mode 2 the menu opens directly on the stage list: ResetZJInfo runs, the main menu
        // panel is hidden, and submenu 1 is shown with INFO hidden and the stage list visible. In
        // any other mode the main menu appears with the isTno buttons.
        if (gs.mode == 2)
        {
            ShowIsTnoUI(false);
            SingleGameInfoMaster.i.ResetZJInfo();
            
            Transform t = GameObject.Find("Order 1 SingleGame").transform;
            t.Find("MainMenu/_OFFSET_MAINMENU").gameObject.SetActive(false);
            t.Find("SubMenu_1/_OFFSET_SUBMENU1").gameObject.SetActive(true);
            t.Find("SubMenu_1/_OFFSET_SUBMENU1/INFO").gameObject.SetActive(false);
            t.Find("SubMenu_1/_OFFSET_SUBMENU1/STAGELIST/_OFFSET_STAGELIST").gameObject.SetActive(true);
            Camera.main.GetComponent<CameraCtrl>().UpdateStatus(); 
        }
        else
        {
            ShowIsTnoUI(true);
        }
    }

    #region CJ

    /// <summary>
    /// Switches the shop from the aura grid to the CJ grid named after the current isTno, so isTno
    /// 5 opens Grid_CJ_5. It then resets the draggable panel to its starting position.
    /// </summary>
    void ON_BTN_CLICKED_CJBTN_HANDLER()
    {
        _UIROOT.transform.Find("SHOP/_OFFSET/BUTTONS/CJ").gameObject.SetActive(true);
        _UIROOT.transform.Find("SHOP/_OFFSET/BUTTONS/Aura").gameObject.SetActive(false);
        _UIROOT.transform.Find("SHOP/_OFFSET/LISTVIEW/Grid_CJ_" + SDKController.isTno).gameObject.SetActive(true);
        _UIROOT.transform.Find("SHOP/_OFFSET/LISTVIEW/Grid_AURA").gameObject.SetActive(false);
        _UIROOT.transform.Find("SHOP/_OFFSET/LISTVIEW/Grid_AURA").parent.GetComponent<UIDraggablePanel>().ResetPosition();
        if (SDKController.isTno == 5)
        {
            // Random.Range with int arguments leaves out the upper bound, so YD5Index runs from 0
            // to 3 and the key from YD5_DJYW0 to YD5_DJYW3.
            YD5Index = Random.Range(0, 4);
            Debug.LogError(YD5Index + "\t\t" + DataMgr.lan.str("YD5_DJYW" + YD5Index) + "___YD5_DJYW" + YD5Index);
            _UIROOT.transform.Find("SHOP/_OFFSET/LISTVIEW/Grid_CJ_5/Item4106/Label_Desc").GetComponent<UILabel>().text = DataMgr.lan.str("YD5_DJYW" + YD5Index);
        }
    }

    /// <summary>
    /// Undoes the CJ handler, using the same grid name built from isTno.
    /// </summary>
    void ON_BTN_CLICKED_CJSHOP_BACK_HANDLER()
    {
        _UIROOT.transform.Find("SHOP/_OFFSET/BUTTONS/CJ").gameObject.SetActive(false);
        _UIROOT.transform.Find("SHOP/_OFFSET/BUTTONS/Aura").gameObject.SetActive(true);
        _UIROOT.transform.Find("SHOP/_OFFSET/LISTVIEW/Grid_CJ_" + SDKController.isTno).gameObject.SetActive(false);
        _UIROOT.transform.Find("SHOP/_OFFSET/LISTVIEW/Grid_AURA").gameObject.SetActive(true);
        _UIROOT.transform.Find("SHOP/_OFFSET/LISTVIEW/Grid_AURA").parent.GetComponent<UIDraggablePanel>().ResetPosition();
    }

    /// <summary>
    /// Adds each row's count times its price to gold when paytype is 1 and to money when paytype is
    /// 0; any other paytype adds nothing. For example, rows at 50 gold × 2 and 10 money × 3 give
    /// gold 100 and money 30. If both totals are zero it shows BuyNot; otherwise it opens the
    /// confirmation panel.
    /// </summary>
    void ON_BTN_CLICKED_SHOP_BUY_HANDLER()
    {
        int money = 0;
        int gold = 0;
        Transform trans = _UIROOT.Find("SHOP/_OFFSET/LISTVIEW/Grid_AURA");
        int k = trans.childCount;
        ItemInfo itf = null;
        int count = 0;
        for (int i = 0; i < k; i++)
        {
            itf = trans.GetChild(i).GetComponent<ItemInfo>();

            // Count labels must hold plain integers, because int.Parse throws on any other text.
            count = int.Parse(trans.GetChild(i).Find("BUY/Label_NUM").GetComponent<UILabel>().text);
            if (itf.it.paytype == 1)
            {
                gold += itf.it.money * count;
            }
            else if (itf.it.paytype == 0)
            {
                money += itf.it.money * count;
            }
        }
        if (gold <= 0 && money <= 0)
        {
            ShowBuyMsg("BuyNot");
            return;
        }
        UILabel lab = _UIROOT.Find("SHOP/_OFFSET_AURAMSG/Label_BUYMESSAGE").GetComponent<UILabel>();
        lab.text = DataMgr.lan.str("SBUYMSG").Replace("#gold", gold.ToString()).Replace("#money", money.ToString());
        _UIROOT.Find("SHOP/_OFFSET").gameObject.SetActive(false);
        _UIROOT.Find("SHOP/_OFFSET_AURAMSG").gameObject.SetActive(true);
    }

    /// <summary>
    /// Stores the clicked row's item before the _BCANBUY check, so yd5cjItem is set even when
    /// buying is blocked. With isTno 1 the purchase goes straight to RechargeBuy; with any other
    /// value the prompt opens and reads yd5cjItem.
    /// </summary>
    void ON_BTN_CLICKED_SHOP_BUY_CZ_HANDLER(GameObject _GO)
    {
        ItemInfo itf = _GO.GetComponent<ItemInfo>();
        Item it = itf.it;

        yd5cjItem = it;

        Debug.LogError(SDKController._BCANBUY.ToString());
        if (!SDKController._BCANBUY)
        {
            return;
        }

        if (SDKController.isTno == 1)
        SDKController.RechargeBuy(it.tmpl, it.localName, it.money);
        else
        {
            ShowCJPrompt(true);
        }
    }

    /// <summary>
    /// Switches between the prompt and the shop panel, then rewrites the prompt text on every call,
    /// including when hiding it. yd5cjItem must therefore be non-null whenever this runs, which is
    /// why cancel and confirm call it before clearing the item.
    /// </summary>
    void ShowCJPrompt(bool bTrue)
    {
        _UIROOT.Find("SHOP/_OFFSET").gameObject.SetActive(!bTrue);
        _UIROOT.Find("SHOP/_OFFSET_CJPROMT").gameObject.SetActive(bTrue);
        // With isTno 5 the text key depends on tmpl. 4106 uses the YD5Index drawn when the CJ grid
        // opened, 4110, 4111 and 4008 each have their own key, and every other tmpl fills the
        // YD5_CJMSG template.
        if (SDKController.isTno == 5)
        {
            if (yd5cjItem.tmpl == 4106)
            {
                _UIROOT.Find("SHOP/_OFFSET_CJPROMT/Label_BUYMESSAGE").GetComponent<UILabel>().text = DataMgr.lan.str("YD5_DJITEMDESC" + YD5Index);
            }
            else if (yd5cjItem.tmpl == 4110 || yd5cjItem.tmpl == 4111 || yd5cjItem.tmpl == 4008)
            {
                _UIROOT.Find("SHOP/_OFFSET_CJPROMT/Label_BUYMESSAGE").GetComponent<UILabel>().text = DataMgr.lan.str("YD5_DJITEMDESC" + yd5cjItem.tmpl);
            }
            else
            {
                // The coin figure is the price times 100, so a money value of 2 shows #COIN# as
                // 200.
                _UIROOT.Find("SHOP/_OFFSET_CJPROMT/Label_BUYMESSAGE").GetComponent<UILabel>().text = "\t\t\t" + DataMgr.lan.str("YD5_CJMSG").Replace("#MONEY#", yd5cjItem.money.ToString()).Replace("#COIN#", (yd5cjItem.money * 100).ToString());
            }
        }
        else if (yd5cjItem.tmpl == 4101)
        {
            // Outside isTno 5, tmpl 4101 shows fixed figures of 0.1 and 10 instead of working them
            // out from its price. float.ToString follows the current culture, so the decimal
            // separator can differ between devices.
            _UIROOT.Find("SHOP/_OFFSET_CJPROMT/Label_BUYMESSAGE").GetComponent<UILabel>().text = "\t\t\t" + DataMgr.lan.str("YD5_CJMSG").Replace("#MONEY#", (0.1f).ToString()).Replace("#COIN#", (10).ToString());
        }
        else
        {
            _UIROOT.Find("SHOP/_OFFSET_CJPROMT/Label_BUYMESSAGE").GetComponent<UILabel>().text = "\t\t\t" + DataMgr.lan.str("YD5_CJMSG").Replace("#MONEY#", yd5cjItem.money.ToString()).Replace("#COIN#", (yd5cjItem.money * 100).ToString());
        }
    }

    /// <summary>
    /// Closes the prompt without buying and drops the stored item.
    /// </summary>
    void ON_BTN_CANCEL_CJPOMPT_CLICKED_HANDLER(GameObject _GO)
    {
        ShowCJPrompt(false);
        yd5cjItem = null;
    }

    /// <summary>
    /// Hides the prompt first, while yd5cjItem is still set, because ShowCJPrompt reads it. Only
    /// then does it pass the item to RechargeBuy and clear it.
    /// </summary>
    void ON_BTN_CONFIRM_CJPOMPT_CLICKED_HANDLER(GameObject _GO)
    {
        ShowCJPrompt(false);
        SDKController.RechargeBuy(yd5cjItem.tmpl, yd5cjItem.localName, yd5cjItem.money);
        yd5cjItem = null;
    }

    #endregion CJ

    /// <summary>
    /// Recomputes the basket totals over every row, then raises the clicked row by one only if that
    /// currency's balance covers the total plus one more unit. For example, 100 coins, a gold total
    /// of 90 and a price of 20 give 110, which is over 100, so the count stays and AURA_MSG_NO_GOLD
    /// is shown. Counts are capped at 99.
    /// </summary>
    void ON_BTN_CLICK_SHOP_ADD_AURA(GameObject _GO)
    {
        Transform trans = _UIROOT.Find("SHOP/_OFFSET/LISTVIEW/Grid_AURA");
        int money = 0;
        int gold = 0;
        Item it = null;
        UILabel label = null;
        for (int i = 0; i < trans.childCount; i++)
        {
            it = trans.GetChild(i).GetComponent<ItemInfo>().it;
            label = trans.GetChild(i).Find("BUY/Label_NUM").GetComponent<UILabel>();
            if (it.paytype == 0)
            {
                money += it.money * (int.Parse(label.text));
            }
            else if (it.paytype == 1)
            {
                gold += it.money * (int.Parse(label.text));
            }
        }

        // The plus button's parent holds Label_NUM, and that parent's parent is the row carrying
        // ItemInfo.
        UILabel numlab = _GO.transform.parent.Find("Label_NUM").GetComponent<UILabel>();
        int num = int.Parse(numlab.text);
        SingleGameInfoMaster.SinglePlayerInfo mf = SingleGameInfoMaster.i._MyInfo;
        Item addItem = _GO.transform.parent.parent.GetComponent<ItemInfo>().it;
        if (addItem.paytype == 1)
        {
            // The gold balance is read through GetMyCoin, while the money balance is the plain
            // money field.
            if (mf.GetMyCoin() >= gold + addItem.money)
            {
                num += 1;
            }
            else
            {
                ShowBuyMsg("AURA_MSG_NO_GOLD");
            }
        }
        else if(addItem.paytype==0)
        {
            if (mf.money >= money + addItem.money)
            {
                num += 1;
            }
            else
            {
                ShowBuyMsg("AURA_MSG_NO_MONEY");
            }
        }
        if (num > 99)
        {
            num = 99;
        }
        numlab.text = num.ToString();
    }

    /// <summary>
    /// Lowers the row count by one and never below zero. No balance check is needed, because
    /// removing units can only lower the totals.
    /// </summary>
    void ON_BTN_CLICK_SHOP_MINUS_AURA(GameObject _GO)
    {
        UILabel numlab = _GO.transform.parent.Find("Label_NUM").GetComponent<UILabel>();
        int num = int.Parse(numlab.text);
        num -= 1;
        if (num < 0)
        {
            num = 0;
        }
        numlab.text = num.ToString();
    }

    /// <summary>
    /// Recomputes the totals instead of reusing the text shown in the message. It also collects
    /// units for tmpl 1, 2, 3 and 8 as count times the item's num.
    /// </summary>
    void ON_BUY_CLICK_SHOP_BUYMESSAGE_CONFIRM()
    {
        Transform trans = _UIROOT.Find("SHOP/_OFFSET/LISTVIEW/Grid_AURA");
        int k = trans.childCount;
        ItemInfo itf = null;
        int count = 0;
        int money = 0;
        int gold = 0;
        int nAura = 0;
        int h_nAura = 0;
        int c_nAura = 0;
        int b_nAura = 0;
        for (int i = 0; i < k; i++)
        {
            itf = trans.GetChild(i).GetComponent<ItemInfo>();
            
            count = int.Parse(trans.GetChild(i).Find("BUY/Label_NUM").GetComponent<UILabel>().text);
            if (itf.it.paytype == 1)
            {
                gold += itf.it.money * count;
            }
            else if (itf.it.paytype == 0)
            {
                money += itf.it.money * count;
            }

            if (itf.it.tmpl == 1)
            {
                nAura = count * itf.it.num;
            }
            else if (itf.it.tmpl == 2)
            {
                h_nAura = count * itf.it.num;
            }
            else if (itf.it.tmpl == 3)
            {
                c_nAura = count * itf.it.num;
            }
            else if (itf.it.tmpl == 8)
            {
                b_nAura = count * itf.it.num;
            }
        }

        SingleGameInfoMaster.SinglePlayerInfo mf = SingleGameInfoMaster.i._MyInfo;

        // Gold pays for the tmpl 2 units in auras[1], and money pays for tmpl 1, 3 and 8 in
        // auras[0], [2] and [3]. Each currency is charged only if its own balance covers its
        // total, regardless of the other.
        if (mf.GetMyCoin() >= gold)
        {
            mf.auras[1].num += h_nAura;
            // The gold cost is passed to ReCalMyCoin as a negative amount.
            mf.ReCalMyCoin(0 - gold);
        }
        if (mf.money >= money)
        {
            mf.auras[0].num += nAura;
            mf.auras[2].num += c_nAura;
            mf.auras[3].num += b_nAura;
            mf.money -= money;
        }

        // After charging, every count is reset to 0 and the player info is saved. The shop panel
        // then replaces the confirmation panel.
        UILabel lab = null;
        for (int i = 0; i < k; i++)
        {
            lab = trans.GetChild(i).Find("BUY/Label_NUM").GetComponent<UILabel>();
            lab.text = "0";
        }
        // BuySuccefull makes ShowBuyMsg also call UpdateShopInfo, which refreshes the balance
        // labels.
        ShowBuyMsg("BuySuccefull");
        SingleGameInfoMaster.i.writeMyInfo();
        _UIROOT.Find("SHOP/_OFFSET").gameObject.SetActive(true);
        _UIROOT.Find("SHOP/_OFFSET_AURAMSG").gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns to the shop and keeps the counts already entered.
    /// </summary>
    void ON_BUY_CLICK_SHOP_BUYMESSAGE_BACK()
    {
        _UIROOT.Find("SHOP/_OFFSET_AURAMSG").gameObject.SetActive(false);
        _UIROOT.Find("SHOP/_OFFSET").gameObject.SetActive(true);
    }

    /// <summary>
    /// Writes both balances into the shop header and reloads each row's prop data by tmpl into
    /// ItemInfo.pd for its name and description. It also zeroes every count, so any basket in
    /// progress is lost.
    /// </summary>
    void UpdateShopInfo()
    {

        Debug.LogError("UpdateShopInfo\t\t" + Time.time);
        SingleGameInfoMaster.SinglePlayerInfo mf = SingleGameInfoMaster.i._MyInfo;
        _UIROOT.Find("SHOP/_OFFSET/Label_GOLD").GetComponent<UILabel>().text = DataMgr.lan.str("moneyIcon") + ": " + mf.GetMyCoin();
        _UIROOT.Find("SHOP/_OFFSET/Label_MONEY").GetComponent<UILabel>().text = DataMgr.lan.str("YINBI") + ": " + mf.money;

        Transform trans = _UIROOT.Find("SHOP/_OFFSET/LISTVIEW/Grid_AURA");
        ItemInfo itf = null;
        Transform temp = null;
        for (int i = 0; i < trans.childCount; i++)
        {
            temp = trans.GetChild(i);
            itf = temp.GetComponent<ItemInfo>();
            itf.pd = DataMgr.prop(itf.it.tmpl);
            temp.Find("Label_Desc").GetComponent<UILabel>().text = itf.pd.localDesc;
            temp.Find("Label_Name").GetComponent<UILabel>().text = itf.pd.localName;
            temp.Find("BUY/Label_NUM").GetComponent<UILabel>().text = "0";
        }
    }



    /// <summary>
    /// Splits the locked entry's LabelMSG at the first colon. The text before it becomes #num and
    /// the next four characters become the propname key, so "500:abcd" gives 500 and abcd. Without
    /// a colon followed by at least four characters, Substring throws.
    /// </summary>
    void ON_BTN_CLICKED_SUBMENU2_LOCK(GameObject _GO)
    {
        UILabel desc = _GO.transform.parent.Find("LabelMSG").GetComponent<UILabel>();

        UILabel infolab = _UIROOT.Find("SHOP/_OFFSET_ZJIANMSG/Label_BUYMESSAGE").GetComponent<UILabel>();
        string text = desc.text;
        string num = text.Substring(0, text.IndexOf(":"));
        string key = text.Substring(text.IndexOf(":") + 1, 4);
        infolab.text = DataMgr.lan.str("SBZJMSG").Replace("#num", num).Replace("#name", DataMgr.lan.str("propname"+key));
        _UIROOT.Find("SHOP/_OFFSET_ZJIANMSG").gameObject.SetActive(true);
        _UIROOT.Find("SubMenu_2/_OFFSET_SUBMENU2").gameObject.SetActive(false);
    }

    void ON_BTN_CLICKED_ZJIANSHOP_CONFIRM()
    {
       // Takes the entry that CameraCtrl reports as selected. If its price is within GetMyCoin, it
       // deducts the price, marks the template as bought, returns to submenu 2, refreshes the mesh
       // info and camera status, and saves.
       WarShipInfo wi =  Camera.main.GetComponent<CameraCtrl>().GetCurSelectedZJ();
       Debug.LogError(wi.money + "\t\t\t" + wi.mPlayerTmpl.tmpl);
       SingleGameInfoMaster.SinglePlayerInfo mf = SingleGameInfoMaster.i._MyInfo; 
       if(wi.money <= mf.GetMyCoin())
       {
           mf.ReCalMyCoin(0 - wi.money);
           wi.mPlayerTmpl.bBuyed = true;
           _UIROOT.Find("SHOP/_OFFSET_ZJIANMSG").gameObject.SetActive(false);
           _UIROOT.Find("SubMenu_2/_OFFSET_SUBMENU2").gameObject.SetActive(true);
           SingleGameInfoMaster.i.ResetMyMeshInfo(wi.mPlayerTmpl.tmpl, true);
           Camera.main.GetComponent<CameraCtrl>().UpdateStatus();
           SingleGameInfoMaster.i.writeMyInfo();
       }
       else
       {
           ShowBuyMsg((DataMgr.lan.str("NoEnoughGold")));
       }
    }

    /// <summary>
    /// Closes the confirmation and returns to submenu 2 without charging.
    /// </summary>
    void ON_BTN_CLICKED_ZJIANSHOP_CANCEL()
    {
        _UIROOT.Find("SHOP/_OFFSET_ZJIANMSG").gameObject.SetActive(false);
        _UIROOT.Find("SubMenu_2/_OFFSET_SUBMENU2").gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the loading panel, sets the difficulty to 1 and clears the UI camera to black, then
    /// loads the scene in levelName, which the stage-list handler sets.
    /// </summary>
    void ShowSplash()
    {
        _UIROOT.Find("Loading").gameObject.SetActive(true);

        GameServer.i.singleGameHardLevel = 1;

        UICamera.currentCamera.backgroundColor = Color.black;
        UICamera.currentCamera.clearFlags = CameraClearFlags.Color;
        Application.LoadLevel(SingleGameInfoMaster.i.levelName);
    }
    #region 单机游戏适配代码

    /// <summary>
    /// Stores the clicked mission's level and looks up its level info within the current levelName,
    /// so a stage must already be chosen.
    /// </summary>
    void ON_BTN_CLICKED_SUBMENU_MISSIONLIST_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        SingleEventController.Info if1 = arg.source.GetComponent<MissionInfo>()._Info;
        SingleGameInfoMaster.i.level = if1.level;
        SingleGameInfoMaster.i.curLevel = DataMgr.getLevelInfo(SingleGameInfoMaster.i.levelName, if1.level);
    }

    /// <summary>
    /// Records the stage's scene name, and its button's object name as map. It then reads the count
    /// saved under map plus "_Level", which is 0 when no value exists.
    /// </summary>
    void ON_BTN_CLICKED_SUBMENU_STAGELIST_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        SingleEventController.SceneInfo if1 = arg.source.GetComponent<StageInfo>()._Info;
        SingleGameInfoMaster.i.levelName = if1.name;
        SingleGameInfoMaster.i.map = arg.source.name;

        int index = PlayerPrefs.GetInt(SingleGameInfoMaster.i.map + "_Level", 0);

        Debug.Log(SingleGameInfoMaster.i.map + "\t\t" + index);

        Transform trans = arg.target.transform.Find("_MAIN/LEVEL");

        trans.parent.Find("Label_TITLE").GetComponent<UILabel>().text = DataMgr.lan.str(SingleGameInfoMaster.i.map);

        // Levels up to index show as completed and clickable, the next level is clickable without
        // the completed label, and later levels are locked. For example, index 3 gives levels 1 to
        // 3 completed, level 4 open and levels 5 to 12 locked.
        for (int i = 1; i <= 12; i++)
        {
            if (i <= index)
            {
                trans.Find("BTN_LEVEL" + i + "/Label_CMP").GetComponent<UILabel>().enabled = true;
                trans.Find("BTN_LEVEL" + i).GetComponent<UIButtonMessage>().enabled = true;
                trans.Find("BTN_LEVEL" + i).GetComponent<UIButtonTween>().enabled = true;
                trans.Find("BTN_LEVEL" + i + "/Sprit_Lock").GetComponent<UISprite>().enabled = false;
            }
            else
            {
                trans.Find("BTN_LEVEL" + i + "/Label_CMP").GetComponent<UILabel>().enabled = false;
                if (i > index + 1)
                {
                    trans.Find("BTN_LEVEL" + i).GetComponent<UIButtonMessage>().enabled = false;
                    trans.Find("BTN_LEVEL" + i).GetComponent<UIButtonTween>().enabled = false;
                    trans.Find("BTN_LEVEL" + i + "/Sprit_Lock").GetComponent<UISprite>().enabled = true;
                }
                else
                {
                    trans.Find("BTN_LEVEL" + i).GetComponent<UIButtonMessage>().enabled = true;
                    trans.Find("BTN_LEVEL" + i).GetComponent<UIButtonTween>().enabled = true;
                    trans.Find("BTN_LEVEL" + i + "/Sprit_Lock").GetComponent<UISprite>().enabled = false;
                }
            }
        }

        // The tween hides the object named _OFFSET_STAGELIST rather than arg.source.
        TweenTransfromBegin(GameObject.Find("_OFFSET_STAGELIST"), arg.target);
    }

    /// <summary>
    /// Sets mode back to 0 and destroys the single game master before SDKController handles the
    /// exit. The NOTWEEN handler below does the same without event arguments.
    /// </summary>
    void ON_BTN_CLICKED_MAINMENU_EXIT_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        GameServer.i.mode = 0;
        Destroy(GameObject.Find("_SingleGameMaster"));

        SDKController.ExitGame();
    }

    void ON_BTN_CLICKED_MAINMENU_EXIT_NOTWEEN()
    {
        GameServer.i.mode = 0;
        Destroy(GameObject.Find("_SingleGameMaster"));

        SDKController.ExitGame();
    }

    void ON_BTN_CLICKED_MAINMENU_MOER_HANDLER()
    {
        SDKController.GetMore();
    }

    void ON_BTN_CLICKED_MAINMENU_ABOUT_HANDLER()
    {
        _UIROOT.Find("MainMenu").gameObject.SetActive(false);
        _UIROOT.Find("UI_ABOUT").gameObject.SetActive(true);
    }

    void ON_BTN_CLICKED_ABOUT_BACK_HANDLER()
    {
        _UIROOT.Find("UI_ABOUT").gameObject.SetActive(false);
        _UIROOT.Find("MainMenu").gameObject.SetActive(true);
    }

    /// <summary>
    /// Activates the help panel before sending InitUITexture to it. The next and back handlers
    /// below forward NextStep and PreStep the same way.
    /// </summary>
    void ON_BTN_CLICKED_MAINMENU_HELP_HANDLER()
    {
        _UIROOT.Find("MainMenu").gameObject.SetActive(false);
        _UIROOT.Find("UI_HELP").gameObject.SetActive(true);
        _UIROOT.Find("UI_HELP").SendMessage("InitUITexture");
    }

    void FromHelpToMainMenu()
    {
        _UIROOT.Find("UI_HELP").gameObject.SetActive(false);
        _UIROOT.Find("MainMenu").gameObject.SetActive(true);
    }

    void ON_BTN_CLICKED_HELP_NEXT_HANDLER()
    {
        _UIROOT.Find("UI_HELP").SendMessage("NextStep");
    }

    void ON_BTN_CLICKED_HELP_BACK_HANDLER()
    {
        _UIROOT.Find("UI_HELP").SendMessage("PreStep");
    }

    /// <summary>
    /// These three handlers only swap the source panel for the target panel.
    /// </summary>
    void ON_BTN_CLICKED_SUBMENU_SINGLE_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        TweenTransfromBegin(arg.source, arg.target);
    }

    void ON_BTN_CLICKED_SUBMENU1_BACKTOINFO_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        TweenTransfromBegin(arg.source, arg.target);
    }

    void ON_BTN_CLICKED_SUBMENU1_MISSIONLIST_BACK_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        TweenTransfromBegin(arg.source, arg.target);
    }

    /// <summary>
    /// Leaving the main menu hides the isTno buttons and refreshes CameraCtrl before the panel
    /// swap.
    /// </summary>
    void ON_BTN_CLICKED_MAINMENU_BTN1_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        ShowIsTnoUI(false);
        Camera.main.GetComponent<CameraCtrl>().UpdateStatus();
        Debuger.Log("ON_BTN_CLICKED_MAINMENU_BTN1_HANDLER\t\t\t" + Time.time);

        TweenTransfromBegin(arg.source, arg.target);
    }

    void ON_BTN_CLICKED_MAINMENU_BTN2_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        ShowIsTnoUI(false);
        Camera.main.GetComponent<CameraCtrl>().UpdateStatus();
        TweenTransfromBegin(arg.source, arg.target);
    }

    /// <summary>
    /// Fills the settings controls: music and sound come from this component's fields, and shadow,
    /// sensitivity and picture quality come from the config. pictureQuality is an index into the
    /// popup items, so it must be below their count.
    /// </summary>
    void ON_BTN_CLICKED_MAINMENU_BTN3_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        ShowIsTnoUI(false);
        Debuger.Log(arg.source.name + "\t\tSETTING\t\t" + arg.target.name);

        TweenTransfromBegin(arg.source, arg.target);

        ConfigParser cfg = GameServer.i.cfg;

        arg.target.transform.Find("Checkbox_Music").GetComponent<UICheckbox>().isChecked = bOpenMusic;
        arg.target.transform.Find("Checkbox_Shadow").GetComponent<UICheckbox>().isChecked = cfg.bOpenShadaw;
        arg.target.transform.Find("Checkbox_Sound").GetComponent<UICheckbox>().isChecked = bOpenSound;
        arg.target.transform.Find("Graphysic_Sensitity").GetComponent<UISlider>().sliderValue = cfg.sensitity;
        UIPopupList list = arg.target.transform.Find("PictureQuality").GetComponent<UIPopupList>();
        list.selection = list.items[cfg.pictureQuality];
    }

    /// <summary>
    /// Refreshes the shop before opening it, which also sets every row count to zero.
    /// </summary>
    void ON_BTN_CLICKED_MAINMENU_BTN4_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        UpdateShopInfo();
        ShowIsTnoUI(false);
        SingleGameInfoMaster.SinglePlayerInfo mf = SingleGameInfoMaster.i._MyInfo;
        Debuger.Log(arg.source.name + "\t\t\t" + arg.target.name);

        TweenTransfromBegin(arg.source, arg.target);
    }
    void ON_BTN_CLICKED_MAINMENU_BTN5_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        ShowIsTnoUI(false);
        Debug.Log(arg.source.name + "\t\t\t" + arg.target.name);
        TweenTransfromBegin(arg.source, arg.target);
    }

    void ON_BTN_CLICKED_SUBMENU_BACKTOMAINMENU_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        ShowIsTnoUI(true);
        TweenTransfromBegin(arg.source, arg.target);
    }

    /// <summary>
    /// The checkbox handlers are empty; their values are read when the settings panel is closed.
    /// </summary>
    void ON_CHECKBOX_SETTING_MUSIC_CLICKED(bool bChecked)
    {
    }

    void ON_CHECKBOX_SETTING_SOUND_CLICKED(bool bChecked)
    {
    }
    /// <summary>
    /// Reads every control back into the config. Picture quality is stored as the index of the
    /// first item equal to the selection, and stays unchanged if none matches. After saving,
    /// PlayMusic starts or stops the loop. playSound then sets all three flags to the music value
    /// and saves again, so sound ends up following music.
    /// </summary>
    void ON_BTN_CLICKED_SUBMENU_SETTING_BACKTOMAINMENU_HANDLER(SingleEventReceiver.EventArgs arg)
    {
        ShowIsTnoUI(true);
        ConfigParser cfg = GameServer.i.cfg;
        bOpenMusic = arg.source.transform.Find("Checkbox_Music").GetComponent<UICheckbox>().isChecked;
        cfg.bOpenShadaw = arg.source.transform.Find("Checkbox_Shadow").GetComponent<UICheckbox>().isChecked;
        bOpenSound = arg.source.transform.Find("Checkbox_Sound").GetComponent<UICheckbox>().isChecked;
        cfg.sensitity = arg.source.transform.Find("Graphysic_Sensitity").GetComponent<UISlider>().sliderValue;

        UIPopupList list = arg.source.transform.Find("PictureQuality").GetComponent<UIPopupList>();
        string text = list.selection;
        string[] items = list.items.ToArray();
        for (int i = 0; i < items.Length; i++)
        {
            if (text.Equals(items[i]))
            {
                cfg.pictureQuality = i;
                break;
            }
        }

        cfg.bOpenMusic = bOpenMusic;
        cfg.bOpenSound = bOpenSound;
        cfg.bOpenGarageMusic = bOpenGarageMusic;
        cfg.writeSetting();
        TweenTransfromBegin(arg.source, arg.target);

        PlayMusic();

        playSound(cfg.bOpenMusic);
    }

    /// <summary>
    /// Hides source, shows target and replays the target's TweenTransform from its configured from
    /// to to over duration. The target must carry a TweenTransform component.
    /// </summary>
    void TweenTransfromBegin(GameObject source, GameObject target)
    {
        source.SetActive(false);
        target.SetActive(true);
        TweenTransform tw = target.GetComponent<TweenTransform>();
        tw.enabled = true;
        TweenTransform.Begin(target, duration, tw.from, tw.to);
    }

    #endregion 单机游戏适配代码

    #region 数据结构

    /// <summary>
    /// Holds a mission's level, read through MissionInfo._Info and passed to DataMgr.getLevelInfo.
    /// </summary>
    [System.Serializable]
    public class Info
    {
        public int level;
    }

    /// <summary>
    /// name becomes levelName in the stage-list handler, and ShowSplash later loads the scene with
    /// that name.
    /// </summary>
    [System.Serializable]
    public class SceneInfo
    {
        public string name;
    }

    /// <summary>
    /// Event codes. BTN1 to BTN5 run from 0 to 4, BACKTOINFO is 40, the six stage-list states run
    /// from 41 to 46, and MISSIONLIST_BACK is 50.
    /// </summary>
    public enum SingEventType
    {
        ON_BTN_CLICKED_SUBMENU_SETTING_BACKTOMAINMENU = -15,
        ON_BTN_CLICKED_SUBMENU_MISSIONLIST = -20,
        ON_BTN_CLICKED_SUBMENU_STAGELIST = -19,
        ON_BTN_CLICKED_MAINMENU_EXIT = -1,
        ON_BTN_CLICKED_MAINMENU_BTN1 = 0,
        ON_BTN_CLICKED_MAINMENU_BTN2 = ON_BTN_CLICKED_MAINMENU_BTN1 + 1,
        ON_BTN_CLICKED_MAINMENU_BTN3 = ON_BTN_CLICKED_MAINMENU_BTN2 + 1,
        ON_BTN_CLICKED_MAINMENU_BTN4 = ON_BTN_CLICKED_MAINMENU_BTN3 + 1,
        ON_BTN_CLICKED_MAINMENU_BTN5 = ON_BTN_CLICKED_MAINMENU_BTN4 + 1,

        ON_BTN_CLICKED_SUBMENU_BACKTOMAINMENU = 20,
        ON_BTN_CLICKED_SUBMENU_SINGLE = 30,
        ON_BTN_CLICKED_SUBMENU1_BACKTOINFO = ON_BTN_CLICKED_SUBMENU_SINGLE + 10,
        ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE1 = ON_BTN_CLICKED_SUBMENU1_BACKTOINFO + 1,
        ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE2 = ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE1 + 1,
        ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE3 = ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE2 + 1,
        ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE4 = ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE3 + 1,
        ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE5 = ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE4 + 1,
        ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE6 = ON_BTN_CLICKED_SUBMENU1_STAGELIST_STATE5 + 1,
        ON_BTN_CLICKED_SUBMENU1_MISSIONLIST_BACK = ON_BTN_CLICKED_SUBMENU1_BACKTOINFO + 10
    }

    #endregion 数据结构
}
