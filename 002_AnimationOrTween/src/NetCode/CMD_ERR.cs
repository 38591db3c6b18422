public static partial class NetCode
{
    /// <summary>
    /// Codes carry explicit numbers, so declaration order does not matter. OK is zero, so a
    /// default-initialised value reads as OK.
    /// </summary>
    public enum CMD_ERR
    {
        
        OK = 0,
        /// <summary>
        /// Numbers 1 and 3 to 5 have no member; such a number still casts to this enum but matches
        /// no name.
        /// </summary>
        VERSION_WRONG = 2,
        ACCT_WRONG = 6,
        ACCT_LOGINED = 7,
        ACCT_NAME_USED = 8,
        ACCT_EMAIL_USED = 9,
        WRONG_PASSWORD = 10,
        ACCT_NO_REGIST = 11,
        ACCT_SHOPITEM_TMPL = 12,
        ACCT_ITEM_TMPL = 13,
        MONEY_LEAK = 14,
        GOLD_LEAK = 15,
        BAG_FULL = 16,
        ITEM_STACK_FULL = 17,
        DATA_NO_FOUND = 18,
        SVR_FULL_PLY = 19,
        ROOM_FULL = 20,
        NO_FIND_ROOM = 21,
        TANK_PARTS_UNKNOW = 22,
        PART_MONEY_LEAK = 23,
        ACCT_GNUM_FULL = 24,
        Legion_Joind = 25,
        Legion_NameNull = 26,
        Legion_NameUsed = 27,
        Legion_NoMoney = 28,
        /// <summary>
        /// From here values are written in hex; 0x1d is 29, which continues the run after 28.
        /// </summary>
        Legion_NoJoind = 0x1d,
        Legion_Null = 30,
        Legion_MemberFull = 0x1f,
        Legion_MemberErr = 0x20,
        Legion_ArgErr = 0x21,
        Legion_MemberNotIn = 0x22,
        Legion_LeaderJust = 0x23,
        Legion_MemberGuidErr = 0x24,
        /// <summary>
        /// UNKNOWN sits far past the run at 4095, which is 0xfff.
        /// </summary>
        UNKNOWN = 4095,
    }
}
