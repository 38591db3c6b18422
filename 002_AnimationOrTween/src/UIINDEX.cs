public enum UIINDEX
{
    //tc ui index
    U_INDEX_SUBMENU = 0x32,
    U_INDEX_LEVEL_LIST = 0x33,
    
    
    U_INDEX_SINGLEGAME = 100,

    /// <summary>
    /// 0 to 11 (0x0b) are used with no gaps; a new index must avoid these, 50, 51 and 100.
    /// </summary>
    U_INDEX_LOADING = 0x00,
    U_INDEX_MAINMENU = 0x01,
    U_INDEX_LOGIN = 0x02,
    U_INDEX_USERINFO = 0x03,
    U_INDEX_GARAGE = 0x04,
    U_INDEX_SHOP = 0x05,
	
	U_INDEX_LOADSCENESPLASH = 0x06,
	
	U_INDEX_MESSAGEINFO = 0x07,
	
	U_INDEX_SIGNUI = 0x08,

    U_INDEX_LAABEL_MESSAGE = 9,

	U_INDEX_SETTINGUI = 0x0a,
	U_INDEX_INIT = 0x0b
}
