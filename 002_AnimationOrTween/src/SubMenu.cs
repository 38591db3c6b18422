using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The old online lobby frame: the server's lists, the paged room list, the player's summary and
/// a message; mode is the page MenuUI picks for it.
/// </summary>
public class SubMenu : UIElement
{
    public MapDesc[] maps;
    public Languager lan;
    public string ver = string.Empty;
    public string msg = string.Empty;
    public int mode;

    public ArrayList istores;
    public ArrayList items;
    public ArrayList rooms;
    public ArrayList smsitems;

    /// <summary>
    /// Rooms per page; MenuUI requests rooms pageSize * pageIndex up to pageSize * (pageIndex + 1).
    /// </summary>
    public int pageSize = 8;
    public int pageIndex;
    public int selected;
    public int iSmsSelected;

    public int plyNum;
    public int rmNum;
    public string plyName = string.Empty;
    public bool registed;
    public int money;
    public int kills;
    public Texture flag;

    public event Action<string> onBtnClicked;
}
